using Foundation;

namespace WhatBot
{
    [Register("InsertSpintaxController")]
    partial class InsertSpintaxController
    {
        [Outlet]
        AppKit.NSTextView tbVariants { get; set; }

        [Action("btnCancel:")]
        partial void btnCancel(NSObject sender);

        [Action("btnInsert:")]
        partial void btnInsert(NSObject sender);

        void ReleaseDesignerOutlets()
        {
            if (tbVariants != null)
            {
                tbVariants.Dispose();
                tbVariants = null;
            }
        }
    }
}
