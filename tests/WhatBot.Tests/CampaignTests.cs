/*
 * Runs the app through its text front on the campaign window: message tabs, attachments, the
 * settings dialog, a new campaign, the scheduler and registration. Each test then checks the
 * printed views, the alerts and the settings file the app leaves in its temporary HOME.
 */
using Xunit;

namespace WhatBot.Tests
{
    public class CampaignTests
    {
        [Fact]
        public void EditsMessagesInTabsWithPlaceholdersFormattingAndSpintax()
        {
            // The text grows by one marker on each side per wrap: "Hi" becomes "*Hi*", then
            // "*_Hi_*", then "*_~Hi~_*", which is 8 characters long. That is why the caret is set
            // at 8 before First name is inserted. The variants typed with an empty line between
            // them come out as {{Hello|Hey}}.
            var app = new AppRun().Run(null,
                "type textMessage Hi", "select textMessage 0 2", "click Bold", "select textMessage 1 2", "click Italic",
                "select textMessage 2 2", "click Strike", "select textMessage 8 0", "click Insert", "click First name",
                "click Spintax", "type tbVariants Hello\\n\\nHey", "click Insert spintax",
                "click Add message", "select tvMessages 1", "type textMessage Second", "show",
                "select tvMessages 0", "show",
                "select tvMessages 1", "click Delete message", "Yes", "show");
            // This menu line comes from Insert, printed by NSMenu.PopUpMenu before First name is
            // clicked by its title.
            Assert.Contains("MENU: First name / Last name / Full name / Random tag / Var1 / Var2 / Var3 / Var4 / Var5 / Spintax / Emoji", app.Output);
            // The asterisk marks the selected tab, as NSTabView.Describe prints it.
            Assert.Contains("tabView tvMessages: Message 1 | *Message 2", app.Shown(0));
            Assert.Contains("textMessage: Second", app.Shown(0));
            Assert.Contains("textMessage: *_~Hi~_*[[FirstName]]{{Hello|Hey}}", app.Shown(1));
            Assert.Contains("tabView tvMessages: *Message 1", app.Shown(2));
            Assert.Contains("textMessage: *_~Hi~_*[[FirstName]]{{Hello|Hey}}", app.Shown(2));
            // Only the first message is left in the saved settings after its second tab is
            // deleted.
            Assert.Equal(new[] { "*_~Hi~_*[[FirstName]]{{Hello|Hey}}" }, app.Settings.Messages);
        }

        [Fact]
        public void KeepsTheLastMessageTab()
        {
            // There is only the starting tab, so Delete message gives an alert instead of removing
            // it, and Ok dismisses it.
            var app = new AppRun().Run(null, "click Delete message", "Ok");
            Assert.Contains("ALERT Delete Message: You can't delete all messages!", app.Output);
        }

        [Fact]
        public void AddsAndClearsAttachments()
        {
            var app = new AppRun();
            string photo = Path.Combine(app.Home, "photo.png");
            // The photo exists on disk under the run's HOME. /tmp/terms.pdf is only typed as a
            // path.
            File.WriteAllBytes(photo, new byte[] { 1, 2, 3 });
            // The bare path line after Browse supplies the chosen file. Photos and Documents are
            // picked by title from the Add file menu.
            app.Run(null, "click Add file", "click Photos", "show", "click Browse", photo, "type tbCaption Look [[FirstName]]", "click Add",
                "click Documents", "type tbFileName /tmp/terms.pdf", "click Add", "show",
                "click Clear attachments", "Yes", "show");
            Assert.Contains("MENU: Photos / Documents / Stickers", app.Output);
            Assert.Contains("lblType: Photos", app.Shown(0));
            Assert.Contains($"0: {photo} | Photos | Look [[FirstName]]", app.Shown(1));
            // Rows print as path, type and caption joined by " | ". The document has no caption,
            // so its row ends with the separator.
            Assert.Contains("1: /tmp/terms.pdf | Documents | ", app.Shown(1));
            Assert.DoesNotContain("0: ", app.Shown(2));
            Assert.Empty(app.Settings.Attachments);
        }

