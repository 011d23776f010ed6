/*
 * Window controller behind IMainWindow. It routes toolbar segmented-control clicks to the editor
 * view controller and drives the open and save panels. It republishes the view controller's word
 * events as its own. The view controller is reached through ContentViewController, and the events
 * are only relayed once WindowDidLoad has run. The file field links the document commands: open
 * and save-as set it, new clears it, and save only prompts while it is empty.
 */
#region

using System;
using System.Collections.Generic;
using Foundation;
using AppKit;
using Jalmebex.PhonoWriter.Shared.Classes;
using Jalmebex.PhonoWriter.Shared.Windows;

#endregion

namespace Jalmebex.PhonoWriter.Mac
{
    [Register("MainWindowController")]
    public class MainWindowController : NSWindowController, IMainWindow
    {
        /// <summary>
        /// Path of the current document; empty means none yet, which makes SaveDocument show a
        /// panel.
        /// </summary>
        private string file = string.Empty;

        #region Events

        public event EventHandler<int>                 KeyDown;
        public event EventHandler<TextFoundArgs>       TextFound;
        public event EventHandler<SeparatorFoundArgs>  SeparatorFound;
        public event EventHandler                      PunctuationFound;

        #endregion
        
        #region Properties

        /// <summary>
        /// Null when the content controller is a different type, and every member below
        /// dereferences it.
        /// </summary>
        public MainViewController View => ContentViewController as MainViewController;

        [Outlet]
        private NSColorWell ColorWell { get; set; }        

        #endregion

        #region Constructors

        public MainWindowController(IntPtr handle) 
            : base(handle)
        {
        }

        #endregion

        #region Methods

        #region Events

        /// <summary>
        /// Segment indices follow the control's segment order; an index outside 0–4 does nothing.
        /// </summary>
        [Action("actionsSegmentedControlClicked:")]
        private void actionsSegmentedControlClicked(NSObject sender)
        {
            var value = ((NSSegmentedControl) sender).SelectedSegment;

            switch (value)
            {
                case 0: // Cut
                    View.Editor.Cut(this);
                    break;
                case 1: // Copy
                    View.Editor.Copy(this);
                    break;
                case 2: // Paste
                    View.Editor.Paste(this);
                    break;
                case 3: // Undo
                    View.Undo();
                    break;
                case 4: // Redo
                    View.Redo();
                    break;
            }
        }

        [Action("alignmentSegmentedControlClicked:")]
        private void alignmentSegmentedControlClicked(NSObject sender)
        {
            var value = ((NSSegmentedControl)sender).SelectedSegment;

            switch (value)
            {
                case 0: // Align left
                    View.Editor.AlignLeft(this);
                    break;
                case 1: // Align center
                    View.Editor.AlignCenter(this);
                    break;
                case 2: // Align right
                    View.Editor.AlignRight(this);
                    break;
            }
        }

        /// <summary>
        /// Uses the same handlers as the File menu commands, so toolbar and menu share the current
        /// path.
        /// </summary>
        [Action("fileSegmentedControlClicked:")]
        private void fileSegmentedControlClicked(NSObject sender)
        {
            var value = ((NSSegmentedControl)sender).SelectedSegment;

            switch (value)
            {
                case 0: // Open file
                    OpenDocument(this);
                    break;
                case 1: // Save file
                    SaveDocument(this);
                    break;
                case 2: // Save as file
                    SaveDocumentAs(this);
                    break;
            }
        }

        [Action("formattingSegmentedControlClicked:")]
        private void formattingSegmentedControlClicked(NSObject sender)
        {
            // Both flags start from which button was pressed and are replaced by the selection's
            // real traits when the caret lies inside the text.
            var value       = ((NSSegmentedControl)sender).SelectedSegment;
            var fManager    = new NSFontManager();
            var isBold      = value == 0;
            var isItalic    = value == 1;
            NSFont font;

            // At the end of the text the defaults stand. Bold gives isBold true and isItalic
            // false, so Unbold|Unitalic; Italic gives the same mask, so either button yields a
            // plain font there.
            if ((int) View.Editor.SelectedRange.Location < View.Editor.String.Length)
            {
                var cFont   = View.Editor.TextStorage.GetFontAttributes(View.Editor.SelectedRange)["NSFont"] as NSFont;
                isBold      = cFont.FontDescriptor.SymbolicTraits.HasFlag(NSFontSymbolicTraits.BoldTrait);
                isItalic    = cFont.FontDescriptor.SymbolicTraits.HasFlag(NSFontSymbolicTraits.ItalicTrait);
            }
            
            switch (value)
            {
                case 0: // Toggle Bold
                    // Flips bold while keeping italic; italic, non-bold text gives Bold|Italic.
                    var styleMaskBold = (isBold ? NSFontTraitMask.Unbold : NSFontTraitMask.Bold)
                                        | (isItalic ? NSFontTraitMask.Italic : NSFontTraitMask.Unitalic);

                    // Converts the editor's base font, not the font read from the selection, then
                    // applies it only to the selected range.
                    font = fManager.ConvertFont(View.Editor.Font, styleMaskBold);
                    View.Editor.SetFont(font, View.Editor.SelectedRange);
                    break;
                case 1: // Toggle Italic
                    // Flips italic while keeping bold.
                    var styleMaskItalic = (isBold ? NSFontTraitMask.Bold : NSFontTraitMask.Unbold)
                                          | (isItalic ? NSFontTraitMask.Unitalic : NSFontTraitMask.Italic);

                    font = fManager.ConvertFont(View.Editor.Font, styleMaskItalic);
                    View.Editor.SetFont(font, View.Editor.SelectedRange);
                    break;
                case 2: // Underline
                    View.Editor.Underline(this);
                    break;
            }
        }

