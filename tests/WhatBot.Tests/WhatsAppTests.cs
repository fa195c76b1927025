/*
 * Runs campaign sending, stopping, scheduling, number checking and WhatsApp contact import against
 * the StandIn endpoint. Each test checks both the alerts in Output and the payloads returned by
 * whatsApp.Sent(). Most tests chain the AppRun.OpenWhatsApp, AppRun.Import and AppRun.NoDelays
 * step lists before their own steps, and use wait steps to give background sending time to run.
 * The last test calls the main controller's private handlers by reflection, because scripted runs
 * stop at the demo check.
 */
using System.Reflection;
using AppKit;
using Xunit;

namespace WhatBot.Tests
{
    public class WhatsAppTests
    {
        private const string Alice = "15550001001", Bob = "15550001002";

        [Fact]
        public void OpensWhatsAppAndConnectsWapi()
        {
            using var whatsApp = new StandIn();
            // lblConnect reads not connected before the click and connected after the eight-second
            // wait.
            var app = new AppRun().Run(whatsApp, "show", "click Open WhatsApp", "wait 8", "show");
            Assert.Contains("lblConnect: WAPI is not connected!", app.Shown(0));
            Assert.Contains("lblLogin: Logged in!", app.Shown(1));
            Assert.Contains("lblConnect: WAPI is connected!", app.Shown(1));
        }

        [Fact]
        public void SendsTheCampaignToEveryContactAfterItsChecks()
        {
            using var whatsApp = new StandIn();
            var app = new AppRun();
            string photo = Path.Combine(app.Home, "photo.png");
            File.WriteAllBytes(photo, new byte[10]);
            // Send is retried each time one more precondition is met, so the three alerts appear
            // in order: WhatsApp not open, no contacts, no message. With two contacts, message 1
            // goes to Alice and message 2 to Bob. [[FirstName]] and [[FullName]] are filled from
            // the contact name, and {{new|fresh}} picks one option. The count of 4 sent messages
            // means two per contact.
            app.Run(whatsApp, new[] { "click Send", "Ok" }.Concat(AppRun.OpenWhatsApp).Concat(new[] { "click Send", "Ok" })
                .Concat(AppRun.Import($"Alice Smith,{Alice}\\nBob Jones,{Bob}")).Concat(new[] { "click Send", "Ok" }).Concat(AppRun.NoDelays)
                .Concat(new[] { "type textMessage Hi [[FirstName]], it's {{new|fresh}}", "click Add message", "select tvMessages 1", "type textMessage Line 1\\nLine 2",
                    "click Add file", "click Photos", "type tbFileName " + photo, "type tbCaption For [[FullName]]", "click Add",
                    "click Send", "wait 4", "Ok", "click Sent campaigns", "show", "click OK" }).ToArray());
            Assert.Contains("ALERT Open WhatsApp: Please click Open WhatsApp button and login to your WhatsApp account!", app.Output);
            Assert.Contains("ALERT Send campaign: Please add contacts!", app.Output);
            Assert.Contains("ALERT Send campaign: Please add message or attachment!", app.Output);
            Assert.Contains("ALERT Sending: Campaign was sent!", app.Output);
            string sent = whatsApp.Sent();
            Assert.Matches($"\"{Alice}@c.us\",\"text\":\"Hi Alice, it\\\\u2019s (new|fresh)\"", sent);
            Assert.Contains($"\"{Bob}@c.us\",\"text\":\"Line 1\\nLine 2\"", sent);
            Assert.Contains($"\"id\":\"{Bob}@c.us\",\"name\":\"photo.png\",\"caption\":\"For Bob Jones\",\"size\":10", sent);
            // The first row of the sent campaigns list shows today's short date.
            Assert.Contains("0: " + DateTime.Now.ToShortDateString(), app.Shown(0));
            Assert.Equal(4, app.Settings.SentCampaigns.Single().SentMessages);
        }

        [Fact]
        public void StopCancelsTheCampaign()
        {
            using var whatsApp = new StandIn();
            // Both delays are 2 seconds and Stop is clicked right after Send. Only Alice's first
            // message, Hello, goes out, while Bob and the second message never do. A stopped
            // campaign is not recorded.
            var app = new AppRun().Run(whatsApp, AppRun.OpenWhatsApp.Concat(AppRun.Import($"Alice,{Alice}\\nBob,{Bob}"))
                .Concat(new[] { "click Settings", "type tbDelayStart 2", "type tbDelayEnd 2", "click Apply", "type textMessage Hello",
                    "click Add message", "select tvMessages 1", "type textMessage Again", "click Send", "click Stop", "OK", "wait 5" }).ToArray());
            Assert.Contains("ALERT STOPPED: STOP", app.Output);
            Assert.DoesNotContain("Again", whatsApp.Sent());
            Assert.Contains(Alice, whatsApp.Sent());
            Assert.DoesNotContain(Bob, whatsApp.Sent());
            Assert.Empty(app.Settings.SentCampaigns);
        }

