// Stand-in of Xamarin.Mac's NSApplication: its run loop reads standard input (see Driver) instead of events.
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
    public class NSApplicationDelegate : NSObject
    {
        [Export("applicationDidFinishLaunching:")]
        public virtual void DidFinishLaunching(NSNotification notification) { }

        [Export("applicationWillTerminate:")]
        public virtual void WillTerminate(NSNotification notification) { }
    }

    public class NSApplication : NSResponder
    {
        private readonly List<NSWindow> _order = new List<NSWindow>();
        private readonly List<NSWindow> _keys = new List<NSWindow>();
        private readonly Stack<bool[]> _modals = new Stack<bool[]>();
        private bool _ended;

        public static NSApplication SharedApplication { get; } = new NSApplication();

        public static bool CheckForEventAndDelegateMismatches { get; set; }

        public NSApplicationDelegate Delegate { get; set; }

        public NSAppearance Appearance { get; set; }

        public NSMenu MainMenu { get; set; }

        public NSWindow KeyWindow => _keys.LastOrDefault();

        internal IEnumerable<NSWindow> VisibleWindows => _order.Where(w => w.IsVisible);

        internal override NSResponder NextResponder => null;

        public static void Init() { }

        /// <summary>
        /// Loads the main storyboard of Info.plist, which makes the delegate and the main menu; tells the delegate
        /// that the application finished launching, then runs on the input lines until the input ends.
        /// </summary>
        public static void Main(string[] args)
        {
            var application = SharedApplication;
            NSStoryboard.FromName(NSBundle.MainBundle.InfoDictionary["NSMainStoryboardFile"]?.ToString() ?? "Main", null).InstantiateApplication();
            Runtime.Send(application.Delegate, "applicationDidFinishLaunching:", new NSNotification { Object = application });
            Driver.Settle();
            Driver.PrintScreen();
            application.Run();
            application.Terminate(application);
        }

        public void PreventWindowOrdering() { }

        [Export("terminate:")]
        public void Terminate(NSObject sender)
        {
            Runtime.Send(Delegate, "applicationWillTerminate:", new NSNotification { Object = this });
            Environment.Exit(0);
        }

        /// <summary>
        /// Shows the window as key and runs on the input lines until StopModal.
        /// </summary>
        public nint RunModalForWindow(NSWindow window)
        {
            var stopped = new bool[1];
            _modals.Push(stopped);
            window.MakeKeyAndOrderFront(this);
            Driver.Settle();
            Driver.PrintScreen();
            Run(stopped);
            _modals.Pop();
            return 0;
        }

        public void StopModal()
        {
            if (_modals.Count > 0) _modals.Peek()[0] = true;
        }

        private void Run(bool[] stopped = null)
        {
            string line;
            while ((stopped == null || !stopped[0]) && (line = ReadLine()) != null)
            {
                Driver.Execute(line);
                Driver.Settle();
                // A line that ends a modal loop has settled once the loop's caller has gone on: the outer loop prints it.
                if (stopped == null || !stopped[0]) Driver.PrintScreen();
            }
        }

        /// <summary>
        /// The next input line, echoed; null once the input has ended.
        /// </summary>
        internal string ReadLine()
        {
            var line = _ended ? null : Console.ReadLine();
            _ended = line == null;
            if (line != null) Driver.Print("> " + line);
            return line;
        }

        internal void Order(NSWindow window)
        {
            _order.Remove(window);
            _order.Add(window);
        }

        internal void MakeKey(NSWindow window)
        {
            _keys.Remove(window);
            _keys.Add(window);
        }

        internal void Resign(NSWindow window) => _keys.Remove(window);

        /// <summary>
        /// Sends the action to its target, or to the first object of the key window's responder chain that answers it:
        /// first responder, its superviews and view controllers, window, window controller, content view controller,
        /// application, application delegate.
        /// </summary>
        public bool SendAction(string selector, NSObject target, NSObject sender)
        {
            if (target == null)
            {
                var chain = new List<NSObject>();
                var window = KeyWindow;
                for (NSResponder r = (NSResponder)window?.FirstResponder ?? window; r != null && !chain.Contains(r); r = r.NextResponder) chain.Add(r);
                chain.Add(window?.ContentViewController);
                chain.Add(this);
                chain.Add(Delegate);
                target = chain.FirstOrDefault(o => Runtime.RespondsTo(o, selector));
            }
            if (target == null) return false;
            Runtime.Send(target, selector, sender);
            return true;
        }
    }
}
