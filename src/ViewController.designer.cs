// WARNING
//
// This file has been generated automatically by Visual Studio from the outlets and
// actions declared in your storyboard file.
// Manual changes to this file will not be maintained.
//
using Foundation;
using System;
using System.CodeDom.Compiler;

namespace WhatBot
{
	[Register ("ViewController")]
	partial class ViewController
	{
		[Outlet]
		AppKit.NSButton btnAddMessage { get; set; }

		[Outlet]
		AppKit.NSSwitch btnAutoReply { get; set; }

		[Outlet]
		AppKit.NSButton btnAutoReplyMenu { get; set; }

		[Outlet]
		AppKit.NSButton btnClearReceivedMessages { get; set; }

		[Outlet]
		AppKit.NSButton btnDeleteMessage { get; set; }

		[Outlet]
		AppKit.NSButton btnInsertVariables { get; set; }

		[Outlet]
		AppKit.NSTextField lblConnect { get; set; }

		[Outlet]
		AppKit.NSTextField lblContactsContacts { get; set; }

		[Outlet]
		AppKit.NSTextField lblContactsGroups { get; set; }

		[Outlet]
		AppKit.NSTextField lblContactsTotal { get; set; }

		[Outlet]
		AppKit.NSTextField lblLogin { get; set; }

		[Outlet]
		AppKit.NSTextField lblSendingStatus { get; set; }

		[Outlet]
		AppKit.NSMenu menuAttachFile { get; set; }

		[Outlet]
		AppKit.NSMenu menuAutoReply { get; set; }

		[Outlet]
		AppKit.NSMenu menuImportContacts { get; set; }

		[Outlet]
		AppKit.NSMenu menuInsertIntoMessage { get; set; }

		[Outlet]
		AppKit.NSTableColumn tcCaption { get; set; }

		[Outlet]
		AppKit.NSTableColumn tcDate { get; set; }

		[Outlet]
		AppKit.NSTableColumn tcFileName { get; set; }

		[Outlet]
		AppKit.NSTableColumn tcKeywords { get; set; }

		[Outlet]
		AppKit.NSTableColumn tcMessage { get; set; }

		[Outlet]
		AppKit.NSTableColumn tcName { get; set; }

		[Outlet]
		AppKit.NSTableColumn tcNumber { get; set; }

		[Outlet]
		AppKit.NSTableColumn tcRuleName { get; set; }

		[Outlet]
		AppKit.NSTableColumn tcSender { get; set; }

		[Outlet]
		AppKit.NSTableColumn tcStatus { get; set; }

		[Outlet]
		AppKit.NSTableColumn tcType { get; set; }

		[Outlet]
		AppKit.NSTableColumn tcVariables { get; set; }

		[Outlet]
		AppKit.NSTextView textMessage { get; set; }

		[Outlet]
		AppKit.NSTableView tvAttachments { get; set; }

		[Outlet]
		AppKit.NSTableView tvAutoReply { get; set; }

		[Outlet]
		AppKit.NSTableView tvContacts { get; set; }

		[Outlet]
		AppKit.NSTabView tvMessages { get; set; }

		[Outlet]
		AppKit.NSTableView tvReceivedMessages { get; set; }

		[Action ("btnAddMessage_Click:")]
		partial void btnAddMessage_Click (Foundation.NSObject sender);

		[Action ("btnAttachmentsAdd_Click:")]
		partial void btnAttachmentsAdd_Click (Foundation.NSObject sender);

		[Action ("btnAttachmentsClear_Click:")]
		partial void btnAttachmentsClear_Click (Foundation.NSObject sender);

		[Action ("btnAutoReply_Click:")]
		partial void btnAutoReply_Click (Foundation.NSObject sender);

		[Action ("btnAutoReplyClear:")]
		partial void btnAutoReplyClear (Foundation.NSObject sender);

		[Action ("btnAutoReplyDelete:")]
		partial void btnAutoReplyDelete (Foundation.NSObject sender);

