// Stand-in for Xamarin.Mac's NSStoryboard: reads Apple's storyboard XML and, for each scene, makes the
// controller through its [Register] name, a control for each element, and connects outlets, actions
// and segues.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
    public class NSStoryboard : NSObject
    {
        private static readonly HashSet<string> ViewElements = new HashSet<string> {
            "view", "customView", "box", "scrollView", "clipView", "textField", "button", "switch",
            "textView", "tableView", "tabView", "datePicker", "popUpButton" };
        private static readonly HashSet<string> NotViewParents = new HashSet<string> {
            "tabViewItems", "menu", "tableColumns", "connections" };

        private readonly XDocument Document;

        private NSStoryboard(XDocument document) { Document = document; }

        public static NSStoryboard FromName(string name, NSBundle bundle)
        {
            // The bundle argument is ignored and the storyboard is read as XML from the app's base
            // directory. AppKit instead loads the compiled storyboard from the given bundle, or
            // from the main bundle when it is null.
            return new NSStoryboard(XDocument.Load(Path.Combine(AppContext.BaseDirectory, name + ".storyboard")));
        }

        public NSObject InstantiateControllerWithIdentifier(string identifier)
        {
            // When no element carries the identifier, this stub returns null, unlike AppKit, which
            // throws.
            var element = Document.Descendants().FirstOrDefault(e => (string)e.Attribute("storyboardIdentifier") == identifier);
            return element == null ? null : Instantiate((string)element.Attribute("id"));
        }

        /// <summary>The initial controller; a window controller gives its content view controller.</summary>
        public NSObject InstantiateInitialController()
        {
            string id = (string)Document.Root.Attribute("initialViewController");
            var element = Element(id);
            // For a window controller scene this returns the content view controller, with the
            // window's title as its Title if it has none. AppKit returns the NSWindowController
            // itself.
            if (element.Name.LocalName == "windowController")
            {
                var title = (string)element.Element("window")?.Attribute("title");
                var segue = element.Descendants("segue").First(s => (string)s.Attribute("kind") == "relationship");
                var content = Instantiate((string)segue.Attribute("destination"));
                content.Title ??= title;
                return content;
            }
            return Instantiate(id);
        }

        internal NSApplicationDelegate InstantiateApplicationDelegate()
        {
            var outlet = Document.Descendants("application").Elements("connections").Elements("outlet")
                .FirstOrDefault(o => (string)o.Attribute("property") == "delegate");
            if (outlet == null)
                return null;
            var type = RegisteredType((string)Element((string)outlet.Attribute("destination")).Attribute("customClass"));
            return (NSApplicationDelegate)Activator.CreateInstance(type);
        }

        private XElement Element(string id)
        {
            return Document.Descendants().First(e => (string)e.Attribute("id") == id);
        }

        private static Type RegisteredType(string name)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var type in SafeTypes(assembly))
                    if (type.GetCustomAttribute<RegisterAttribute>()?.Name == name)
                        return type;
            throw new InvalidOperationException("No class is registered as " + name);
        }

        private static IEnumerable<Type> SafeTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        /// <summary>Makes the controller of a scene with fresh controls, connected, then calls AwakeFromNib.</summary>
        internal NSViewController Instantiate(string id)
        {
            var element = Element(id);
            var type = RegisteredType((string)element.Attribute("customClass"));
            var controller = (NSViewController)Activator.CreateInstance(type, new object[] { IntPtr.Zero });
            controller.Storyboard = this;
            var objects = new Dictionary<string, NSObject>();
            var triggers = new List<(XElement, Trigger)>();

            var view = element.Elements("view").FirstOrDefault(v => (string)v.Attribute("key") == "view");
            if (view != null)
                controller.View = Build(view, objects, triggers);
            foreach (var menu in element.Parent.Elements("menu"))
                controller.Menus.Add(BuildMenu(menu, objects, triggers));

            // actions go to the scene's controller, whatever object of the scene they name
            foreach (var (source, trigger) in triggers)
            {
                var connections = source.Element("connections");
                var action = connections?.Element("action");
                var segue = connections?.Element("segue");
                trigger.Target = controller;
                trigger.Selector = (string)action?.Attribute("selector");
                trigger.SegueIdentifier = (string)segue?.Attribute("identifier");
                trigger.SegueDestination = (string)segue?.Attribute("destination");
                trigger.SegueKind = (string)segue?.Attribute("kind");
            }

            foreach (var outlet in element.Elements("connections").Elements("outlet"))
            {
                string name = (string)outlet.Attribute("property");
                var value = objects[(string)outlet.Attribute("destination")];
                var property = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (property == null)
                    throw new InvalidOperationException(type.Name + " has no outlet " + name);
                property.SetValue(controller, value);
                controller.Outlets[name] = value;
                if (value is NSView v)
                    v.OutletName = name;
            }
            controller.AwakeFromNib();
            return controller;
        }

        private NSView Build(XElement element, Dictionary<string, NSObject> objects, List<(XElement, Trigger)> triggers)
        {
            var cell = element.Elements().FirstOrDefault(e => (string)e.Attribute("key") == "cell");
            string title = (string)cell?.Attribute("title") ?? "";
            NSView view;
            switch (element.Name.LocalName)
            {
                case "textField":
                    view = new NSTextField { StringValue = title, Editable = (string)cell?.Attribute("editable") == "YES" };
                    break;
                case "button":
                    view = new NSButton { Title = title, IsCheckBox = (string)cell?.Attribute("type") == "check",
                        State = (string)cell?.Attribute("state") == "on" ? NSCellStateValue.On : NSCellStateValue.Off };
                    break;
                case "popUpButton":
                    view = new NSPopUpButton { Title = title, Menu = BuildMenu(cell.Element("menu"), objects, triggers) };
                    break;
                case "switch":
                    view = new NSSwitch { State = (string)element.Attribute("state") == "on" ? 1 : 0 };
                    break;
                case "textView":
                    view = new NSTextView();
                    break;
                case "datePicker":
                    view = new NSDatePicker();
                    break;
                case "tableView":
                    var table = new NSTableView { AllowsMultipleSelection = (string)element.Attribute("allowsMultipleSelection") == "YES" };
                    foreach (var c in element.Elements("tableColumns").Elements("tableColumn"))
                    {
                        var column = new NSTableColumn { Title = (string)c.Element("tableHeaderCell")?.Attribute("title") ?? "" };
                        table.Columns.Add(column);
                        objects[(string)c.Attribute("id")] = column;
                    }
                    view = table;
                    break;
                case "tabView":
                    var tabs = new NSTabView();
                    foreach (var i in element.Elements("tabViewItems").Elements("tabViewItem"))
                    {
                        var item = new NSTabViewItem(new NSString((string)i.Attribute("identifier"))) { Label = (string)i.Attribute("label") ?? "" };
                        var itemView = i.Elements("view").FirstOrDefault();
                        if (itemView != null)
                            item.View = Build(itemView, objects, triggers);
                        tabs.Add(item);
                        objects[(string)i.Attribute("id")] = item;
                    }
                    view = tabs;
                    break;
                default:
                    view = new NSView();
                    break;
            }
            view.Hidden = (string)element.Attribute("hidden") == "YES";
            if (view is NSControl control && element.Element("connections") != null)
                triggers.Add((element, control.Trigger = new Trigger()));
            if (element.Name.LocalName != "tabView")
                view.Subviews = ViewChildren(element).Select(e => Build(e, objects, triggers)).ToArray();
            objects[(string)element.Attribute("id")] = view;
            return view;
        }

        private static IEnumerable<XElement> ViewChildren(XElement element)
        {
            foreach (var child in element.Elements())
            {
                if (ViewElements.Contains(child.Name.LocalName))
                    yield return child;
                else if (!NotViewParents.Contains(child.Name.LocalName))
                    foreach (var e in ViewChildren(child))
                        yield return e;
            }
        }

        private NSMenu BuildMenu(XElement element, Dictionary<string, NSObject> objects, List<(XElement, Trigger)> triggers)
        {
            var menu = new NSMenu();
            foreach (var i in element.Elements("items").Elements("menuItem"))
            {
                var item = new NSMenuItem { Title = (string)i.Attribute("title") ?? "" };
                if (i.Element("connections") != null)
                    triggers.Add((i, item.Trigger = new Trigger()));
                menu.ItemList.Add(item);
                objects[(string)i.Attribute("id")] = item;
            }
            objects[(string)element.Attribute("id")] = menu;
            return menu;
        }
    }

    public class NSBundle : NSObject
    {
    }
}
