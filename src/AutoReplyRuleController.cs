/*
 * Edits one auto-reply rule in a modal dialog. The caller fills the public fields and Presentor
 * before showing it. ViewWillAppear copies the fields into the controls, and btnAdd copies the
 * controls back into the same fields before raising DialogAccepted and dismissing. Attachments
 * live in the Attachments list and are mirrored into an AttachmentsDataSource that feeds the
 * table, so every change to the list is followed by Update and ReloadData. Child dialogs opened by
 * segues report back through DialogAccepted handlers wired in PrepareForSegue. Toolbar actions
 * insert formatting markers and bracketed placeholders into the message text.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using WhatBot.Data;
using WhatBot.WAPIobjects;

namespace WhatBot
{
    /// <summary>
    /// Диалоговое окно для добавления, редактирования, просмотра правил автоответчика
    /// </summary>
    public partial class AutoReplyRuleController : NSViewController
    {

        #region Private Variables
        /// <summary>
        /// The controller that presented this dialog. CloseDialog dismisses through it, and btnAdd
        /// casts it to ViewController to read IsDemoVersion, so it must be set to a ViewController
        /// before any button is used.
        /// </summary>
        private NSViewController _presentor;
        /// <summary>
        /// Built in ViewWillAppear over the current Attachments list; btnAdd takes its Attachments
        /// back as the result.
        /// </summary>
        private AttachmentsDataSource AttachmentsDataSource;
        #endregion

        #region Constructors
        // Called when created from unmanaged code
        public AutoReplyRuleController(IntPtr handle) : base(handle)
        {
            // Starts empty, so ViewWillAppear and the add handlers have a list even if the caller
            // never assigns one.
            Attachments = new List<Attachment>();
        }
        #endregion

        #region Public Variables
        /// <summary>
        /// These fields are both the dialog's input and its output: they are read into the controls
        /// on appear and overwritten from them on accept.
        /// </summary>
        public List<Attachment> Attachments;
        /// <summary>
        /// The value "Hide" is a sentinel: ViewWillAppear then hides the name, keyword and status
        /// controls, leaving only the message and attachments.
        /// </summary>
        public string RuleName = "";
        public string Keywords = "";
        public bool State = false;
        public string Message = "";

        /// <summary>
        /// Raised after the fields hold the edited values and before dismissal. DialogCanceled is
        /// raised by Cancel, which leaves the fields unchanged.
        /// </summary>
        public EventHandler DialogAccepted;
        public EventHandler DialogCanceled;
        #endregion

		public AppKit.NSViewController Presentor
		{
			get{ 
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
        /// <summary>
        /// Runs on every appearance. The message goes in through InsertText at the insertion point
        /// rather than replacing the text view's contents.
        /// </summary>
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            tbRuleName.StringValue = RuleName;
            tbKeywords.StringValue = Keywords;
            btnStatus.State = State ? 1 : 0;
            tbMessage.InsertText(new NSString(Message));

            // The delegate gets the same source instance, so the cells it builds read the rows the
            // source counts.
            AttachmentsDataSource = new AttachmentsDataSource(Attachments);

            tvAttachments.DataSource = AttachmentsDataSource;
            tvAttachments.Delegate = new AttachmentsDelegate(AttachmentsDataSource);

            if (RuleName == "Hide")
            {
                lblRuleName.Hidden = true;
                tbRuleName.Hidden = true;
                lblKeyword.Hidden = true;
                tbKeywords.Hidden = true;
                btnStatus.Hidden = true;
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
        #endregion

        /// <summary>
        /// Wires each child dialog before it opens. The spintax segue writes the child's Spintax
        /// over the current message selection. The three attachment segues set the child's Type to
        /// Photos, Documents or Stickers, and on accept they append an Attachment built from the
        /// child's FileName, Type and Caption. Each child gets this controller as Presentor so it
        /// can dismiss itself. An identifier not listed falls through without calling the base
        /// method.
        /// </summary>
        public override void PrepareForSegue(NSStoryboardSegue segue, NSObject sender)
        {
            switch (segue.Identifier)
            {
                case "SegueIAutoReplyInsertSpintax":
                    base.PrepareForSegue(segue, sender);
                    var InsertSpintaxControllerDialog = segue.DestinationController as InsertSpintaxController;
                    if (InsertSpintaxControllerDialog != null)
                    {
                        InsertSpintaxControllerDialog.DialogAccepted += (s, e) =>
                        {
                            var c = new NSString(InsertSpintaxControllerDialog.Spintax);
                            // InsertText with a range replaces that range, so a selection is
                            // overwritten; an empty selection inserts at the caret.
                            tbMessage.InsertText(c, tbMessage.SelectedRange);
                        };
                        InsertSpintaxControllerDialog.Presentor = this;
                    }
                    break;
                case "SegueRuleAddPhotos":
                    base.PrepareForSegue(segue, sender);
                    var DialogPhotos = segue.DestinationController as AddAttachmentController;
                    if (DialogPhotos != null)
                    {
                        DialogPhotos.Type = "Photos";
                        DialogPhotos.DialogAccepted += (s, e) =>
                        {
                            Attachments.Add(new Attachment() { FileName = DialogPhotos.FileName, Type = DialogPhotos.Type, Caption = DialogPhotos.Caption });
                            // The source is refreshed from the list before the reload, so the
                            // table reads the new row count.
                            AttachmentsDataSource.Update(Attachments);
                            tvAttachments.ReloadData();
                        };
                        DialogPhotos.Presentor = this;
                    }
                    break;
                case "SegueRuleAddDocuments":
                    base.PrepareForSegue(segue, sender);
                    var DialogDocuments = segue.DestinationController as AddAttachmentController;
                    if (DialogDocuments != null)
                    {
                        DialogDocuments.Type = "Documents";
                        DialogDocuments.DialogAccepted += (s, e) =>
                        {
                            Attachments.Add(new Attachment() { FileName = DialogDocuments.FileName, Type = DialogDocuments.Type, Caption = DialogDocuments.Caption });
                            AttachmentsDataSource.Update(Attachments);
                            tvAttachments.ReloadData();
                        };
                        DialogDocuments.Presentor = this;
                    }
                    break;
                case "SegueRuleAddStickers":
                    base.PrepareForSegue(segue, sender);
                    var DialogStickers = segue.DestinationController as AddAttachmentController;
                    if (DialogStickers != null)
                    {
                        DialogStickers.Type = "Stickers";
                        DialogStickers.DialogAccepted += (s, e) =>
                        {
                            Attachments.Add(new Attachment() { FileName = DialogStickers.FileName, Type = DialogStickers.Type, Caption = DialogStickers.Caption });
                            AttachmentsDataSource.Update(Attachments);
                            tvAttachments.ReloadData();
                        };
                        DialogStickers.Presentor = this;
                    }
                    break;
            }

        }

		#region Events
        /// <summary>
        /// In the demo version, a message longer than 30 characters is refused with a notice and
        /// the dialog stays open. Otherwise the control values are copied into the public fields
        /// before DialogAccepted fires, so handlers see the edited rule.
        /// </summary>
        partial void btnAdd(NSObject sender)
        {
            var presentor = this.Presentor as ViewController;
            if (presentor.IsDemoVersion && tbMessage.String.Length > 30)
            {
                ViewController.Dialog("With DEMO version you can enter a message of max 20 chars!", "Demo version", "Ok");
                return;
            }
            else
            {
                RuleName = tbRuleName.StringValue;
                Keywords = tbKeywords.StringValue;
                // Switch state 1 means on; any other value stores false.
                State = btnStatus.State == 1 ? true : false;
                Message = tbMessage.String;
                Attachments = AttachmentsDataSource.Attachments;

                DialogAccepted?.Invoke(this, EventArgs.Empty);
                CloseDialog();
            }
        }


        /// <summary>
        /// Restores no field values. Attachments added, deleted or cleared while the dialog was
        /// open were made directly on the Attachments list, so they remain after Cancel.
        /// </summary>
        partial void btnCancel(NSObject sender)
        {
            DialogCanceled?.Invoke(this, EventArgs.Empty);
            CloseDialog();
        }

        partial void btnAttachmentClear(NSObject sender)
        {
            if (ViewController.Dialog("Are you sure to delete all attached files?", "Attachments delete", "Yes", "No"))
            {
                Attachments.Clear();
                AttachmentsDataSource.Update(Attachments);
                tvAttachments.ReloadData();
            }
        }

        /// <summary>
        /// Removes by the selected row index, which relies on table rows matching list order one to
        /// one. With nothing selected, only a notice is shown.
        /// </summary>
        partial void btnAttachmentDelete(NSObject sender)
        {
            if (tvAttachments.SelectedRowCount > 0)
            {
                if (ViewController.Dialog("Are you sure to delete attached file?", "Attachments delete", "Yes", "No"))
                {
                    Attachments.RemoveAt((int)tvAttachments.SelectedRow);

                    AttachmentsDataSource.Update(Attachments);
                    tvAttachments.ReloadData();
                }

            }
            else
                ViewController.Dialog("Please, select attachment!", "Attachments delete", "Ok");
        }


        /// <summary>
        /// With no view given, PopUpMenu takes the location in screen coordinates, which is what
        /// AccessibilityFrame supplies.
        /// </summary>
        partial void btnAttachmentMenu(NSObject sender)
        {
            var b = (NSButton)sender;

            menuAttachments.PopUpMenu(null, b.AccessibilityFrame.Location, null);
        }


        //* - выделить выбранный текст жирным
        //_ - выделить выбранный текст курсивом
        //~ - выделить выбранный текст зачёркнутым
        partial void btnMessageSetBold(NSObject sender)
        {
            // Both positions are read from the selection before the first insert moves it; the
            // closing marker goes one further, past the opening one. The italic and strike actions
            // below follow the same steps.
            NSRange r = new NSRange(tbMessage.SelectedRange.Location, 0);
            NSRange r2 = new NSRange(tbMessage.SelectedRange.Location + tbMessage.SelectedRange.Length + 1, 0);
            tbMessage.InsertText(new NSString("*"), r);
            tbMessage.InsertText(new NSString("*"), r2);
        }

        partial void btnMessageSetItalic(NSObject sender)
        {
            NSRange r = new NSRange(tbMessage.SelectedRange.Location, 0);
            NSRange r2 = new NSRange(tbMessage.SelectedRange.Location + tbMessage.SelectedRange.Length + 1, 0);
            tbMessage.InsertText(new NSString("_"), r);
            tbMessage.InsertText(new NSString("_"), r2);
        }

        partial void btnMessageSetStriked(NSObject sender)
        {
            NSRange r = new NSRange(tbMessage.SelectedRange.Location, 0);
            NSRange r2 = new NSRange(tbMessage.SelectedRange.Location + tbMessage.SelectedRange.Length + 1, 0);
            tbMessage.InsertText(new NSString("~"), r);
            tbMessage.InsertText(new NSString("~"), r2);
        }

        /// <summary>
        /// Each placeholder action replaces the selection with a double-bracketed token, or inserts
        /// it at the caret if nothing is selected.
        /// </summary>
        partial void btnMessageFirstName(NSObject sender)
        {
            var c = new NSString("[[FirstName]]");
            tbMessage.InsertText(c, tbMessage.SelectedRange);
        }

        partial void btnMessageFullName(NSObject sender)
        {
            var c = new NSString("[[FullName]]");
            tbMessage.InsertText(c, tbMessage.SelectedRange);
        }

        partial void btnMessageInsertSmile(NSObject sender)
        {
            // Opens an external emoji web page in the default browser; nothing is inserted into
            // the message.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://www.emojicopy.com/") { UseShellExecute = true });
        }

        partial void btnMessageRandomTag(NSObject sender)
        {
            var c = new NSString("[[RandomTag]]");
            tbMessage.InsertText(c, tbMessage.SelectedRange);
        }

        partial void btnMessageVar1(NSObject sender)
        {
            var c = new NSString("[[Var1]]");
            tbMessage.InsertText(c, tbMessage.SelectedRange);
        }

        partial void btnMessageVar2(NSObject sender)
        {
            var c = new NSString("[[Var2]]");
            tbMessage.InsertText(c, tbMessage.SelectedRange);
        }

        partial void btnMessageVar3(NSObject sender)
        {
            var c = new NSString("[[Var3]]");
            tbMessage.InsertText(c, tbMessage.SelectedRange);
        }

        partial void btnMessageVar4(NSObject sender)
        {
            var c = new NSString("[[Var4]]");
            tbMessage.InsertText(c, tbMessage.SelectedRange);
        }

        partial void btnMessageVar5(NSObject sender)
        {
            var c = new NSString("[[Var5]]");
            tbMessage.InsertText(c, tbMessage.SelectedRange);
        }

        partial void btnMessageLastName(NSObject sender)
        {
            var c = new NSString("[[LastName]]");
            tbMessage.InsertText(c, tbMessage.SelectedRange);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Every exit path ends here, so Presentor must be the controller that presented this one.
        /// </summary>
        private void CloseDialog()
        {
            this.Presentor.DismissViewController(this);
        }
        #endregion
    }
}
