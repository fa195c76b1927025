using Foundation;

namespace WhatBot
{
    [Register("ImportFromFileController")]
    partial class ImportFromFileController
    {
        [Outlet]
        AppKit.NSTextField lblTotal { get; set; }

        [Outlet]
        AppKit.NSTextField tbFileName { get; set; }

        [Outlet]
        AppKit.NSTableColumn tcName { get; set; }

        [Outlet]
        AppKit.NSTableColumn tcNumber { get; set; }

        [Outlet]
        AppKit.NSTableColumn tcVar1 { get; set; }

        [Outlet]
        AppKit.NSTableColumn tcVar2 { get; set; }

        [Outlet]
        AppKit.NSTableColumn tcVar3 { get; set; }

        [Outlet]
        AppKit.NSTableColumn tcVar4 { get; set; }

        [Outlet]
        AppKit.NSTableColumn tcVar5 { get; set; }

        [Outlet]
        AppKit.NSTableView tvContacts { get; set; }

        [Action("btnBrowse:")]
        partial void btnBrowse(NSObject sender);

        [Action("btnCancel:")]
        partial void btnCancel(NSObject sender);

        [Action("btnImport:")]
        partial void btnImport(NSObject sender);

        void ReleaseDesignerOutlets()
        {
            if (lblTotal != null)
            {
                lblTotal.Dispose();
                lblTotal = null;
            }

            if (tbFileName != null)
            {
                tbFileName.Dispose();
                tbFileName = null;
            }

            if (tcName != null)
            {
                tcName.Dispose();
                tcName = null;
            }

            if (tcNumber != null)
            {
                tcNumber.Dispose();
                tcNumber = null;
            }

            if (tcVar1 != null)
            {
                tcVar1.Dispose();
                tcVar1 = null;
            }

            if (tcVar2 != null)
            {
                tcVar2.Dispose();
                tcVar2 = null;
            }

            if (tcVar3 != null)
            {
                tcVar3.Dispose();
                tcVar3 = null;
            }

            if (tcVar4 != null)
            {
                tcVar4.Dispose();
                tcVar4 = null;
            }

            if (tcVar5 != null)
            {
                tcVar5.Dispose();
                tcVar5 = null;
            }

            if (tvContacts != null)
            {
                tvContacts.Dispose();
                tvContacts = null;
            }
        }
    }
}