        [Fact]
        public void SchedulerSendsTheCampaignAtItsTime()
        {
            using var whatsApp = new StandIn();
            // The campaign time is 35 seconds ahead and the wait is 45, so the scheduler fires
            // during the wait. The message Later is typed after that and is not expected in the
            // payloads.
            string at = DateTime.Now.AddSeconds(35).ToString("yyyy-MM-dd HH:mm:ss");
            var app = new AppRun().Run(whatsApp, AppRun.Import($"Alice,{Alice}").Concat(AppRun.NoDelays)
                .Concat(new[] { "click Scheduler", "type pickerDateTime " + at, "click OK", "No", "type textMessage Scheduled", "click Open WhatsApp", "wait 45" })
                .Concat(new[] { "click Scheduler", "show", "click OK", "click Scheduler", "click Cancel", "type textMessage Later" }).ToArray());
            Assert.Contains("pickerDateTime: " + at, app.Shown(0));
            Assert.Contains($"\"{Alice}@c.us\",\"text\":\"Scheduled\"", whatsApp.Sent());
            Assert.Single(app.Settings.SentCampaigns);
            // After the scheduled campaign has run and the scheduler has been cancelled, no
            // sending time is left stored.
            Assert.Null(app.Settings.CampaignSendingTime);
        }

        [Fact]
        public void NumbersFilterRemovesNumbersWithoutWhatsApp()
        {
            using var whatsApp = new StandIn();
            var app = new AppRun().Run(whatsApp, new[] { "click Numbers filter", "click Check numbers", "Ok", "click Cancel" }.Concat(AppRun.OpenWhatsApp)
                .Concat(AppRun.Import($"Alice,{Alice}\\nNobody,15559999999")).Concat(new[] { "click Numbers filter", "click Check numbers", "show", "click Remove invalid", "show" }).ToArray());
            Assert.Contains("ALERT Open WhatsApp: Please click Open WhatsApp button", app.Output);
            Assert.Contains("1: Nobody | 15559999999 | Invalid", app.Shown(0));
            Assert.Contains("0: Alice | 15550001001 | Valid", app.Shown(0));
            Assert.Contains("lblContactsTotal: Total: 1", app.Shown(1));
            Assert.Equal(Alice + "@c.us", app.Settings.Contacts.Single().ID);
        }

        [Fact]
        public void ImportsWhatsAppContactsAndGroupsOnlyWhenRegistered()
        {
            using var whatsApp = new StandIn();
            var demo = new AppRun().Run(whatsApp, "click Import WhatsApp contacts", "Ok", "click Import WhatsApp groups", "Ok");
            Assert.Contains("ALERT PRO version: This feature is available only in the registered version!", demo.Output);

            // No key exists, so this part begins behind the registration check: the storyboard is
            // loaded in this process and the main controller's demo flag is cleared here.
            var home = new AppRun().Home;
            // HOME is set to the fresh home so that the settings file read back below is found
            // there. The URL variable points the app at the StandIn.
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("WHATBOT_WHATSAPP_URL", whatsApp.Url);
            var main = (ViewController)NSStoryboard.FromName("Main", null).InstantiateInitialController();
            main.ViewDidLoad();
            main.ViewWillAppear();
            main.IsDemoVersion = false;
            // The handlers are private and take a sender, which is passed as null.
            void Click(string action) => typeof(ViewController).GetMethod(action, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, new object[] { null });
            Click("btnOpenWhatsApp_Click");
            var connected = typeof(ViewController).GetProperty("lblConnect", BindingFlags.Instance | BindingFlags.NonPublic);
            // Polls the label for up to 60 × 500 ms, or 30 seconds, before importing.
            for (int i = 0; i < 60 && ((NSTextField)connected.GetValue(main)).StringValue != "WAPI is connected!"; i++)
                Thread.Sleep(500);
            try
            {
                Click("btnImportWAContacts");
                Thread.Sleep(3000);
                Click("btnImportWAGroups");
                Thread.Sleep(3000);
            }
            finally
            {
                // Quit runs on main.API even if an import handler throws.
                typeof(WhatsApp).GetMethod("Quit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main.API, null);
            }
            var contacts = Settings.Load(Path.Combine(home, "settings-whatbot.cfg")).Contacts;
            // The contacts come first with @c.us IDs, followed by the group with its @g.us ID and
            // the name Campaign Team.
            Assert.Equal(new[] { Alice + "@c.us", Bob + "@c.us", "15550001003@c.us", "15550001001-1600000000@g.us" }, contacts.Select(c => c.ID));
            Assert.Equal("Campaign Team", contacts[3].Name);
        }
    }
}
