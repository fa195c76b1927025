/*
 * Starts from a fresh home with no key and checks the unregistered title and the zero contact and
 * group counts. It also checks that typed message text is saved as the first message.
 */
using Xunit;

namespace WhatBot.Tests
{
    public class StartTest
    {
        [Fact]
        public void StartsUnregisteredAndKeepsTheMessage()
        {
            var app = new AppRun().Run(null, "show", "type textMessage Hello");
            Assert.Contains("WINDOW: WHATBOT 3.0.4 [UNREGISTERED]", app.Output);
            Assert.Contains("textField lblContactsTotal: Total: 0", app.Output);
            Assert.Contains("textField lblContactsGroups: Groups: 0", app.Output);
            Assert.Equal("Hello", app.Settings.Messages[0]);
        }
    }
}
