/*
 * Checks the saved contacts against WhatsApp and removes the ones that are not on it. The caller
 * sets AppSettingsFile and Presentor, which must be the ViewController whose API is used. Check
 * marks each contact (not groups) Valid or Invalid; Remove invalid drops the Invalid ones and
 * saves the settings file before raising DialogAccepted.
 */
using System;
using AppKit;
using Foundation;
using WhatBot.Data;
using WhatBot.WAPIobjects;

namespace WhatBot
{
    public partial class NumbersFilterController : NSViewController
    {

        #region Private Variables
        private NSViewController _presentor;
        private Settings AppSettings;
        private ContactsDataSource ContactsDataSource;
        #endregion

        #region Constructors
        // Called when created from unmanaged code
        public NumbersFilterController(IntPtr handle) : base(handle)
        {
        }
        #endregion

        #region Public Variables
        public string AppSettingsFile;

        public EventHandler DialogAccepted;
        public EventHandler DialogCanceled;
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

        #region Override Methods
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            AppSettings = Settings.Load(AppSettingsFile) ?? new Settings();

            ContactsDataSource = new ContactsDataSource(AppSettings.Contacts);
            tvContacts.DataSource = ContactsDataSource;
            tvContacts.Delegate = new ContactsDelegate(ContactsDataSource);
        }
        #endregion

        #region Events
        partial void btnCheck(NSObject sender)
        {
            WhatsApp API = (Presentor as ViewController)?.API;
            if (API == null || !API.IsConnected)
            {
                ViewController.Dialog("Please click Open WhatsApp button and login to your WhatsApp account!", "Open WhatsApp", "Ok");
                return;
            }

            // Group IDs end with "@g.us" and keep their status.
            int Checked = 0;
            int Invalid = 0;
            foreach (Contact c in AppSettings.Contacts)
            {
                if (c.ID.EndsWith("@c.us"))
                {
                    c.Status = API.CheckNumberStatus(c.ID) ? "Valid" : "Invalid";
                    Checked++;
                    if (c.Status == "Invalid")
                        Invalid++;
                }
            }

            ContactsDataSource.Update(AppSettings.Contacts);
            tvContacts.ReloadData();
            lblStatus.StringValue = string.Format("Checked: {0}, invalid: {1}", Checked, Invalid);
        }

        partial void btnFilter(NSObject sender)
        {
            AppSettings.Contacts.RemoveAll((x) => x.Status == "Invalid");
            AppSettings.Save(AppSettingsFile);

            DialogAccepted?.Invoke(this, EventArgs.Empty);
            CloseDialog();
        }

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
