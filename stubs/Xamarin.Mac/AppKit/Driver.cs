// Part of the stand-in of Xamarin.Mac: what stands for the user. It reads standard input as the user's doing
// and prints the screen as text after each line, once the work the line started has settled.
//   text          typed into the key window's first responder; <F1>..<F12>, <Up>, <Down>, <Return>, <Enter>,
//                 <Escape>, <Delete> are those keys
//   :selector:    clicks the button, toolbar item or menu item of that action, else sends it up the responder chain
//   #Name         clicks the control of that outlet or identifier, or makes it the first responder
//   #Name=value   chooses a value: table row, collection item, combo box item, segment, slider, field or text
//   #Table/Column/Row=value   edits a table cell;  #Name!   double-clicks the selected row of a table
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Foundation;

namespace AppKit
{
    public static class Driver
    {
        private static readonly object Output = new object();
        private static readonly Dictionary<string, NSKey> Keys = new Dictionary<string, NSKey>
        {
            { "Up", NSKey.UpArrow }, { "Down", NSKey.DownArrow }, { "Return", NSKey.Return }, { "Enter", NSKey.KeypadEnter },
            { "Escape", NSKey.Escape }, { "Delete", NSKey.Delete }, { "F1", NSKey.F1 }, { "F2", NSKey.F2 }, { "F3", NSKey.F3 },
            { "F4", NSKey.F4 }, { "F5", NSKey.F5 }, { "F6", NSKey.F6 }, { "F7", NSKey.F7 }, { "F8", NSKey.F8 }, { "F9", NSKey.F9 },
            { "F10", NSKey.F10 }, { "F11", NSKey.F11 }, { "F12", NSKey.F12 },
        };

        public static void Print(string text)
        {
            lock (Output) Console.WriteLine(text);
        }

        /// <summary>
        /// Waits until no thread-pool work is queued or running.
        /// </summary>
        internal static void Settle()
        {
            int quiet = 0;
            for (var end = DateTime.Now.AddSeconds(30); quiet < 5 && DateTime.Now < end; Thread.Sleep(10))
            {
                ThreadPool.GetAvailableThreads(out int available, out _);
                ThreadPool.GetMaxThreads(out int max, out _);
                quiet = available == max && ThreadPool.PendingWorkItemCount == 0 ? quiet + 1 : 0;
            }
        }

        internal static void Execute(string line)
        {
            var application = NSApplication.SharedApplication;
            var action = Regex.Match(line, @"^:(\S+:)$");
            var named = Regex.Match(line, @"^#([^=!]+)(!|=(.*))?$");

            if (action.Success)
            {
                var selector = action.Groups[1].Value;
                var windows = application.VisibleWindows.OrderByDescending(w => w.IsKey).ToList();
                var control = windows.SelectMany(WindowViews).OfType<NSControl>().FirstOrDefault(c => c.ActionSelector == selector);
                var tool = windows.SelectMany(w => w.Toolbar?.Items ?? new List<NSToolbarItem>()).FirstOrDefault(t => t.ActionSelector == selector);
                var item = MenuItems(application.MainMenu).FirstOrDefault(i => i.ActionSelector == selector);
                if (control != null) control.PerformClick();
                else if (tool != null) tool.PerformClick();
                else if (item != null) item.PerformClick();
                else application.SendAction(selector, null, null);
            }
            else if (named.Success)
            {
                Choose(named.Groups[1].Value, named.Groups[2].Value == "!", named.Groups[3].Success ? named.Groups[3].Value : null);
            }
            else
            {
                foreach (Match token in Regex.Matches(line, @"<(\w+)>|."))
                {
                    var responder = application.KeyWindow?.FirstResponder;
                    if (responder == null) return;
                    var key = token.Groups[1].Success && Keys.TryGetValue(token.Groups[1].Value, out var k) ? k : (NSKey?)null;
                    responder.KeyDown(new NSEvent { KeyCode = (ushort)(key ?? KeyOf(token.Value[0])), Characters = key == null ? token.Value : string.Empty });
                }
            }
        }

