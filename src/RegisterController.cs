/*
 * Takes the registration email and code. IsValidRegData asks the registration server (WHATBOT_REGISTER_URL) about
 * a pair and returns its answer as a number, 0 meaning not valid (also for empty input or any failure).
 * Register saves a valid pair to the settings file named by SettingsFileName and clears the demo
 * flag here, in the AppDomain data and on the presenting ViewController; an invalid pair only
 * shows a notice and the dialog stays open. The caller sets SettingsFileName and Presentor.
 */
using System;
using System.Net.Http;
using AppKit;
using Foundation;

namespace WhatBot
{
    public partial class RegisterController : NSViewController
    {

        #region Private Variables
        private NSViewController _presentor;
        private static readonly string RegisterUrl = Environment.GetEnvironmentVariable("WHATBOT_REGISTER_URL") ?? "https://product-help.example/register/";
        #endregion

        #region Constructors
        // Called when created from unmanaged code
        public RegisterController(IntPtr handle) : base(handle)
        {
        }
        #endregion

        #region Public Variables
        public string SettingsFileName;
        public bool IsDemoVersion = true;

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

        #region Methods
        /// <summary>
        /// Returns the server's answer parsed as a number; an unreachable server, an error status
        /// or an answer that is not a number gives 0.
        /// </summary>
        public static int IsValidRegData(string email, string code)
        {
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(code))
                return 0;
            try
            {
                using (HttpClient client = new HttpClient() { Timeout = TimeSpan.FromSeconds(10) })
                {
                    string answer = client.GetStringAsync(RegisterUrl + "?email=" + Uri.EscapeDataString(email) + "&code=" + Uri.EscapeDataString(code)).Result;
                    int result = 0;
                    int.TryParse(answer.Trim(), out result);
                    return result;
                }
            }
            catch
            {
                return 0;
            }
        }

        private void CloseDialog()
        {
            this.Presentor.DismissViewController(this);
        }
        #endregion

        #region Events
        partial void btnRegister(NSObject sender)
        {
            if (IsValidRegData(tbEmail.StringValue, tbCode.StringValue) != 0)
            {
                Settings settings = Settings.Load(SettingsFileName) ?? new Settings();
                settings.RegEmail = tbEmail.StringValue;
                settings.RegCode = tbCode.StringValue;
                settings.Save(SettingsFileName);

                IsDemoVersion = false;
                AppDomain.CurrentDomain.SetData("IsDemoVersion", false);
                ViewController viewController = Presentor as ViewController;
                if (viewController != null)
                    viewController.IsDemoVersion = false;

                DialogAccepted?.Invoke(this, EventArgs.Empty);
                CloseDialog();
            }
            else
            {
                ViewController.Dialog("The registration data are not valid!", "Registration", "Ok");
            }
        }

        partial void btnCancel(NSObject sender)
        {
            DialogCanceled?.Invoke(this, EventArgs.Empty);
            CloseDialog();
        }
        #endregion
    }
}
