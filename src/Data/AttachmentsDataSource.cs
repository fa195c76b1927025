/*
 * Serves a private copy of attachments to an NSTableView: GetRowCount sizes the table, and
 * AttachmentsDelegate reads the Attachments list by row index.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace WhatBot.Data
{
    public class AttachmentsDataSource : NSTableViewDataSource
    {
        public List<WAPIobjects.Attachment> Attachments = new List<WAPIobjects.Attachment>();
        public AttachmentsDataSource()
        {
            
        }
        public AttachmentsDataSource(List<WAPIobjects.Attachment> AttachmentsList)
        {
            Attachments = new List<WAPIobjects.Attachment>(AttachmentsList);
        }

        /// <summary>
        /// Builds a new list from the argument, so the table keeps its rows when the caller later
        /// edits its own list.
        /// </summary>
        public void Update(List<WAPIobjects.Attachment> AttachmentsList)
        {
            Attachments = new List<WAPIobjects.Attachment>(AttachmentsList);
        }

        public WAPIobjects.Attachment GetItem(nint Index)
        {
            return Attachments[(int)Index];
        }

        public override nint GetRowCount(NSTableView tableView)
        {
            return Attachments.Count;
        }
    }
}
