/*
 * Fills the sent-campaigns table with read-only text cells, taking the date or message count of
 * the campaign at the requested row according to the column title.
 */
using System;
using AppKit;
using Foundation;

namespace WhatBot.Data
{
    public class SentCampaignsDelegate : NSTableViewDelegate
    {
        private const string CellIdentifier = "ProdCell";

        private SentCampaignsDataSource DataSource;

        public SentCampaignsDelegate()
        {

        }

        public SentCampaignsDelegate(SentCampaignsDataSource datasource)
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
                    // Joins the current-culture short date and short time with a space; under
                    // en-US a default campaign shows 1/1/0001 12:00 AM.
                    view.StringValue = DataSource.Campaigns[(int)row].Date.ToShortDateString() + " " + DataSource.Campaigns[(int)row].Date.ToShortTimeString();
                    break;
                case "Messages Sent":
                    // The count is shown as a plain integer, such as 0 for a new campaign.
                    view.StringValue = DataSource.Campaigns[(int)row].SentMessages.ToString();
                    break;
            }

            return view;
        }
    }
}
