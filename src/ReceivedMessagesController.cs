/*
 * Shows the received messages kept in the settings file, deletes them all on request, and exports
 * them to a CSV file. ViewWillAppear loads the settings into AppSettings and builds the table
 * source over its ReceivedMessages list. Clear empties that same list, saves it, and refreshes the
 * source, so the table and the file change together. Export and OK both dismiss the dialog.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using WhatBot.Data;
using WhatBot.WAPIobjects;

namespace WhatBot
{
    public partial class ReceivedMessagesController : NSViewController
    {

        #region Private Variables
        /// <summary>
        /// Filled in ViewWillAppear; Clear and Export both work on it, so they rely on the view
        /// having appeared first.
        /// </summary>
        private Settings AppSettings;
        private NSViewController _presentor;
        private ReceivedMessagesDataSource DataSource;
        #endregion

        #region Constructors
        // Called when created from unmanaged code
        public ReceivedMessagesController(IntPtr handle) : base(handle)
        {
        }
        #endregion

        #region Public Variables
        public string SettingsFileName;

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

            AppSettings = Settings.Load(SettingsFileName) ?? new Settings();
         
            // Without the table outlet no source is built, and DataSource stays null.
            if(tvMessages!=null)
            {
                DataSource = new ReceivedMessagesDataSource(AppSettings.ReceivedMessages);
                tvMessages.DataSource = DataSource;
                tvMessages.Delegate = new ReceivedMessagesDelegate(DataSource);
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

        }
        #endregion

        #region Events
        partial void btnClear(NSObject sender)
        {
            if (ViewController.Dialog("Do you really want to delete all recieved messages?", "Revieved messages", "Yes", "No"))
            {
                AppSettings.ReceivedMessages.Clear();
                AppSettings.Save(SettingsFileName);
                DataSource.Update(AppSettings.ReceivedMessages);
                tvMessages.ReloadData();
            }
        }

        /// <summary>
        /// Writes one line per message: the short date, sender and type, then the message in double
        /// quotes with inner quotes doubled. For example, She said "hi" becomes "She said ""hi""".
        /// A null message gives an empty quoted field. The dialog closes whether or not a file was
        /// chosen.
        /// </summary>
        partial void btnExport(NSObject sender)
        {
            NSSavePanel saveFile = new NSSavePanel();
            saveFile.AllowedFileTypes = new string[] { "csv" };

            // RunModal returns 1 when the user confirms a file name.
            if (saveFile.RunModal() == 1)
            {
                var result = "";

                for (var i = 0; i < AppSettings.ReceivedMessages.Count; i++)
                {
                    var m = AppSettings.ReceivedMessages[i];
                    result += $"{m.Date.ToShortDateString()},{m.Sender},{m.Type},\"{m.Message?.Replace("\"", "\"\"")}\"{Environment.NewLine}";
                }

                // File.WriteAllText overwrites any existing file at the chosen path.
                System.IO.File.WriteAllText(saveFile.Filename, result);
            }

            CloseDialog();
        }

        partial void btnOk(NSObject sender)
        {
            DialogAccepted?.Invoke(this, EventArgs.Empty);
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