        /// <summary>
        /// newDocument:, openDocument:, saveDocument: and saveDocumentAs: are AppKit's standard
        /// action selectors, so File menu items reach these through the responder chain.
        /// </summary>
        [Export("newDocument:")]
        public void NewDocument(NSObject sender)
        {
            file = string.Empty;
            View.New();
        }

        [Export("openDocument:")]
        public void OpenDocument(NSObject sender)
        {
            var panel                       = NSOpenPanel.OpenPanel;
            panel.CanChooseFiles            = true;
            panel.CanChooseDirectories      = false;
            panel.AllowedFileTypes          = new[] { "txt", "rtf" };
            panel.AllowsMultipleSelection   = false;

            // A return of 1 is NSModalResponseOK; cancelling leaves the current path untouched.
            if (panel.RunModal() == 1)
            {
                var url = panel.Urls[0];

                if (url != null)
                {
                    file = url.Path;
                    View.Open(file);
                }
            }
        }

        [Export("saveDocument:")]
        public void SaveDocument(NSObject sender)
        {
            // If this panel is cancelled, file stays empty and View.Save returns without writing
            // anything.
            if (string.IsNullOrWhiteSpace(file))
            {
                var panel                           = NSSavePanel.SavePanel;
                panel.AllowedFileTypes              = new[] { "txt", "rtf" };
                panel.AllowsOtherFileTypes          = false;
                panel.CanSelectHiddenExtension      = false;
                panel.ExtensionHidden               = false;

                if (panel.RunModal() == 1)
                {
                    file = panel.Url.Path;
                }
            }

            View.Save(file);
        }

        [Export("saveDocumentAs:")]
        public void SaveDocumentAs(NSObject sender)
        {
            var panel                           = NSSavePanel.SavePanel;
            panel.AllowedFileTypes              = new[] { "txt", "rtf" };
            panel.AllowsOtherFileTypes          = false;
            panel.CanSelectHiddenExtension      = false;
            panel.ExtensionHidden               = false;

            // Unlike SaveDocument, a cancel returns at once and keeps the previous path.
            if (panel.RunModal() == 1)
            {
                file = panel.Url.Path;
            }
            else
            {
                return;
            }

            View.Save(file);
        }

        #endregion

        #region Override Methods

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            // KeyDown forwards the view controller's sender, while the other three relays pass
            // this window controller as sender.
            View.KeyDown += (sender, e) =>
            {
                KeyDown.Invoke(sender, e);
            };

            View.PunctuationFound += (sender, e) => PunctuationFound?.Invoke(this, e);
            View.SeparatorFound += (sender, e) => SeparatorFound ?.Invoke(this, e);
            View.TextFound += (sender, e) => TextFound?.Invoke(this, e);
        }

        #endregion

        #region IMainWindow Methods

        /// <summary>
        /// Same effect as Show.
        /// </summary>
        public void Activate()
        {
            Window.MakeKeyAndOrderFront(this);
        }

        /// <summary>
        /// The IMainWindow members below delegate to the view controller or the window.
        /// </summary>
        public void Apply(string input, string prediction)
        {
            View.Apply(input, prediction);
        }

        public void BlockKeys(List<int> keys)
        {
            // The editor call is marshalled to the main thread; UnblockKeys calls the editor on
            // whatever thread invokes it.
            InvokeOnMainThread(() => View.Editor.BlockKeys(keys));
        }

        protected override void Dispose (bool disposing)
        {
            ReleaseDesignerOutlets ();
            base.Dispose (disposing);
        }

        public string GetPreviousWord()
        {
            return View.GetPreviousWord();
        }

        public string GetCurrentSentence()
        {
            return View.GetCurrentSentence();
        }

        public void Hide()
        {
            Window.OrderOut(this);
        }

        public void Show()
        {
            Window.MakeKeyAndOrderFront(this);
        }

        /// <summary>
        /// Opens no modal session; it behaves exactly like Show.
        /// </summary>
        public void ShowDialog()
        {
            this.Show();
        }

        public void UnblockKeys(List<int> keys)
        {
            View.Editor.UnblockKeys(keys);
        }

        #endregion

        /// <summary>
        /// Called from Dispose; disposes the color well outlet and clears it.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (ColorWell != null) {
                ColorWell.Dispose();
                ColorWell = null;
            }
        }

        #endregion
    }
}
