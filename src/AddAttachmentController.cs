/*
 * Picks one file to attach, with an optional caption. The caller sets Type (Photos, Documents or
 * Stickers), which is shown in the dialog, and Presentor; FileName and Caption hold the entered
 * values when DialogAccepted fires.
 */
using System;
using AppKit;
using Foundation;

namespace WhatBot
{
    public partial class AddAttachmentController : NSViewController
    {

        #region Private Variables
        private NSViewController _presentor;
        #endregion

        #region Constructors
        // Called when created from unmanaged code
        public AddAttachmentController(IntPtr handle) : base(handle)
        {
        }
        #endregion

        #region Public Variables
        public string Type;
        public string FileName;
        public string Caption;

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

            lblType.StringValue = Type;
        }
        #endregion

        #region Events
        partial void btnBrowse(NSObject sender)
        {
            NSOpenPanel FilePanel = NSOpenPanel.OpenPanel;
            FilePanel.CanChooseFiles = true;
            if (FilePanel.RunModal() == 1)
                tbFileName.StringValue = FilePanel.Url.Path;
        }

        partial void btnAdd(NSObject sender)
        {
            FileName = tbFileName.StringValue;
            Caption = tbCaption.StringValue;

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