        private static void Choose(string name, bool doubleClick, string value)
        {
            var path = name.Split('/');
            var windows = NSApplication.SharedApplication.VisibleWindows.OrderByDescending(w => w.IsKey).ToList();
            var target = windows.SelectMany(WindowViews).FirstOrDefault(v => v.StubName == path[0] || v.Identifier == path[0]);

            if (target is NSTableView cells && path.Length == 3)
            {
                var cell = cells.GetView(cells.Columns.FindIndex(c => c.Identifier == path[1]), int.Parse(path[2]), true) as NSTextField;
                cell?.Enter(value);
                return;
            }

            switch (target)
            {
                case null:
                    Print($"--- No control named {name}");
                    break;
                case NSTableView table when doubleClick:
                    table.PerformDoubleClick();
                    break;
                case NSTableView table when value != null:
                    table.SelectRow(int.Parse(value), false);
                    break;
                case NSCollectionView collection when value != null:
                    collection.Select(int.Parse(value));
                    break;
                case NSComboBox combo when value != null:
                    combo.Choose(value);
                    break;
                case NSSegmentedControl segments when value != null:
                    segments.SelectedSegment = int.Parse(value);
                    segments.PerformClick();
                    break;
                case NSTextField field when value != null:
                    field.Window.MakeFirstResponder(field);
                    field.Enter(value);
                    field.PerformClick();
                    break;
                case NSControl control when value != null:
                    control.StringValue = value;
                    control.PerformClick();
                    break;
                case NSText text when value != null:
                    text.Window.MakeFirstResponder(text);
                    text.SelectAll(null);
                    text.InsertText(value);
                    break;
                case NSButton button:
                    button.PerformClick();
                    break;
                default:
                    NSApplication.SharedApplication.MakeKey(target.Window);
                    target.Window.MakeFirstResponder(target);
                    break;
            }
        }

        private static NSKey KeyOf(char c)
        {
            c = char.ToUpperInvariant(c);
            return c == ' ' ? NSKey.Space : c == '.' ? NSKey.Period : c == ',' ? NSKey.Comma : c == '\'' ? NSKey.Quote : c == '-' ? NSKey.Minus
                   : Enum.TryParse<NSKey>(char.IsDigit(c) ? "D" + c : c.ToString(), out var key) && c < 128 ? key : NSKey.Grave;
        }

        private static IEnumerable<NSView> WindowViews(NSWindow window)
        {
            return (window.Toolbar?.Items ?? new List<NSToolbarItem>()).SelectMany(i => Views(i.View)).Concat(Views(window.ContentView));
        }

        private static IEnumerable<NSView> Views(NSView view)
        {
            if (view == null || view.Hidden) return Enumerable.Empty<NSView>();
            var children = view is NSTabView tabs ? tabs.Items.Select(i => i.View) : view.Children;
            return new[] { view }.Concat(children.SelectMany(Views));
        }

        private static IEnumerable<NSMenuItem> MenuItems(NSMenu menu)
        {
            return menu == null ? Enumerable.Empty<NSMenuItem>() : menu.Items.SelectMany(i => new[] { i }.Concat(MenuItems(i.Submenu)));
        }

        /// <summary>
        /// Prints each visible window: its title, toolbar, text views and fields, buttons, tables, images.
        /// </summary>
        internal static void PrintScreen()
        {
            var screen = new StringBuilder();
            foreach (var window in NSApplication.SharedApplication.VisibleWindows)
            {
                screen.AppendLine($"=== {window.Title}{(window.IsKey ? " [key]" : "")}");
                if (window.Toolbar != null)
                {
                    screen.AppendLine("  toolbar: " + string.Join("  ", window.Toolbar.Items.Where(i => i.Image != null || i.Label != null)
                                                                                       .Select(i => $"{i.Label}{(i.Image != null ? $" ({i.Image.Name})" : "")}")));
                }
                foreach (var view in Views(window.ContentView)) Describe(view, screen);
            }
            Print(screen.Append("---").ToString());
        }

        private static void Describe(NSView view, StringBuilder screen)
        {
            string name = view.StubName ?? view.Identifier ?? view.GetType().Name;
            switch (view)
            {
                case NSTableView table:
                    screen.AppendLine($"  {name}:");
                    for (int row = 0; row < table.RowCount; row++)
                    {
                        var cells = Enumerable.Range(0, table.Columns.Count).Select(c => table.CellText(row, c)).Where(c => c != null);
                        screen.AppendLine($"   {(row == table.SelectedRow ? ">" : " ")} {string.Join(" | ", cells)}");
                    }
                    break;
                case NSButton button:
                    string state = button.IsCheckBox ? (button.State == NSCellStateValue.On ? "[x] " : "[ ] ") : "";
                    screen.AppendLine($"  {state}({button.Title}){(button.Enabled ? "" : " disabled")}");
                    break;
                case NSComboBox combo:
                    screen.AppendLine($"  {name}: {combo.StringValue}");
                    break;
                case NSTextField field when view.Superview is NSTableView:
                    break;
                case NSTextField field:
                    screen.AppendLine($"  {name}: {field.StringValue}");
                    break;
                case NSControl control when !(control is NSSegmentedControl):
                    screen.AppendLine($"  {name}: {control.StringValue}");
                    break;
                case NSText text:
                    screen.AppendLine($"  {name}: {text.Value.Replace("\n", "\n    ")}");
                    break;
                case NSImageView image when image.Image != null:
                    screen.AppendLine($"  {name}: {image.Image.Name}");
                    break;
                case NSBox box when box.Title != null:
                    screen.AppendLine($"  {name}: {box.Title}");
                    break;
                case NSProgressIndicator progress:
                    screen.AppendLine($"  {name}: {progress.DoubleValue:0}%");
                    break;
            }
        }
    }
}
