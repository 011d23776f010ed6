// Stand-in of Xamarin.Mac's Foundation value classes: strings, numbers, collections, ranges, URLs, data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Foundation
{
    public class NSString : NSObject
    {
        public static readonly NSString Empty = new NSString(string.Empty);

        private readonly string _value;

        public NSString(string value)
        {
            _value = value ?? string.Empty;
        }

        public override string ToString() => _value;

        public override bool Equals(object obj) => obj is NSString other && other._value == _value;

        public override int GetHashCode() => _value.GetHashCode();
    }

    public class NSNumber : NSObject
    {
        private readonly double _value;

        public NSNumber(double value)
        {
            _value = value;
        }

        public bool BoolValue => _value != 0;

        public float FloatValue => (float)_value;

        public override string ToString() => _value.ToString(CultureInfo.InvariantCulture);
    }

    public class NSValue : NSObject
    {
        public NSObject NonretainedObjectValue { get; private set; }

        /// <summary>
        /// No native pointer is ever handed out here.
        /// </summary>
        public static NSValue ValueFromPointer(IntPtr pointer) => null;
    }

    public class NSArray : NSObject
    {
        internal readonly List<NSObject> Items = new List<NSObject>();

        public nuint Count => (nuint)Items.Count;

        /// <summary>
        /// Always null in this stub; Xamarin.Mac builds the managed array from the native NSArray.
        /// </summary>
        public static T[] ArrayFromHandle<T>(IntPtr handle) where T : NSObject => null;
    }

    public class NSMutableArray : NSArray
    {
        public void Add(NSObject item) => Items.Add(item);

        public void Insert(NSObject item, nint index) => Items.Insert((int)index, item);

        public void RemoveObject(nint index) => Items.RemoveAt((int)index);

        public void RemoveAllObjects() => Items.Clear();
    }

    public class NSSet : NSObject
    {
        private readonly NSObject[] _items;

        public NSSet(params NSObject[] items)
        {
            _items = items;
        }

        public T[] ToArray<T>() where T : NSObject => _items.OfType<T>().ToArray();
    }

    public class NSDictionary : NSObject
    {
        internal readonly Dictionary<string, NSObject> Items = new Dictionary<string, NSObject>();

        public NSObject this[string key] => Items.TryGetValue(key, out var value) ? value : null;

        public NSObject this[NSObject key] => this[key.ToString()];

        public static NSDictionary FromObjectsAndKeys(NSObject[] objects, NSObject[] keys)
        {
            var dictionary = new NSDictionary();
            for (int i = 0; i < keys.Length; i++) dictionary.Items[keys[i].ToString()] = objects[i];
            return dictionary;
        }
    }

    public class NSIndexPath : NSObject
    {
        public nint Item { get; private set; }

        public nint Section { get; private set; }

        public static NSIndexPath FromItemSection(nint item, nint section) => new NSIndexPath { Item = item, Section = section };
    }

    public class NSNotification : NSObject
    {
        public NSObject Object { get; internal set; }
    }

    public class NSLocale : NSObject
    {
        /// <summary>
        /// The identifier is ignored, so this locale describes nothing, unlike NSLocale, which
        /// stands for the named locale.
        /// </summary>
        public NSLocale(string identifier) { }
    }

    public struct NSRange
    {
        public nint Location;
        public nint Length;

        public NSRange(nint location, nint length)
        {
            Location = location;
            Length = length;
        }
    }

    public class NSUrl : NSObject
    {
        private readonly Uri _uri;

        public NSUrl(string url)
        {
            _uri = new Uri(url, UriKind.RelativeOrAbsolute);
        }

        /// <summary>
        /// isDirectory is ignored here; the real constructor makes a file URL ending in a slash
        /// when it is true.
        /// </summary>
        public NSUrl(string path, bool isDirectory)
        {
            _uri = new Uri(System.IO.Path.GetFullPath(path));
        }

        public static NSUrl FromFilename(string path) => new NSUrl(path, false);

        public string Path => _uri.IsAbsoluteUri ? (_uri.IsFile ? _uri.LocalPath : _uri.AbsolutePath) : _uri.OriginalString;

        public override string ToString() => _uri.ToString();
    }

    public class NSData : NSObject
    {
        internal byte[] Bytes;

        public bool Save(string file, bool auxiliaryFile)
        {
            // auxiliaryFile is ignored and a failed write throws instead of returning false, as
            // NSData's Save does.
            File.WriteAllBytes(file, Bytes);
            return true;
        }
    }

    /// <summary>
    /// Undo and redo stacks of actions; an action run while undoing registers the redo.
    /// </summary>
    public class NSUndoManager : NSObject
    {
        private readonly Stack<Action> _undo = new Stack<Action>();
        private readonly Stack<Action> _redo = new Stack<Action>();
        private bool _undoing, _redoing;

        internal void Register(Action action)
        {
            if (_undoing) _redo.Push(action);
            else
            {
                _undo.Push(action);
                if (!_redoing) _redo.Clear();
            }
        }

        public void Undo()
        {
            if (_undo.Count == 0) return;
            _undoing = true;
            try { _undo.Pop()(); } finally { _undoing = false; }
        }

        public void Redo()
        {
            if (_redo.Count == 0) return;
            _redoing = true;
            try { _redo.Pop()(); } finally { _redoing = false; }
        }
    }
}
