/*
 * Handles the main window's buttons and pop-up menus. Most handlers change one of the shared
 * AppSettings lists (messages, contacts, attachments, auto-reply rules or received messages), save
 * the whole object to AppSettingsFile, and then call the matching Update method so the bound table
 * reloads. Message tabs in tvMessages line up by index with AppSettings.Messages, so adding,
 * deleting and resetting messages always change both together. Actions that need WhatsApp check
 * the exact text of lblConnect, which the polling thread in btnOpenWhatsApp_Click and the observer
 * task write. Sending runs under a new CancellationTokenSource, and btnStop_Click cancels it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Foundation;
using AppKit;
using WhatBot.Data;
using WhatBot.WAPIobjects;

namespace WhatBot
{
    public partial class ViewController : NSViewController
    {
        // add message
        partial void btnAddMessage_Click(NSObject sender)
        {
            // The label counts from one past the current tab count, so with two tabs the new one
            // is "Message 3". The empty string added after it keeps tab index i paired with
            // AppSettings.Messages[i], which TbMsg_TextDidChange and TvMessages_DidSelect rely on.
            NSTabViewItem item = new NSTabViewItem(tvMessages.Item(0));
            item.Label = string.Format("Message {0}", tvMessages.Count + 1);
            tvMessages.Add(item);
            AppSettings.Messages.Add("");
            AppSettings.Save(AppSettingsFile);
        }

        /// <summary>
        /// Opens the attachment-type menu at the sending button's accessibility frame origin; the
        /// menu items lead to the SegueAdd* segues that create attachment records.
        /// </summary>
        partial void btnAttachmentsAdd_Click(Foundation.NSObject sender)
        {
            NSButton btn = sender as NSButton;
            menuAttachFile.PopUpMenu(null, btn.AccessibilityFrame.Location, null);
        }

        partial void btnAttachmentsClear_Click(Foundation.NSObject sender)
        {
            // Dialog returns true only for the first button ("Yes"), so "No" or closing the alert
            // leaves the list untouched.
            if (Dialog("Are you sure to delete all attached files?", "Attachments delete", "Yes", "No"))
            {
                AppSettings.Attachments.Clear();
                AppSettings.Save(AppSettingsFile);
                UpdateAttachments();
            }
        }

        partial void btnAutoReply_Click(NSObject sender)
        {
            // State 1 is the switch's on position; any other state turns auto-reply off. The
            // observer's UpdateIncomeMessages reads this flag on each pass.
            if (btnAutoReply.State == 1)
                AppSettings.AutoReply = true;
            else
                AppSettings.AutoReply = false;
            AppSettings.Save(AppSettingsFile);
        }

        partial void btnAutoReplyClear(NSObject sender)
        {
            if (Dialog("Do you want to delete all rules?", "Delete rules", "Yes", "No"))
            {
                AppSettings.AutoReplies.Clear();
                AppSettings.Save(AppSettingsFile);
                UpdateAutoReply();
            }
        }

        /// <summary>
        /// Removes only the row at tvAutoReply.SelectedRow, so one rule goes per click even if
        /// several rows are selected.
        /// </summary>
        partial void btnAutoReplyDelete(NSObject sender)
        {
            if (tvAutoReply.SelectedRowCount > 0)
            {
                AppSettings.AutoReplies.RemoveAt((int)tvAutoReply.SelectedRow);
                AppSettings.Save(AppSettingsFile);
                UpdateAutoReply();
            }
            else
            {
                Dialog("Please select rule at first!", "Delete rule", "Ok");
            }
        }

        partial void btnAutoReplyMenu_Click(Foundation.NSObject sender)
        {
            NSButton btn = sender as NSButton;
            menuAutoReply.PopUpMenu(null, btn.AccessibilityFrame.Location, null);
        }

        partial void btnAutoReplyRules_Click(Foundation.NSObject sender)
        {

        }

        partial void btnClearContacts_Click(NSObject sender)
        {
            if (Dialog("Do you really want to clear contacts?", "Clear contacts", "Yes", "No"))
            {
                AppSettings.Contacts.Clear();
                AppSettings.Save(AppSettingsFile);
                UpdateContacts();
            }
        }

        partial void btnClearReceivedMessages_Click(NSObject sender)
        {
            if (Dialog("Do you really want to delete all received messages?", "Received messages", "Yes", "No"))
            {
                AppSettings.ReceivedMessages.Clear();
                AppSettings.Save(AppSettingsFile);
                UpdateReceivedMessages();
            }
        }

        /// <summary>
        /// Asks first for a selection and then for confirmation, and changes nothing unless both
        /// pass.
        /// </summary>
        partial void btnDeleteContacts_Click(NSObject sender)
        {
            if (tvContacts.SelectedRowCount == 0)
                Dialog("Please select contacts!", "Delete contacts", "Ok");
            else if (Dialog("Do you really want to delete selected contacts?", "Delete contacts", "Yes", "No"))
            {
                // get selected values
                // (do not use values by indexes because deleting operation can change indexes values))
                List<string> SelectedIDs = new List<string>();
                // Each selected row index is turned into the contact's ID now, because removing
                // one contact shifts the rows after it. With rows 2 and 5 selected, deleting row 2
                // first would move the old row 5 to index 4.
                foreach (var Row in tvContacts.SelectedRows)
                    SelectedIDs.Add(AppSettings.Contacts[(int)Row].ID);
                // delete
                do
                {
                    // FindLastIndex searches from the end, so if two contacts share an ID, the
                    // later one is removed first. The loop runs at least once, which is fine
                    // because at least one row is selected on this branch.
                    int index = AppSettings.Contacts.FindLastIndex((x) => x.ID == SelectedIDs[0]);
                    AppSettings.Contacts.RemoveAt(index);
                    SelectedIDs.RemoveAt(0);
                } while (SelectedIDs.Count > 0);

                // save settings
                AppSettings.Save(AppSettingsFile);
                // update view
                UpdateContacts();
            }
        }

        /// <summary>
        /// At least one tab must stay, because AppSettings.Messages[0] is read directly elsewhere
        /// (ViewWillAppear, btnSend_Click, btnNewCampaign_Click).
        /// </summary>
        partial void btnDeleteMessage_Click(NSObject sender)
        {
            if (tvMessages.Count == 1)
                Dialog("You can't delete all messages!", "Delete Message", "Ok");
            else if (Dialog("Do you want to delete message?", "Delete Message", "Yes", "No"))
            {
                // Finds the selected tab's position, which is also the index of its text in
                // AppSettings.Messages. The message is removed before the tab so that the index is
                // still valid.
                int index = -1;
                for (int i = 0; i < tvMessages.Items.Length; i++)
                    if (tvMessages.Items[i] == tvMessages.Selected)
                    {
                        index = i;
                        break;
                    }
                if (index > -1)
                    AppSettings.Messages.RemoveAt(index);
                AppSettings.Save(AppSettingsFile);
                tvMessages.Remove(tvMessages.Selected);
            }
        }

        partial void btnExportContacts_Click(NSObject sender)
        {
            NSSavePanel SavePanel = new NSSavePanel();
            SavePanel.AllowedFileTypes = new string[] { "csv" };
            // RunModal returns 1 when the user confirms the save panel; any other result skips the
            // export.
            if (SavePanel.RunModal() == 1)
            {
                // start export contacts to the file
                // prepare data
                string str = "";
                for (int i = 0; i < AppSettings.Contacts.Count; i++)
                {
                    Contact c = AppSettings.Contacts[i];
                    str += c.ID + "," + c.Name + "," + c.Number + Environment.NewLine;
                }
                // WriteAllText replaces any existing file at the chosen path.
                System.IO.File.WriteAllText(SavePanel.Filename, str);
            }
        }

        /// <summary>
        /// Opens the help page through the shell; any exception from starting the process is
        /// swallowed, so nothing is shown if it fails.
        /// </summary>
        partial void btnHelp_Click(NSObject sender)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://product-help.example/how-it-works/") { UseShellExecute = true });
            }
            catch { }
        }

        /// <summary>
        /// Shows the import menu, whose items lead to manual entry, file import, or the WhatsApp
        /// contact and group imports below.
        /// </summary>
        partial void btnImportContacts_Click(Foundation.NSObject sender)
        {
            NSButton btn = sender as NSButton;
            menuImportContacts.PopUpMenu(null, btn.AccessibilityFrame.Location, null);
        }

        /// <summary>
        /// Three checks run in order: registration, the lblConnect text (which must match "WAPI is
        /// connected!" exactly), and then the live API flags. Only when all pass is the import
        /// started.
        /// </summary>
        partial void btnImportWAContacts(NSObject sender)
        {
            if (IsDemoVersion)
            {
                Dialog("This feature is available only in the registered version!", "PRO version", "Ok");
            }
            else if (lblConnect.StringValue != "WAPI is connected!")
            {
                Dialog("Please click Open WhatsApp button and login to your WhatsApp account!", "Open WhatsApp", "Ok");
            }
            else if (API.IsLoggedIn && API.IsConnected)
            {
                // put getting contacts to a thread (need to make actions in ui thread)
                new Thread(() => { InvokeOnMainThread(ImportContactsFromWhatsApp); }).Start();
            }
            else
            {
                if (Dialog("WhatsApp is not connected! Do you want to connect WahatsApp?",
                    "WhatsApp",
                    "Yes",
                    "No"))
                {
                    // A null sender is enough, because the open handler never reads its sender.
                    btnOpenWhatsApp_Click(null);
                }
            }
        }

        /// <summary>
        /// Same checks and flow as btnImportWAContacts, but it runs ImportGroupsFromWhatsApp, which
        /// adds group chats to the same contact list.
        /// </summary>
        partial void btnImportWAGroups(NSObject sender)
        {
            if (IsDemoVersion)
            {
                Dialog("This feature is available only in the registered version!", "PRO version", "Ok");
            }
            else if (lblConnect.StringValue != "WAPI is connected!")
            {
                Dialog("Please click Open WhatsApp button and login to your WhatsApp account!", "Open WhatsApp", "Ok");
            }
            else if (API.IsLoggedIn && API.IsConnected)
            {
                // put getting contacts to a thread (need to make actions in ui thread)
                new Thread(() => { InvokeOnMainThread(ImportGroupsFromWhatsApp); }).Start();
            }
            else
            {
                if (Dialog("WhatsApp is not connected! Do you want to connect WahatsApp?",
                    "WhatsApp",
                    "Yes",
                    "No"))
                {
                    btnOpenWhatsApp_Click(null);
                }
            }
        }

        /// <summary>
        /// Opens an external emoji page in the default browser. Unlike btnHelp_Click, there is no
        /// try/catch here, so a failure to start the process is not swallowed.
        /// </summary>
        partial void btnInsertEmoji_Click(NSObject sender)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://www.emojicopy.com/") { UseShellExecute = true });
        }

        partial void btnInsertFirstName(NSObject sender)
        {
            // Each insert handler puts a placeholder tag at the caret, replacing any selected
            // text. CreateMessage swaps the tag for the contact's data at send time, so the tag
            // text here must match the one replaced there.
            var t = new NSString("[[FirstName]]");
            textMessage.InsertText(t, textMessage.SelectedRange);
        }

        partial void btnInsertFullName(NSObject sender)
        {
            var t = new NSString("[[FullName]]");
            textMessage.InsertText(t, textMessage.SelectedRange);
        }

        partial void btnInsertLastName(NSObject sender)
        {
            var t = new NSString("[[LastName]]");
            textMessage.InsertText(t, textMessage.SelectedRange);
        }

        partial void btnInsertRandomTag(NSObject sender)
        {
            var t = new NSString("[[RandomTag]]");
            textMessage.InsertText(t, textMessage.SelectedRange);
        }

        partial void btnInsertVar1(NSObject sender)
        {
            var t = new NSString("[[Var1]]");
            textMessage.InsertText(t, textMessage.SelectedRange);
        }

        partial void btnInsertVar2(NSObject sender)
        {
            var t = new NSString("[[Var2]]");
            textMessage.InsertText(t, textMessage.SelectedRange);
        }

        partial void btnInsertVar3(NSObject sender)
        {
            var t = new NSString("[[Var3]]");
            textMessage.InsertText(t, textMessage.SelectedRange);
        }

        partial void btnInsertVar4(NSObject sender)
        {
            var t = new NSString("[[Var4]]");
            textMessage.InsertText(t, textMessage.SelectedRange);
        }

        partial void btnInsertVar5(NSObject sender)
        {
            var t = new NSString("[[Var5]]");
            textMessage.InsertText(t, textMessage.SelectedRange);
        }

        /// <summary>
        /// Shows the menu whose items call the btnInsert* handlers.
        /// </summary>
        partial void btnInsertVariables_Click(Foundation.NSObject sender)
        {
            NSButton btn = sender as NSButton;
            menuInsertIntoMessage.PopUpMenu(null, btn.AccessibilityFrame.Location, null);
        }

        /// <summary>
        /// Resets the campaign content. SentCampaigns, WelcomeSentMessages and the delay and sleep
        /// settings are not touched.
        /// </summary>
        partial void btnNewCampaign_Click(NSObject sender)
        {
            if (Dialog("Do you want to create new campaign? All current data will be lost!", "New campaign", "Yes", "No"))
            {
                // clear data
                AppSettings.ReceivedMessages.Clear();
                // Both lists are cleared before saving, so a single Save writes the reset state.
                AppSettings.AutoReplies.Clear();
                AppSettings.Contacts.Clear();
                // Index 1 is removed repeatedly until one tab remains, and the tab and its message
                // go together. With three tabs, this runs twice.
                while (tvMessages.Count > 1)
                {
                    tvMessages.Remove(tvMessages.Items[1]);
                    AppSettings.Messages.RemoveAt(1);
                }
                // The first message slot is blanked rather than removed, keeping one tab paired
                // with one message.
                AppSettings.Messages[0] = "";
                AppSettings.Attachments.Clear();
                AppSettings.WelcomeMessage = "";
                AppSettings.WelcomeAttachments.Clear();
                // save settings
                AppSettings.Save(AppSettingsFile);
                // update view
                UpdateReceivedMessages();
                UpdateAutoReply();
                UpdateContacts();
                UpdateMessages();
                UpdateAttachments();
                UpdateContactsStatistics();
            }
        }

        /// <summary>
        /// Each click replaces API with a new WhatsApp instance and starts it. The polling thread
        /// below then updates both status labels every four seconds until the connection is up.
        /// </summary>
        partial void btnOpenWhatsApp_Click(NSObject sender)
        {
            API = new WhatsApp(AppPath);
            API.RunWhatsApp();
            // run the thread for checkng login
            new Thread(() =>
            {
                // The first check comes only after the first four-second sleep. The loop ends as
                // soon as IsConnected is true, and API.Hide is then called once.
                do
                {
                    // sleep to make connection
                    Thread.Sleep(4000);

                    // check login state
                    API.CheckState();
                    // Label changes go through InvokeOnMainThread because this loop runs on a
                    // background thread and AppKit views must be updated on the main thread.
                    if (API.IsLoggedIn)
                    {
                        InvokeOnMainThread(() =>
                        {
                            lblLogin.StringValue = "Logged in!";
                            lblLogin.TextColor = NSColor.Green;
                        });
                    }
                    else
                    {
                        InvokeOnMainThread(() =>
                        {
                            lblLogin.StringValue = "Not logged!";
                            lblLogin.TextColor = NSColor.Red;
                        });
                    }

                    // check connection state
                    if (API.IsConnected)
                    {
                        InvokeOnMainThread(() =>
                        {
                            lblConnect.StringValue = "WAPI is connected!";
                            lblConnect.TextColor = NSColor.Green;
                        });
                    }
                    else
                    {
                        InvokeOnMainThread(() =>
                        {
                            lblConnect.StringValue = "WAPI not connected";
                            lblConnect.TextColor = NSColor.Red;
                        });
                    }
                    
                } while (API != null && !API.IsConnected);

                // Hide WhatsApp browser window
                API.Hide();
            }).Start();
        }

        partial void btnReceivedMessages_Click(NSObject sender)
        {

        }

        /// <summary>
        /// IsValidRegData returning 0 means the stored e-mail and code are not valid, which is the
        /// same test ViewDidLoad uses for IsDemoVersion.
        /// </summary>
        partial void btnRegister_Click(NSObject sender)
        {
            if (RegisterController.IsValidRegData(AppSettings.RegEmail, AppSettings.RegCode) == 0)
                RegistrationDialog();
            else
                Dialog("You already have the Registered version!", "Registration", "Ok");
        }

        partial void btnSend_Click(NSObject sender)
        {
            // Three gates apply. The connection label must show the connected text, at least one
            // contact must exist, and either Messages[0] must be non-blank or at least one
            // attachment must exist. Only the first message is checked, so with Messages[0] blank,
            // Messages[1] filled and no attachments, sending is refused.
            if (lblConnect.StringValue != "WAPI is connected!")
            {
                Dialog("Please click Open WhatsApp button and login to your WhatsApp account!", "Open WhatsApp", "Ok");
            }
            else if (AppSettings.Contacts.Count == 0)
            {
                Dialog("Please add contacts!", "Send campaign", "Ok");
            }
            else if ((AppSettings.Messages.Count == 0 || (AppSettings.Messages.Count > 0 && AppSettings.Messages[0].Trim() == ""))
                && AppSettings.Attachments.Count == 0)
            {
                Dialog("Please add message or attachment!", "Send campaign", "Ok");
            }
            else
            {
                // A running send is cancelled first, so that earlier SendCampaign call returns at
                // its next cancellation check instead of running alongside the new one.
                if(cancellationTokenSource!=null)
                {
					cancellationTokenSource.Cancel();
					cancellationTokenSource = null;
                }
				// SendCampaign is async void, so this handler returns at its first await while
				// sending continues on later UI-thread turns.
				cancellationTokenSource = new CancellationTokenSource();
				SendCampaign(cancellationTokenSource.Token, false);
            }
        }

        partial void btnSentCampaigns_Click(NSObject sender)
        {

        }

        /// <summary>
        /// r2 is computed before the first marker is inserted, and the +1 allows for the character
        /// it adds. With a selection at 5 of length 3, '*' goes in at 5, the text moves to 6–8, and
        /// the closing '*' lands at 9.
        /// </summary>
        partial void btnSetBold_Click(NSObject sender)
        {
            NSRange r1 = new NSRange() { Location = textMessage.SelectedRange.Location, Length = 0 };
            // With nothing selected (length 0), the two markers end up next to each other around
            // the caret.
            NSRange r2 = new NSRange() { Location = textMessage.SelectedRange.Location + textMessage.SelectedRange.Length + 1, Length = 0 };
            textMessage.InsertText(new NSString("*"), r1);
            textMessage.InsertText(new NSString("*"), r2);
        }

        partial void btnSetItalic_Click(NSObject sender)
        {
            NSRange r1 = new NSRange() { Location = textMessage.SelectedRange.Location, Length = 0 };
            NSRange r2 = new NSRange() { Location = textMessage.SelectedRange.Location + textMessage.SelectedRange.Length + 1, Length = 0 };
            textMessage.InsertText(new NSString("_"), r1);
            textMessage.InsertText(new NSString("_"), r2);
        }

        partial void btnSetStriked_Click(NSObject sender)
        {
            NSRange r1 = new NSRange() { Location = textMessage.SelectedRange.Location, Length = 0 };
            NSRange r2 = new NSRange() { Location = textMessage.SelectedRange.Location + textMessage.SelectedRange.Length + 1, Length = 0 };
            textMessage.InsertText(new NSString("~"), r1);
            textMessage.InsertText(new NSString("~"), r2);
        }

        partial void btnSettings_Click(NSObject sender)
        {

        }

        /// <summary>
        /// Cancelling makes SendCampaign's loop return at its next check, and a pending Task.Delay
        /// throws, ending the run. The field is then nulled so the next send creates a new source.
        /// </summary>
        partial void btnStop_Click(NSObject sender)
        {
            try
            {
                if (cancellationTokenSource != null)
                {
                    try
                    {
                        cancellationTokenSource.Cancel();
                        cancellationTokenSource = null;
                    }
                    catch { }
                }
            }
            catch { }
            // The STOP alert is shown every time, even if no campaign was running.
            Dialog("STOP", "STOPPED", "OK");
        }

        partial void btnWelcomeMessage_Click(NSObject sender)
        {
         
        }
    }
}
