// Stand-in for Xamarin.Mac's AppKit views and controls: only the members the app calls. Each control
// keeps its state in managed code and describes itself for the text front's `show`.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSColor : NSObject
    {
        /// <summary>
        /// These colors carry no component values and differ only by reference. AppKit's
        /// NSColor.Green, Red and Clear are real colors.
        /// </summary>
        public static readonly NSColor Green = new NSColor();
        public static readonly NSColor Red = new NSColor();
        public static readonly NSColor Clear = new NSColor();
    }

    public class NSResponder : NSObject
    {
        public NSResponder() { }
        public NSResponder(IntPtr handle) : base(handle) { }
    }

    /// <summary>What a storyboard connects to a button or menu item: an action selector and a segue.</summary>
    internal class Trigger
    {
        public string Selector;
        public NSViewController Target;
        public string SegueIdentifier;
        public string SegueDestination;
        public string SegueKind;
    }

    public class NSView : NSResponder
    {
        internal string OutletName;
        public NSView[] Subviews { get; internal set; } = new NSView[0];
        private bool IsHidden;
        public bool Hidden { get { return IsHidden; } set { MainLoop.EnsureUIThread(); IsHidden = value; } }
        public string Identifier { get; set; }
        public CGRect AccessibilityFrame { get; set; }

        /// <summary>The line that `show` prints for this view, or null for a plain container.</summary>
        internal virtual string Describe() { return null; }

        internal string Name(string kind)
        {
            return kind + (OutletName != null ? " " + OutletName : "") + (Hidden ? " (hidden)" : "");
        }
    }

    public class NSControl : NSView
    {
        internal Trigger Trigger;
        private string Value = "";
        public virtual string StringValue { get { return Value; } set { MainLoop.EnsureUIThread(); Value = value; } }
        public bool Enabled { get; set; } = true;
        public event EventHandler Activated;
        internal void RaiseActivated() { Activated?.Invoke(this, EventArgs.Empty); }
    }

    public class NSTextField : NSControl
    {
        public NSColor TextColor { get; set; }
        public NSColor BackgroundColor { get; set; }
        public bool Bordered { get; set; }
        public bool Selectable { get; set; }
        public bool Editable { get; set; }

        internal override string Describe() { return Name("textField") + ": " + StringValue + (Enabled ? "" : " (disabled)"); }
    }

    public class NSButton : NSControl
    {
        internal bool IsCheckBox;
        public string Title { get; set; } = "";
        public NSCellStateValue State { get; set; }

        internal override string Describe()
        {
            return Name(IsCheckBox ? "checkBox" : "button") + " \"" + Title + "\"" + (IsCheckBox ? (State == NSCellStateValue.On ? " on" : " off") : "");
        }
    }

    public class NSPopUpButton : NSButton
    {
        public NSMenu Menu { get; set; }
        internal override string Describe() { return Name("popUpButton") + " \"" + Title + "\""; }
    }

    public class NSSwitch : NSControl
    {
        public nint State { get; set; }
        internal override string Describe() { return Name("switch") + ": " + (State == 1 ? "on" : "off"); }
    }

    public class NSDatePicker : NSControl
    {
        public NSDate DateValue { get; set; } = (NSDate)DateTime.Now;
        internal override string Describe() { return Name("datePicker") + ": " + ((DateTime)DateValue).ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss"); }
    }

    public class NSTextView : NSView
    {
        private string Text = "";
        public NSRange SelectedRange { get; set; }
        public event EventHandler TextDidChange;

        public string String
        {
            get { return Text; }
            set { Text = value ?? ""; SelectedRange = new NSRange(Text.Length, 0); }
        }

        /// <summary>Replaces the selection, leaving the caret after the new text.</summary>
        public void InsertText(NSObject text)
        {
            InsertText(text, SelectedRange);
        }

        /// <summary>Replaces the range as typing does, leaving the caret after the new text.</summary>
        public void InsertText(NSObject text, NSRange range)
        {
            string insert = text.ToString();
            int location = Math.Min((int)range.Location, Text.Length);
            int length = Math.Min((int)range.Length, Text.Length - location);
            Text = Text.Substring(0, location) + insert + Text.Substring(location + length);
            SelectedRange = new NSRange(location + insert.Length, 0);
            TextDidChange?.Invoke(this, EventArgs.Empty);
        }

        public void SelectAll(NSObject sender)
        {
            SelectedRange = new NSRange(0, Text.Length);
        }

        /// <summary>What the user types: the whole text replaced, as TextDidChange announces it.</summary>
        internal void Type(string text)
        {
            SelectAll(this);
            InsertText(new NSString(text));
        }

        internal override string Describe() { return Name("textView") + ": " + Text.Replace("\n", "\\n"); }
    }

    public class NSTableColumn : NSObject
    {
        public string Title { get; set; } = "";
    }

    public class NSTableViewDataSource : NSObject
    {
        /// <summary>
        /// Returns 0 here. In Xamarin.Mac, calling this base model method throws
        /// You_Should_Not_Call_base_In_This_Method.
        /// </summary>
        public virtual nint GetRowCount(NSTableView tableView) { return 0; }
    }

    public class NSTableViewDelegate : NSObject
    {
        /// <summary>
        /// Returns null here. The Xamarin.Mac base method throws
        /// You_Should_Not_Call_base_In_This_Method.
        /// </summary>
        public virtual NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) { return null; }
    }

    public class NSTableView : NSControl
    {
        internal List<NSTableColumn> Columns = new List<NSTableColumn>();
        internal bool AllowsMultipleSelection;
        private List<int> Selection = new List<int>();

        public NSTableViewDataSource DataSource { get; set; }
        public NSTableViewDelegate Delegate { get; set; }

        public nint SelectedRowCount => Selection.Count;
        /// <summary>
        /// Gives the lowest selected row. AppKit's selectedRow gives the row last selected or added
        /// to the selection, and -1 when none is selected.
        /// </summary>
        public nint SelectedRow => Selection.Count > 0 ? Selection[0] : -1;
        public NSIndexSet SelectedRows => new NSIndexSet(Selection);

        internal int RowCount => DataSource == null ? 0 : (int)DataSource.GetRowCount(this);

        /// <summary>Rows are drawn on demand, so a reload only drops a selection past the last row.</summary>
        public void ReloadData()
        {
            Selection = Selection.Where(r => r < RowCount).ToList();
        }

        internal void Select(IEnumerable<int> rows)
        {
            Selection = rows.Where(r => r >= 0 && r < RowCount).Distinct().OrderBy(r => r).ToList();
            if (!AllowsMultipleSelection && Selection.Count > 1)
                Selection = Selection.Take(1).ToList();
        }

        internal override string Describe()
        {
            var lines = new List<string> { Name("table") + ": " + string.Join(" | ", Columns.Select(c => c.Title)) };
            for (int row = 0; row < RowCount; row++)
            {
                var cells = Columns.Select(c => (Delegate?.GetViewForItem(this, c, row) as NSControl)?.StringValue ?? "");
                lines.Add(string.Format("  {0}{1}: {2}", Selection.Contains(row) ? "*" : "", row, string.Join(" | ", cells).Replace("\n", "\\n")));
            }
            return string.Join(Environment.NewLine, lines);
        }
    }

    public class NSTabViewItemEventArgs : EventArgs
    {
        public NSTabViewItem Item { get; }
        public NSTabViewItemEventArgs(NSTabViewItem item) { Item = item; }
    }

    public class NSTabViewItem : NSObject
    {
        public NSObject Identifier { get; }
        public string Label { get; set; } = "";
        public NSView View { get; set; }

        public NSTabViewItem(NSObject identifier) { Identifier = identifier; }
    }

    public class NSTabView : NSView
    {
        private readonly List<NSTabViewItem> ItemList = new List<NSTabViewItem>();
        public NSTabViewItem Selected { get; private set; }
        public event EventHandler<NSTabViewItemEventArgs> DidSelect;

        public NSTabViewItem[] Items => ItemList.ToArray();
        public nint Count => ItemList.Count;
        public NSTabViewItem Item(nint index) { return ItemList[(int)index]; }

        public void Add(NSTabViewItem item)
        {
            ItemList.Add(item);
            if (Selected == null)
                Selected = item;
        }

        /// <summary>Removing the selected item selects its neighbour, as the user would see it.</summary>
        public void Remove(NSTabViewItem item)
        {
            int index = ItemList.IndexOf(item);
            ItemList.Remove(item);
            if (item == Selected)
            {
                Selected = null;
                if (ItemList.Count > 0)
                    Select(Math.Min(index, ItemList.Count - 1));
            }
        }

        internal void Select(int index)
        {
            Selected = ItemList[index];
            DidSelect?.Invoke(this, new NSTabViewItemEventArgs(Selected));
        }

        internal override string Describe()
        {
            return Name("tabView") + ": " + string.Join(" | ", ItemList.Select(i => (i == Selected ? "*" : "") + i.Label));
        }
    }

    public class NSMenuItem : NSObject
    {
        internal Trigger Trigger;
        public string Title { get; set; } = "";
    }

    public class NSMenu : NSObject
    {
        internal List<NSMenuItem> ItemList = new List<NSMenuItem>();
        public NSMenuItem[] Items => ItemList.ToArray();

        /// <summary>Prints the menu's items; the user then clicks one of them by its title.</summary>
        public bool PopUpMenu(NSMenuItem item, CGPoint location, NSView view)
        {
            Console.WriteLine("MENU: " + string.Join(" / ", ItemList.Select(i => i.Title)));
            // Always returns true at once. AppKit tracks the pop-up menu until it closes and
            // returns whether an item was chosen.
            return true;
        }
    }
}
