/*
 * Runs the main window. At startup it loads the settings file, binds the tables to data sources
 * built from the AppSettings lists, and keeps each message tab's text in AppSettings.Messages. A
 * background observer loop started in the constructor wakes every ten seconds. Once API exists,
 * each pass reloads settings from disk, refreshes the login and connection labels, answers new
 * incoming messages with the welcome message and keyword rules, and starts a scheduled campaign
 * whose time falls in the current window. SendCampaign goes through each contact, sending every
 * message and then every attachment, with placeholders filled by CreateMessage and pauses from
 * SendingDelay. PrepareForSegue wires up dialogs; on accept, each either edits AppSettings
 * directly or reloads it from the file the dialog wrote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Foundation;
using AppKit;
using WhatBot.Data;
using WhatBot.WAPIobjects;


namespace WhatBot
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Set in ViewDidLoad from the app's base directory and passed to each new WhatsApp
        /// instance.
        /// </summary>
        private string AppPath;
        /// <summary>
        /// Path of the settings file in the user's home folder. Dialogs receive it and write to it,
        /// and the observer reloads from it on every pass.
        /// </summary>
        private string AppSettingsFile;
        /// <summary>
        /// Replaced as a whole object whenever Settings.Load runs. The data sources keep the lists
        /// they were given until an Update method passes them the new ones.
        /// </summary>
        private Settings AppSettings;
        /// <summary>
        /// Background loop started in the constructor; it keeps running while ObserverIsStopped is
        /// false.
        /// </summary>
        private Task ObserverTask;
        private bool ObserverIsStopped = false;
        /// <summary>
        /// Shared generator for send delays and the RandomTag value, seeded from the current
        /// millisecond.
        /// </summary>
        private Random rnd = new Random(DateTime.Now.Millisecond);

        private AutoReplyDataSource AutoReplyDataSource;
        private AutoReplyDelegate AutoReplyDelegate;
        private ReceivedMessagesDataSource ReceivedMessagesDataSource;
        private ReceivedMessagesDelegate ReceivedMessagesDelegate;
        private ContactsDataSource ContactsDataSource;
        private ContactsDelegate ContactsDelegate;
        private AttachmentsDataSource AttachmentsDataSource;
        private AttachmentsDelegate AttachmentsDelegate;
        /// <summary>
        /// Shared by btnSend_Click, btnStop_Click and the observer's scheduler. Whichever source is
        /// current supplies the token for the next SendCampaign.
        /// </summary>
        private System.Threading.CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// True only while TvMessages_DidSelect loads a tab's text, so TbMsg_TextDidChange does not
        /// treat that load as an edit.
        /// </summary>
        bool MessageInitMode = false;
        /// <summary>
        /// Null until btnOpenWhatsApp_Click runs. While it is null, the observer skips all
        /// processing.
        /// </summary>
        public WhatsApp API;

        /// <summary>
        /// Starts true and is recomputed in ViewDidLoad from the stored registration data.
        /// </summary>
        public bool IsDemoVersion = true;

        public ViewController (IntPtr handle) : base (handle)
        {

            // observer task
            ObserverTask = Task.Factory.StartNew(() =>
            {
                // Ten seconds between passes; this is also the width of each scheduler window.
                int delay_ms = 10 * 1000;
                // each check of the scheduler starts where the last one ended
                DateTime scheduler_from = DateTime.Now;
                while (!ObserverIsStopped)
                {
                    // Each pass checks the half-open window [scheduler_from, scheduler_to). With
                    // from at 12:00:00 and to at 12:00:10, a campaign set for 12:00:05 fires in
                    // this pass. The next window starts at 12:00:10, so the same time cannot match
                    // twice, and a time already past when the app started never matches.
                    DateTime scheduler_to = DateTime.Now.AddMilliseconds(delay_ms);
                    
                    // check new messages if API is inited
                    if(API!=null)
                    {
                        // Picks up changes that dialogs wrote to the file. If Load returns null,
                        // the in-memory settings are kept.
                        AppSettings = Settings.Load(AppSettingsFile) ?? AppSettings;
                        // check login & connection state
                        API.CheckState();
                        // The observer runs off the main thread, so both labels are set through
                        // InvokeOnMainThread. The lblConnect text set here is the exact string
                        // btnSend_Click and the import handlers compare against.
                        if (API.IsLoggedIn)
                            InvokeOnMainThread(() =>
                            {
                                lblLogin.StringValue = "Logged in!";
                                lblLogin.TextColor = NSColor.Green;
                            });
                        else
                            InvokeOnMainThread(() =>
                            {
                                lblLogin.StringValue = "WhatsApp is not logged in!";
                                lblLogin.TextColor = NSColor.Red;
                            });

                        if (API.IsConnected)
                            InvokeOnMainThread(() =>
                            {
                                lblConnect.StringValue = "WAPI is connected!";
                                lblConnect.TextColor = NSColor.Green;
                            });
                        else
                            InvokeOnMainThread(() =>
                            {
                                lblConnect.StringValue = "WAPI is not connected!";
                                lblConnect.TextColor = NSColor.Red;
                            });


                        // update income messages
                        UpdateIncomeMessages();

                        // check scheduler
                        if (AppSettings.CampaignSendingTime != null &&
                            AppSettings.CampaignSendingTime >= scheduler_from &&
                            AppSettings.CampaignSendingTime < scheduler_to)
                        {
                            // An existing token source is reused, so a campaign started from the
                            // button and then cancelled leaves a cancelled token; a new one is
                            // created only when the field is null.
                            if (cancellationTokenSource == null)
                                cancellationTokenSource = new System.Threading.CancellationTokenSource();
                            // SendCampaign updates AppKit labels, so it is started on the main
                            // thread. It is async void, so the log line after it marks that
                            // sending started, not that it finished.
                            InvokeOnMainThread(() => SendCampaign(cancellationTokenSource.Token, true));
                            AddToLog("The campaign was sent!");
                        }

                        AddToLog("All was checked!");
                    }
                    else
                    {
                        AddToLog("API is not inited! All processing was skipped");
                    }

                    // The next window starts exactly where this one ended, so windows stay back to
                    // back even when a pass takes longer than ten seconds.
                    scheduler_from = scheduler_to;
                    System.Threading.Thread.Sleep(delay_ms);
                }
            });
        }

        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();

            // Passed to the WhatsApp constructor in btnOpenWhatsApp_Click.
            AppPath =  AppContext.BaseDirectory;

            // init settings structure
            string localAppDataPath = Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
        
            // The settings file sits directly in the user's home folder under a fixed name.
            this.AppSettingsFile = localAppDataPath + "/settings-whatbot.cfg";
            try
            {
                // A missing file leaves AppSettings null, which the next check turns into new
                // defaults.
                if (System.IO.File.Exists(AppSettingsFile))
                    AppSettings = Settings.Load(AppSettingsFile);

                // Without a stored registration e-mail and code, the file is deleted and defaults
                // are used, so such a start never keeps earlier contacts or messages.
                if (AppSettings == null ||
                    string.IsNullOrEmpty(AppSettings.RegEmail) ||
                    string.IsNullOrEmpty(AppSettings.RegCode))
                {
                    System.IO.File.Delete(AppSettingsFile);
                    AppSettings = new Settings();
                }
            }
            catch (Exception ex)
            {
                // Any error while loading or checking leads to the same result: the file is
                // removed if present and default settings are used.
                Console.WriteLine("Errore nel caricamento delle impostazioni: " + ex.Message);
                if (System.IO.File.Exists(AppSettingsFile))
                    System.IO.File.Delete(AppSettingsFile);
                AppSettings = new Settings();
            }
            // the observer reloads this file, so a new copy's settings are created on disk
            AppSettings.Save(AppSettingsFile);

            // A result of 0 from IsValidRegData means demo mode, which btnImportWAContacts and
            // btnImportWAGroups then refuse.
            IsDemoVersion = (RegisterController.IsValidRegData(AppSettings.RegEmail, AppSettings.RegCode) == 0);
            Title = IsDemoVersion ? "WHATBOT 3.0.4 [UNREGISTERED]" : "WHATBOT 3.0.4 [REGISTERED]";

            // Stored in the AppDomain so code without a reference to this controller can read the
            // flag with GetData("IsDemoVersion").
            AppDomain.CurrentDomain.SetData("IsDemoVersion", IsDemoVersion);
        }

        public override NSObject RepresentedObject {
            get {
                return base.RepresentedObject;
            }
            set {
                base.RepresentedObject = value;
            }
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            // init values
            btnAutoReply.State = (AppSettings.AutoReply ? 1 : 0);

            // init autoreplies table
            if(tvAutoReply!=null)
            {
                // Each data source is built around the current list, and its delegate takes the
                // same data source. The null checks skip any table that is not connected in the
                // storyboard.
                AutoReplyDataSource = new AutoReplyDataSource(AppSettings.AutoReplies);
                tvAutoReply.DataSource = AutoReplyDataSource;
                tvAutoReply.Delegate = new AutoReplyDelegate(AutoReplyDataSource);
            }

            // init messages table
            if (tvReceivedMessages != null)
            {
                ReceivedMessagesDataSource = new ReceivedMessagesDataSource(AppSettings.ReceivedMessages);
                tvReceivedMessages.DataSource = ReceivedMessagesDataSource;
                tvReceivedMessages.Delegate = new ReceivedMessagesDelegate(ReceivedMessagesDataSource);
            }

            // init contacts table
            if (tvContacts != null)
            {
                ContactsDataSource = new ContactsDataSource(AppSettings.Contacts);
                tvContacts.DataSource = ContactsDataSource;
                tvContacts.Delegate = new ContactsDelegate(ContactsDataSource);

                // Fills the Total, Contacts and Groups labels from the contact list just bound.
                UpdateContactsStatistics();
            }

            // init attachments table
            if (tvAttachments != null)
            {
                AttachmentsDataSource = new AttachmentsDataSource(AppSettings.Attachments);
                tvAttachments.DataSource = AttachmentsDataSource;
                tvAttachments.Delegate = new AttachmentsDelegate(AttachmentsDataSource);
            }

            // init message
            if (AppSettings.Messages.Count == 0)
                AppSettings.Messages.Add("");
            // The storyboard provides one tab, so one tab is added for each message after the
            // first. With three messages, tabs labelled "Message 2" and "Message 3" are added.
            for (int i = 1; i < AppSettings.Messages.Count; i++)
            {
                NSTabViewItem item = new NSTabViewItem(tvMessages.Item(0));
                item.Label = string.Format("Message {0}", tvMessages.Count + 1);
                tvMessages.Add(item);
            }
            // DidSelect loads a tab's text into textMessage, and TextDidChange stores edits back
            // into the same index.
            tvMessages.DidSelect += TvMessages_DidSelect;
            // Only Messages[0] is loaded here, and only when the text view is still empty.
            if(textMessage.String.Length == 0)
                textMessage.InsertText(new NSString(AppSettings.Messages[0]));
            textMessage.TextDidChange += TbMsg_TextDidChange;
        }

        /// <summary>
        /// Replaces the whole text view with the stored text of the newly selected tab.
        /// MessageInitMode is set first so TbMsg_TextDidChange does not save that replacement as an
        /// edit.
        /// </summary>
        void TvMessages_DidSelect(object sender, NSTabViewItemEventArgs e)
        {
            if (AppSettings.Messages.Count == 0)
                AppSettings.Messages.Add("");
            for (int i = 0; i < tvMessages.Items.Length; i++)
            {
                if (tvMessages.Item(i) == tvMessages.Selected)
                {
                    try
                    {
                        MessageInitMode = true;
                        textMessage.SelectAll(textMessage);
                        textMessage.InsertText(new NSString(AppSettings.Messages[i]), textMessage.SelectedRange);
                    }
                    catch
                    {
                    }
                }
            }
            // Reset after the loop even if the insert threw, since exceptions inside are
            // swallowed.
            MessageInitMode = false;
        }

        /// <summary>
        /// Saves the settings file on every text change, after copying the text view into the
        /// Messages slot at the selected tab's index.
        /// </summary>
        void TbMsg_TextDidChange(object sender, EventArgs e)
        {
            if (MessageInitMode)
                return;
            
            if (AppSettings.Messages.Count == 0)
                AppSettings.Messages.Add("");
            for (int i = 0; i < tvMessages.Items.Length; i++)
            {
                if (tvMessages.Item(i) == tvMessages.Selected)
                {
                    try
                    {
                        AppSettings.Messages[i] = textMessage.String;
                    }
                    catch
                    {
                    }
                }
            }
            // Save reports failure with false; one retry follows after 500 ms and its result is
            // not checked.
            if (!AppSettings.Save(AppSettingsFile))
            {
                // retry saving
                System.Threading.Thread.Sleep(500);
                AppSettings.Save(AppSettingsFile);
            }
        }


        /// <summary>
        /// Each Update method hands the current AppSettings list to the existing data source and
        /// reloads the table. This is required after Settings.Load, because the data source still
        /// holds the old list.
        /// </summary>
        private void UpdateAutoReply()
        {
            AutoReplyDataSource.Update(AppSettings.AutoReplies);
            tvAutoReply.ReloadData();
        }

        private void UpdateReceivedMessages()
        {
            ReceivedMessagesDataSource.Update(AppSettings.ReceivedMessages);
            tvReceivedMessages.ReloadData();
        }

        private void UpdateContacts()
        {
            ContactsDataSource.Update(AppSettings.Contacts);
            tvContacts.ReloadData();

            UpdateContactsStatistics();
        }

        /// <summary>
        /// Empties textMessage by selecting all its text and inserting an empty string; AppSettings
        /// is not changed here.
        /// </summary>
        private void UpdateMessages()
        {
            textMessage.SelectAll(textMessage);
            textMessage.InsertText(new NSString(""), textMessage.SelectedRange);
        }

        private void UpdateAttachments()
        {
            AttachmentsDataSource.Update(AppSettings.Attachments);
            tvAttachments.ReloadData();
        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

        /// <summary>
        /// Each case calls base, casts the destination controller, sets it up and sets Presentor.
        /// If the cast fails the dialog is left as it is, and an unknown identifier does nothing,
        /// not even the base call.
        /// </summary>
        public override void PrepareForSegue(NSStoryboardSegue segue, NSObject sender)
        {
            string identifier = segue.Identifier;

            switch (identifier)
            {
                case "SegueImportManually":
                    base.PrepareForSegue(segue, sender);

                    ImportManuallyController ImportManuallyDialog = segue.DestinationController as ImportManuallyController;
                    if (ImportManuallyDialog != null)
                    {
                        ImportManuallyDialog.DialogAccepted += (s, e) =>
                        {
                            // copy unique items
                            foreach (Contact c in ImportManuallyDialog.Contacts)
                            {
                                int index = AppSettings.Contacts.FindLastIndex((x) => x.ID == c.ID);
                                if (index == -1)
                                {
                                    if (c.Name.Trim() != "")
                                        AppSettings.Contacts.Add(c);
                                }
                                else
                                    AppSettings.Contacts[index].Name = c.Name != "" ? c.Name : AppSettings.Contacts[index].Name;
                            }
                            // save settings
                            AppSettings.Save(AppSettingsFile);
                            // update view
                            UpdateContacts();
                        };

                        // The manual-import dialog also receives the settings path, while the file
                        // import below gets only Presentor.
                        ImportManuallyDialog.SettingsFileName = AppSettingsFile;
                        ImportManuallyDialog.Presentor = this;
                    }

                    break;
                case "SegueImportFromFile":
                    base.PrepareForSegue(segue, sender);

                    ImportFromFileController ImportFromFileDialog = segue.DestinationController as ImportFromFileController;
                    if (ImportFromFileDialog != null)
                    {
                        ImportFromFileDialog.DialogAccepted += (s, e) =>
                        {
                            // copy unique items
                            foreach (Contact c in ImportFromFileDialog.Contacts)
                            {
                                int index = AppSettings.Contacts.FindLastIndex((x) => x.ID == c.ID);
                                if (index == -1)
                                {
                                    if (c.Name.Trim() != "")
                                        AppSettings.Contacts.Add(c);
                                }
                                else
                                    AppSettings.Contacts[index].Name = c.Name != "" ? c.Name : AppSettings.Contacts[index].Name;
                            }
                            // save settings
                            AppSettings.Save(AppSettingsFile);
                            // update view
                            UpdateContacts();
                        };

                        ImportFromFileDialog.Presentor = this;
                    }

                    break;
                case "SegueNumbersFilter":
                    base.PrepareForSegue(segue, sender);
                    NumbersFilterController NumbersFilterControlller = segue.DestinationController as NumbersFilterController;
                    if (NumbersFilterControlller != null)
                    {
                        // The filter dialog edits the settings file itself, so the accepted
                        // handler reloads AppSettings from disk before refreshing the contacts
                        // table.
                        NumbersFilterControlller.DialogAccepted += (s, e) =>
                        {
                            // load state (if it is changed in other dialog)
                            AppSettings = Settings.Load(AppSettingsFile);
                            // update view
                            UpdateContacts();
                        };
                        
                        NumbersFilterControlller.AppSettingsFile = AppSettingsFile;
                        NumbersFilterControlller.Presentor = this;
                    }

                    break;

                case "SegueInsertSpintax":
                    base.PrepareForSegue(segue, sender);

                    InsertSpintaxController InsertSpintaxControllerDialog = segue.DestinationController as InsertSpintaxController;
                    if (InsertSpintaxControllerDialog != null)
                    {
                        // The spintax text goes into an NSTextView found inside the selected tab's
                        // view: its first subview, that view's first subview, then that view's
                        // third child. It is inserted at that text view's selection, and any
                        // failure is only written to the console.
                        InsertSpintaxControllerDialog.DialogAccepted += (s, e) =>
                        {
                            try
                            {
                                // get selected tab
                                var selectedTab = this.tvMessages?.Selected;
                                if (selectedTab?.View?.Subviews.Length > 0)
                                {
                                    // Get safe access to the subviews
                                    var firstSubview = selectedTab.View.Subviews?.FirstOrDefault();
                                    var secondSubview = firstSubview?.Subviews?.FirstOrDefault();
                                    var textView = secondSubview?.Subviews?.ElementAtOrDefault(2) as NSTextView;

                                    if (textView != null && !string.IsNullOrEmpty(InsertSpintaxControllerDialog.Spintax))
                                    {
                                        var spintaxMessage = new NSString(InsertSpintaxControllerDialog.Spintax);
                                        textView.InsertText(spintaxMessage, textView.SelectedRange);
                                    }
                                    else
                                    {
                                        Console.WriteLine("NSTextView is null or Spintax is empty.");
                                    }
                                }
                                else
                                {
                                    Console.WriteLine("View hierarchy is not properly initialized.");
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine($"Error during Spintax insertion: {ex.Message}");
                            }
                        };

                        InsertSpintaxControllerDialog.Presentor = this;
                    }

                    break;
                case "SegueAddPhotos":
                    base.PrepareForSegue(segue, sender);

                    AddAttachmentController DialogPhotos = segue.DestinationController as AddAttachmentController;
                    if (DialogPhotos != null)
                    {
                        // The Type string given here is stored on the attachment, and SendCampaign
                        // sends only attachments whose Type is "Photos", "Documents" or
                        // "Stickers".
                        DialogPhotos.Type = "Photos";
                        DialogPhotos.DialogAccepted += (s, e) =>
                        {
                            // add a new record to the table
                            AppSettings.Attachments.Add(new Attachment()
                            {
                                FileName = DialogPhotos.FileName,
                                Type = DialogPhotos.Type,
                                Caption = DialogPhotos.Caption
                            });
                            // save settings
                            AppSettings.Save(AppSettingsFile);
                            // update view
                            UpdateAttachments();
                        };

                        DialogPhotos.Presentor = this;
                    }

                    break;
                case "SegueAddDocuments":
                    base.PrepareForSegue(segue, sender);

                    AddAttachmentController DialogDocuments = segue.DestinationController as AddAttachmentController;
                    if (DialogDocuments != null)
                    {
                        DialogDocuments.Type = "Documents";
                        DialogDocuments.DialogAccepted += (s, e) =>
                        {
                            // add a new record to the table
                            AppSettings.Attachments.Add(new Attachment()
                            {
                                FileName = DialogDocuments.FileName,
                                Type = DialogDocuments.Type,
                                Caption = DialogDocuments.Caption
                            });
                            // save settings
                            AppSettings.Save(AppSettingsFile);
                            // update view
                            UpdateAttachments();
                        };

                        DialogDocuments.Presentor = this;
                    }

                    break;
                case "SegueAddStickers":
                    base.PrepareForSegue(segue, sender);

                    AddAttachmentController DialogStickers = segue.DestinationController as AddAttachmentController;
                    if (DialogStickers != null)
                    {
                        DialogStickers.Type = "Stickers";
                        DialogStickers.DialogAccepted += (s, e) =>
                        {
                            // add a new record to the table
                            AppSettings.Attachments.Add(new Attachment()
                            {
                                FileName = DialogStickers.FileName,
                                Type = DialogStickers.Type,
                                Caption = DialogStickers.Caption
                            });
                            // save settings
                            AppSettings.Save(AppSettingsFile);
                            // update view
                            UpdateAttachments();
                        };

                        DialogStickers.Presentor = this;
                    }

                    break;
                case "SegueAddRule":
                    base.PrepareForSegue(segue, sender);

                    AutoReplyRuleController DialogAddRule = segue.DestinationController as AutoReplyRuleController;
                    if (DialogAddRule != null)
                    {
                        // Opens with empty fields and a new attachment list; on accept the values
                        // become a new AutoReply added at the end of the rules.
                        DialogAddRule.Title = "Add Autoreply Rule";
                        DialogAddRule.Attachments = new List<Attachment>();
                        DialogAddRule.RuleName = "";
                        DialogAddRule.Keywords = "";
                        DialogAddRule.State = false;
                        DialogAddRule.Message = "";
                        DialogAddRule.DialogAccepted += (s, e) =>
                        {
                            // add a new record to the table
                            AutoReply Rule = new AutoReply()
                            {
                                Name = DialogAddRule.RuleName,
                                Keywords = DialogAddRule.Keywords,
                                State = DialogAddRule.State,
                                Message = DialogAddRule.Message,
                                Attachments = DialogAddRule.Attachments
                            };
                            
                            AppSettings.AutoReplies.Add(Rule);
                            // save settings
                            AppSettings.Save(AppSettingsFile);
                            // update view
                            UpdateAutoReply();
                        };

                        DialogAddRule.Presentor = this;
                    }

                    break;
                // Same add-rule setup as SegueAddRule, reached from the top menu.
                case "SegueAddRuleTopMenu":
                    base.PrepareForSegue(segue, sender);

                    AutoReplyRuleController DialogAddRule2 = segue.DestinationController as AutoReplyRuleController;
                    if (DialogAddRule2 != null)
                    {
                        DialogAddRule2.Title = "Add Autoreply Rule";
                        DialogAddRule2.Attachments = new List<Attachment>();
                        DialogAddRule2.RuleName = "";
                        DialogAddRule2.Keywords = "";
                        DialogAddRule2.State = false;
                        DialogAddRule2.Message = "";
                        DialogAddRule2.DialogAccepted += (s, e) =>
                        {
                            // add a new record to the table
                            AutoReply Rule = new AutoReply()
                            {
                                Name = DialogAddRule2.RuleName,
                                Keywords = DialogAddRule2.Keywords,
                                State = DialogAddRule2.State,
                                Message = DialogAddRule2.Message,
                                Attachments = DialogAddRule2.Attachments
                            };
                            
                            AppSettings.AutoReplies.Add(Rule);
                            // save settings
                            AppSettings.Save(AppSettingsFile);
                            // update view
                            UpdateAutoReply();
                        };

                        DialogAddRule2.Presentor = this;
                    }

                    break;

                case "SegueWelcomeMessage":
                    base.PrepareForSegue(segue, sender);

                    AutoReplyRuleController WelcomeDialog = segue.DestinationController as AutoReplyRuleController;
                    if (WelcomeDialog != null)
                    {
                        WelcomeDialog.Title = "Welcome Message";
                        // The dialog receives the WelcomeAttachments list itself rather than a
                        // copy, and on accept the list and WelcomeMessage it returns are stored
                        // back.
                        WelcomeDialog.Attachments = AppSettings.WelcomeAttachments;
                        WelcomeDialog.RuleName = "Hide";
                        WelcomeDialog.Keywords = "Hide";
                        WelcomeDialog.State = false;
                        WelcomeDialog.Message = AppSettings.WelcomeMessage;
                        WelcomeDialog.DialogAccepted += (s, e) =>
                        {
                            AppSettings.WelcomeMessage = WelcomeDialog.Message;
                            AppSettings.WelcomeAttachments = WelcomeDialog.Attachments;
                            // save settings
                            AppSettings.Save(AppSettingsFile);
                            // update view
                            UpdateAutoReply();
                        };

                        WelcomeDialog.Presentor = this;
                    }

                    break;
                case "SegueEditRule":
                    base.PrepareForSegue(segue, sender);

                    AutoReplyRuleController DialogEditRule = segue.DestinationController as AutoReplyRuleController;
                    if (DialogEditRule != null)
                    {
                        DialogEditRule.Title = "Edit Autoreply Rule";
                        // With no selected row, the dialog edits a blank rule, and the accepted
                        // handler stores nothing because it checks the selection again.
                        AutoReply Rule = new AutoReply();
                        if (tvAutoReply.SelectedRowCount > 0)
                            Rule = AppSettings.AutoReplies[(int)tvAutoReply.SelectedRow];
                        DialogEditRule.Attachments = Rule.Attachments;
                        DialogEditRule.RuleName = Rule.Name;
                        DialogEditRule.Keywords = Rule.Keywords;
                        DialogEditRule.State = Rule.State;
                        DialogEditRule.Message = Rule.Message;
                        DialogEditRule.DialogAccepted += (s, e) =>
                        {
                            // add a new record to the table
                            AutoReply RuleEdited = new AutoReply()
                            {
                                Name = DialogEditRule.RuleName,
                                Keywords = DialogEditRule.Keywords,
                                State = DialogEditRule.State,
                                Message = DialogEditRule.Message,
                                Attachments = DialogEditRule.Attachments
                            };
                            
                            // The row index is read when the dialog is accepted, and the edited
                            // rule replaces whatever row is selected at that moment.
                            if (tvAutoReply.SelectedRowCount > 0)
                                AppSettings.AutoReplies[(int)tvAutoReply.SelectedRow] = RuleEdited;
                            // save settings
                            AppSettings.Save(AppSettingsFile);
                            // update view
                            UpdateAutoReply();
                        };

                        DialogEditRule.Presentor = this;
                    }

                    break;
                case "SequeSentCampaign":
                    base.PrepareForSegue(segue, sender);

                    SentCampaignsController SentCampaignsControlller = segue.DestinationController as SentCampaignsController;
                    if (SentCampaignsControlller != null)
                    {
                        SentCampaignsControlller.SettingsFileName = AppSettingsFile;
                        SentCampaignsControlller.DialogAccepted += (s, e) =>
                        {
                        };

                        SentCampaignsControlller.Presentor = this;
                    }

                    break;

                case "SegueReceivedMessages":
                    base.PrepareForSegue(segue, sender);

                    ReceivedMessagesController ReceivedMessagesControlller = segue.DestinationController as ReceivedMessagesController;
                    if (ReceivedMessagesControlller != null)
                    {
                        ReceivedMessagesControlller.SettingsFileName = AppSettingsFile;
                        ReceivedMessagesControlller.DialogAccepted += (s, e) =>
                        {
                            // load state
                            AppSettings = Settings.Load(AppSettingsFile);
                            // update view
                            UpdateReceivedMessages();
                        };

                        ReceivedMessagesControlller.Presentor = this;
                    }

                    break;
                case "SegueScheduler":
                    base.PrepareForSegue(segue, sender);

                    SchedulerController SchedulerControlller = segue.DestinationController as SchedulerController;
                    if (SchedulerControlller != null)
                    {
                        SchedulerControlller.SettingsFileName = AppSettingsFile;
                        SchedulerControlller.DialogAccepted += (s, e) => 
                        {
                            // The scheduler dialog writes the sending time to the file, so
                            // AppSettings is reloaded. Because the observer skips everything while
                            // API is null, the user is offered to start WhatsApp.
                            AppSettings = Settings.Load(AppSettingsFile);
                            // need to run WhatsApp for sending campaigns
                            if(API==null)
                            {
                                if (Dialog(
                                    "You need to be logged in WhatsApp to scheduler sending of campaign! Do you want to run WhatsApp?",
                                    "Scheduler sending",
                                    "Yes",
                                    "No"))
                                    RunWhatsApp();
                            }
                        };

                        // Cancelling also reloads, dropping any in-memory changes in favor of the
                        // file's contents.
                        SchedulerControlller.DialogCanceled += (s, e) => { AppSettings = Settings.Load(AppSettingsFile); };

                        SchedulerControlller.Presentor = this;
                    }

                    break;
                case "SegueSettings":
                    base.PrepareForSegue(segue, sender);

                    SettingsController SettingsControlller = segue.DestinationController as SettingsController;
                    if (SettingsControlller != null)
                    {
                        SettingsControlller.SettingsFileName = AppSettingsFile;
                        // The settings dialog writes the file itself, and accepting only reloads
                        // AppSettings.
                        SettingsControlller.DialogAccepted += (s, e) => { AppSettings = Settings.Load(AppSettingsFile); };

                        SettingsControlller.Presentor = this;
                    }
                    break;
            }
        }

        /// <summary>
        /// Called from the observer thread on every pass. It does work only when the connection is
        /// up and auto-reply is on. Each new message (an ID not yet in ReceivedMessages) is stored,
        /// may trigger a welcome message, and is then checked against every auto-reply rule.
        /// Settings are saved afterwards and the received-messages table is refreshed on the main
        /// thread.
        /// </summary>
        private void UpdateIncomeMessages()
        {
            if (API.IsConnected && AppSettings.AutoReply)
            {
                List<ReceivedMessage> Messages = API.GetNewMessages();
                AddToLog($"    UpdateIncomeMessages - loaded {Messages.Count} messages!");
                foreach (var Message in Messages)
                {
                    // add to log
                    if (AppSettings.ReceivedMessages.Find((x) => x.ID == Message.ID) == null)
                    {
                        AppSettings.ReceivedMessages.Add(Message);

                        // add to scheduled welcome messages
                        WelcomeSentMessage LastWelcome = AppSettings.WelcomeSentMessages.FindLast((x) => x.Contact.ID == Message.SenderContact.ID);
                        // A welcome is sent when there is welcome text or welcome attachments, the
                        // sender has had no welcome in the last 12 hours, and the sender ID is not
                        // a group ("@g.us"). If the last welcome was at 08:00, a message at 19:00
                        // gets none, since 20:00 is not before 19:00, but one at 20:30 does.
                        if (AppSettings.AutoReply &&
                            (AppSettings.WelcomeMessage != "" || AppSettings.WelcomeAttachments.Count > 0) &&
                            (LastWelcome == null || (LastWelcome != null && LastWelcome.SentAt.AddHours(12) < DateTime.Now)) &&
                            !Message.SenderContact.ID.ToString().Contains("@g.us"))
                        {
                            // send welcome message
                            if (AppSettings.WelcomeMessage != "")
                            {
                                string msg = CreateMessage(AppSettings.WelcomeMessage, Message.SenderContact);
                                API.SendMessageToID(Message.SenderContact.ID, msg);
                                // One WelcomeSentMessage is recorded for the text and one for each
                                // attachment; FindLast above uses the newest record for the
                                // 12-hour test.
                                AppSettings.WelcomeSentMessages.Add(new WelcomeSentMessage() { SentAt = DateTime.Now, Contact = Message.SenderContact });
                            }

                            // send welcome attachments
                            if (AppSettings.WelcomeAttachments.Count > 0)
                            {
                                foreach (var attach in AppSettings.WelcomeAttachments)
                                {
                                    API.SendFile(attach.FileName, Message.SenderContact.ID, CreateMessage(attach.Caption, Message.SenderContact));
                                    AppSettings.WelcomeSentMessages.Add(new WelcomeSentMessage() { SentAt = DateTime.Now, Contact = Message.SenderContact });
                                }
                            }
                        }

                        // select proper autoreply
                        if (AppSettings.AutoReplies.Count > 0 && !Message.SenderContact.ID.ToString().Contains("@g.us"))
                        {
                            // check all rules if there are any match
                            // if yes, them send appropriate message
                            foreach (var AutoReply in AppSettings.AutoReplies)
                            {
                                // Keywords are comma-separated and trimmed, and empty ones are
                                // ignored. Each one is matched as a case-insensitive substring, so
                                // the keywords "price, cost" match "What's the COST?". Every rule
                                // with a matching keyword sends its own reply.
                                string[] Keywords = AutoReply.Keywords.Trim().Split(',');
                                foreach (string keyword in Keywords)
                                {
                                    if (keyword.Trim() != "" && Message.Message.IndexOf(keyword.Trim(), StringComparison.InvariantCultureIgnoreCase) > -1)
                                    {
                                        // send autoreply
                                        if (AutoReply.Message.Trim() != "")
                                        {
                                            string msg = CreateMessage(AutoReply.Message, Message.SenderContact);
                                            API.SendMessageToID(Message.SenderContact.ID, msg);
                                        }

                                        if (AutoReply.Attachments.Count > 0)
                                        {
                                            foreach (Attachment attach in AutoReply.Attachments)
                                            {
                                                API.SendFile(attach.FileName, Message.SenderContact.ID, CreateMessage(attach.Caption, Message.SenderContact));
                                            }
                                        }
                                        // one reply a rule, however many of its keywords match
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                AddToLog("    UpdateIncomeMessages - messages were processed!");


                // Saves on every pass that reaches this branch, even if no new messages arrived.
                AppSettings.Save(AppSettingsFile);

                // update list of received messages
                InvokeOnMainThread(UpdateReceivedMessages);

            }
            else
            {
                AddToLog($"    UpdateIncomeMessages - skipped");
            }
        }

        /// <summary>
        /// Runs on the main thread (from btnSend_Click or the observer). For each contact it sends
        /// every message, then every attachment, updates the status label and waits 500 ms.
        /// Cancellation is checked before each item and causes an early return, so no SentCampaign
        /// record is added and the status label stays visible.
        /// </summary>
        private async void SendCampaign(System.Threading.CancellationToken cancellationToken, bool Scheduler = false)
        {
            try
            {
                if (API != null && API.IsLoggedIn && API.IsConnected)
                {
                    lblSendingStatus.Hidden = false;
                    // Counts only text messages the API reports as sent. Attachments are not
                    // counted, and SendingDelay uses this number to decide when to take a longer
                    // pause.
                    int MessagesSent = 0;
                    for (int i = 0; i < AppSettings.Contacts.Count; i++)
                    {
                        var localToken = cancellationToken;
                        if (localToken.IsCancellationRequested)
                            return;
                        // if campaign has messages, send it
                        #region Campaign

                        for (int i_msg = 0; i_msg < AppSettings.Messages.Count; i_msg++)
                        {
                            try
                            {
                                if (localToken.IsCancellationRequested)
                                    return;
                            }
                            catch { }
                            // create message
                            string MsgContent = CreateMessage(AppSettings.Messages[i_msg], AppSettings.Contacts[i]);

                            // send message
                            if (API.SendMessageToID(AppSettings.Contacts[i].ID, MsgContent))
                                MessagesSent++;

                            // sending delay
                            await SendingDelay(MessagesSent);
                        }

                        // send attachments
                        for (int i_attachment = 0; i_attachment < AppSettings.Attachments.Count; i_attachment++)
                        {
                            try
                            {
                                if (localToken.IsCancellationRequested)
                                    return;
                            }
                            catch { }
                            // Attachments of any other Type are skipped without a delay.
                            if (AppSettings.Attachments[i_attachment].Type == "Photos" ||
                                AppSettings.Attachments[i_attachment].Type == "Documents" ||
                                AppSettings.Attachments[i_attachment].Type == "Stickers")
                            {
                                API.SendFile(
                                    AppSettings.Attachments[i_attachment].FileName,
                                    AppSettings.Contacts[i].ID,
                                    CreateMessage(AppSettings.Attachments[i_attachment].Caption, AppSettings.Contacts[i]));

                                // sending delay
                                await SendingDelay(MessagesSent);
                            }
                        }

                        #endregion                        

                        // update status
                        lblSendingStatus.StringValue = string.Format("Sending messages {0} from {1} ({2}%)...", i+1, AppSettings.Contacts.Count, Math.Round(100.0 * (i) / AppSettings.Contacts.Count, 2));

                        // The percentage above uses the index before it moves on, so with four
                        // contacts the first shows "1 from 4 (0%)" and the last "4 from 4 (75%)".
                        try
                        {
                            if (localToken.IsCancellationRequested)
                                return;
                        }
                        catch { }
                        // Task.Delay with the token throws when cancelled, and the outer empty
                        // catch ends the run without a dialog or a SentCampaign record.
                        await Task.Delay(500, localToken);
                    }

                    // save campaign information
                    AppSettings.SentCampaigns.Add(new SentCampaign() { Date = DateTime.Now, SentMessages = MessagesSent });
                    AppSettings.Save(AppSettingsFile);
                    // sending is done
                    if (!Scheduler)
                        Dialog("Campaign was sent!", "Sending", "Ok");
                    lblSendingStatus.Hidden = true;
                }
                else
                {
                    // Reached when API is missing, not logged in or not connected; answering "Yes"
                    // starts WhatsApp through btnOpenWhatsApp_Click.
                    if (Dialog("This action requires running WhatsApp! Do you want to run WhatsApp?", "Sending", "Yes", "No"))
                        btnOpenWhatsApp_Click(null);
                }
                
            }
            catch { }
        }

        /// <summary>
        /// Waits a random time between DelayStart and DelayEnd seconds; with 2 and 5 and NextDouble
        /// 0.5, the wait is 3500 ms. It then adds SleepFor seconds when sleep is on and
        /// MessagesSent is a multiple of SleepAfter. That includes 0, and any call after an
        /// attachment where the count has not changed.
        /// </summary>
        private async Task SendingDelay(int MessagesSent)
        {
            int delay_send_ms = (int)Math.Round(AppSettings.DelayStart * 1000 + rnd.NextDouble() * (AppSettings.DelayEnd - AppSettings.DelayStart) * 1000);

            // sending delay
            await Task.Delay(delay_send_ms);

            // sleeping
            // pause for 1 min each batch msgs
            if (AppSettings.ActivateSleep && AppSettings.SleepAfter > 0 && MessagesSent % AppSettings.SleepAfter == 0)
            {
                await Task.Delay(AppSettings.SleepFor*1000);
            }
        }

        /// <summary>
        /// Fills the placeholder tags from the contact, then resolves spintax, then adjusts quotes
        /// and line breaks. The name is split on single spaces, so "Ann Marie Lee" gives FirstName
        /// "Ann" and LastName "Marie". Variables must hold at least five entries. One random number
        /// is drawn per call, so every [[RandomTag]] in a message gets the same value between
        /// 1,000,000 and 2,000,000.
        /// </summary>
        private string CreateMessage(string Template, Contact Contact)
        {
            string[] name_subs = Contact.Name.Split(' ');
            string FirstName = name_subs.Length > 0 ? name_subs[0].Trim() : "";
            string LastName = name_subs.Length > 1 ? name_subs[1].Trim() : "";

            string msg = Template.Replace("[[FullName]]", Contact.Name.Trim());
            msg = msg.Replace("[[FirstName]]", FirstName);
            msg = msg.Replace("[[LastName]]", LastName);
            msg = msg.Replace("[[Var1]]", Contact.Variables[0].Trim() != "" ? Contact.Variables[0].Trim() : "");
            msg = msg.Replace("[[Var2]]", Contact.Variables[1].Trim() != "" ? Contact.Variables[1].Trim() : "");
            msg = msg.Replace("[[Var3]]", Contact.Variables[2].Trim() != "" ? Contact.Variables[2].Trim() : "");
            msg = msg.Replace("[[Var4]]", Contact.Variables[3].Trim() != "" ? Contact.Variables[3].Trim() : "");
            msg = msg.Replace("[[Var5]]", Contact.Variables[4].Trim() != "" ? Contact.Variables[4].Trim() : "");
            msg = msg.Replace("[[RandomTag]]", ((int)(Math.Round(1000000 + 1000000 * rnd.NextDouble()))).ToString());
            // Spintax is resolved after the tags are filled, so tags inside {{a|b}} options are
            // already replaced.
            msg = ApplySpinText(msg);

            // process formatting
            msg = msg.Replace("'", "’"); // replace signle quote
            // Line breaks become the two characters backslash and n, and single quotes become a
            // typographic apostrophe, before the text goes to the API.
            msg = msg.Replace("\n", "\\n"); // process new line
            msg = msg.Replace(System.Environment.NewLine, "\\n"); // process new line

            return msg;
        }

        /// <summary>
        /// Replaces each {{a|b|c}} group with one option picked at random. Because string.Replace
        /// changes every identical copy, two copies of "{{Hi|Hello}}" get the same choice. The
        /// pattern excludes '}', so groups cannot be nested, and "{{}}" is simply removed.
        /// </summary>
        private string ApplySpinText(string message)
        {
            string pattern = @"\{\{([^}]*)\}\}";
            Random _random = new Random();
            MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(message, pattern);

            foreach (System.Text.RegularExpressions.Match match in matches)
            {
                string fullMatch = match.Value;
                string matchedString = match.Groups[1].Value;
                string[] options = matchedString.Split('|');
                string replacement = options[_random.Next(0, options.Length)];
                message = message.Replace(fullMatch, replacement);
            }

            return message;
        }

        /// <summary>
        /// Log output goes to the console only.
        /// </summary>
        private void AddToLog(string Message)
        {
            Console.WriteLine(Message);
        }

        /// <summary>
        /// Builds the registration controller from the storyboard and shows it as a modal window.
        /// On accept, settings are reloaded from the file the dialog writes, and the window title
        /// changes if the dialog reports a registered version.
        /// </summary>
        public void RegistrationDialog()
        {
            var reg_dialog = (Storyboard.InstantiateControllerWithIdentifier("RegisterViewID") as RegisterController);
            reg_dialog.Presentor = this;
            reg_dialog.SettingsFileName = AppSettingsFile;
            reg_dialog.DialogAccepted += (s, e) =>
            {
                Console.WriteLine("Dialog accepted");
                AppSettings = Settings.Load(AppSettingsFile);
                if (!reg_dialog.IsDemoVersion)
                {
                    InvokeOnMainThread(() =>
                    {
                        this.Title = "WhatBot";
                    });
                }
            };

            PresentViewControllerAsModalWindow(reg_dialog);
        }

        // messagebox
        public static bool Dialog(string Message, string Title, string Button1 = "", string Button2 = "")
        {
            // Returns true for the first button: NSAlert returns 1000 for its first button, and 1
            // is also accepted. Button2 is added only when non-empty, so one-button alerts return
            // true when dismissed with it.
            NSAlert alert = new NSAlert
            {
                AlertStyle = NSAlertStyle.Warning,
                InformativeText = Message,
                MessageText = Title
            };
            alert.AddButton(Button1);
            if (Button2 != "")
                alert.AddButton(Button2);
            alert.Layout();
            var result = alert.RunModal();
            if (result == 1 || result == 1000)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Public entry point to the same startup as the Open WhatsApp button, used by the
        /// scheduler's accepted handler.
        /// </summary>
        public void RunWhatsApp()
        {
            btnOpenWhatsApp_Click(null);            
        }

        /// <summary>
        /// Counts by substring: IDs containing "c.us" are contacts and those containing "g.us" are
        /// groups. IDs with neither are counted only in Total.
        /// </summary>
        private void UpdateContactsStatistics()
        {
            lblContactsTotal.StringValue = string.Format("Total: {0}", AppSettings.Contacts.Count);
            lblContactsContacts.StringValue = string.Format("Contacts: {0}", AppSettings.Contacts.FindAll((x) => x.ID.Contains("c.us")).Count);
            lblContactsGroups.StringValue = string.Format("Groups: {0}", AppSettings.Contacts.FindAll((x) => x.ID.Contains("g.us")).Count);
        }

        /// <summary>
        /// Runs on the main thread and blocks it while API.GetContacts runs. It then merges
        /// API.Contacts with the same rules as the import dialogs: new IDs need a non-blank name,
        /// and existing IDs take a non-empty name.
        /// </summary>
        private void ImportContactsFromWhatsApp()
        {
            API.GetContacts();
            // copy unique items
            foreach (Contact c in API.Contacts)
            {
                int index = AppSettings.Contacts.FindLastIndex((x) => x.ID == c.ID);
                if (index == -1)
                {
                    if (c.Name.Trim() != "")
                        AppSettings.Contacts.Add(c);
                }
                else
                    AppSettings.Contacts[index].Name = c.Name != "" ? c.Name : AppSettings.Contacts[index].Name;
            }
            // save settings
            AppSettings.Save(AppSettingsFile);
            // update view
            UpdateContacts();
        }

        /// <summary>
        /// API.GetGroups is expected to leave its results in API.Contacts, which is then merged
        /// into the contact list like individual contacts.
        /// </summary>
        private void ImportGroupsFromWhatsApp()
        {
            API.GetGroups();
            // copy unique items
            foreach (Contact c in API.Contacts)
            {
                int index = AppSettings.Contacts.FindLastIndex((x) => x.ID == c.ID);
                if (index == -1)
                {
                    if (c.Name.Trim() != "")
                        AppSettings.Contacts.Add(c);
                }
                else
                    AppSettings.Contacts[index].Name = c.Name != "" ? c.Name : AppSettings.Contacts[index].Name;
            }
            // save settings
            AppSettings.Save(AppSettingsFile);
            // update view
            UpdateContacts();
        }
    }
}
