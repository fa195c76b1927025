using Foundation;

namespace WhatBot
{
    [Register("SettingsController")]
    partial class SettingsController
    {
        [Outlet]
        AppKit.NSButton cbActivateSleep { get; set; }

        [Outlet]
        AppKit.NSTextField tbDelayEnd { get; set; }

        [Outlet]
        AppKit.NSTextField tbDelayStart { get; set; }

        [Outlet]
        AppKit.NSTextField tbSleepAfter { get; set; }

        [Outlet]
        AppKit.NSTextField tbSleepFor { get; set; }

        [Action("btnApply:")]
        partial void btnApply(NSObject sender);

        [Action("btnCancel:")]
        partial void btnCancel(NSObject sender);

        void ReleaseDesignerOutlets()
        {
            if (tbDelayStart != null)
            {
                tbDelayStart.Dispose();
                tbDelayStart = null;
            }

            if (tbDelayEnd != null)
            {
                tbDelayEnd.Dispose();
                tbDelayEnd = null;
            }

            if (cbActivateSleep != null)
            {
                cbActivateSleep.Dispose();
                cbActivateSleep = null;
            }

            if (tbSleepAfter != null)
            {
                tbSleepAfter.Dispose();
                tbSleepAfter = null;
            }

            if (tbSleepFor != null)
            {
                tbSleepFor.Dispose();
                tbSleepFor = null;
            }
        }
    }
}
