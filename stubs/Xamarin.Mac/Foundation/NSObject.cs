// Stand-in of Xamarin.Mac's NSObject: a plain managed object; messages go through ObjCRuntime.Runtime.
using System;

namespace Foundation
{
    public class NSObjectFlag
    {
        public static readonly NSObjectFlag Empty = new NSObjectFlag();
    }

    public class NSCoder : NSObject
    {
    }

    public class NSObject : IDisposable
    {
        /// <summary>
        /// The name the screen and the input know the object by: its outlet's name or its identifier.
        /// </summary>
        internal string StubName;

        public NSObject()
        {
        }

        public NSObject(IntPtr handle)
        {
        }

        protected NSObject(NSObjectFlag t)
        {
        }

        public NSObject(NSCoder coder)
        {
        }

        public IntPtr Handle
        {
            get { return IntPtr.Zero; }
        }

        public virtual string Description
        {
            get { return ToString(); }
        }

        public static NSObject FromObject(object value)
        {
            switch (value)
            {
                case NSObject o: return o;
                case string s: return new NSString(s);
                case bool b: return new NSNumber(b ? 1 : 0);
                case null: return null;
                default: return new NSNumber(Convert.ToDouble(value));
            }
        }

        public virtual void AwakeFromNib()
        {
        }

        /// <summary>
        /// There is one thread for the interface here: the action runs at once.
        /// </summary>
        public void InvokeOnMainThread(Action action)
        {
            action();
        }

        /// <summary>
        /// Bindings read their values when they are shown, so a change needs no notice.
        /// </summary>
        public void WillChangeValue(string key)
        {
        }

        public void DidChangeValue(string key)
        {
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
