/*
 * Builds the read-only text cells for the auto-reply rules table, choosing the field of the
 * AutoReplyDataSource entry at the row by the column title; the rule's State shows as On or Off.
 */
using System;
using AppKit;
using Foundation;

namespace WhatBot.Data
{
    public class AutoReplyDelegate : NSTableViewDelegate
    {
        private const string CellIdentifier = "ProdCell";

        private AutoReplyDataSource DataSource;

        public AutoReplyDelegate()
        {

        }

        public AutoReplyDelegate(AutoReplyDataSource datasource)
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
                case "Rule name":
                    view.StringValue = DataSource.AutoReplies[(int)row].Name;
                    break;
                case "Keywords":
                    view.StringValue = DataSource.AutoReplies[(int)row].Keywords;
                    break;
                case "Status":
                    view.StringValue = DataSource.AutoReplies[(int)row].State ? "On" : "Off";
                    break;
            }

            return view;
        }
    }
}
