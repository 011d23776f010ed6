// Stand-in of Xamarin.Mac's text system: an attributed text with a selection, edited by typing,
// that tells its delegate of each selection change and registers its edits with the undo manager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
    public interface INSTextViewDelegate { }

    /// <summary>
    /// The attributes of one character.
    /// </summary>
    internal sealed record Attributes(NSFont Font, bool Underline, NSTextAlignment Alignment);

    public class NSMutableString : NSObject
    {
        private readonly NSTextStorage _storage;

        internal NSMutableString(NSTextStorage storage)
        {
            _storage = storage;
        }

        public void SetString(NSString text) => _storage.Replace(0, _storage.Text.Length, text.ToString(), _storage.At(0));
    }

    public class NSTextStorage : NSObject
    {
        internal readonly StringBuilder Text = new StringBuilder();
        internal readonly List<Attributes> Runs = new List<Attributes>();
        internal Attributes Typing = new Attributes(NSFont.UserFontOfSize(NSFont.SystemFontSize), false, NSTextAlignment.Left);

        public string Value => Text.ToString();

        public nint Length => Text.Length;

        public NSMutableString MutableString => new NSMutableString(this);

        internal Attributes At(int index) => index < Runs.Count ? Runs[index] : Runs.LastOrDefault() ?? Typing;

        public NSDictionary GetFontAttributes(NSRange range)
        {
            var attributes = new NSDictionary();
            attributes.Items["NSFont"] = At((int)range.Location).Font;
            return attributes;
        }

        internal void Replace(int location, int length, string text, Attributes attributes)
        {
            Text.Remove(location, length).Insert(location, text);
            Runs.RemoveRange(location, length);
            Runs.InsertRange(location, Enumerable.Repeat(attributes, text.Length));
        }

        internal void Apply(int location, int length, Func<Attributes, Attributes> change)
        {
            for (int i = location; i < location + length && i < Runs.Count; i++) Runs[i] = change(Runs[i]);
        }
    }

    public class NSText : NSView
    {
        /// <summary>
        /// One static string shared by every text view stands in for the general pasteboard. Cut,
        /// copy and paste therefore carry plain text only and never reach the system pasteboard.
        /// </summary>
        private static string _pasteboard = string.Empty;
        private NSRange _selectedRange;
        private bool _editing, _typing;

        public NSText() { }

        public NSText(IntPtr handle) : base(handle) { }

        public event EventHandler TextDidBeginEditing;

        public event EventHandler TextDidChange;

        public event EventHandler TextDidEndEditing;

        public NSTextStorage TextStorage { get; } = new NSTextStorage();

        public bool Editable { get; set; } = true;

        public string Value
        {
            get => TextStorage.Value;
            set
            {
                TextStorage.Replace(0, TextStorage.Text.Length, value ?? string.Empty, TextStorage.Typing);
                SelectedRange = new NSRange(TextStorage.Length, 0);
            }
        }

        public string String
        {
            get => Value;
            set => Value = value;
        }

        /// <summary>
        /// The font of the whole text and of what is typed next.
        /// </summary>
        public virtual NSFont Font
        {
            get => TextStorage.Typing.Font;
            set
            {
                TextStorage.Typing = TextStorage.Typing with { Font = value };
                TextStorage.Apply(0, TextStorage.Text.Length, a => a with { Font = value });
            }
        }

        public NSRange SelectedRange
        {
            get => _selectedRange;
            set
            {
                _selectedRange = value;
                _typing = false;
                SelectionDidChange();
            }
        }

        public override bool AcceptsFirstResponder() => Editable;

        public override bool ResignFirstResponder()
        {
            if (_editing) TextDidEndEditing?.Invoke(this, EventArgs.Empty);
            _editing = false;
            return true;
        }

        internal virtual void SelectionDidChange() { }

        internal virtual NSUndoManager EditsUndoManager => null;

        /// <summary>
        /// Replaces the characters of the range; the selection goes after the new text.
        /// </summary>
        public void Replace(NSRange range, string text)
        {
            TextStorage.Replace((int)range.Location, (int)range.Length, text, TextStorage.At((int)range.Location));
            SelectedRange = new NSRange(range.Location + text.Length, 0);
        }

        public void SetFont(NSFont font, NSRange range) => TextStorage.Apply((int)range.Location, (int)range.Length, a => a with { Font = font });

        /// <summary>
        /// Types the text in place of the selection, as the user would.
        /// </summary>
        internal void InsertText(string text, bool typing = true)
        {
            if (!Editable) return;
            if (!_editing) TextDidBeginEditing?.Invoke(this, EventArgs.Empty);
            _editing = true;
            RegisterUndo(typing);
            var range = _selectedRange;
            var attributes = range.Location > 0 ? TextStorage.At((int)range.Location - 1) : TextStorage.Typing;
            TextStorage.Replace((int)range.Location, (int)range.Length, text, attributes);
            _selectedRange = new NSRange(range.Location + text.Length, 0);
            _typing = typing;
            TextDidChange?.Invoke(this, EventArgs.Empty);
            SelectionDidChange();
        }

        private void RegisterUndo(bool typing)
        {
            var manager = EditsUndoManager;
            if (manager == null || (typing && _typing)) return;
            manager.Register(Restorer(manager));
        }

        private Action Restorer(NSUndoManager manager)
        {
            var text = TextStorage.Value;
            var runs = TextStorage.Runs.ToList();
            var selection = _selectedRange;
            return () =>
            {
                manager.Register(Restorer(manager));
                TextStorage.Replace(0, TextStorage.Text.Length, text, TextStorage.Typing);
                TextStorage.Runs.Clear();
                TextStorage.Runs.AddRange(runs);
                SelectedRange = selection;
                TextDidChange?.Invoke(this, EventArgs.Empty);
            };
        }

        public override void KeyDown(NSEvent theEvent)
        {
            var key = (NSKey)theEvent.KeyCode;
            int location = (int)_selectedRange.Location;
            string text = TextStorage.Value;

            switch (key)
            {
                case NSKey.Return:
                case NSKey.KeypadEnter:
                    InsertText("\n");
                    break;
                case NSKey.Delete:
                    if (_selectedRange.Length == 0 && location > 0) _selectedRange = new NSRange(location - 1, 1);
                    InsertText(string.Empty);
                    break;
                case NSKey.UpArrow:
                    // Moves to the newline before the caret, which is the end of the previous
                    // line, not one line up at the same column as AppKit does. For example, in
                    // "ab\ncd" with the caret at 4, LastIndexOf('\n', 3) gives 2.
                    SelectedRange = new NSRange(Math.Max(0, text.LastIndexOf('\n', Math.Max(0, location - 1))), 0);
                    break;
                case NSKey.DownArrow:
                    int end = text.IndexOf('\n', location);
                    SelectedRange = new NSRange(end < 0 ? text.Length : end + 1, 0);
                    break;
                default:
                    if (theEvent.Characters.Length > 0 && !char.IsControl(theEvent.Characters[0])) InsertText(theEvent.Characters);
                    break;
            }
        }

        [Export("selectAll:")]
        public void SelectAll(NSObject sender) => SelectedRange = new NSRange(0, TextStorage.Length);

        [Export("cut:")]
        public void Cut(NSObject sender)
        {
            Copy(sender);
            InsertText(string.Empty, false);
        }

        [Export("copy:")]
        public void Copy(NSObject sender)
        {
            if (_selectedRange.Length > 0) _pasteboard = TextStorage.Value.Substring((int)_selectedRange.Location, (int)_selectedRange.Length);
        }

        [Export("paste:")]
        public void Paste(NSObject sender) => InsertText(_pasteboard, false);

        [Export("alignLeft:")]
        public void AlignLeft(NSObject sender) => Align(NSTextAlignment.Left);

        [Export("alignCenter:")]
        public void AlignCenter(NSObject sender) => Align(NSTextAlignment.Center);

        [Export("alignRight:")]
        public void AlignRight(NSObject sender) => Align(NSTextAlignment.Right);

        /// <summary>
        /// Underlines the selection, or removes its underline.
        /// </summary>
        [Export("underline:")]
        public void Underline(NSObject sender)
        {
            bool underline = !TextStorage.At((int)_selectedRange.Location).Underline;
            TextStorage.Apply((int)_selectedRange.Location, (int)_selectedRange.Length, a => a with { Underline = underline });
            TextStorage.Typing = TextStorage.Typing with { Underline = underline };
        }

        /// <summary>
        /// Aligns the paragraphs of the selection.
        /// </summary>
        private void Align(NSTextAlignment alignment)
        {
            string text = TextStorage.Value;
            int start = text.LastIndexOf('\n', Math.Max(0, (int)_selectedRange.Location - 1)) + 1;
            int end = text.IndexOf('\n', (int)(_selectedRange.Location + _selectedRange.Length));
            TextStorage.Apply(start, (end < 0 ? text.Length : end) - start, a => a with { Alignment = alignment });
            TextStorage.Typing = TextStorage.Typing with { Alignment = alignment };
        }

        public NSData RtfFromRange(NSRange range) => new NSData { Bytes = Encoding.ASCII.GetBytes(Rtf.Write(TextStorage, (int)range.Location, (int)range.Length)) };

        /// <summary>
        /// Reads an RTF file in place of the text.
        /// </summary>
        public bool FromRtfdFile(string path)
        {
            // Reads one file as RTF text. An RTFD package, a directory that AppKit's
            // readRTFDFromFile: also accepts, makes File.ReadAllText throw. A failure throws here
            // rather than returning false as in AppKit.
            Rtf.Read(File.ReadAllText(path), TextStorage);
            SelectedRange = new NSRange(TextStorage.Length, 0);
            return true;
        }
    }

    public class NSTextView : NSText
    {
        private readonly NSUndoManager _undoManager = new NSUndoManager();

        public NSTextView() { }

        public NSTextView(IntPtr handle) : base(handle) { }

        public INSTextViewDelegate Delegate { get; set; }

        public bool AllowsUndo { get; set; }

        /// <summary>
        /// When the delegate gives no undoManagerForTextView: answer, GetUndoManager falls back to
        /// a manager owned by this view, whereas AppKit falls back to the window's undo manager.
        /// </summary>
        internal override NSUndoManager EditsUndoManager => AllowsUndo ? GetUndoManager(this) : null;

        /// <summary>
        /// The undo manager of the text view: its delegate's (undoManagerForTextView:) or its own.
        /// </summary>
        public NSUndoManager GetUndoManager(NSTextView textView) => Runtime.Send(Delegate, "undoManagerForTextView:", textView) as NSUndoManager ?? _undoManager;

        internal override void SelectionDidChange() => Runtime.Send(Delegate, "textViewDidChangeSelection:", new NSNotification { Object = this });

        [Export("undo:")]
        public void UndoAction(NSObject sender) => GetUndoManager(this).Undo();

        [Export("redo:")]
        public void RedoAction(NSObject sender) => GetUndoManager(this).Redo();
    }
}
