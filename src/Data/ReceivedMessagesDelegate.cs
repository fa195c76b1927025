/*
 * Builds the read-only text cells for the received-messages table, choosing the field of the
 * ReceivedMessagesDataSource entry at the row by the column title.
 */
using System;
using AppKit;
using Foundation;

namespace WhatBot.Data
{
    public class ReceivedMessagesDelegate : NSTableViewDelegate
    {
        private const string CellIdentifier = "ProdCell";

        private ReceivedMessagesDataSource DataSource;

        public ReceivedMessagesDelegate()
        {

        }

        public ReceivedMessagesDelegate(ReceivedMessagesDataSource datasource)
        {
            DataSource = datasource;
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            var view = new NSTextField();
            view.Identifier = CellIdentifier;
            view.BackgroundColor = NSColor.Clear;
            view.Bordered = false;
            view.Selectable = false;
            view.Editable = false;

            switch (tableColumn.Title)
            {
                case "Date":
                    // Current-culture short date and short time, as in the sent-campaigns table.
                    view.StringValue = DataSource.Messages[(int)row].Date.ToShortDateString() + " " + DataSource.Messages[(int)row].Date.ToShortTimeString();
                    break;
                case "Sender":
                    view.StringValue = DataSource.Messages[(int)row].Sender;
                    break;
                case "Type":
                    view.StringValue = DataSource.Messages[(int)row].Type;
                    break;
                case "Message":
                    view.StringValue = DataSource.Messages[(int)row].Message;
                    break;
            }

            return view;
        }
    }
}
