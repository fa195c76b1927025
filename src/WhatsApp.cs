/*
 * Drives WhatsApp Web in a Chromium window through Selenium: RunWhatsApp opens the page named by
 * WHATBOT_WHATSAPP_URL, CheckState injects the WAPI script (wapi.js beside the app) once the page
 * has loaded, and the other members call WAPI in the page. One lock serializes all driver use, as
 * both the main thread and the observer task call in. A WebDriver error makes a call answer false
 * or nothing. The browser quits, and its fresh profile folder is removed, when the process exits.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using WhatBot.WAPIobjects;

namespace WhatBot
{
    public class WhatsApp
    {
        #region Private Variables
        private readonly string AppPath;
        private readonly object DriverLock = new object();
        private ChromeDriver Driver;
        private string ProfilePath;
        #endregion

        #region Public Variables
        public bool IsLoggedIn = false;
        public bool IsConnected = false;
        // Filled by GetContacts or GetGroups, each call replacing it
        public List<Contact> Contacts = new List<Contact>();
        #endregion

        #region Constructors
        public WhatsApp(string AppPath)
        {
            this.AppPath = AppPath;
        }
        #endregion

        #region Methods
        public void RunWhatsApp()
        {
            lock (DriverLock)
            {
                ChromeDriverService Service = File.Exists("/usr/bin/chromedriver")
                    ? ChromeDriverService.CreateDefaultService("/usr/bin", "chromedriver")
                    : ChromeDriverService.CreateDefaultService();
                Service.SuppressInitialDiagnosticInformation = true;

                ChromeOptions Options = new ChromeOptions();
                if (File.Exists("/usr/bin/chromium"))
                    Options.BinaryLocation = "/usr/bin/chromium";
                if (Environment.UserName == "root")
                    Options.AddArgument("--no-sandbox");
                ProfilePath = Directory.CreateTempSubdirectory("whatbot-chromium-").FullName;
                Options.AddArguments("--disable-dev-shm-usage", "--user-data-dir=" + ProfilePath);

                Driver = new ChromeDriver(Service, Options);
                AppDomain.CurrentDomain.ProcessExit += (s, e) => Quit();
                Driver.Navigate().GoToUrl(Environment.GetEnvironmentVariable("WHATBOT_WHATSAPP_URL") ?? "https://web.whatsapp.com/");
            }
        }

        public void CheckState()
        {
            lock (DriverLock)
            {
                if (Script("return document.readyState;") as string == "complete" &&
                    Script("return typeof window.WAPI === 'undefined';") is true)
                    Script(File.ReadAllText(Path.Combine(AppPath, "wapi.js")));
                IsConnected = Script("return typeof window.WAPI !== 'undefined';") is true;
                IsLoggedIn = Script("return WAPI.isLoggedIn();") is true;
            }
        }

        // Moves the browser window out of sight (minimizing fails without a window manager)
        public void Hide()
        {
            lock (DriverLock)
            {
                try { Driver.Manage().Window.Position = new Point(-10000, 0); }
                catch (WebDriverException) { }
            }
        }

        public void GetContacts()
        {
            Contacts = Items(Script("return WAPI.getAllContacts();")).Select((x) => ToContact(x, "contact")).ToList();
        }

        public void GetGroups()
        {
            Contacts = Items(Script("return WAPI.getAllGroups();")).Select((x) => ToContact(x, "group")).ToList();
        }

        // The text comes escaped for a single-quoted script string by ViewController.CreateMessage
        public bool SendMessageToID(string id, string text)
        {
            return Script("return WAPI.sendMessageToID('" + id + "', '" + text + "');") is true;
        }

        // The caption comes escaped as a message text, but goes as a script argument: new lines back
        public bool SendFile(string fileName, string id, string caption)
        {
            string Data;
            try { Data = Convert.ToBase64String(File.ReadAllBytes(fileName)); }
            catch (IOException) { return false; }
            return Script("return WAPI.sendFile(arguments[0], arguments[1], arguments[2], arguments[3]);",
                Data, id, Path.GetFileName(fileName), caption.Replace("\\n", "\n")) is true;
        }

        public List<ReceivedMessage> GetNewMessages()
        {
            return Items(Script("return WAPI.getNewMessages();")).Select((x) =>
            {
                Contact Sender = ToContact((IDictionary<string, object>)x["from"], "contact");
                return new ReceivedMessage
                {
                    ID = Value(x, "id"),
                    SenderContact = Sender,
                    Sender = Sender.Name != "" ? Sender.Name : Sender.Number,
                    Message = Value(x, "text"),
                    Type = Value(x, "type"),
                    Date = DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(x["time"])).LocalDateTime
                };
            }).ToList();
        }

        public bool CheckNumberStatus(string id)
        {
            return Script("return WAPI.checkNumberStatus(arguments[0]);", id) is true;
        }

        // Runs a script in the page: its result, or null with no browser or on a WebDriver error
        private object Script(string Code, params object[] Arguments)
        {
            lock (DriverLock)
            {
                try { return Driver?.ExecuteScript(Code, Arguments); }
                catch (WebDriverException) { return null; }
            }
        }

        private void Quit()
        {
            lock (DriverLock)
            {
                try { Driver?.Quit(); } catch (Exception) { }
                Driver = null;
                try { Directory.Delete(ProfilePath, true); } catch (Exception) { }
            }
        }

        // A script's array of objects, as Selenium returns it; empty for anything else
        private static IEnumerable<IDictionary<string, object>> Items(object Result)
        {
            return (Result as IEnumerable<object> ?? new object[0]).OfType<IDictionary<string, object>>();
        }

        private static string Value(IDictionary<string, object> Item, string Key)
        {
            return Item.TryGetValue(Key, out object V) && V != null ? V.ToString() : "";
        }

        // {id: 'NUMBER@c.us' or '...@g.us', name}: the number is the ID's part before '@'
        private static Contact ToContact(IDictionary<string, object> Item, string Type)
        {
            string ID = Value(Item, "id");
            return new Contact { ID = ID, Name = Value(Item, "name"), Number = ID.Split('@')[0], Type = Type };
        }
        #endregion
    }
}
