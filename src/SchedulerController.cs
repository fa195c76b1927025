/*
 * Picks when a campaign is sent and stores it as CampaignSendingTime in the settings file.
 * ViewWillAppear loads the settings and shows any stored time in the date picker. OK saves the
 * picked time and Cancel clears it; each saves the file before raising its event and dismissing.
 * Two private helpers convert between NSDate, counted in seconds from the Cocoa reference instant,
 * and a local DateTime.
 */
using System;
using AppKit;
using Foundation;

namespace WhatBot
{
    public partial class SchedulerController : NSViewController
    {
        private NSViewController _presentor;

        private Settings AppSettings;

        public string SettingsFileName;

        public EventHandler DialogAccepted;
        public EventHandler DialogCanceled;

        // Called when created from unmanaged code
        public SchedulerController(IntPtr handle) : base(handle)
        {
        }

        public NSViewController Presentor
        {
            get
            {
                return this._presentor;
            }
            set
            {
                this._presentor = value;
            }
        }

        public override NSObject RepresentedObject
        {
            get
            {
                return base.RepresentedObject;
            }
            set
            {
                base.RepresentedObject = value;
            }
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            AppSettings = Settings.Load(SettingsFileName) ?? new Settings();

            // With no stored time, the picker keeps the value it started with.
            if (AppSettings.CampaignSendingTime != null)
                pickerDateTime.DateValue = DateTimeToNSDate(AppSettings.CampaignSendingTime);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

        private void CloseDialog()
        {
            this.Presentor.DismissViewController(this);
        }

        /// <summary>
        /// Adds the NSDate's seconds to the reference instant in UTC, then converts the sum to local
        /// time, so the offset is that of the picked date. A null date gives null.
        /// </summary>
        private DateTime? NSDateToDateTime(NSDate date)
        {
            if (date == null)
                return null;
            DateTime ret = new DateTime(2001, 1, 1, 0, 0, 0);
            ret = ret.AddSeconds(date.SecondsSinceReferenceDate);
            return TimeZone.CurrentTimeZone.ToLocalTime(ret);
        }

        /// <summary>
        /// Inverse of NSDateToDateTime. It converts the date to UTC, subtracts the reference instant
        /// and hands the difference in seconds to NSDate. For example, a DateTime one hour after that
        /// reference in UTC becomes an NSDate 3600 seconds after the reference.
        /// </summary>
        private NSDate DateTimeToNSDate(DateTime? date)
        {
            DateTime referenceDate = new DateTime(2001, 1, 1, 0, 0, 0);
            if (date == null)
                return null;
            else
                return NSDate.FromTimeIntervalSinceReferenceDate((TimeZone.CurrentTimeZone.ToUniversalTime(date.Value) - referenceDate).TotalSeconds);
        }

        /// <summary>
        /// Cancel clears any scheduled time, not just this edit: the stored value becomes null and
        /// is saved.
        /// </summary>
        partial void btnCancel(NSObject sender)
        {
            AppSettings.CampaignSendingTime = null;
            AppSettings.Save(SettingsFileName);

            DialogCanceled?.Invoke(this, EventArgs.Empty);
            CloseDialog();
        }

        partial void btnOk(NSObject sender)
        {
            // The picker value is converted to a local DateTime and saved before the event is
            // raised.
            AppSettings.CampaignSendingTime = NSDateToDateTime(pickerDateTime.DateValue);
            AppSettings.Save(SettingsFileName);

            DialogAccepted?.Invoke(this, EventArgs.Empty);
            CloseDialog();
        }
    }
}
