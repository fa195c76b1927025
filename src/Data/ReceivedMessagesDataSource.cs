/*
 * Serves a private copy of received messages to an NSTableView through GetRowCount, with GetItem
 * or Messages giving each row's entry.
 */
using AppKit;
using Foundation;
using System;
using System.Collections.Generic;

namespace WhatBot.Data
{
    public class ReceivedMessagesDataSource : NSTableViewDataSource
    {
        public List<WAPIobjects.ReceivedMessage> Messages = new List<WAPIobjects.ReceivedMessage>();
        public ReceivedMessagesDataSource()
        {

        }
        public ReceivedMessagesDataSource(List<WAPIobjects.ReceivedMessage> MessageList)
        {
            Messages = new List<WAPIobjects.ReceivedMessage>(MessageList);
        }

        /// <summary>
        /// Copies the list, so later changes to the caller's list leave the rows untouched.
        /// </summary>
        public void Update(List<WAPIobjects.ReceivedMessage> MessageList)
        {
            Messages = new List<WAPIobjects.ReceivedMessage>(MessageList);
        }

        /// <summary>
        /// The native index is cast to int, and values outside 0 to Count minus 1 throw.
        /// </summary>
        public WAPIobjects.ReceivedMessage GetItem(nint Index)
        {
            return Messages[(int)Index];
        }

        public override nint GetRowCount(NSTableView tableView)
        {
            return Messages.Count;
        }
    }
}
