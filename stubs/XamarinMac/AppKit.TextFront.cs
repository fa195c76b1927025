// The stand-in's screen and mouse: the main thread's run loop, which reads one command a line from
// standard input and hands it to the window or sheet on top (show, click, type, select, wait, quit).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Foundation;

namespace AppKit
{
    /// <summary>The main thread: work posted to it runs while it waits for input or time.</summary>
    public static class MainLoop
    {
        private static int MainThreadId = -1;
        private static readonly BlockingCollection<Action> Posted = new BlockingCollection<Action>();
        private static readonly BlockingCollection<string> Input = new BlockingCollection<string>();

        private class MainContext : SynchronizationContext
        {
            /// <summary>
            /// Posted work runs only while the main thread is inside ReadLine or Wait, by way of
            /// RunPosted. Work posted while a command runs waits for the next read or wait, whereas
            /// AppKit's main run loop dispatches it whenever the loop turns.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) { Posted.Add(() => d(state)); }
            public override void Send(SendOrPostCallback d, object state) { Invoke(() => d(state)); }
        }

        internal static void Start()
        {
            MainThreadId = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(new MainContext());
            new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                    Input.Add(line);
                Input.CompleteAdding();
            }) { IsBackground = true }.Start();
        }

        /// <summary>True on the main thread, and before the loop starts.</summary>
        private static bool OnMainThread => MainThreadId == -1 || Environment.CurrentManagedThreadId == MainThreadId;

        /// <summary>Runs the action on the main thread and waits for it, as InvokeOnMainThread does.</summary>
        public static void Invoke(Action action)
        {
            if (OnMainThread)
            {
                action();
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Posted.Add(() => { try { action(); } finally { done.Set(); } });
                done.Wait();
            }
        }

        /// <summary>Throws off the main thread, as Xamarin.Mac's debug builds do when a view, alert or panel is used there.</summary>
        internal static void EnsureUIThread()
        {
            if (!OnMainThread)
                throw new AppKitThreadAccessException();
        }

        private static void RunPosted(int timeoutMs)
        {
            if (Posted.TryTake(out Action action, timeoutMs))
            {
                try { action(); }
                catch (Exception e) { Console.WriteLine("EXCEPTION: " + e.GetType().Name + ": " + e.Message); }
            }
        }

        /// <summary>The next input line, running posted work while none has come; null at the end of input.</summary>
        internal static string ReadLine()
        {
            while (true)
            {
                if (Input.TryTake(out string line))
                    return line;
                if (Input.IsCompleted)
                    return null;
                RunPosted(20);
            }
        }

        internal static void Wait(double seconds)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < until)
                RunPosted(Math.Max(1, Math.Min(20, (int)(until - DateTime.Now).TotalMilliseconds)));
        }

        internal static void Terminate()
        {
            NSApplication.SharedApplication.Delegate?.WillTerminate(new NSNotification());
            Console.Out.Flush();
            Environment.Exit(0);
        }
    }

    public class AppKitThreadAccessException : Exception
    {
        public AppKitThreadAccessException() : base("AppKit was called off the main thread.") { }
    }

    internal static class TextFront
    {
        /// <summary>Takes commands until the condition holds; the end of input or `quit` ends the app.</summary>
        public static void Run(Func<bool> done)
        {
            while (!done())
            {
                string line = MainLoop.ReadLine();
                if (line == null || line.Trim() == "quit")
                    MainLoop.Terminate();
                try
                {
                    Execute(Screen.Top, line.Trim());
                }
                catch (Exception e)
                {
                    if (e is TargetInvocationException && e.InnerException != null)
                        e = e.InnerException;
                    Console.WriteLine("EXCEPTION: " + e.GetType().Name + ": " + e.Message);
                }
            }
        }

        private static void Execute(NSViewController controller, string line)
        {
            string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            string rest = line.Substring(words[0].Length).Trim();
            switch (words[0])
            {
                case "show":
                    Show(controller);
                    break;
                case "click":
                    Click(controller, rest);
                    break;
                case "type":
                    Type(controller, words[1], words.Length > 2 ? words[2].Replace("\\n", "\n") : "");
                    break;
                case "select":
                    Select(controller, words[1], rest.Substring(words[1].Length).Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray());
                    break;
                case "wait":
                    MainLoop.Wait(double.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                default:
                    Console.WriteLine("UNKNOWN COMMAND: " + line);
                    break;
            }
        }

        private static IEnumerable<NSView> Views(NSView view)
        {
            yield return view;
            var children = view is NSTabView tabs ? tabs.Items.Select(i => i.View).Where(v => v != null) : view.Subviews;
            foreach (var child in children)
                foreach (var v in Views(child))
                    yield return v;
        }

        private static void Show(NSViewController controller)
        {
            Console.WriteLine("WINDOW: " + (controller.Title ?? controller.GetType().GetCustomAttribute<RegisterAttribute>()?.Name));
            foreach (var view in Views(controller.View))
            {
                string line = view.Describe();
                if (line != null)
                    Console.WriteLine(line);
            }
            Console.WriteLine("END");
        }

        private static void Click(NSViewController controller, string text)
        {
            var buttons = Views(controller.View).OfType<NSButton>().Select(b => ((NSObject)b, b.Title, b.Trigger));
            var menus = controller.Menus.Concat(Views(controller.View).OfType<NSPopUpButton>().Select(p => p.Menu));
            var items = menus.SelectMany(m => m.ItemList).Select(i => ((NSObject)i, i.Title, i.Trigger));
            var switches = Views(controller.View).OfType<NSSwitch>().Select(s => ((NSObject)s, s.OutletName, s.Trigger));
            var target = buttons.Concat(items).Concat(switches).FirstOrDefault(c => c.Item2 == text ||
                c.Item3?.Selector?.TrimEnd(':') == text || (c.Item3?.SegueIdentifier != null && c.Item3.SegueIdentifier == text));
            if (target.Item1 == null)
            {
                Console.WriteLine("NO CONTROL: " + text);
                return;
            }
            if (target.Item1 is NSControl control)
            {
                if (!control.Enabled)
                {
                    Console.WriteLine("DISABLED: " + text);
                    return;
                }
                if (control is NSButton button && button.IsCheckBox)
                    button.State = button.State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
                if (control is NSSwitch sw)
                    sw.State = sw.State == 1 ? 0 : 1;
                control.RaiseActivated();
                (control as NSPopUpButton)?.Menu.PopUpMenu(null, default, control);
            }
            var trigger = target.Item3;
            if (trigger?.Selector != null)
            {
                var method = trigger.Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.GetCustomAttribute<ActionAttribute>()?.Selector == trigger.Selector);
                if (method == null)
                    Console.WriteLine("UNRECOGNIZED SELECTOR: " + trigger.Selector);
                else
                    method.Invoke(trigger.Target, new object[] { target.Item1 });
            }
            if (trigger?.SegueIdentifier != null)
                trigger.Target.PerformSegue(trigger, target.Item1);
        }

        private static NSObject Outlet(NSViewController controller, string name)
        {
            if (controller.Outlets.TryGetValue(name, out NSObject value))
                return value;
            throw new InvalidOperationException("no outlet " + name);
        }

        private static void Type(NSViewController controller, string outlet, string text)
        {
            switch (Outlet(controller, outlet))
            {
                case NSTextView textView:
                    textView.Type(text);
                    break;
                case NSDatePicker picker:
                    picker.DateValue = (NSDate)DateTime.ParseExact(text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
                    break;
                case NSControl field:
                    field.StringValue = text;
                    break;
            }
        }

        /// <summary>Rows of a table, a tab of a tab view (from 0), or a text view's selection (start, length).</summary>
        private static void Select(NSViewController controller, string outlet, int[] numbers)
        {
            switch (Outlet(controller, outlet))
            {
                case NSTableView table:
                    table.Select(numbers);
                    break;
                case NSTabView tabs:
                    tabs.Select(numbers[0]);
                    break;
                case NSTextView textView:
                    textView.SelectedRange = new NSRange(numbers[0], numbers.Length > 1 ? numbers[1] : 0);
                    break;
            }
        }
    }
}
