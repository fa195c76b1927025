// Stand-in for Xamarin.Mac's AppKit view controllers, segues and application: controllers are
// presented on a stack of windows and sheets that the text front shows and clicks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
    public class NSStoryboardSegue : NSObject
    {
        public string Identifier { get; }
        public NSObject DestinationController { get; }

        internal NSStoryboardSegue(string identifier, NSObject destination)
        {
            Identifier = identifier;
            DestinationController = destination;
        }
    }

    public class NSViewController : NSResponder
    {
        internal Dictionary<string, NSObject> Outlets = new Dictionary<string, NSObject>();
        internal List<NSMenu> Menus = new List<NSMenu>();
        private bool ViewLoaded;

        public NSViewController() { }
        public NSViewController(IntPtr handle) : base(handle) { }

        public NSView View { get; set; } = new NSView();
        public string Title { get; set; }
        public NSStoryboard Storyboard { get; internal set; }
        public virtual NSObject RepresentedObject { get; set; }

        public virtual void ViewDidLoad() { }
        public virtual void ViewWillAppear() { }
        public virtual void ViewWillDisappear() { }
        public virtual void PrepareForSegue(NSStoryboardSegue segue, NSObject sender) { }

        /// <summary>A sheet: shown on top of the windows, and this call returns at once.</summary>
        public void PresentViewControllerAsSheet(NSViewController controller)
        {
            Screen.Present(controller);
        }

        /// <summary>A modal window: this call returns only when that controller is dismissed.</summary>
        public void PresentViewControllerAsModalWindow(NSViewController controller)
        {
            Screen.Present(controller);
            TextFront.Run(() => !Screen.Shown.Contains(controller));
        }

        public void DismissViewController(NSViewController controller)
        {
            controller.ViewWillDisappear();
            Screen.Shown.Remove(controller);
        }

        internal void Appear()
        {
            if (!ViewLoaded)
            {
                ViewLoaded = true;
                ViewDidLoad();
            }
            ViewWillAppear();
        }

        internal void PerformSegue(Trigger trigger, NSObject sender)
        {
            var destination = Storyboard.Instantiate(trigger.SegueDestination);
            PrepareForSegue(new NSStoryboardSegue(trigger.SegueIdentifier, destination), sender);
            if (trigger.SegueKind == "modal")
                PresentViewControllerAsModalWindow(destination);
            else
                PresentViewControllerAsSheet(destination);
        }
    }

    /// <summary>The windows and sheets on screen; the last one takes the text front's commands.</summary>
    internal static class Screen
    {
        public static readonly List<NSViewController> Shown = new List<NSViewController>();
        public static NSViewController Top => Shown.LastOrDefault();

        public static void Present(NSViewController controller)
        {
            Shown.Add(controller);
            controller.Appear();
        }
    }

    public class NSApplicationDelegate : NSObject
    {
        public NSApplicationDelegate() { }
        public NSApplicationDelegate(IntPtr handle) : base(handle) { }
        public virtual void DidFinishLaunching(NSNotification notification) { }
        public virtual void WillTerminate(NSNotification notification) { }
    }

    public class NSApplication : NSResponder
    {
        public static NSApplication SharedApplication { get; } = new NSApplication();
        public NSApplicationDelegate Delegate { get; set; }

        public static void Init()
        {
            MainLoop.Start();
        }

        /// <summary>
        /// Reads Info.plist beside the app, loads its main storyboard, shows the initial window, tells
        /// the delegate, then runs the text front until `quit` or the end of input.
        /// </summary>
        public static void Main(string[] args)
        {
            var plist = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Info.plist"));
            var key = plist.Descendants("key").First(k => k.Value == "NSMainStoryboardFile");
            var storyboard = NSStoryboard.FromName(((XElement)key.NextNode).Value, null);
            SharedApplication.Delegate = storyboard.InstantiateApplicationDelegate();
            Screen.Present((NSViewController)storyboard.InstantiateInitialController());
            SharedApplication.Delegate?.DidFinishLaunching(new NSNotification());
            TextFront.Run(() => false);
        }
    }
}
