/*
 * Drives the app's text front through the auto-reply rule dialogs and the welcome message dialog,
 * then checks what each `show` printed and what the settings file in the run's HOME holds after
 * the app ends.
 */
using Xunit;

namespace WhatBot.Tests
{
    public class AutoReplyRulesTest
    {
        [Fact]
        public void AddsEditsDeletesAndClearsRulesAndKeepsTheWelcomeMessage()
        {
            // Each selection starts one character later because the previous wrap added a marker
            // in front: Bold turns "Price" (0 to 5) into "*Price*", Italic on 1 to 5 gives
            // "*_Price_*", and Strike on 2 to 5 gives "*_~Price~_*". The first Hours rule's
            // message is 38 characters long, past the demo limit, and it is left with Ok and
            // Cancel.
            var app = new AppRun().Run(null,
                "click Add rule", "type tbRuleName Price", "type tbKeywords price,cost", "click btnStatus",
                "type tbMessage Price is 10", "select tbMessage 0 5", "click Bold", "select tbMessage 1 5", "click Italic",
                "select tbMessage 2 5", "click Strike", "click Attach", "click Photos", "type tbFileName /tmp/p.png", "click Add", "click Save",
                "click Rules", "click New rule", "type tbRuleName Hours", "type tbMessage We open at 9 and close at 18 every day", "click Save", "Ok", "click Cancel",
                "click Rules", "click New rule", "type tbRuleName Hours", "type tbKeywords open", "click Save", "show",
                "select tvAutoReply 0", "click Edit rule", "show", "type tbRuleName Prices", "click Save",
                "select tvAutoReply 1", "click Delete rule", "show",
                "click Welcome message", "show", "type tbMessage Welcome [[FirstName]]!", "click Save",
                "click Clear rules", "Yes", "show");
            Assert.Contains("MENU: New rule / Edit rule / Delete rule / Clear rules", app.Output);
            Assert.Contains("ALERT Demo version: With DEMO version you can enter a message of max 20 chars!", app.Output);
            // Shown(0) is the first `show`. btnStatus was clicked only for Price, so Hours prints
            // Off.
            Assert.Contains("0: Price | price,cost | On", app.Shown(0));
            Assert.Contains("1: Hours | open | Off", app.Shown(0));
            Assert.Contains("textView tbMessage: *_~Price~_* is 10", app.Shown(1));
            Assert.Contains("0: /tmp/p.png | Photos | ", app.Shown(1));
            Assert.Contains("0: Prices | price,cost | On", app.Shown(2));
            Assert.DoesNotContain("Hours", app.Shown(2));
            // The welcome message dialog still holds tbRuleName, printed as hidden.
            Assert.Contains("textField tbRuleName (hidden)", app.Shown(3));
            // Every table row line starts with its index and a colon, so no "0: " means Clear
            // rules and Yes left no row.
            Assert.DoesNotContain("0: ", app.Shown(4));
            var settings = app.Settings;
            // Clearing the rules keeps the welcome message that was saved before it.
            Assert.Empty(settings.AutoReplies);
            Assert.Equal("Welcome [[FirstName]]!", settings.WelcomeMessage);
        }
    }
}
