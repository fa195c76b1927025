/*
 * Drives the app through scripted steps passed to AppRun.Run to check contact import, the
 * five-number demo cap, deletion, clearing and export. Each step is a string such as "click X",
 * "type field text" or "show", and a bare word like "Ok" or "Yes" follows the step whose alert or
 * question it answers. The assertions read the captured Output, then the Shown(n) snapshots in the
 * order of the show steps, then the saved Settings.
 */
using Xunit;

namespace WhatBot.Tests
{
    public class ContactsTests
    {
        [Fact]
        public void ImportsManuallyWithoutDuplicatesAndStopsTheDemoAtFiveLines()
        {
            using var whatsApp = new StandIn();
            // Worked case: "+1 555-0101" and "15550101" both reduce to the digits 15550101. The
            // third line is therefore the one duplicate, the first name Ann Lee is kept, and the
            // total is 2. Six numbers then exceed the cap of five, so the second manual import
            // adds nothing. The wrong code leaves RegCode null and the title unregistered.
            var app = new AppRun().Run(whatsApp,
                "click Import", "click Import manually",
                "type tbNumbers Ann Lee,+1 555-0101\\nBob,5550102\\nAnn again,15550101",
                "show", "click Import", "show",
                "click Import manually", "type tbNumbers 1\\n2\\n3\\n4\\n5\\n6", "OK",
                "show", "type tbEmail me@example.com", "type tbCode WRONG", "click Register", "Ok", "click Cancel",
                "show");
            Assert.Contains("MENU: Import manually / Import from file / Import WhatsApp contacts / Import WhatsApp groups", app.Output);
            Assert.Contains("lblDuplicates: Duplicates found: 1", app.Shown(0));
            Assert.Contains("lblContactsTotal: Total: 2", app.Shown(1));
            Assert.Contains("ALERT Demo version limit: You have trial version. You can import max 5 numbers.", app.Output);
            Assert.StartsWith("RegisterController", app.Shown(2));
            Assert.Contains("ALERT Registration: The registration data are not valid!", app.Output);
            Assert.StartsWith("WHATBOT 3.0.4 [UNREGISTERED]", app.Shown(3));
            Assert.Contains("lblContactsTotal: Total: 2", app.Shown(3));
            var contacts = app.Settings.Contacts;
            // IDs are the digits followed by @c.us, kept in import order.
            Assert.Equal(new[] { "15550101@c.us", "5550102@c.us" }, contacts.Select(c => c.ID));
            Assert.Equal("Ann Lee", contacts[0].Name);
            Assert.Null(app.Settings.RegCode);
        }

        [Fact]
        public void ImportsACsvFileWithVariables()
        {
            var app = new AppRun();
            string file = Path.Combine(app.Home, "contacts.csv");
            // Lines may use commas or semicolons, and columns after the number become variables.
            // The third line has no digits, so it is dropped, leaving 2 contacts.
            File.WriteAllText(file, "Ann Lee,15550101,Rome,VIP\nBob;5550102;Milan\nno number,abc\n");
            app.Run(null, "click Import from file", "click Browse", file, "show", "click Import", "show");
            Assert.Contains("OPEN PANEL (csv, txt):", app.Output);
            Assert.Contains("Name | Number | Var1 | Var2 | Var3 | Var4 | Var5", app.Shown(0));
            // The preview pads missing variables out to five columns. The contact list checked
            // below joins only the variables that are present, with a comma.
            Assert.Contains("0: Ann Lee | 15550101 | Rome | VIP |  |  | ", app.Shown(0));
            Assert.Contains("0: Ann Lee | 15550101 | Rome, VIP", app.Shown(1));
            Assert.Contains("1: Bob | 5550102 | Milan", app.Shown(1));
            Assert.Equal(2, app.Settings.Contacts.Count);
            Assert.Equal("Milan", app.Settings.Contacts[1].Variables[0]);
        }

        [Fact]
        public void ImportFromFileKeepsTheDemoLimit()
        {
            var app = new AppRun();
            string file = Path.Combine(app.Home, "many.txt");
            // Six lines is one over the demo cap. The whole file is refused rather than cut to
            // five, so the total stays 0.
            File.WriteAllLines(file, Enumerable.Range(1, 6).Select(i => $"N{i},555010{i}"));
            app.Run(null, "click Import from file", "click Browse", file, "OK", "click Cancel", "show");
            Assert.Contains("ALERT Demo version limit", app.Output);
            Assert.Contains("lblContactsTotal: Total: 0", app.Shown(0));
            Assert.Empty(app.Settings.Contacts);
        }

        [Fact]
        public void DeletesSelectedClearsAndExportsContacts()
        {
            var app = new AppRun();
            string export = Path.Combine(app.Home, "export.csv");
            // Delete with no selection only raises an alert. Rows 0 and 2 (A and C) are then
            // deleted after the Yes confirmation, so B is the contact left and the one exported.
            app.Run(null, "click Import manually", "type tbNumbers A,111\\nB,222\\nC,333", "click Import",
                "click Delete contacts", "Ok",
                "select tvContacts 0 2", "click Delete contacts", "Yes", "show",
                "click Export contacts", export,
                "click Clear contacts", "Yes", "show");
            Assert.Contains("ALERT Delete contacts: Please select contacts!", app.Output);
            Assert.Contains("lblContactsTotal: Total: 1", app.Shown(0));
            Assert.Contains("0: B | 222", app.Shown(0));
            // Each exported line holds the ID, the name and the number.
            Assert.Equal("222@c.us,B,222", File.ReadAllText(export).Trim());
            Assert.Contains("lblContactsTotal: Total: 0", app.Shown(1));
            Assert.Empty(app.Settings.Contacts);
        }
    }
}
