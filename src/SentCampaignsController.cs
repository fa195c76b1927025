/*
 * Shows a read-only table of past campaigns, loaded from the settings file named by
 * SettingsFileName. The table source is rebuilt on each appearance from SentCampaigns. The only
 * action, OK, raises DialogCanceled and then dismisses the dialog.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using WhatBot.Data;
using WhatBot.WAPIobjects;

namespace WhatBot
{
    public partial class SentCampaignsController : NSViewController
    {

        #region Private Variables
        private NSViewController _presentor;
        private SentCampaignsDataSource DataSource;
        #endregion

        #region Constructors
        // Called when created from unmanaged code
        public SentCampaignsController(IntPtr handle) : base(handle)
        {
        }
        #endregion

        #region Public Variables
        public string SettingsFileName;

        public EventHandler DialogAccepted;
        public EventHandler DialogCanceled;
        public bool IsDemoVersion = true;
        #endregion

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

        #region Override Methods
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            Settings settings = Settings.Load(SettingsFileName) ?? new Settings();
         
            // Without the table outlet no source is built.
            if(tvCampaigns != null)
            {
                DataSource = new SentCampaignsDataSource(settings.SentCampaigns);
                tvCampaigns.DataSource = DataSource;
                tvCampaigns.Delegate = new SentCampaignsDelegate(DataSource);
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

        }
        #endregion

        #region Methods
        private void CloseDialog()
        {
            this.Presentor.DismissViewController(this);
        }
        #endregion

        /// <summary>
        /// Raises DialogCanceled, not DialogAccepted, so a caller listening only to DialogAccepted
        /// is not notified when this dialog closes.
        /// </summary>
        partial void btnOk(NSObject sender)
        {
            DialogCanceled?.Invoke(this, EventArgs.Empty);
            CloseDialog();
        }
    }
}
