/*
 * Checks auto-reply and the received-message log against a StandIn that queues incoming chats
 * before the app connects. Rules and the welcome text are set up through scripted clicks, WhatsApp
 * is opened with AppRun.OpenWhatsApp, and auto-reply is switched on. The assertions then count the
 * payloads the StandIn recorded as sent.
 */
using Xunit;

namespace WhatBot.Tests
{
    public class IncomingTests
    {
        private const string Alice = "15550001001", Bob = "15550001002";

        [Fact]
        public void AutoReplyAnswersMatchingRulesAndWelcomesANewSenderOnce()
        {
            using var whatsApp = new StandIn();
            whatsApp.Incoming(Alice, "What is the PRICE?");
            whatsApp.Incoming(Alice, "price, cost and shipping?");
            whatsApp.Incoming(Bob, "hello");
            var app = new AppRun();
            string menu = Path.Combine(app.Home, "menu.pdf");
            File.WriteAllBytes(menu, new byte[5]);
            // Worked case: "What is the PRICE?" matches the keyword price regardless of case, and
            // Alice's second message matches both rules. So Price is 10 and the menu.pdf
            // attachment go out twice, and Ask us goes out once. Bob's hello matches neither rule,
            // even though "cost, shipping," ends in a comma. Each sender gets the welcome once, so
            // Alice sees it once for two messages.
            app.Run(whatsApp, new[] {
                "click Welcome message", "type tbMessage Welcome [[FirstName]]!", "click Save",
                "click Add rule", "type tbRuleName Price", "type tbKeywords price", "type tbMessage Price is 10",
                "click Attach", "click Documents", "type tbFileName " + menu, "type tbCaption Menu", "click Add", "click Save",
                "click Add rule", "type tbRuleName Cost", "type tbKeywords cost, shipping,", "type tbMessage Ask us", "click Save" }
                .Concat(AppRun.OpenWhatsApp).Concat(new[] { "click btnAutoReply", "wait 12" }).ToArray());
            string sent = whatsApp.Sent();
            Assert.Single(sent.Split("Welcome Alice!").Skip(1));
            Assert.Contains($"\"{Bob}@c.us\",\"text\":\"Welcome Bob!\"", sent);
            Assert.Equal(2, sent.Split("Price is 10").Length - 1);
            Assert.Equal(2, sent.Split("\"name\":\"menu.pdf\",\"caption\":\"Menu\"").Length - 1);
            Assert.Single(sent.Split($"\"{Alice}@c.us\",\"text\":\"Ask us\"").Skip(1));
            Assert.DoesNotContain($"\"{Bob}@c.us\",\"text\":\"Ask us\"", sent);
            Assert.True(app.Settings.AutoReply);
            // All three incoming messages are logged, whether or not a rule matched.
            Assert.Equal(3, app.Settings.ReceivedMessages.Count);
        }

        [Fact]
        public void RecordsReceivedMessagesWhileAutoReplyIsOn()
        {
            using var whatsApp = new StandIn();
            whatsApp.Incoming(Alice, "Hi \\\"there\\\"");
            var app = new AppRun();
            string export = Path.Combine(app.Home, "received.csv");
            app.Run(whatsApp, AppRun.OpenWhatsApp.Concat(new[] { "click btnAutoReply", "wait 12", "show",
                "click Received messages", "show", "click Export", export,
                "click Received messages", "click Clear", "Yes", "show", "click OK",
                "click Clear received", "Yes", "show" }).ToArray());
            Assert.Matches("tvReceivedMessages: Date \\| Sender \\| Message\n  0: .+ \\| Alice Smith \\| Hi \"there\"", app.Shown(0));
            Assert.Matches("0: .+ \\| Alice Smith \\| chat \\| Hi \"there\"", app.Shown(1));
            // The CSV export wraps the message in quotes and doubles the quotes inside it.
            Assert.EndsWith(",Alice Smith,chat,\"Hi \"\"there\"\"\"", File.ReadAllText(export).Trim());
            Assert.DoesNotContain("0: ", app.Shown(2));
            // Only the text after the received-messages table name is checked, so rows from other
            // tables cannot match.
            Assert.DoesNotContain("0: ", app.Shown(3).Split("tvReceivedMessages")[1]);
            Assert.Empty(app.Settings.ReceivedMessages);
        }
    }
}
