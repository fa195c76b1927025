using Foundation;

namespace WhatBot
{
    [Register("AddAttachmentController")]
    partial class AddAttachmentController
    {
        [Outlet]
        AppKit.NSTextField lblType { get; set; }

        [Outlet]
        AppKit.NSTextField tbCaption { get; set; }

        [Outlet]
        AppKit.NSTextField tbFileName { get; set; }

        [Action("btnAdd:")]
        partial void btnAdd(NSObject sender);

        [Action("btnBrowse:")]
        partial void btnBrowse(NSObject sender);

        [Action("btnCancel:")]
        partial void btnCancel(NSObject sender);

        void ReleaseDesignerOutlets()
        {
            if (lblType != null)
            {
                lblType.Dispose();
                lblType = null;
            }

            if (tbCaption != null)
            {
                tbCaption.Dispose();
                tbCaption = null;
            }

            if (tbFileName != null)
            {
                tbFileName.Dispose();
                tbFileName = null;
            }
        }
    }
}
