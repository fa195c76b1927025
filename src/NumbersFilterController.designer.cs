using Foundation;

namespace WhatBot
{
    [Register("NumbersFilterController")]
    partial class NumbersFilterController
    {
        [Outlet]
        AppKit.NSTextField lblStatus { get; set; }

        [Outlet]
        AppKit.NSTableColumn tcName { get; set; }

        [Outlet]
        AppKit.NSTableColumn tcNumber { get; set; }

        [Outlet]
        AppKit.NSTableColumn tcStatus { get; set; }

        [Outlet]
        AppKit.NSTableView tvContacts { get; set; }

        [Action("btnCancel:")]
        partial void btnCancel(NSObject sender);

        [Action("btnCheck:")]
        partial void btnCheck(NSObject sender);

        [Action("btnFilter:")]
        partial void btnFilter(NSObject sender);

        void ReleaseDesignerOutlets()
        {
            if (lblStatus != null)
            {
                lblStatus.Dispose();
                lblStatus = null;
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

            if (tcStatus != null)
            {
                tcStatus.Dispose();
                tcStatus = null;
            }

            if (tvContacts != null)
            {
                tvContacts.Dispose();
                tvContacts = null;
            }
        }
    }
}
