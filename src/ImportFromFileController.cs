/*
 * Imports contacts from a CSV or text file picked with Browse. Each line gives the name, the
 * number and up to five variables, separated by commas, semicolons or pipes; lines whose number
 * fails ImportManuallyController's check are skipped. The public Contacts list holds the result
 * when DialogAccepted fires. In the demo version, a file of more than five lines brings up a
 * registration prompt and cancels the dialog unless registration clears the demo flag.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using WhatBot.Data;
using WhatBot.WAPIobjects;

namespace WhatBot
{
    public partial class ImportFromFileController : NSViewController
    {

        #region Private Variables
        private NSViewController _presentor;
        private ContactsDataSource ContactsDataSource;
        #endregion

        #region Constructors
        // Called when created from unmanaged code
        public ImportFromFileController(IntPtr handle) : base(handle)
        {
            // Starts empty so that ViewWillAppear can bind the table before a file is loaded.
            Contacts = new List<Contact>();
        }
        #endregion

        #region Public Variables
        public List<Contact> Contacts;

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

            ContactsDataSource = new ContactsDataSource(Contacts);
            tvContacts.DataSource = ContactsDataSource;
            tvContacts.Delegate = new ContactsDelegateFull(ContactsDataSource);
        }
        #endregion

        #region Events
        partial void btnBrowse(NSObject sender)
        {
            NSOpenPanel FilePanel = NSOpenPanel.OpenPanel;
            FilePanel.AllowedFileTypes = new string[] { "csv", "txt" };
            FilePanel.CanChooseFiles = true;
            if (FilePanel.RunModal() == 1)
            {
                tbFileName.StringValue = FilePanel.Url.Path;
                LoadFile(FilePanel.Url.Path);
            }
        }

        partial void btnImport(NSObject sender)
        {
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

        /// <summary>
        /// Replaces Contacts with the file's contacts. Fields are name, number, then Var1 to Var5;
        /// an empty name becomes "N/A" and missing variables stay empty.
        /// </summary>
        private void LoadFile(string FileName)
        {
            string[] allLines = System.IO.File.ReadAllLines(FileName);

            // The same limit and prompt as ImportManuallyController, counted on the file's lines.
            bool isDemo = (bool)System.AppContext.GetData("IsDemoVersion");
            if (isDemo && allLines.Length > 5)
            {
                if (ViewController.Dialog("You have trial version. You can import max 5 numbers. Register the app to remove this limitation", "Demo version limit", "OK", ""))
                {
                    ViewController viewController = _presentor as ViewController;
                    if (viewController != null) viewController.RegistrationDialog();
                    isDemo = (bool)System.AppContext.GetData("IsDemoVersion");
                }
                if (isDemo)
                {
                    btnCancel(null);
                    return;
                }
            }

            Contacts = new List<Contact>();
            foreach (string line in allLines)
            {
                string[] lineElements = line.Replace(";", ",").Replace("|", ",").Split(',');
                string number = ImportManuallyController.CleanNumber(lineElements.Length > 1 ? lineElements[1].Trim() : "");
                if (!ImportManuallyController.IsNumeric(number))
                    continue;

                Contact contact = new Contact
                {
                    ID = number + "@c.us",
                    Name = lineElements[0].Trim() != "" ? lineElements[0].Trim() : "N/A",
                    Number = number
                };
                for (int i = 0; i < 5 && i + 2 < lineElements.Length; i++)
                    contact.Variables[i] = lineElements[i + 2].Trim();
                Contacts.Add(contact);
            }

            lblTotal.StringValue = string.Format("Total: {0}", Contacts.Count);
            ContactsDataSource.Update(Contacts);
            tvContacts.ReloadData();
        }
        #endregion
    }
}
