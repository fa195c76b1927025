using Foundation;

namespace WhatBot
{
    [Register("AutoReplyRuleController")]
    partial class AutoReplyRuleController
    {
        [Outlet]
        AppKit.NSSwitch btnStatus { get; set; }

        [Outlet]
        AppKit.NSTextField lblKeyword { get; set; }

        [Outlet]
        AppKit.NSTextField lblRuleName { get; set; }

        [Outlet]
        AppKit.NSMenu menuAttachments { get; set; }

        [Outlet]
        AppKit.NSMenu menuMessage { get; set; }

        [Outlet]
        AppKit.NSTextField tbKeywords { get; set; }

        [Outlet]
        AppKit.NSTextView tbMessage { get; set; }

        [Outlet]
        AppKit.NSTextField tbRuleName { get; set; }

        [Outlet]
        AppKit.NSTableColumn tcCaption { get; set; }

        [Outlet]
        AppKit.NSTableColumn tcFileName { get; set; }

        [Outlet]
        AppKit.NSTableColumn tcType { get; set; }

        [Outlet]
        AppKit.NSTableView tvAttachments { get; set; }

        [Action("btnAdd:")]
        partial void btnAdd(NSObject sender);

        [Action("btnAttachmentClear:")]
        partial void btnAttachmentClear(NSObject sender);

        [Action("btnAttachmentDelete:")]
        partial void btnAttachmentDelete(NSObject sender);

        [Action("btnAttachmentMenu:")]
        partial void btnAttachmentMenu(NSObject sender);

        [Action("btnCancel:")]
        partial void btnCancel(NSObject sender);

        [Action("btnMessageFirstName:")]
        partial void btnMessageFirstName(NSObject sender);

        [Action("btnMessageFullName:")]
        partial void btnMessageFullName(NSObject sender);

        [Action("btnMessageInsertSmile:")]
        partial void btnMessageInsertSmile(NSObject sender);

        [Action("btnMessageLastName:")]
        partial void btnMessageLastName(NSObject sender);

        [Action("btnMessageRandomTag:")]
        partial void btnMessageRandomTag(NSObject sender);

        [Action("btnMessageSetBold:")]
        partial void btnMessageSetBold(NSObject sender);

        [Action("btnMessageSetItalic:")]
        partial void btnMessageSetItalic(NSObject sender);

        [Action("btnMessageSetStriked:")]
        partial void btnMessageSetStriked(NSObject sender);

        [Action("btnMessageVar1:")]
        partial void btnMessageVar1(NSObject sender);

        [Action("btnMessageVar2:")]
        partial void btnMessageVar2(NSObject sender);

        [Action("btnMessageVar3:")]
        partial void btnMessageVar3(NSObject sender);

        [Action("btnMessageVar4:")]
        partial void btnMessageVar4(NSObject sender);

        [Action("btnMessageVar5:")]
        partial void btnMessageVar5(NSObject sender);

        void ReleaseDesignerOutlets()
        {
            if (btnStatus != null)
            {
                btnStatus.Dispose();
                btnStatus = null;
            }

            if (menuAttachments != null)
            {
                menuAttachments.Dispose();
                menuAttachments = null;
            }

            if (menuMessage != null)
            {
                menuMessage.Dispose();
                menuMessage = null;
            }

            if (tbKeywords != null)
            {
                tbKeywords.Dispose();
                tbKeywords = null;
            }

            if (tbMessage != null)
            {
                tbMessage.Dispose();
                tbMessage = null;
            }

            if (tbRuleName != null)
            {
                tbRuleName.Dispose();
                tbRuleName = null;
            }

            if (tcCaption != null)
            {
                tcCaption.Dispose();
                tcCaption = null;
            }

            if (tcFileName != null)
            {
                tcFileName.Dispose();
                tcFileName = null;
            }

            if (tcType != null)
            {
                tcType.Dispose();
                tcType = null;
            }

            if (tvAttachments != null)
            {
                tvAttachments.Dispose();
                tvAttachments = null;
            }

            if (lblRuleName != null)
            {
                lblRuleName.Dispose();
                lblRuleName = null;
            }

            if (lblKeyword != null)
            {
                lblKeyword.Dispose();
                lblKeyword = null;
            }
        }
    }
}
