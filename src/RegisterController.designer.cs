using Foundation;

namespace WhatBot
{
    [Register("RegisterController")]
    partial class RegisterController
    {
        [Outlet]
        AppKit.NSTextField tbCode { get; set; }

        [Outlet]
        AppKit.NSTextField tbEmail { get; set; }

        [Action("btnCancel:")]
        partial void btnCancel(NSObject sender);

        [Action("btnRegister:")]
        partial void btnRegister(NSObject sender);

        void ReleaseDesignerOutlets()
        {
            if (tbCode != null)
            {
                tbCode.Dispose();
                tbCode = null;
            }

            if (tbEmail != null)
            {
                tbEmail.Dispose();
                tbEmail = null;
            }
        }
    }
}
