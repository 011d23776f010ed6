// Stand-in of Xamarin.Mac's AppKit views and controls: they keep their state and raise what Cocoa raises; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
    public class NSResponder : NSObject
    {
        public NSResponder() { }

        public NSResponder(IntPtr handle) : base(handle) { }

        public NSResponder(NSCoder coder) : base(coder) { }

        internal virtual NSResponder NextResponder => null;

        public virtual bool AcceptsFirstResponder() => false;

        public virtual bool BecomeFirstResponder() => true;

        public virtual bool ResignFirstResponder() => true;

        public virtual void KeyDown(NSEvent theEvent) { }

        public virtual void KeyUp(NSEvent theEvent) { }

        public virtual void MouseDown(NSEvent theEvent) { }
    }

    public class NSEvent : NSObject
    {
        public ushort KeyCode { get; internal set; }

        public string Characters { get; internal set; } = string.Empty;
    }

    public class NSView : NSResponder
    {
        internal readonly List<NSView> Children = new List<NSView>();
        internal NSViewController ViewController;
        private NSWindow _window;

        public NSView() { }

        public NSView(IntPtr handle) : base(handle) { }

        public NSView(NSCoder coder) : base(coder) { }

        public NSView Superview { get; private set; }

        public NSWindow Window
        {
            get => Superview != null ? Superview.Window : _window;
            internal set => _window = value;
        }

        public bool Hidden { get; set; }

        public virtual nint Tag { get; set; }

        public string Identifier { get; set; }

        internal override NSResponder NextResponder => (NSResponder)ViewController ?? (NSResponder)Superview ?? Window;

        public void AddSubview(NSView view)
        {
            view.Superview?.Children.Remove(view);
            view.Superview = this;
            Children.Add(view);
        }

        public virtual NSView ViewWithTag(nint tag)
        {
            return Tag == tag ? this : Children.Select(c => c.ViewWithTag(tag)).FirstOrDefault(v => v != null);
        }

        /// <summary>
        /// This does nothing here, where AppKit would lay out the subviews from their constraints.
        /// </summary>
        public void Layout() { }

        public virtual bool AcceptsFirstMouse(NSEvent theEvent) => false;

        public virtual bool ShouldDelayWindowOrderingForEvent(NSEvent theEvent) => false;

        public virtual bool NeedsPanelToBecomeKey => false;

        public virtual void ResizeSubviewsWithOldSize(CGSize oldSize) { }
    }

    public class NSScrollView : NSView
    {
    }

    public class NSBox : NSView
    {
        public string Title { get; set; }
    }

    public class NSColorWell : NSView
    {
    }

    public class NSProgressIndicator : NSView
    {
        public double DoubleValue { get; set; }

        public void StartAnimation(NSObject sender) { }

        public void StopAnimation(NSObject sender) { }
    }

    public class NSImageView : NSView
    {
        public NSImageView() { }

        public NSImageView(IntPtr handle) : base(handle) { }

        public NSImage Image { get; set; }
    }

    /// <summary>
    /// A picture known by its file name.
    /// </summary>
    public class NSImage : NSObject
    {
        internal string Name;

        public NSImage(string file)
        {
            Name = Path.GetFileName(file);
        }

        public NSImage(NSUrl url)
        {
            Name = Path.GetFileName(url.Path);
        }

        /// <summary>
        /// The picture of that name in the bundle's resources or their Images folder.
        /// </summary>
        public static NSImage ImageNamed(string name)
        {
            var folder = NSBundle.MainBundle.ResourcePath;
            // Only these two files are looked for, and each call makes a new image. AppKit's
            // imageNamed: also finds system and asset-catalog images and caches what it returns.
            return File.Exists(Path.Combine(folder, name)) || File.Exists(Path.Combine(folder, "Images", name)) ? new NSImage(name) : null;
        }
    }

    public class NSColor : NSObject
    {
        public static NSColor Clear { get; } = new NSColor();

        public static NSColor ControlBackground { get; } = new NSColor();

        /// <summary>
        /// The components are ignored, so every color made here is alike, while Xamarin.Mac builds
        /// a color from them.
        /// </summary>
        public static NSColor FromRgb(int red, int green, int blue) => new NSColor();
    }

    public class NSAppearance : NSObject
    {
        public static NSString NameAqua { get; } = new NSString("NSAppearanceNameAqua");

        public static NSAppearance GetAppearance(NSString name) => new NSAppearance();
    }

    public class NSStringAttributes : NSObject
    {
        public NSFont Font { get; set; }
    }

    public static class NSStringDrawing
    {
        public static CGSize StringSize(string text, NSStringAttributes attributes)
        {
            var size = attributes.Font?.PointSize ?? 13;
            // This is an estimate instead of measured glyphs: each character is 0.6 of the point
            // size wide, and the line is 4 points taller than the size, with 13 points when no
            // font is set. For example, "abc" at 10 points gives 18 by 14.
            return new CGSize((nfloat)(text.Length * size * 0.6), size + 4);
        }
    }

    /// <summary>
    /// The cell of a control, or a copy of a value that a table row showed.
    /// </summary>
    public class NSCell : NSObject
    {
        private readonly NSControl _control;
        private string _value;

        internal NSCell(NSControl control)
        {
            _control = control;
        }

        public string StringValue
        {
            get => _control != null ? _control.StringValue : _value;
            set
            {
                if (_control != null) _control.StringValue = value;
                else _value = value;
            }
        }

        public string Title
        {
            get => StringValue;
            set => StringValue = value;
        }

        public NSFont Font
        {
            get => _control?.Font;
            set { if (_control != null) _control.Font = value; }
        }
    }

    public class NSControl : NSView
    {
        private string _value = string.Empty;
        private NSCell _cell;

        public NSControl() { }

        public NSControl(IntPtr handle) : base(handle) { }

        public NSControl(NSCoder coder) : base(coder) { }

        public event EventHandler Activated;

        public NSObject Target { get; set; }

        internal string ActionSelector;

        public virtual bool Enabled { get; set; } = true;

        public virtual NSFont Font { get; set; }

        public NSCell Cell => _cell ?? (_cell = new NSCell(this));

        public virtual NSCell SelectedCell => Cell;

        public virtual string StringValue
        {
            get => _value;
            set => _value = value ?? string.Empty;
        }

        public double DoubleValue
        {
            get => double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : 0;
            set => StringValue = value.ToString(CultureInfo.InvariantCulture);
        }

        public float FloatValue
        {
            get => (float)DoubleValue;
            set => DoubleValue = value;
        }

        public int IntValue
        {
            get => (int)DoubleValue;
            set => DoubleValue = value;
        }

        /// <summary>
        /// What a click does: Activated, then the action to its target or up the responder chain.
        /// </summary>
        internal virtual void PerformClick()
        {
            if (!Enabled) return;
            Activated?.Invoke(this, EventArgs.Empty);
            if (ActionSelector != null) NSApplication.SharedApplication.SendAction(ActionSelector, Target, this);
        }
    }

    public class NSButton : NSControl
    {
        internal bool IsCheckBox;

        public string Title { get; set; }

        public NSCellStateValue State { get; set; }

        internal override void PerformClick()
        {
            if (Enabled && IsCheckBox) State = State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
            base.PerformClick();
        }
    }

    public class NSSlider : NSControl
    {
    }

    public class NSSegmentedControl : NSControl
    {
        internal readonly List<string> Labels = new List<string>();

        public nint SelectedSegment { get; set; } = -1;
    }

    /// <summary>
    /// A text field: typing changes it (Changed), Return ends the editing (EditingEnded) and sends its action.
    /// </summary>
    public class NSTextField : NSControl
    {
        public NSTextField() { }

        public NSTextField(IntPtr handle) : base(handle) { }

        public event EventHandler Changed;

        public event EventHandler EditingEnded;

        public bool Editable { get; set; }

        public bool Bordered { get; set; }

        public bool Selectable { get; set; }

        public bool Highlighted { get; set; }

        public bool UsesSingleLineMode { get; set; }

        public NSColor BackgroundColor { get; set; }

        public NSLineBreakMode LineBreakMode { get; set; }

        /// <summary>
        /// Only Editable counts here, whereas AppKit's text field also accepts first responder when
        /// it is merely selectable.
        /// </summary>
        public override bool AcceptsFirstResponder() => Editable;

        public override void KeyDown(NSEvent theEvent)
        {
            if (!Editable) return;
            var key = (NSKey)theEvent.KeyCode;
            if (key == NSKey.Return || key == NSKey.KeypadEnter)
            {
                EndEditing();
                PerformClick();
                return;
            }
            // With no caret or selection, Delete always removes the last character and typed
            // characters are appended at the end, unlike AppKit's field editor.
            if (key == NSKey.Delete && StringValue.Length > 0) StringValue = StringValue.Substring(0, StringValue.Length - 1);
            else if (theEvent.Characters.Length > 0 && !char.IsControl(theEvent.Characters[0])) StringValue += theEvent.Characters;
            else return;
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The field's new text, as typed and ended by Return.
        /// </summary>
        internal void Enter(string text)
        {
            StringValue = text;
            Changed?.Invoke(this, EventArgs.Empty);
            EndEditing();
        }

        internal void EndEditing()
        {
            EditingEnded?.Invoke(this, EventArgs.Empty);
        }
    }

    public class NSComboBoxDataSource : NSObject
    {
        public virtual nint ItemCount(NSComboBox comboBox) => 0;

        public virtual NSObject ObjectValueForItem(NSComboBox comboBox, nint index) => null;

        public virtual nint IndexOfItem(NSComboBox comboBox, string value) => -1;

        public virtual string CompletedString(NSComboBox comboBox, string uncompletedString) => null;
    }

    /// <summary>
    /// A combo box of items of its own or of its data source; choosing one sends the action.
    /// </summary>
    public class NSComboBox : NSTextField
    {
        private readonly List<NSObject> _items = new List<NSObject>();

        public NSComboBox() { }

        public NSComboBox(IntPtr handle) : base(handle) { }

        public NSComboBoxDataSource DataSource { get; set; }

        public bool UsesDataSource { get; set; }

        public nint SelectedIndex { get; private set; } = -1;

        internal int Count => (int)(UsesDataSource && DataSource != null ? DataSource.ItemCount(this) : _items.Count);

        internal string Item(int index) => (UsesDataSource && DataSource != null ? DataSource.ObjectValueForItem(this, index) : _items[index])?.ToString();

        public void Add(NSObject item) => _items.Add(item);

        public void SelectItem(nint index)
        {
            SelectedIndex = index >= 0 && index < Count ? index : -1;
            if (SelectedIndex >= 0) StringValue = Item((int)index);
        }

        internal void Choose(string text)
        {
            int index = Enumerable.Range(0, Count).FirstOrDefault(i => Item(i) == text, -1);
            if (index >= 0) SelectItem(index);
            else StringValue = text;
            PerformClick();
        }
    }

    public class NSTabViewItem : NSObject
    {
        public string Label { get; set; }

        public NSView View { get; set; }
    }

    public class NSTabView : NSView
    {
        internal readonly List<NSTabViewItem> Items = new List<NSTabViewItem>();

        public NSTabViewItem Item(nint index) => Items[(int)index];

        public void Add(NSTabViewItem item)
        {
            Items.Add(item);
            // Every item's view becomes a subview at once, so ViewWithTag and the window's search
            // for a first responder reach all tabs. AppKit's tab view holds only the selected
            // item's view.
            if (item.View != null) AddSubview(item.View);
        }

        public void Remove(NSTabViewItem item)
        {
            Items.Remove(item);
            Children.Remove(item.View);
        }
    }
}