		[Action ("btnAutoReplyMenu_Click:")]
		partial void btnAutoReplyMenu_Click (Foundation.NSObject sender);

		[Action ("btnAutoReplyRules_Click:")]
		partial void btnAutoReplyRules_Click (Foundation.NSObject sender);

		[Action ("btnClearContacts_Click:")]
		partial void btnClearContacts_Click (Foundation.NSObject sender);

		[Action ("btnClearReceivedMessages_Click:")]
		partial void btnClearReceivedMessages_Click (Foundation.NSObject sender);

		[Action ("btnDeleteContacts_Click:")]
		partial void btnDeleteContacts_Click (Foundation.NSObject sender);

		[Action ("btnDeleteMessage_Click:")]
		partial void btnDeleteMessage_Click (Foundation.NSObject sender);

		[Action ("btnExportContacts_Click:")]
		partial void btnExportContacts_Click (Foundation.NSObject sender);

		[Action ("btnHelp_Click:")]
		partial void btnHelp_Click (Foundation.NSObject sender);

		[Action ("btnImportContacts_Click:")]
		partial void btnImportContacts_Click (Foundation.NSObject sender);

		[Action ("btnImportWAContacts:")]
		partial void btnImportWAContacts (Foundation.NSObject sender);

		[Action ("btnImportWAGroups:")]
		partial void btnImportWAGroups (Foundation.NSObject sender);

		[Action ("btnInsertEmoji_Click:")]
		partial void btnInsertEmoji_Click (Foundation.NSObject sender);

		[Action ("btnInsertFirstName:")]
		partial void btnInsertFirstName (Foundation.NSObject sender);

		[Action ("btnInsertFullName:")]
		partial void btnInsertFullName (Foundation.NSObject sender);

		[Action ("btnInsertLastName:")]
		partial void btnInsertLastName (Foundation.NSObject sender);

		[Action ("btnInsertRandomTag:")]
		partial void btnInsertRandomTag (Foundation.NSObject sender);

		[Action ("btnInsertVar1:")]
		partial void btnInsertVar1 (Foundation.NSObject sender);

		[Action ("btnInsertVar2:")]
		partial void btnInsertVar2 (Foundation.NSObject sender);

		[Action ("btnInsertVar3:")]
		partial void btnInsertVar3 (Foundation.NSObject sender);

		[Action ("btnInsertVar4:")]
		partial void btnInsertVar4 (Foundation.NSObject sender);

		[Action ("btnInsertVar5:")]
		partial void btnInsertVar5 (Foundation.NSObject sender);

		[Action ("btnInsertVariables_Click:")]
		partial void btnInsertVariables_Click (Foundation.NSObject sender);

		[Action ("btnNewCampaign_Click:")]
		partial void btnNewCampaign_Click (Foundation.NSObject sender);

		[Action ("btnOpenWhatsApp_Click:")]
		partial void btnOpenWhatsApp_Click (Foundation.NSObject sender);

		[Action ("btnReceivedMessages_Click:")]
		partial void btnReceivedMessages_Click (Foundation.NSObject sender);

		[Action ("btnRegister_Click:")]
		partial void btnRegister_Click (Foundation.NSObject sender);

		[Action ("btnSend_Click:")]
		partial void btnSend_Click (Foundation.NSObject sender);

		[Action ("btnSentCampaigns_Click:")]
		partial void btnSentCampaigns_Click (Foundation.NSObject sender);

		[Action ("btnSetBold_Click:")]
		partial void btnSetBold_Click (Foundation.NSObject sender);

		[Action ("btnSetItalic_Click:")]
		partial void btnSetItalic_Click (Foundation.NSObject sender);

		[Action ("btnSetStriked_Click:")]
		partial void btnSetStriked_Click (Foundation.NSObject sender);

		[Action ("btnSettings_Click:")]
		partial void btnSettings_Click (Foundation.NSObject sender);

		[Action ("btnStop_Click:")]
		partial void btnStop_Click (Foundation.NSObject sender);

