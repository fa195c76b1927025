using Foundation;

namespace WhatBot
{
    [Register("ReceivedMessagesController")]
    partial class ReceivedMessagesController
    {
        [Outlet]
        AppKit.NSTableColumn tcDate { get; set; }

        [Outlet]
        AppKit.NSTableColumn tcMessage { get; set; }

        [Outlet]
        AppKit.NSTableColumn tcSender { get; set; }

        [Outlet]
        AppKit.NSTableColumn tcType { get; set; }

        [Outlet]
        AppKit.NSTableView tvMessages { get; set; }

        [Action("btnClear:")]
        partial void btnClear(NSObject sender);

        [Action("btnExport:")]
        partial void btnExport(NSObject sender);

        [Action("btnOk:")]
        partial void btnOk(NSObject sender);

        void ReleaseDesignerOutlets()
        {
            if (tcDate != null)
            {
                tcDate.Dispose();
                tcDate = null;
            }

            if (tcMessage != null)
            {
                tcMessage.Dispose();
                tcMessage = null;
            }

            if (tcSender != null)
            {
                tcSender.Dispose();
                tcSender = null;
            }

            if (tcType != null)
            {
                tcType.Dispose();
                tcType = null;
            }

            if (tvMessages != null)
            {
                tvMessages.Dispose();
                tvMessages = null;
            }
        }
    }
}
