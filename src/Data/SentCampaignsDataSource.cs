/*
 * Serves a private copy of sent campaigns to an NSTableView, whose row count comes from
 * GetRowCount and whose cells SentCampaignsDelegate fills from Campaigns.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using WhatBot.WAPIobjects;

namespace WhatBot.Data
{
    public class SentCampaignsDataSource : NSTableViewDataSource
    {
        public List<WAPIobjects.SentCampaign> Campaigns = new List<WAPIobjects.SentCampaign>();
        public SentCampaignsDataSource()
        {

        }
        public SentCampaignsDataSource(List<WAPIobjects.SentCampaign> CampaignsList)
        {
            Campaigns = new List<WAPIobjects.SentCampaign>(CampaignsList);
        }

        /// <summary>
        /// Replaces the list with a copy; the table shows the new rows only after it is reloaded.
        /// </summary>
        public void Update(List<WAPIobjects.SentCampaign> CampaignsList)
        {
            Campaigns = new List<WAPIobjects.SentCampaign>(CampaignsList);
        }

        public WAPIobjects.SentCampaign GetItem(nint Index)
        {
            return Campaigns[(int)Index];
        }

        public override nint GetRowCount(NSTableView tableView)
        {
            return Campaigns.Count;
        }
    }
}
