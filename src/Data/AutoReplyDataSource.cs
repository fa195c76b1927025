/*
 * Serves a private copy of auto-reply rules to an NSTableView: GetRowCount sizes the table, and
 * AutoReplyDelegate reads the AutoReplies list by row index.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace WhatBot.Data
{
    public class AutoReplyDataSource : NSTableViewDataSource
    {
        public List<WAPIobjects.AutoReply> AutoReplies = new List<WAPIobjects.AutoReply>();
        public AutoReplyDataSource()
        {

        }
        public AutoReplyDataSource(List<WAPIobjects.AutoReply> AutoRepliesList)
        {
            AutoReplies = new List<WAPIobjects.AutoReply>(AutoRepliesList);
        }

        /// <summary>
        /// Builds a new list from the argument, so the table keeps its rows when the caller later
        /// edits its own list.
        /// </summary>
        public void Update(List<WAPIobjects.AutoReply> AutoRepliesList)
        {
            AutoReplies = new List<WAPIobjects.AutoReply>(AutoRepliesList);
        }

        public WAPIobjects.AutoReply GetItem(nint Index)
        {
            return AutoReplies[(int)Index];
        }

        public override nint GetRowCount(NSTableView tableView)
        {
            return AutoReplies.Count;
        }
    }
}