        [Fact]
        public void SettingsDialogStoresDelaysAndSleep()
        {
            var app = new AppRun().Run(null, "type textMessage x", "click Settings", "show",
                "type tbDelayStart 2", "type tbDelayEnd 7", "click Activate sleep", "type tbSleepAfter 10", "type tbSleepFor 30", "click Apply",
                "click Settings", "show", "click Cancel");
            // Before Activate sleep is checked, the sleep fields print 0 and disabled.
            Assert.Contains("textField tbSleepAfter: 0 (disabled)", app.Shown(0));
            Assert.Contains("checkBox cbActivateSleep \"Activate sleep\" on", app.Shown(1));
            Assert.Contains("textField tbSleepFor: 30", app.Shown(1));
            var settings = app.Settings;
            // The stored values come from the first Apply. The second dialog only shows them and
            // is closed with Cancel.
            Assert.Equal((2, 7, true, 10, 30), (settings.DelayStart, settings.DelayEnd, settings.ActivateSleep, settings.SleepAfter, settings.SleepFor));
        }

        [Fact]
        public void DialogsOpenWithoutASettingsFileAndTheSchedulerKeepsSummerTime()
        {
            var app = new AppRun { TZ = "Europe/Rome" };
            // the settings file that the start wrote is removed while the app waits
            var removed = Task.Run(() => { while (!File.Exists(app.SettingsFile)) Thread.Sleep(20); Thread.Sleep(200); File.Delete(app.SettingsFile); });
            app.Run(null, "wait 3", "click Sent campaigns", "show", "click OK", "click Settings", "show", "click Cancel",
                "click Scheduler", "type pickerDateTime 2027-07-01 12:00:00", "click OK", "No");
            // The task completes only once the file has appeared and been deleted. `wait 3` leaves
            // time for that before the dialogs open.
            Assert.True(removed.IsCompletedSuccessfully);
            Assert.DoesNotContain("EXCEPTION", app.Output);
            Assert.StartsWith("SentCampaignsController", app.Shown(0));
            // With the settings file gone, the settings dialog still opens and shows 5 for the end
            // delay.
            Assert.Contains("textField tbDelayEnd: 5", app.Shown(1));
            // With TZ set to Europe/Rome, 12:00 on 1 July is in summer time (UTC+2), so the stored
            // time is 10:00 UTC. A fixed +1 offset would give 11:00.
            Assert.Equal(new DateTime(2027, 7, 1, 10, 0, 0, DateTimeKind.Utc), app.Settings.CampaignSendingTime.Value.ToUniversalTime());
        }

        [Fact]
        public void NewCampaignClearsTheCampaignData()
        {
            var app = new AppRun().Run(null, "click Import manually", "type tbNumbers A,111", "click Import",
                "type textMessage Hello", "click Add message",
                "click Add file", "click Stickers", "type tbFileName /tmp/s.webp", "click Add",
                "click Add rule", "type tbRuleName R", "click Save",
                "click New campaign", "Yes", "show");
            // In the asserts below, the "\n" right after the tab and text view lines pins them to
            // end there: one tab only, and an empty message.
            string shown = app.Shown(0);
            Assert.Contains("lblContactsTotal: Total: 0", shown);
            Assert.Contains("tabView tvMessages: *Message 1\n", shown);
            Assert.Contains("textView textMessage: \n", shown);
            var settings = app.Settings;
            Assert.Empty(settings.Contacts);
            Assert.Empty(settings.Attachments);
            Assert.Empty(settings.AutoReplies);
            // A new campaign keeps one empty message rather than none.
            Assert.Equal(new[] { "" }, settings.Messages);
        }

        [Fact]
        public void RegistrationRefusesAWrongCode()
        {
            using var whatsApp = new StandIn();
            var app = new AppRun().Run(whatsApp, "click Register", "type tbEmail me@example.com", "type tbCode 1234-5678",
                "click Register", "Ok", "click Cancel", "show");
            Assert.Contains("ALERT Registration: The registration data are not valid!", app.Output);
            Assert.StartsWith("WHATBOT 3.0.4 [UNREGISTERED]", app.Shown(0));
            // A refused code leaves no registration code in the settings.
            Assert.Null(app.Settings.RegCode);
        }
    }
}
