// Stand-in of Xamarin.Mac's windows and their controllers: shown, made key, closed; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace AppKit
{
    public class NSWindow : NSResponder
    {
        private NSView _contentView;
        private NSViewController _contentViewController;

        public NSWindow() { }

        public NSWindow(IntPtr handle) : base(handle) { }

        public NSWindow(NSCoder coder) : base(coder) { }

        public event EventHandler WillClose;

        public string Title { get; set; } = string.Empty;

        public NSColor BackgroundColor { get; set; }

        public NSWindowLevel Level { get; set; }

        public NSToolbar Toolbar { get; set; }

        public NSView InitialFirstResponder { get; set; }

        public NSResponder FirstResponder { get; private set; }

        public NSWindowController WindowController { get; internal set; }

        public bool IsVisible { get; private set; }

        internal bool IsKey => NSApplication.SharedApplication.KeyWindow == this;

        internal override NSResponder NextResponder => WindowController;

        public NSView ContentView
        {
            get => _contentView;
            set
            {
                _contentView = value;
                if (value != null) value.Window = this;
            }
        }

        public NSViewController ContentViewController
        {
            get => _contentViewController;
            set
            {
                _contentViewController = value;
                // A null controller throws here when its View is read, while AppKit accepts nil
                // for contentViewController.
                ContentView = value.View;
            }
        }

        /// <summary>
        /// In this stub the call always succeeds: the old responder's refusal to resign is ignored,
        /// and the new one is never sent BecomeFirstResponder. AppKit fails when either of them
        /// refuses.
        /// </summary>
        public bool MakeFirstResponder(NSResponder responder)
        {
            if (FirstResponder == responder) return true;
            FirstResponder?.ResignFirstResponder();
            FirstResponder = responder;
            return true;
        }

        public void MakeKeyAndOrderFront(NSObject sender)
        {
            OrderFront(sender);
            NSApplication.SharedApplication.MakeKey(this);
            if (FirstResponder == null) MakeFirstResponder(InitialFirstResponder ?? KeyViews(ContentView).FirstOrDefault(v => v.AcceptsFirstResponder()));
        }

        private static IEnumerable<NSView> KeyViews(NSView view)
        {
            return view == null || view.Hidden ? Enumerable.Empty<NSView>() : new[] { view }.Concat(view.Children.SelectMany(KeyViews));
        }

        public void OrderFront(NSObject sender)
        {
            NSApplication.SharedApplication.Order(this);
            if (IsVisible) return;
            IsVisible = true;
            ContentViewController?.ViewDidAppear();
        }

        public void OrderOut(NSObject sender)
        {
            if (!IsVisible) return;
            ContentViewController?.ViewWillDisappear();
            IsVisible = false;
            NSApplication.SharedApplication.Resign(this);
        }

        public void Close()
        {
            WillClose?.Invoke(this, EventArgs.Empty);
            OrderOut(this);
        }

        /// <summary>
        /// This stub closes the window unconditionally, while AppKit's performClose: first asks the
        /// delegate's windowShouldClose:, which may keep the window open.
        /// </summary>
        [Export("performClose:")]
        public void PerformClose(NSObject sender) => Close();
    }

    public class NSPanel : NSWindow
    {
    }

    public class NSWindowController : NSResponder
    {
        private NSWindow _window;
        private readonly string _windowNibName;

        public NSWindowController() { }

        public NSWindowController(IntPtr handle) : base(handle) { }

        public NSWindowController(NSCoder coder) : base(coder) { }

        public NSWindowController(string windowNibName)
        {
            _windowNibName = windowNibName;
        }

        /// <summary>
        /// The window, read from the controller's nib the first time it is asked for.
        /// </summary>
        public NSWindow Window
        {
            get
            {
                if (_window == null && _windowNibName != null) NibLoader.Load(_windowNibName, this);
                return _window;
            }
            set
            {
                _window = value;
                if (value != null) value.WindowController = this;
            }
        }

        public NSViewController ContentViewController => Window?.ContentViewController;

        public virtual void WindowDidLoad() { }

        public void ShowWindow(NSObject sender) => Window.MakeKeyAndOrderFront(sender);
    }

    public class NSViewController : NSResponder
    {
        private NSView _view;
        private readonly string _nibName;

        public NSViewController() { }

        public NSViewController(IntPtr handle) : base(handle) { }

        public NSViewController(NSCoder coder) : base(coder) { }

        /// <summary>
        /// The bundle is ignored here; AppKit looks for the nib in it, or in the main bundle when
        /// it is null.
        /// </summary>
        public NSViewController(string nibName, NSBundle bundle)
        {
            _nibName = nibName;
        }

        /// <summary>
        /// The view, read from the controller's nib the first time it is asked for.
        /// </summary>
        public NSView View
        {
            get
            {
                if (_view == null && _nibName != null) NibLoader.Load(_nibName, this);
                return _view;
            }
            set
            {
                _view = value;
                if (value != null) value.ViewController = this;
            }
        }

        internal override NSResponder NextResponder => (NSResponder)_view?.Superview ?? _view?.Window;

        public virtual NSObject RepresentedObject { get; set; }

        public virtual void ViewDidLoad() { }

        public virtual void ViewDidAppear() { }

        public virtual void ViewWillDisappear() { }
    }

    public class NSToolbar : NSObject
    {
        internal readonly List<NSToolbarItem> Items = new List<NSToolbarItem>();
    }

    /// <summary>
    /// A toolbar item validates itself as Cocoa does: it is enabled while it has an action.
    /// </summary>
    public class NSToolbarItem : NSObject
    {
        private bool _enabled = true;

        public string Label { get; set; }

        public NSImage Image { get; set; }

        public NSView View { get; set; }

        public NSObject Target { get; set; }

        internal string ActionSelector;

        public bool Autovalidates { get; set; } = true;

        public bool Enabled
        {
            // Setting Enabled to false has no effect while Autovalidates is on and an action is
            // set. In AppKit such an item is validated through its target, whose
            // validateToolbarItem: can disable it.
            get => Autovalidates && ActionSelector != null || _enabled;
            set => _enabled = value;
        }

        internal void PerformClick()
        {
            if (Enabled && ActionSelector != null) NSApplication.SharedApplication.SendAction(ActionSelector, Target, this);
        }
    }

    public class NSMenu : NSObject
    {
        internal readonly List<NSMenuItem> Items = new List<NSMenuItem>();

        public string Title { get; set; }
    }

    public class NSMenuItem : NSObject
    {
        public string Title { get; set; }

        public NSMenu Submenu { get; set; }

        public NSObject Target { get; set; }

        internal string ActionSelector;

        internal void PerformClick()
        {
            if (ActionSelector != null) NSApplication.SharedApplication.SendAction(ActionSelector, Target, this);
        }
    }

    /// <summary>
    /// An alert prints its texts and answers with its first button (1000).
    /// </summary>
    public class NSAlert : NSObject
    {
        private readonly List<string> _buttons = new List<string>();

        public NSAlertStyle AlertStyle { get; set; }

        public string MessageText { get; set; }

        public string InformativeText { get; set; }

        public NSButton AddButton(string title)
        {
            _buttons.Add(title);
            return new NSButton { Title = title };
        }

        public nint RunModal()
        {
            Driver.Print($"--- Alert ({AlertStyle}): {MessageText}" + (string.IsNullOrEmpty(InformativeText) ? "" : $" | {InformativeText}")
                         + $" [{string.Join(", ", _buttons.DefaultIfEmpty("OK"))}] -> {_buttons.DefaultIfEmpty("OK").First()}");
            return 1000;
        }

        public nint RunSheetModal(NSWindow window) => RunModal();

        public void BeginSheet(NSWindow window) => RunModal();
    }

    /// <summary>
    /// A save panel takes its path from the next input line; an empty line cancels it.
    /// </summary>
    public class NSSavePanel : NSObject
    {
        public static NSSavePanel SavePanel => new NSSavePanel();

        public string[] AllowedFileTypes { get; set; }

        public bool AllowsOtherFileTypes { get; set; }

        public bool CanSelectHiddenExtension { get; set; }

        public bool ExtensionHidden { get; set; }

        public NSUrl Url { get; private set; }

        public NSUrl[] Urls => Url == null ? new NSUrl[0] : new[] { Url };

        public nint RunModal()
        {
            Driver.Print($"--- {GetType().Name.Substring(2)}: type a path ({string.Join(", ", AllowedFileTypes ?? new string[0])})");
            var path = NSApplication.SharedApplication.ReadLine();
            Url = string.IsNullOrWhiteSpace(path) ? null : NSUrl.FromFilename(path.Trim());
            return Url == null ? 0 : 1;
        }
    }

    public class NSOpenPanel : NSSavePanel
    {
        public static NSOpenPanel OpenPanel => new NSOpenPanel();

        public bool CanChooseFiles { get; set; }

        public bool CanChooseDirectories { get; set; }

        /// <summary>
        /// These three flags are stored but ignored: RunModal still reads a single path, so Urls
        /// holds at most one URL. AppKit's open panel honours them and can return several URLs.
        /// </summary>
        public bool AllowsMultipleSelection { get; set; }
    }
}
