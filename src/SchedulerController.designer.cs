using Foundation;

namespace WhatBot
{
    [Register("SchedulerController")]
    partial class SchedulerController
    {
        [Outlet]
        AppKit.NSDatePicker pickerDateTime { get; set; }

        [Action("btnCancel:")]
        partial void btnCancel(NSObject sender);

        [Action("btnOk:")]
        partial void btnOk(NSObject sender);

        void ReleaseDesignerOutlets()
        {
            if (pickerDateTime != null)
            {
                pickerDateTime.Dispose();
                pickerDateTime = null;
            }
        }
    }
}
