/*
 * Supplies the cells for a full contacts table: GetViewForItem creates a fresh read-only,
 * borderless NSTextField per cell and fills it from the ContactsDataSource entry at the row,
 * choosing the field by the column title. Columns Var1 to Var5 show the contact's five custom
 * variables.
 */
using System;
using AppKit;
using Foundation;

namespace WhatBot.Data
{
    public class ContactsDelegateFull : NSTableViewDelegate
    {
        private const string CellIdentifier = "ProdCell";

        private ContactsDataSource DataSource;

        public ContactsDelegateFull()
        {
            
        }

        /// <summary>
        /// DataSource must be set through this constructor before the table asks for cells.
        /// </summary>
        public ContactsDelegateFull(ContactsDataSource datasource)
        {
            DataSource = datasource;
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            // A new view is made on every call, and nothing is reused between rows.
            var view = new NSTextField();
            view.Identifier = CellIdentifier;
            view.BackgroundColor = NSColor.Clear;
            view.Bordered = false;
            view.Selectable = false;
            view.Editable = false;

            // Titles must match exactly, including case.
            switch (tableColumn.Title)
            {
                case "ID":
                    view.StringValue = DataSource.Contacts[(int)row].ID;
                    break;
                case "Name":
                    view.StringValue = DataSource.Contacts[(int)row].Name;
                    break;
                case "Number":
                    view.StringValue = DataSource.Contacts[(int)row].Number;
                    break;
                // Var columns are one-based while Variables is zero-based: Var1 reads index 0, and
                // Var5 reads index 4.
                case "Var1":
                    view.StringValue = DataSource.Contacts[(int)row].Variables[0];
                    break;
                case "Var2":
                    view.StringValue = DataSource.Contacts[(int)row].Variables[1];
                    break;
                case "Var3":
                    view.StringValue = DataSource.Contacts[(int)row].Variables[2];
                    break;
                case "Var4":
                    view.StringValue = DataSource.Contacts[(int)row].Variables[3];
                    break;
                case "Var5":
                    view.StringValue = DataSource.Contacts[(int)row].Variables[4];
                    break;
            }

            return view;
        }
    }
}
