/*
 * Turns the variants typed one a line into a spintax token, {{first|second|...}}, the form that
 * ViewController.ApplySpinText picks one variant from when a message is sent. Blank lines are
 * dropped. The token is in Spintax when DialogAccepted fires.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;

namespace WhatBot
{
    public partial class InsertSpintaxController : NSViewController
    {

        #region Private Variables
        private NSViewController _presentor;
        #endregion

        #region Constructors
        // Called when created from unmanaged code
        public InsertSpintaxController(IntPtr handle) : base(handle)
        {
        }
        #endregion

        #region Public Variables
        public string Spintax;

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

        #region Events
        partial void btnInsert(NSObject sender)
        {
            string[] variants = tbVariants.String.Split('\n').Select((x) => x.Trim()).Where((x) => x != "").ToArray();
            Spintax = "{{" + string.Join("|", variants) + "}}";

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