		[Action ("btnWelcomeMessage_Click:")]
		partial void btnWelcomeMessage_Click (Foundation.NSObject sender);
		
		void ReleaseDesignerOutlets ()
		{
			if (btnAddMessage != null) {
				btnAddMessage.Dispose ();
				btnAddMessage = null;
			}

			if (btnAutoReply != null) {
				btnAutoReply.Dispose ();
				btnAutoReply = null;
			}

			if (btnAutoReplyMenu != null) {
				btnAutoReplyMenu.Dispose ();
				btnAutoReplyMenu = null;
			}

			if (btnClearReceivedMessages != null) {
				btnClearReceivedMessages.Dispose ();
				btnClearReceivedMessages = null;
			}

			if (btnDeleteMessage != null) {
				btnDeleteMessage.Dispose ();
				btnDeleteMessage = null;
			}

			if (btnInsertVariables != null) {
				btnInsertVariables.Dispose ();
				btnInsertVariables = null;
			}

			if (lblConnect != null) {
				lblConnect.Dispose ();
				lblConnect = null;
			}

			if (lblContactsContacts != null) {
				lblContactsContacts.Dispose ();
				lblContactsContacts = null;
			}

			if (lblContactsGroups != null) {
				lblContactsGroups.Dispose ();
				lblContactsGroups = null;
			}

			if (lblContactsTotal != null) {
				lblContactsTotal.Dispose ();
				lblContactsTotal = null;
			}

			if (lblLogin != null) {
				lblLogin.Dispose ();
				lblLogin = null;
			}

			if (lblSendingStatus != null) {
				lblSendingStatus.Dispose ();
				lblSendingStatus = null;
			}

			if (menuAttachFile != null) {
				menuAttachFile.Dispose ();
				menuAttachFile = null;
			}

			if (menuAutoReply != null) {
				menuAutoReply.Dispose ();
				menuAutoReply = null;
			}

			if (menuImportContacts != null) {
				menuImportContacts.Dispose ();
				menuImportContacts = null;
			}

			if (menuInsertIntoMessage != null) {
				menuInsertIntoMessage.Dispose ();
				menuInsertIntoMessage = null;
			}

			if (tcCaption != null) {
				tcCaption.Dispose ();
				tcCaption = null;
			}

			if (tcDate != null) {
				tcDate.Dispose ();
				tcDate = null;
			}

			if (tcFileName != null) {
				tcFileName.Dispose ();
				tcFileName = null;
			}

			if (tcKeywords != null) {
				tcKeywords.Dispose ();
				tcKeywords = null;
			}

			if (tcMessage != null) {
				tcMessage.Dispose ();
				tcMessage = null;
			}

			if (tcName != null) {
				tcName.Dispose ();
				tcName = null;
			}

			if (tcNumber != null) {
				tcNumber.Dispose ();
				tcNumber = null;
			}

			if (tcRuleName != null) {
				tcRuleName.Dispose ();
				tcRuleName = null;
			}

			if (tcSender != null) {
				tcSender.Dispose ();
				tcSender = null;
			}

			if (tcStatus != null) {
				tcStatus.Dispose ();
				tcStatus = null;
			}

			if (tcType != null) {
				tcType.Dispose ();
				tcType = null;
			}

			if (tcVariables != null) {
				tcVariables.Dispose ();
				tcVariables = null;
			}

			if (textMessage != null) {
				textMessage.Dispose ();
				textMessage = null;
			}

			if (tvAttachments != null) {
				tvAttachments.Dispose ();
				tvAttachments = null;
			}

			if (tvAutoReply != null) {
				tvAutoReply.Dispose ();
				tvAutoReply = null;
			}

			if (tvContacts != null) {
				tvContacts.Dispose ();
				tvContacts = null;
			}

			if (tvMessages != null) {
				tvMessages.Dispose ();
				tvMessages = null;
			}

			if (tvReceivedMessages != null) {
				tvReceivedMessages.Dispose ();
				tvReceivedMessages = null;
			}
		}
	}
}
