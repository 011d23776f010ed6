/*
 * Hosts the editor text view as its delegate and undo provider, and turns caret and selection
 * changes into word-level events. ViewDidAppear must run first: it attaches the delegate and the
 * key handler and applies the configured font. After that, every selection change goes through
 * DidChangeSelection. It raises exactly one of TextFound, SeparatorFound or PunctuationFound,
 * always followed by SelectionDidChange. Apply writes a chosen prediction back into the text.
 * Open, Save, Undo and Redo give the window controller document and history access.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppKit;
using Foundation;
using Jalmebex.PhonoWriter.Shared.Classes;
using Jalmebex.PhonoWriter.Shared.Utils;

#endregion

namespace Jalmebex.PhonoWriter.Mac
{
    [Register ("MainViewController")]
    public class MainViewController : NSViewController, INSTextViewDelegate
    {
        #region Fields

        /// <summary>
        /// Single undo stack handed to the text view through GetUndoManager, so edits made in the
        /// view and the Undo/Redo methods below share it.
        /// </summary>
        private NSUndoManager      _undoManager = new NSUndoManager();
        /// <summary>
        /// Sentence-ending marks; FindPreviousRange stops as soon as it meets one while skipping
        /// backward.
        /// </summary>
        private readonly HashSet<char> punctuations  = new HashSet<char> { '.', '!', '?' };
        /// <summary>
        /// Straight and curly apostrophes and hyphens, treated as word breaks when
        /// DidChangeSelection extracts the previous word.
        /// </summary>
        private readonly char[]        separators    = { '\'', '’', '-' };
        private readonly char[]        PUNCTUATIONS  = { '!', '?', '.' };

        #endregion

        #region Events

        /// <summary>
        /// The window controller relays KeyDown, TextFound, SeparatorFound and PunctuationFound;
        /// SelectionDidChange is not relayed by it.
        /// </summary>
        public event EventHandler<int>                      KeyDown;
        public event EventHandler<string>                   SelectionDidChange;
        public event EventHandler<TextFoundArgs>            TextFound;
        public event EventHandler<SeparatorFoundArgs>       SeparatorFound;
        public event EventHandler                           PunctuationFound;

        #endregion

        #region Properties

        /// <summary>
        /// The cast throws if the application delegate is not an AppDelegate.
        /// </summary>
        public App                                App         => ((AppDelegate) NSApplication.SharedApplication.Delegate).App;
        public PWTextView                         Editor      => TextView;
        
        [Outlet]
        private PWTextView                        TextView    { get; set; }

        #endregion

        #region Constructors

        public MainViewController (IntPtr handle) : base (handle) { }

        #endregion

        #region Methods

        public override void ViewDidAppear()
        {
            // Removing before adding keeps exactly one subscription even when the view appears
            // more than once.
            TextView.Delegate = this;
            TextView.OnKeyDown -= TextView_OnKeyDown;
            TextView.OnKeyDown += TextView_OnKeyDown;
            // Going through the shared font manager keeps the Font panel's selection in step with
            // the editor font.
            var font = NSFont.FromFontName(App.Configuration.Font, App.Configuration.FontSize);
            NSFontManager.SharedFontManager.SetSelectedFont(font, false);
            TextView.Font = NSFontManager.SharedFontManager.SelectedFont;
        }

        /// <summary>
        /// With an empty selection the word around the caret is replaced instead. If
        /// FindWordBoundries returns (0,3) for text "hel", then 0+3 &gt;= 3 and "hello " is
        /// written; a word in mid-text gets no trailing space.
        /// </summary>
        public void Apply(string input, string prediction)
        {
            var range = TextView.SelectedRange;

            if (TextView.SelectedRange.Length == 0)
            {
                range = TextView.TextStorage.Value.FindWordBoundries(TextView.SelectedRange);
            }

            var sep = range.Location + range.Length >= TextView.TextStorage.Value.Length ? " " : "";

            TextView.Replace(range, prediction + sep);
        }

        /// <summary>
        /// AppKit calls this selector for every caret move or selection change.
        /// </summary>
        [Export("textViewDidChangeSelection:")]
        public void DidChangeSelection(NSNotification notification)
        {
            var range = TextView.TextStorage.Value.FindWordBoundries(TextView.SelectedRange);
            
            string currentWord;
            
            if (TextView.SelectedRange.Length > 0)
            {
                // The user selected a word partialy or entirely.
                currentWord = TextView.Value.Substring((int)TextView.SelectedRange.Location, (int)TextView.SelectedRange.Length);
            }
            else
            {
                // The user didn't selected any word. This will return the enire current word.
                currentWord = TextView.Value.Substring((int) range.Location, (int) range.Length);
            }

            if (!string.IsNullOrWhiteSpace(currentWord))
            {
                TextFound?.Invoke(this, new TextFoundArgs(currentWord, FetchTypeEnum.Normal));
            }
            else
            {
                // Send an event in case there are two or more white spaces.
                if (TextView.Value.Length > 1 && TextView.Value.TakeLast(2).All(a => char.IsWhiteSpace(a)))
                {
                    // The test reads the last two characters of the whole text, not the characters
                    // at the caret.
                    PunctuationFound?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    // Reverses the text before the word start, skips letters and digits, then
                    // skips spaces and separator chars, and keeps the run up to the next space or
                    // separator. For example, with "good day " and the caret at the end, this
                    // yields "day".
                    var previousWord = new string(TextView.Value.Substring(0, (int)range.Location).Reverse()
                                                          .SkipWhile(c => char.IsLetterOrDigit(c))
                                                          .SkipWhile(c => char.IsSeparator(c) || char.IsWhiteSpace(c) || separators.Contains(c))
                                                          .TakeWhile(c => !char.IsWhiteSpace(c) && !separators.Contains(c))
                                                          .Reverse()
                                                          .ToArray());

                    if (!string.IsNullOrWhiteSpace(previousWord))
                    {
                        SeparatorFound?.Invoke(this, new SeparatorFoundArgs(previousWord));
                    }
                    else
                    {
                        TextFound?.Invoke(this, new TextFoundArgs(string.Empty, FetchTypeEnum.Normal));
                    }
                }
            }

            // Raised on every path, carrying the selected text or the current word, which may be
            // blank.
            SelectionDidChange?.Invoke(this, currentWord);
        }

        protected override void Dispose (bool disposing)
        {
            ReleaseDesignerOutlets ();
            base.Dispose (disposing);
        }

        public NSRange FindPreviousRange(NSRange position)
        {
            if (position.Location < 1)
            {
                return new NSRange(0, 0);
            }

            var text            = TextView.TextStorage.Value;
            var reachedEnding   = false;
            int i               = (int) position.Location - 1;

            // Walks left over characters TextUtils.IsInvalidChar flags; a sentence-ending mark
            // among them returns the input position unchanged.
            for (; (i > 0) && TextUtils.IsInvalidChar(text[i]); --i)
            {
                if (punctuations.Contains(text[i]))
                {
                    return position;
                }
            }

            int start = i;

            // Extends start leftward until the preceding character is flagged or index 0 is
            // reached; the result spans start through i inclusive.
            while ((start > 0) && !reachedEnding)
            {
                reachedEnding = TextUtils.IsInvalidChar(text[start - 1]);

                if (!reachedEnding)
                {
                    --start;
                }
            }

            return new NSRange(start, i + 1 - start);
        }

        public string GetPreviousWord()
        {
            return StringUtil.GetLastWord(TextView.Value);
        }

        public string GetCurrentSentence()
        {
            return StringUtil.GetCurrentSentence(TextView.Value, (int)TextView.SelectedRange.Location);
        }

        /// <summary>
        /// AppKit asks the delegate for the text view's undo manager through this selector.
        /// </summary>
        [Export("undoManagerForTextView:")]
        public NSUndoManager GetUndoManager(NSTextView view)
        {
            return _undoManager;
        }

        public void New()
        {
            TextView.Value = string.Empty;
        }

        public void Open(string file)
        {
            if (string.IsNullOrWhiteSpace(file))
            {
                return;
            }

            // The match is case-sensitive, so a ".RTF" name takes the plain-text branch.
            if (file.EndsWith(".rtf"))
            {
                TextView.FromRtfdFile(file);
            }
            else
            {
                TextView.Value = File.ReadAllText(file);
            }
        }

        public void Redo()
        {
            // Exceptions from the undo manager are swallowed here and in Undo, so a failed step
            // leaves the text as it was.
            try
            {
                GetUndoManager(Editor).Redo();
            }
            catch { }
        }

        public void Save(string file)
        {
            if (string.IsNullOrWhiteSpace(file))
            {
                return;
            }

            if (file.EndsWith(".rtf"))
            {
                // Serialises the full storage as RTF and writes it atomically; other extensions
                // keep only plain text, so formatting is not written.
                TextView.RtfFromRange(new NSRange(0, TextView.TextStorage.Length)).Save(file, true);
            }
            else
            {
                File.WriteAllText(file, TextView.Value);
            }
        }

        public void Undo()
        {
            try
            {
                GetUndoManager(Editor).Undo();
            }
            catch { }
        }

        /// <summary>
        /// Called from Dispose; disposes the text view outlet and clears it so later accesses see
        /// null.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (TextView != null)
            {
                TextView.Dispose();
                TextView = null;
            }
        }

        /// <summary>
        /// Forwards the NSKey as its integer code.
        /// </summary>
        private void TextView_OnKeyDown(object sender, NSKey e)
        {
            KeyDown?.Invoke(this, (int)e);
        }

        #endregion
    }
}
