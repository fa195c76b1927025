using Foundation;

namespace WhatBot
{
    [Register("SentCampaignsController")]
    partial class SentCampaignsController
    {
        [Outlet]
        AppKit.NSTableColumn ctDate { get; set; }

        [Outlet]
        AppKit.NSTableColumn tcMessagesSent { get; set; }

        [Outlet]
        AppKit.NSTableView tvCampaigns { get; set; }

        [Action("btnOk:")]
        partial void btnOk(NSObject sender);

        void ReleaseDesignerOutlets()
        {
            if (tvCampaigns != null)
            {
                tvCampaigns.Dispose();
                tvCampaigns = null;
            }

            if (ctDate != null)
            {
                ctDate.Dispose();
                ctDate = null;
            }

            if (tcMessagesSent != null)
            {
                tcMessagesSent.Dispose();
                tcMessagesSent = null;
            }
        }
    }
}
