/*
 * Builds the text cells for the attachments table: for each row and column, AppKit asks
 * GetViewForItem, which picks a field of the AttachmentsDataSource entry at that row by the
 * column's title.
 */
using System;
using AppKit;
using Foundation;

namespace WhatBot.Data
{
    public class AttachmentsDelegate : NSTableViewDelegate
    {
        private const string CellIdentifier = "ProdCell";

        private AttachmentsDataSource DataSource;

        public AttachmentsDelegate()
        {

        }

        /// <summary>
        /// Use this constructor; the parameterless one leaves DataSource null, and any matching
        /// column then throws.
        /// </summary>
        public AttachmentsDelegate(AttachmentsDataSource datasource)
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

            // Matching is on the visible header text, so a column with any other title gets an
            // empty field.
            switch (tableColumn.Title)
            {
                case "File name":
                    view.StringValue = DataSource.Attachments[(int)row].FileName;
                    break;
                case "Type":
                    view.StringValue = DataSource.Attachments[(int)row].Type;
                    break;
                case "Caption":
                    view.StringValue = DataSource.Attachments[(int)row].Caption;
                    break;
            }
            
            return view;
        }
    }
}
