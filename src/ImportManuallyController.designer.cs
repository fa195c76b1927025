using Foundation;

namespace WhatBot
{
    [Register("ImportManuallyController")]
    partial class ImportManuallyController
    {
        [Outlet]
        AppKit.NSButton cbRemoveDuplicates { get; set; }

        [Outlet]
        AppKit.NSTextField lblDuplicates { get; set; }

        [Outlet]
        AppKit.NSTextField lblTotal { get; set; }

        [Outlet]
        AppKit.NSTextView tbNumbers { get; set; }

        [Outlet]
        AppKit.NSTableColumn tcName { get; set; }

        [Outlet]
        AppKit.NSTableColumn tcNumber { get; set; }

        [Outlet]
        AppKit.NSTableView tvContacts { get; set; }

        [Action("btnCancel:")]
        partial void btnCancel(Foundation.NSObject sender);

        [Action("btnImport:")]
        partial void btnImport(Foundation.NSObject sender);

        void ReleaseDesignerOutlets()
        {
            if (cbRemoveDuplicates != null)
            {
                cbRemoveDuplicates.Dispose();
                cbRemoveDuplicates = null;
            }

            if (lblDuplicates != null)
            {
                lblDuplicates.Dispose();
                lblDuplicates = null;
            }

            if (lblTotal != null)
            {
                lblTotal.Dispose();
                lblTotal = null;
            }

            if (tbNumbers != null)
            {
                tbNumbers.Dispose();
                tbNumbers = null;
            }

            if (tvContacts != null)
            {
                tvContacts.Dispose();
                tvContacts = null;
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
        }
    }
}
