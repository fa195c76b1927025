/*
 * Builds the read-only text cells for the short contacts table, choosing the field of the
 * ContactsDataSource entry at the row by the column title. "Variables" shows the contact's
 * non-empty variables joined with ", ".
 */
using System;
using System.Linq;
using AppKit;
using Foundation;

namespace WhatBot.Data
{
    public class ContactsDelegate : NSTableViewDelegate
    {
        private const string CellIdentifier = "ProdCell";

        private ContactsDataSource DataSource;

        public ContactsDelegate()
        {

        }

        public ContactsDelegate(ContactsDataSource datasource)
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
                case "Name":
                    view.StringValue = DataSource.Contacts[(int)row].Name;
                    break;
                case "Number":
                    view.StringValue = DataSource.Contacts[(int)row].Number;
                    break;
                case "Variables":
                    view.StringValue = string.Join(", ", DataSource.Contacts[(int)row].Variables.Where((x) => !string.IsNullOrEmpty(x)));
                    break;
                case "Status":
                    view.StringValue = DataSource.Contacts[(int)row].Status;
                    break;
            }

            return view;
        }
    }
}
