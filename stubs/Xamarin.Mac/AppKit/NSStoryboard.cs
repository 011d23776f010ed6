// Stand-in of Xamarin.Mac's storyboards and nibs: reads Main.storyboard and the .xib files of Contents/Resources,
// makes their objects (custom classes by their [Register] name), sets the outlets by name, the actions, the bindings,
// the window's content view controller, then calls AwakeFromNib, ViewDidLoad and WindowDidLoad.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
    public class NSStoryboard : NSObject
    {
        private static readonly Dictionary<string, NSStoryboard> Storyboards = new Dictionary<string, NSStoryboard>();
        private readonly XDocument _document;

        private NSStoryboard(XDocument document)
        {
            _document = document;
        }

        public static NSStoryboard FromName(string name, NSBundle storyboardBundleOrNil)
        {
            lock (Storyboards)
            {
                if (!Storyboards.TryGetValue(name, out var storyboard))
                {
                    // The bundle argument is ignored and the XML source .storyboard is read from
                    // the main bundle's resource path. AppKit instead loads the compiled
                    // storyboard from the given bundle, or from the main bundle when the bundle is
                    // null.
                    storyboard = Storyboards[name] = new NSStoryboard(XDocument.Load(Path.Combine(NSBundle.MainBundle.ResourcePath, name + ".storyboard")));
                }
                return storyboard;
            }
        }

        public NSObject InstantiateControllerWithIdentifier(string identifier)
        {
            return Instantiate(_document.Descendants().First(e => (string)e.Attribute("storyboardIdentifier") == identifier));
        }

        internal void InstantiateApplication()
        {
            new NibLoader(null).Load(_document.Descendants("application").First().Parent);
        }

        /// <summary>
        /// Makes the scene of the controller, with the content view controller its segue leads to.
        /// </summary>
        private NSObject Instantiate(XElement controller)
        {
            var loader = new NibLoader(null);
            loader.Load(controller.Parent);
            var result = loader.Objects[(string)controller.Attribute("id")];
            var segue = controller.Element("connections")?.Elements("segue").FirstOrDefault(s => (string)s.Attribute("kind") == "relationship");

            // Here the scene is made at once, and ViewDidLoad and WindowDidLoad are called right
            // away. In AppKit a view controller loads its view, and calls viewDidLoad, only when
            // that view is first asked for.
            if (result is NSWindowController windowController)
            {
                if (segue != null)
                {
                    var content = _document.Descendants().First(e => (string)e.Attribute("id") == (string)segue.Attribute("destination"));
                    windowController.Window.ContentViewController = (NSViewController)Instantiate(content);
                }
                windowController.WindowDidLoad();
            }
            else if (result is NSViewController viewController)
            {
                viewController.ViewDidLoad();
            }
            return result;
        }
    }

    internal class NibLoader
    {
        private static readonly Dictionary<string, Type> Elements = new Dictionary<string, Type>
        {
            { "window", typeof(NSWindow) }, { "panel", typeof(NSPanel) }, { "windowController", typeof(NSWindowController) },
            { "viewController", typeof(NSViewController) }, { "view", typeof(NSView) }, { "customView", typeof(NSView) },
            { "textView", typeof(NSTextView) }, { "scrollView", typeof(NSScrollView) }, { "textField", typeof(NSTextField) },
            { "button", typeof(NSButton) }, { "comboBox", typeof(NSComboBox) }, { "slider", typeof(NSSlider) },
            { "segmentedControl", typeof(NSSegmentedControl) }, { "tabView", typeof(NSTabView) }, { "tabViewItem", typeof(NSTabViewItem) },
            { "tableView", typeof(NSTableView) }, { "tableColumn", typeof(NSTableColumn) }, { "imageView", typeof(NSImageView) },
            { "progressIndicator", typeof(NSProgressIndicator) }, { "collectionView", typeof(NSCollectionView) }, { "box", typeof(NSBox) },
            { "colorWell", typeof(NSColorWell) }, { "toolbar", typeof(NSToolbar) }, { "toolbarItem", typeof(NSToolbarItem) },
            { "menu", typeof(NSMenu) }, { "menuItem", typeof(NSMenuItem) }, { "arrayController", typeof(NSArrayController) },
            { "customObject", typeof(NSObject) },
        };

        private readonly NSObject _owner;
        private readonly List<(NSObject, XElement)> _made = new List<(NSObject, XElement)>();

        internal readonly Dictionary<string, NSObject> Objects = new Dictionary<string, NSObject>();

        internal NibLoader(NSObject owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Reads Contents/Resources/name.xib with the owner as its File's Owner.
        /// </summary>
        internal static void Load(string name, NSObject owner)
        {
            // The XML .xib source is parsed here, whereas AppKit loads the compiled .nib.
            var document = XDocument.Load(Path.Combine(NSBundle.MainBundle.ResourcePath, name + ".xib"));
            new NibLoader(owner).Load(document.Root.Element("objects"));
            (owner as NSWindowController)?.WindowDidLoad();
            (owner as NSViewController)?.ViewDidLoad();
        }

        internal void Load(XElement objects)
        {
            foreach (var element in objects.Elements()) Make(element, null);
            foreach (var (made, element) in _made) Connect(made, element);
            foreach (var (made, _) in _made) made.AwakeFromNib();
        }

        private NSObject Make(XElement element, NSObject parent)
        {
            string id = (string)element.Attribute("id");
            string customClass = (string)element.Attribute("customClass");
            NSObject made;
            if (element.Name == "application" || id == "-3") made = NSApplication.SharedApplication;
            else if (id == "-2") made = _owner;
            else if (id == null || id == "-1" || (string)element.Attribute("sceneMemberID") == "firstResponder") return null;
            else if (!Elements.TryGetValue(element.Name.LocalName, out var type)) return null;
            else
            {
                type = customClass != null ? Runtime.GetClass(customClass) : type;
                made = type == typeof(NSFontManager) ? NSFontManager.SharedFontManager : Create(type);
            }

            Objects[id] = made;
            _made.Add((made, element));
            Configure(made, element);

            foreach (var child in element.Elements())
            {
                var key = (string)child.Attribute("key");
                // Cell elements are never made as objects in this stub. Elements whose name is not
                // in the Elements table are skipped with all their children. In AppKit the nib
                // makes every archived object, cells included.
                if (child.Name.LocalName.EndsWith("Cell") || child.Name == "connections") continue;
                if (key != null)
                {
                    var value = Make(child, made);
                    if (value != null) Assign(made, key, value);
                    continue;
                }
                foreach (var item in child.Name == "segments" ? Enumerable.Empty<XElement>() : child.Elements())
                {
                    if (Make(item, made) is NSObject value) Add(made, value);
                }
            }
            return made;
        }

        private static NSObject Create(Type type)
        {
            var handle = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, new[] { typeof(IntPtr) });
            return (NSObject)(handle != null ? handle.Invoke(new object[] { IntPtr.Zero }) : Activator.CreateInstance(type, true));
        }

        /// <summary>
        /// The attributes of the element and of its cell.
        /// </summary>
        private static void Configure(NSObject made, XElement element)
        {
            var cell = element.Elements().FirstOrDefault(e => e.Name.LocalName.EndsWith("Cell") && (string)e.Attribute("key") == "cell");
            string Read(string name) => (string)element.Attribute(name) ?? (string)cell?.Attribute(name);
            string title = Read("title") ?? Read("label");

            if (made is NSView view)
            {
                view.Identifier = Read("identifier");
                view.Hidden = Read("hidden") == "YES";
            }
            switch (made)
            {
                case NSWindow window: window.Title = title ?? string.Empty; break;
                case NSButton button:
                    button.Title = title;
                    button.IsCheckBox = Read("type") == "check";
                    button.State = Read("state") == "on" ? NSCellStateValue.On : NSCellStateValue.Off;
                    break;
                case NSTextField field:
                    field.StringValue = title ?? string.Empty;
                    field.Editable = Read("editable") == "YES";
                    break;
                case NSSlider slider: slider.StringValue = Read("doubleValue") ?? "0"; break;
                case NSSegmentedControl segments: segments.Labels.AddRange(cell.Element("segments").Elements().Select(s => (string)s.Attribute("label"))); break;
                case NSBox box: box.Title = title; break;
                case NSTextView text: text.Editable = Read("editable") != "NO"; break;
                case NSTableColumn column:
                    column.Identifier = Read("identifier");
                    column.Editable = Read("editable") == "YES";
                    column.Title = (string)element.Element("tableHeaderCell")?.Attribute("title");
                    break;
                case NSTabViewItem tab: tab.Label = title; break;
                case NSToolbarItem tool:
                    tool.Label = title;
                    tool.Image = Read("image") == null ? null : NSImage.ImageNamed(Read("image"));
                    break;
                case NSMenuItem item: item.Title = title; break;
                case NSMenu menu: menu.Title = title; break;
            }
            if (made is NSControl control) control.Enabled = Read("enabled") != "NO";
        }

        private static void Assign(NSObject made, string key, NSObject value)
        {
            switch (made)
            {
                case NSToolbarItem tool when value is NSView view: tool.View = view; break;
                default:
                    if (!SetMember(made, key, value) && made is NSView parent && value is NSView child) parent.AddSubview(child);
                    break;
            }
        }

        private static void Add(NSObject parent, NSObject item)
        {
            switch (parent)
            {
                case NSTabView tabs when item is NSTabViewItem tab: tabs.Add(tab); break;
                case NSView view when item is NSView subview: view.AddSubview(subview); break;
                case NSTableView table when item is NSTableColumn column: table.Columns.Add(column); break;
                case NSToolbar toolbar when item is NSToolbarItem tool: toolbar.Items.Add(tool); break;
                case NSMenu menu when item is NSMenuItem menuItem: menu.Items.Add(menuItem); break;
            }
        }

        /// <summary>
        /// Sets the property or field of that name, or of that name capitalized; private ones too.
        /// </summary>
        private static bool SetMember(object target, string name, object value)
        {
            const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var candidate in new[] { name, char.ToUpperInvariant(name[0]) + name.Substring(1) })
            {
                for (var type = target.GetType(); type != null; type = type.BaseType)
                {
                    var property = type.GetProperty(candidate, ALL);
                    if (property?.SetMethod != null && property.PropertyType.IsInstanceOfType(value))
                    {
                        property.SetValue(target, value);
                        return true;
                    }
                    var field = type.GetField(candidate, ALL);
                    if (field != null && field.FieldType.IsInstanceOfType(value))
                    {
                        field.SetValue(target, value);
                        return true;
                    }
                }
            }
            return false;
        }

        private void Connect(NSObject made, XElement element)
        {
            foreach (var connection in element.Element("connections")?.Elements() ?? Enumerable.Empty<XElement>())
            {
                Objects.TryGetValue((string)connection.Attribute("destination") ?? (string)connection.Attribute("target") ?? "", out var other);
                switch (connection.Name.LocalName)
                {
                    case "outlet" when other != null:
                        string property = (string)connection.Attribute("property");
                        if (SetMember(made, property, other) && property != "delegate" && property != "window" && property != "view") other.StubName = other.StubName ?? property;
                        break;
                    case "action":
                        string selector = (string)connection.Attribute("selector");
                        switch (made)
                        {
                            case NSControl control: control.Target = other; control.ActionSelector = selector; break;
                            case NSToolbarItem tool: tool.Target = other; tool.ActionSelector = selector; break;
                            case NSMenuItem item: item.Target = other; item.ActionSelector = selector; break;
                        }
                        break;
                    case "binding":
                        Bind(made, (string)connection.Attribute("name"), other, (string)connection.Attribute("keyPath"));
                        break;
                }
            }
        }

        private static void Bind(NSObject made, string binding, NSObject other, string keyPath)
        {
            // Only these three bindings are applied, once, as plain references. Any other binding
            // is ignored, and no key-value observing links the two objects as Cocoa bindings do.
            switch (made)
            {
                case NSArrayController controller when binding == "contentArray":
                    controller.ContentObject = other;
                    controller.ContentKeyPath = keyPath;
                    break;
                case NSTableView table when binding == "content":
                    table.ContentBinding = other as NSArrayController;
                    break;
                case NSTableColumn column when binding == "value":
                    column.ValueKey = keyPath.Substring(keyPath.IndexOf('.') + 1);
                    break;
            }
        }
    }
}
