/*
 * Plain data objects passed between the table data sources, their cell delegates and the rest of
 * the tool. Every constructor fills string fields with empty strings and nested objects with fresh
 * instances, so a default-built object has no null fields.
 */
using System;
using System.Collections.Generic;

namespace WhatBot.WAPIobjects
{
    public class Contact
    {
        public string ID;
        public string Name;
        public string Number;
        public string[] Variables;
        public string Type;
        public string Status;

        public Contact()
        {
            ID = "";
            Name = "";
            Number = "";
            Type = "";
            Status = "";
            // Five empty slots; ContactsDelegateFull reads indices 0 to 4 for columns Var1 to
            // Var5, so a shorter array assigned later would throw there.
            Variables = new string[] { "", "", "", "", "" };
        }

        public override string ToString()
        {
            // For Name "Shop" and Number "555" this gives "Shop (555)".
            return string.Format("{0} ({1})", Name, Number);
        }
    }

    public class AutoReply
    {
        public string Name;
        public string Keywords;
        public bool State;
        public string Message;
        public List<Attachment> Attachments;

        public AutoReply()
        {
            Name = "";
            Keywords = "";
            State = false;
            Message = "";
            Attachments = new List<Attachment>();
        }

        public override string ToString()
        {
            // The bool State prints as True or False, as in "Hi (hello) - True".
            return string.Format("{0} ({1}) - {2}", Name, Keywords, State);
        }
    }

    public class ReceivedMessage
    {
        public string ID;
        public Contact SenderContact;
        public DateTime Date;
        public string Sender;
        public string Message;
        public string Type;
        public ReceivedMessage ()
        {
            ID = "";
            SenderContact = new Contact();
            // Defaults to the moment the object is constructed.
            Date = DateTime.Now;
            Sender = "";
            Message = "";
            Type = "";
        }
    }

    public class Attachment
    {
        public string FileName;
        public string Type;
        public string Caption;

        public Attachment ()
        {
            FileName = "";
            Type = "";
            Caption = "";
        }

        public override string ToString()
        {
            return string.Format("{0} ({1})", FileName, Caption);
        }
    }

    public class SentCampaign
    {
        /// <summary>
        /// Starts at DateTime.MinValue, which SentCampaignsDelegate would show as year 0001.
        /// </summary>
        public DateTime Date = DateTime.MinValue;
        public int SentMessages = 0;
    }

    public class WelcomeSentMessage
    {
        public DateTime SentAt;
        public Contact Contact;

        public WelcomeSentMessage()
        {
            SentAt = DateTime.MinValue;
            Contact = new Contact();
        }
    }
}
