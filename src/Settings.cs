/*
 * Holds all persisted application state as public fields, which XmlSerializer writes to and reads
 * back from a named XML file. The constructor creates every list empty, so a fresh instance
 * serializes with empty rather than null collections. Save writes the current instance, while the
 * static Load builds a new instance by deserialization. Neither method throws: any exception is
 * printed to the console and reported as false or null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using WhatBot.WAPIobjects;

namespace WhatBot
{
    /// <summary>
    /// This object contains all the application settings.
    /// The settings are saved by serializing them in an XML file
    /// and read back from that XML file.
    /// </summary>
    public class Settings
    {
        //General Settings: Autoreplies
        public bool AutoReply = false;
        public string WelcomeMessage = "";
        public List<AutoReply> AutoReplies;
        public List<ReceivedMessage> ReceivedMessages;

        //Campaign Settings: Files and Messages
        public List<Contact> Contacts;
        public List<string> Messages;
        public List<Attachment> Attachments;
        public List<SentCampaign> SentCampaigns;

        public List<Attachment> WelcomeAttachments;
        /// <summary>
        /// Nullable, so the settings can hold no sending time at all.
        /// </summary>
        public DateTime? CampaignSendingTime;
        public List<WelcomeSentMessage> WelcomeSentMessages;

        //Campaign Settings: Delay
        public int DelayStart = 1;
        public int DelayEnd = 5;
        //Campaign Settings: Secret Dialog
        public bool ActivateDialog = false;
        public int DialogAfter = 0;
        public int DialogWait = 0;
        public int DialogCount = 0;
        //Campaing Settings: Sleeping
        public bool ActivateSleep = false;
        public int SleepAfter = 0;
        public int SleepFor = 0;

        //Registration
        public string RegEmail;
        public string RegCode;

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create instances, and it
        /// also gives a default Settings empty lists to add to.
        /// </summary>
        public Settings()
        {
            AutoReplies = new List<AutoReply>();
            ReceivedMessages = new List<ReceivedMessage>();

            Contacts = new List<Contact>();
            Messages = new List<string>();
            Attachments = new List<Attachment>();
            WelcomeAttachments = new List<Attachment>();

            SentCampaigns = new List<SentCampaign>();
            WelcomeSentMessages = new List<WelcomeSentMessage>();
        }

        
        /// <summary>
        /// Saves the settings to an XML file
        /// </summary>
        /// <returns><c>true</c>, if the settings are saved, <c>false</c> otherwise.</returns>
        public bool Save(string FName)
        {
            // Built on each call; it covers public fields, so every field above ends up in the
            // XML.
            XmlSerializer SettingsXML = new XmlSerializer(typeof(Settings));

            try
            {
                // This StreamWriter constructor overwrites any existing file at FName rather than
                // appending.
                StreamWriter Writer = new StreamWriter(FName);
                SettingsXML.Serialize(Writer, this);
                Writer.Close();
                return true;
            }
            catch (System.Exception e)
            {
                // A bad path, a permission error or a serialization error is only printed to the
                // console; callers see false.
                Console.WriteLine(e.Message);
                return false;
            }

        }

        /// <summary>
        /// Loads the settings from an XML file
        /// </summary>
        /// <returns>The loaded settings, or <c>null</c> if they could not be read.</returns>
        public static Settings Load(string FName)
        {
            XmlSerializer SettingsXML = new XmlSerializer(typeof(Settings));

            try
            {
                // The using block closes the reader even when Deserialize throws.
                using (StreamReader Reader = new StreamReader(FName))
                {
                    return (Settings)SettingsXML.Deserialize(Reader);
                }
            }
            catch (Exception e)
            {
                // A missing file or malformed XML ends here, so callers receive null and must
                // check for it before use.
                Console.WriteLine("Errore durante la lettura del file di configurazione: " + e.Message);
                return null;
            }
        }
    }
}
