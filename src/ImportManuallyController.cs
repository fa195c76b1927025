/*
 * Drives a dialog where the user pastes numbers into a text view. Every text change reparses all
 * lines into Contact objects, optionally drops repeated numbers, updates the total and duplicate
 * labels, and refreshes the contacts table. The presenting controller supplies SettingsFileName
 * and Presentor, and the public Contacts list holds the parsed result when DialogAccepted fires.
 * In the demo version, more than five lines brings up a registration prompt and cancels the dialog
 * unless registration clears the demo flag.
 */
using System;
using System.Collections.Generic;
using Foundation;
using AppKit;
using WhatBot.Data;
using WhatBot.WAPIobjects;

namespace WhatBot
{
    public partial class ImportManuallyController : NSViewController
    {
        /// <summary>
        /// CloseDialog dismisses through this controller, so it must be set before either button is
        /// pressed.
        /// </summary>
        NSViewController _presentor;
        Settings AppSettings;
        ContactsDataSource ContactsDataSource;
        ContactsDelegate contactsDelegate;

        public string SettingsFileName;
        /// <summary>
        /// Replaced with a new list on every text change, so a reference taken earlier goes stale.
        /// </summary>
        public List<Contact> Contacts;
        public EventHandler DialogAccepted;
        public EventHandler DialogCanceled;

        public NSViewController Presentor
        {
            get { return _presentor; }
            set { _presentor = value; }
        }

        #region Constructors

        // Called when created from unmanaged code
        public ImportManuallyController(IntPtr handle) : base(handle)
        {
            // Starts empty so that ViewWillAppear can bind the table before any text is typed.
            Contacts = new List<Contact>();
        }
        #endregion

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

            tbNumbers.TextDidChange += tbNumbers_Changed;

            //Load settings
            AppSettings = Settings.Load(SettingsFileName);

            //Initialize the contact data source
            if (tvContacts != null)
            {
                ContactsDataSource = new ContactsDataSource(Contacts);
                tvContacts.DataSource = ContactsDataSource;
                tvContacts.Delegate = new ContactsDelegate(ContactsDataSource);
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

        void CloseDialog()
        {
            Presentor.DismissViewController(this);
        }

        /// <summary>
        /// Strips formatting characters. For example, "+39 (02) 123-456" becomes "3902123456",
        /// while other characters such as dots stay and then fail IsNumeric.
        /// </summary>
        internal static string CleanNumber(string Number)
        {
            Number = Number.Replace("+", "");
            Number = Number.Replace(" ", "");
            Number = Number.Replace("/", "");
            Number = Number.Replace("-", "");
            Number = Number.Replace("(", "");
            Number = Number.Replace(")", "");
            return Number;
        }

        /// <summary>
        /// A failed parse leaves num at 0, so empty text, letters, "0", negative values and values
        /// beyond Int64 are all rejected.
        /// </summary>
        internal static bool IsNumeric(string Number)
        {
            long num = 0;
            Int64.TryParse(Number, out num);
            return num > 0;
        }

        void tbNumbers_Changed(object sender, EventArgs e)
        {
            // Read from AppContext rather than cached, so a registration finished inside this
            // handler is seen by the second read below.
            bool isDemo = (bool)System.AppContext.GetData("IsDemoVersion");
            string[] allLines = tbNumbers.String.Split(Environment.NewLine);

            // Counts lines, not valid numbers, so five numbers followed by an empty sixth line
            // already reach the limit.
            if (isDemo && allLines.Length > 5)
            {
                bool doRegistration = ViewController.Dialog("You have trial version. You can import max 5 numbers. Register the app to remove this limitation", "Demo version limit", "OK", "");

                if (doRegistration)
                {
                    ViewController viewController = _presentor as ViewController;
                    if (viewController != null) viewController.RegistrationDialog();
                    isDemo = (bool)System.AppContext.GetData("IsDemoVersion");
                    if (isDemo) btnCancel(null);
                }
                else
                {
                    btnCancel(null);
                }
            }
            // The whole text is reparsed from scratch, so the list always matches the current
            // contents of the text view.
            Contacts = new List<Contact>();
            int Duplicates = 0;
            foreach (string line in allLines)
            {
                // Semicolons and pipes become commas, so "Ann;123" and "Ann|123" parse the same
                // way as "Ann,123".
                string cLine = line.Replace(";", ",");
                cLine = cLine.Replace("|", ",");
                // Tests the original line, so ",123" becomes "N/A,123", while ";123" is left as
                // ",123"; both end up with the name "N/A".
                if(line.StartsWith(","))
                {
                    cLine = "N/A" + line;
                }
                string[] lineElements = cLine.Split(',');
                string number = "";
                string name = "N/A";

                // Name first, then number. Lines with three or more fields leave number empty and
                // are dropped by IsNumeric.
                if(lineElements.Length == 2)
                {
                    number = CleanNumber(lineElements[1].Trim());
                    if (lineElements[0] != "" && lineElements[0] != null)
                        name = lineElements[0].Trim();
                    else
                        name = "N/A";                    

                }
                if (lineElements.Length == 1)
                {
                    number = CleanNumber(lineElements[0].Trim());
                    name = "N/A"; 
                }
                if (IsNumeric(number))
                {
                    Contact contact = new Contact
                    {
                        //Id is used to communicate with WhatsApp so a @c.us is needed.
                        ID = number + "@c.us",
                        Name = name,
                        Number = number
                    };
                    // Compares cleaned numbers, so "+39 123" and "39123" count as the same number,
                    // and the first occurrence keeps its name.
                    if (cbRemoveDuplicates.State == NSCellStateValue.On)
                    {
                        if (Contacts.Find(delegate (Contact x) { return x.Number == contact.Number; }) != null) {
                            Duplicates++;
                            continue;
                        }

                    }
                    Contacts.Add(contact);
                }
            }

            lblTotal.StringValue = string.Format("Total lines: {0}", allLines.Length);
            // Only the repeated numbers that were left out count; blank and invalid lines don't.
            lblDuplicates.StringValue = string.Format("Duplicates found: {0}", Duplicates);

            // Once created, the data source is updated in place and the table is reloaded instead
            // of being rebound.
            if (ContactsDataSource == null)
            {
                ContactsDataSource = new ContactsDataSource(Contacts);
                tvContacts.DataSource = ContactsDataSource;
                tvContacts.Delegate = new ContactsDelegate(ContactsDataSource);
            }
            else
            {
                ContactsDataSource.Update(Contacts);
                tvContacts.ReloadData();
            }
        }
        partial void btnCancel(NSObject sender)
        {
            // The event is raised before dismissal, so handlers run while the dialog is still
            // presented.
            if (DialogCanceled != null) DialogCanceled(this, EventArgs.Empty);
            CloseDialog();
        }

        partial void btnImport(NSObject sender)
        {
            // At this point Contacts holds the list from the last text change.
            if (DialogAccepted != null) DialogAccepted(this, EventArgs.Empty);
            CloseDialog();
        }
    }
}
