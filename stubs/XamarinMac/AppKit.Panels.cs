// Stand-in for Xamarin.Mac's AppKit alerts and file panels: each prints itself on the text front and
// takes its answer from the next input line.
using System;
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
    public enum NSAlertStyle
    {
        Warning = 0
    }

    public class NSAlert : NSObject
    {
        private readonly List<string> Buttons = new List<string>();
        public NSAlertStyle AlertStyle { get; set; }
        public string InformativeText { get; set; } = "";
        public string MessageText { get; set; } = "";

        public NSButton AddButton(string title)
        {
            Buttons.Add(title);
            return new NSButton { Title = title };
        }

        public void Layout() { }

        /// <summary>Prints the alert and takes a button's title or number (1, 2, ...); the first button returns 1000.</summary>
        public nint RunModal()
        {
            MainLoop.EnsureUIThread();
            Console.WriteLine("ALERT {0}: {1} [{2}]", MessageText, InformativeText, string.Join(" / ", Buttons));
            string answer = MainLoop.ReadLine()?.Trim();
            if (answer == null)
                MainLoop.Terminate();
            int index = Buttons.FindIndex(b => string.Equals(b, answer, StringComparison.OrdinalIgnoreCase));
            if (index < 0 && int.TryParse(answer, out int number) && number >= 1 && number <= Buttons.Count)
                index = number - 1;
            return 1000 + Math.Max(index, 0);
        }
    }

    public class NSSavePanel : NSObject
    {
        internal virtual string Kind => "SAVE PANEL";
        public string[] AllowedFileTypes { get; set; } = new string[0];
        public string Filename { get; private set; }
        public NSUrl Url => Filename == null ? null : new NSUrl(Filename);

        /// <summary>Prints the panel's prompt and takes a path; an empty line cancels (0), a path confirms (1).</summary>
        public nint RunModal()
        {
            MainLoop.EnsureUIThread();
            Console.WriteLine("{0} ({1}):", Kind, string.Join(", ", AllowedFileTypes));
            string answer = MainLoop.ReadLine()?.Trim();
            if (answer == null)
                MainLoop.Terminate();
            if (answer == "")
                return 0;
            Filename = answer;
            return 1;
        }
    }

    public class NSOpenPanel : NSSavePanel
    {
        internal override string Kind => "OPEN PANEL";
        public static NSOpenPanel OpenPanel => new NSOpenPanel();
        public bool CanChooseFiles { get; set; } = true;
    }
}
