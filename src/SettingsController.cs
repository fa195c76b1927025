/*
 * Edits the send-delay range and the optional sleep pause stored in the settings file named by
 * SettingsFileName. The caller sets SettingsFileName and Presentor before the dialog is shown.
 * ViewWillAppear loads the file and fills the fields, and the checkbox enables or disables the two
 * sleep fields as it is toggled. Apply reloads the file, overwrites only the delays, the sleep
 * flag and the two sleep values, and saves it.
 */
using System;
using AppKit;
using Foundation;

namespace WhatBot
{
    public partial class SettingsController : NSViewController
    {

        #region Private Variables
        private NSViewController _presentor;
        #endregion

        #region Constructors
        // Called when created from unmanaged code
        public SettingsController(IntPtr handle) : base(handle)
        {

        }
        #endregion

        #region Public Variables
        public string SettingsFileName;

        public EventHandler DialogAccepted;
        public EventHandler DialogCanceled;
        #endregion

		public AppKit.NSViewController Presentor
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

        #region Override Methods
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            // Loaded fresh on each appearance, so the fields show what is on disk.
            Settings settings = Settings.Load(SettingsFileName) ?? new Settings();

            tbDelayStart.StringValue = settings.DelayStart.ToString();
            tbDelayEnd.StringValue = settings.DelayEnd.ToString();

            cbActivateSleep.State = settings.ActivateSleep ? NSCellStateValue.On : NSCellStateValue.Off;

            tbSleepAfter.StringValue = settings.SleepAfter.ToString();
            tbSleepFor.StringValue = settings.SleepFor.ToString();

            // The fields start disabled when sleep is off; the Activated handler keeps them in
            // step afterwards.
            if (!settings.ActivateSleep)
            {
                tbSleepAfter.Enabled = false;
                tbSleepFor.Enabled = false;
            }

            cbActivateSleep.Activated += CbActivateSleep_Activated;
        }

        private void CbActivateSleep_Activated(object sender, EventArgs e)
        {
            tbSleepAfter.Enabled = cbActivateSleep.State == NSCellStateValue.On;
            tbSleepFor.Enabled = cbActivateSleep.State == NSCellStateValue.On;
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

        }
        #endregion

        #region Events
        partial void btnApply(NSObject sender)
        {
            // Reloaded rather than reusing the copy from ViewWillAppear, so other settings take
            // whatever is on disk at apply time.
            var settings = Settings.Load(SettingsFileName) ?? new Settings();
            // When parsing fails, TryParse sets the out value to 0, so "abc" or an empty field
            // stores 0. The two delays are stored as entered, and no order between them is
            // enforced here.
            int.TryParse(tbDelayStart.StringValue, out settings.DelayStart);
            int.TryParse(tbDelayEnd.StringValue, out settings.DelayEnd);

            settings.ActivateSleep = cbActivateSleep.State == NSCellStateValue.On;
            // With sleep off, both sleep values are reset to 0, so numbers typed into the disabled
            // fields are not kept.
            if (cbActivateSleep.State == NSCellStateValue.On)
            {
                int.TryParse(tbSleepAfter.StringValue, out settings.SleepAfter);
                int.TryParse(tbSleepFor.StringValue, out settings.SleepFor);
            }
            else
            {
                settings.SleepAfter = 0;
                settings.SleepFor = 0;
            }

            settings.Save(SettingsFileName);

            DialogAccepted?.Invoke(this, EventArgs.Empty);
            CloseDialog();
        }

        /// <summary>
        /// Saves nothing; the settings file is left as it was.
        /// </summary>
        partial void btnCancel(NSObject sender)
        {
            DialogCanceled?.Invoke(this, EventArgs.Empty);
            CloseDialog();
        }
        #endregion

        #region Methods
        private void CloseDialog()
        {
            this.Presentor.DismissViewController(this);
        }
        #endregion
    }
}
