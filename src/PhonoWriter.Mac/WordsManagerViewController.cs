/*
 * Lets the user edit one language dictionary at a time. Typing in the search field lists that
 * language's words that start with the typed text, and selecting a row fills the definition,
 * picture and alternatives panes. Word and alternative edits reported by the two tables are queued
 * and written only when Save runs, which also happens when the definition view ends editing.
 * Adding or removing a word or alternative, and changing a picture, write to the dictionary at
 * once. Reset clears the panes and both queues, and the window controller calls it after Save when
 * the window closes.
 */
using AppKit;
using Foundation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalmebex.PhonoWriter.Core.Utils;
using Jalmebex.PhonoWriter.Core.Database;
using Jalmebex.PhonoWriter.Core.Enumerations;
using Jalmebex.PhonoWriter.Core.Database.Models;
using Jalmebex.PhonoWriter.Shared.Utils;
using Jalmebex.PhonoWriter.Shared;
using Image = Jalmebex.PhonoWriter.Core.Database.Models.Image;
using Jalmebex.PhonoWriter.Shared.Predictions.Algorithms.Fuzzy;
using Jalmebex.PhonoWriter.Shared.Predictions.Algorithms.Fuzzy.Frenchs;

namespace Jalmebex.PhonoWriter.Mac
{
    [Register("WordsManagerViewController")]
    public partial class WordsManagerViewController : NSViewController
    {
        #region Fields

        /// <summary>
        /// Set when the definition view begins editing. Cleared by a search change or after Save
        /// stores a definition; Save writes definition text only while this is true.
        /// </summary>
        private bool _definitionChanged;

        #endregion Fields

        #region Public Fields

        /// <summary>
        /// Set by the window controller when its window loads, and used as the parent window of the
        /// wrong-format alert sheet.
        /// </summary>
        public NSWindow Window;

        #endregion Public Fields

        #region Accessors

        /// <summary>
        /// If the application delegate is not an AppDelegate, the as-cast yields null and reading
        /// App throws.
        /// </summary>
        public App App => (NSApplication.SharedApplication.Delegate as AppDelegate).App;

        private Configuration Configuration => App.Configuration as Configuration;

        private bool HasSelection => WordsTV.SelectedRowCount > 0;

        /// <summary>
        /// The combo box index is read again on every access, so each read and write targets
        /// whichever language is selected at that moment.
        /// </summary>
        private Language Dictionary => App.LanguagessManager.Languages[(int)DictionariesComboBox.SelectedIndex];

        #endregion Accessors

        #region Protected Fields

        /// <summary>
        /// Holds the words from the last search; it is empty after a blank search.
        /// </summary>
        List<Word> _words = new List<Word>();
        /// <summary>
        /// Appended to without de-duplication, so a word edited twice is updated twice on Save.
        /// </summary>
        List<Word> _wordsToUpdate = new List<Word>();
        /// <summary>
        /// Kept to at most one entry per alternative Id by AlternateWordTV_AlternativeUpdated.
        /// </summary>
        List<Alternative> _alternativesToUpdate = new List<Alternative>();

        #endregion Protected Fields

        #region Constructors

        public WordsManagerViewController()
        {
        }

        public WordsManagerViewController(IntPtr handle) : base(handle)
        {
        }

        #endregion Constructors

        #region Methods

        protected override void Dispose(bool disposing)
        {
            ReleaseDesignerOutlets();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Pictures set through ChangePictureButton_Clicked are flagged IsUpdated, so they resolve
        /// under the custom images folder; any other picture resolves under the standard images
        /// folder.
        /// </summary>
        public string GetImagePath(Image image)
        {
            if (image.IsUpdated)
            {
                return Path.Combine(App.Current.Constants.IMAGES_CUSTOM_PATH, image.FileName);
            }

            return Path.Combine(App.Current.Constants.IMAGES_PATH, image.FileName);
        }

        /// <summary>
        /// Clears the search text and both tables, hides the three panes, and drops queued edits
        /// without writing them, which is why callers run Save first.
        /// </summary>
        public void Reset()
        {
            SearchTextField.StringValue = string.Empty;

            WordsTV.Clear();
            AlternateWordTV.Clear();

            UpdateDefinition(null);
            UpdatePicture(null);
            UpdateButtons();
            UpdateAlternatives(null);

            _wordsToUpdate.Clear();
            _alternativesToUpdate.Clear();
        }

        /// <summary>
        /// Writes queued word edits, then queued alternatives. Alternatives whose text is blank
        /// after trimming are deleted instead; for example, one added by AlternativeAdd_Clicked and
        /// never typed into is deleted here.
        /// </summary>
        public void Save()
        {
            foreach (Word w in _wordsToUpdate)
            {
                Dictionary.Update(w);
            }

            foreach (Alternative a in _alternativesToUpdate)
            {
                if (a.Text.Trim().Length == 0)
                {
                    Dictionary.Delete(a);
                }
                else
                {
                    Dictionary.Update(a);
                }
            }

            _wordsToUpdate.Clear();
            _alternativesToUpdate.Clear();

            // Update definition
            if (_definitionChanged && WordsTV.SelectedWord != null)
            {
                string text = DefinitionTextView.String;
                Word word = WordsTV.SelectedWord;

                // Create new definition
                word.Definition = App.Current.DatabaseController.DefinitionsController.Create(text, 1);
                Dictionary.Update(word);

                _definitionChanged = false;
            }

            AlternateWordTV.Clear();
        }

        /// <summary>
        /// Add is enabled only for non-blank text that no listed word matches exactly with
        /// case-sensitive Equals. Because the list is built by a case-insensitive prefix match,
        /// typing "Chat" when only "chat" and "chateau" exist still enables it.
        /// </summary>
        private void UpdateButtons()
        {
            AddEditButton.Enabled = !string.IsNullOrWhiteSpace(SearchTextField.StringValue) && _words.Where(w => w.Text.Equals(SearchTextField.StringValue)).Count() == 0;
            ChangePictureButton.Enabled = _words.Count > 0;
            SearchPictureButton.Enabled = _words.Count > 0;
            RemoveButton.Enabled = _words.Count > 0 && HasSelection;
        }

        /// <summary>
        /// The text is cleared before the lookup, so a word with no definition shows an empty view
        /// instead of the previous word's text.
        /// </summary>
        private void UpdateDefinition(Word word)
        {
            bool hide = word == null;

            DefinitionTextView.Value = string.Empty;
            DefinitionTextView.Hidden = hide;

            if (!hide)
            {
                Definition definition = word.GetDefinition();

                if (definition != null)
                {
                    DefinitionTextView.Value = definition.Text;
                }
            }
        }

        private void UpdatePicture(Word word)
        {
            ImageView.Word = word;
        }

        /// <summary>
        /// Alternatives belong to a word through their Word field holding the word's Id. With no
        /// word, the table's existing list is cleared in place and both alternative buttons are
        /// disabled.
        /// </summary>
        private void UpdateAlternatives(Word word)
        {
            List<Alternative> alternatives = word == null ? null : Dictionary.Alternatives.Where(a => a.Word == word.Id).ToList();

            if (alternatives != null)
            {
                AlternateWordTV.WordsAlternative = alternatives;

                AlternativeAddBtn.Enabled = true;
                AlternativeRemoveBtn.Enabled = AlternateWordTV.SelectedAlternative != null;
            }
            else
            {
                AlternateWordTV.WordsAlternative.Clear();

                AlternativeAddBtn.Enabled = false;
                AlternativeRemoveBtn.Enabled = false;
            }

            AlternateWordTV.ReloadData();
        }

        /// <summary>
        /// Subscribes the table and text view events that drive the queues and panes, then fills
        /// the language combo box.
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            SearchTextField.Changed += SearchTextField_Changed;

            WordsTV.UsesAlternatingRowBackgroundColors = true;
            WordsTV.AllowsEmptySelection = false;
            WordsTV.SelectionIsChanging += TableView_SelectionIsChanging;
            WordsTV.WordUpdated += TableView_WordUpdated;
            WordsTV.WrongFormat += TableView_WrongFormat;

            AlternateWordTV.AlternativeUpdated += AlternateWordTV_AlternativeUpdated;
            AlternateWordTV.SelectionIsChanging += AlternateWordTV_SelectionIsChanging;

            // The words table is expected to have at least three columns.
            WordsTV.TableColumns()[0].Title = NSBundle.MainBundle.GetLocalizedString("Word");
            WordsTV.TableColumns()[1].Title = NSBundle.MainBundle.GetLocalizedString("Balancing");
            WordsTV.TableColumns()[2].Title = NSBundle.MainBundle.GetLocalizedString("Correction");

            DefinitionTextView.TextDidBeginEditing += (object sender, EventArgs e) =>
            {
                _definitionChanged = true;
            };

            // Ending a definition edit runs the full Save, so queued word and alternative edits
            // are written as well.
            DefinitionTextView.TextDidEndEditing += (object sender, EventArgs e) =>
            {
                Save();
            };

            foreach (Language language in App.Current.LanguagessManager.Languages)
            {
                DictionariesComboBox.Add(new NSString(language.Label));
            }

            // Configuration.Language is one-based against the list order: a value of 2 selects the
            // second language.
            DictionariesComboBox.SelectItem(App.Current.Configuration.Language - 1);
        }

        private void AlternateWordTV_SelectionIsChanging(object sender, EventArgs e)
        {
            AlternativeRemoveBtn.Enabled = AlternateWordTV.SelectedAlternative != null;
        }

        /// <summary>
        /// Any queued entry with the same Id is replaced, so only the latest object for an
        /// alternative is saved once.
        /// </summary>
        private void AlternateWordTV_AlternativeUpdated(object sender, Alternative e)
        {
            _alternativesToUpdate.RemoveAll(alt => alt.Id == e.Id);
            _alternativesToUpdate.Add(e);
        }

        /// <summary>
        /// Clearing the flag means Save will not store definition text typed before the search
        /// changed.
        /// </summary>
        private void SearchTextField_Changed(object sender, System.EventArgs e)
        {
            _definitionChanged = false;

            UpdateDefinition(null);

            string input = SearchTextField.StringValue;

            if (string.IsNullOrWhiteSpace(input))
            {
                WordsTV.Clear();

                UpdatePicture(null);
                UpdateDefinition(null);

                _words.Clear();
            }
            else
            {
                // The prefix match ignores case under the invariant culture: "ch" matches both
                // "Chat" and "chien".
                _words = Dictionary.Words.Where(w => w.Text.StartsWith(input, StringComparison.InvariantCultureIgnoreCase)).ToList();

                if (_words != null)
                {
                    WordsTV.Words = _words;
                    WordsTV.ReloadData();
                }
            }

            UpdateButtons();
        }

        private void TableView_SelectionIsChanging(object sender, EventArgs e)
        {
            Word w = WordsTV.SelectedWord;

            UpdateDefinition(w);
            UpdatePicture(w);
            UpdateAlternatives(w);
        }

        /// <summary>
        /// The word is only queued; it reaches the dictionary on the next Save.
        /// </summary>
        private void TableView_WordUpdated(object sender, Word word)
        {
            _wordsToUpdate.Add(word);
        }

        private void TableView_WrongFormat(object sender, EventArgs e)
        {
            new NSAlert
            {
                AlertStyle = NSAlertStyle.Critical,
                InformativeText = NSBundle.MainBundle.GetLocalizedString("Please enter a correct value."),
                MessageText = NSBundle.MainBundle.GetLocalizedString("Wrong format value"),
            }.BeginSheet(Window);
        }

        /// <summary>
        /// Attached to the image search controller in SearchPictureButton_Clicked, so the picture
        /// pane refreshes after a picture is chosen there.
        /// </summary>
        void Vc_PictureUpdated(object sender, Word e)
        {
            UpdatePicture(e);
        }

        #endregion Methods

        #region Callbacks

        /// <summary>
        /// Uses the same exact, case-sensitive comparison as UpdateButtons. The new word gets a
        /// fuzzy key computed from its text and the dictionary Id taken as a LanguagesEnum. It is
        /// stored at once, appended to the table, and its new last row is selected.
        /// </summary>
        partial void AddEditButton_Clicked(Foundation.NSObject sender)
        {
            string word = SearchTextField.StringValue;

            if (!_words.Any(w => w.Text == word))
            {
                string fuzzy = Fuzzy.Current(word, (LanguagesEnum)Dictionary.Id);

                Word newWord = Dictionary.Create(new Word(Dictionary.Id, word, fuzzy));

                WordsTV.Add(newWord);
                WordsTV.SelectRow(WordsTV.RowCount - 1, false);
            }

            UpdateButtons();
        }

        /// <summary>
        /// The alternative is stored at once with empty text and queued, so if the user leaves it
        /// blank, Save deletes it. A word must be selected; UpdateAlternatives enables this button
        /// only when one is.
        /// </summary>
        partial void AlternativeAdd_Clicked(Foundation.NSObject sender)
        {
            Alternative alt = Dictionary.Create(new Alternative(WordsTV.SelectedWord, ""));

            _alternativesToUpdate.Add(alt);

            AlternateWordTV.WordsAlternative.Add(alt);
            AlternateWordTV.ReloadData();
            AlternateWordTV.EditLastCell();
        }

        /// <summary>
        /// The alternative is also removed from the queue so Save does not update a record that was
        /// just deleted.
        /// </summary>
        partial void AlternativeRemove_Clicked(Foundation.NSObject sender)
        {
            Alternative selectedAlt = AlternateWordTV.SelectedAlternative;

            if (selectedAlt != null)
            {
                AlternateWordTV.WordsAlternative.Remove(selectedAlt);
                _alternativesToUpdate.Remove(selectedAlt);

                AlternativeRemoveBtn.Enabled = false;

                Dictionary.Delete(selectedAlt);
                AlternateWordTV.ReloadData();
            }
        }

        /// <summary>
        /// Only one jpg or png file can be picked, and a RunModal result of 1 means the panel was
        /// confirmed. The image record is created first to obtain its Id. The file is then uploaded
        /// to the custom folder under a timestamp name, and the word is pointed at the new Id and
        /// saved at once.
        /// </summary>
        partial void ChangePictureButton_Clicked(Foundation.NSObject sender)
        {
            string path;

            NSOpenPanel open = NSOpenPanel.OpenPanel;
            open.CanChooseFiles = true;
            open.CanChooseDirectories = false;
            open.AllowedFileTypes = new string[] { "jpg", "png" };
            open.AllowsMultipleSelection = false;

            if (open.RunModal() == 1)
            {
                NSUrl url = open.Urls[0];

                if (url != null)
                {
                    path = url.Path;

                    Word word = WordsTV.SelectedWord;

                    Image image = new Image();
                    image.IsUpdated = true;
                    image.FileName = DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";
                    image.Id = App.DatabaseController.ImagesController.Create(image);

                    Console.WriteLine("Uploading {0} to {1}", path, App.Constants.IMAGES_CUSTOM_PATH);

                    ImageUtil.Upload(App.Constants.IMAGES_CUSTOM_PATH, path, image);

                    word.Image = image.Id;

                    Dictionary.Update(word);
                    UpdatePicture(word);
                }
            }
        }

        /// <summary>
        /// A result of 1000 is the first added button, OK. The word's picture file is deleted from
        /// disk if it exists before the word is deleted and removed from the table. The image is
        /// read while the word is still selected.
        /// </summary>
        partial void RemoveButton_Clicked(Foundation.NSObject sender)
        {
            NSAlert alert = new NSAlert
            {
                AlertStyle = NSAlertStyle.Warning,
                InformativeText = NSBundle.MainBundle.GetLocalizedString("WarningRemoveThisWord"),
                MessageText = NSBundle.MainBundle.GetLocalizedString("RemoveThisWord"),
            };

            alert.AddButton(NSBundle.MainBundle.GetLocalizedString("OK"));
            alert.AddButton(NSBundle.MainBundle.GetLocalizedString("Cancel"));

            if (alert.RunModal() == 1000)
            {
                UpdatePicture(null);
                UpdateDefinition(null);

                Image image = WordsTV.SelectedWord.GetImage();

                if (image != null)
                {
                    string path = GetImagePath(image);

                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }

                Dictionary.Delete(WordsTV.SelectedWord);

                WordsTV.Remove(WordsTV.SelectedWord);

                UpdateButtons();
            }
        }

        /// <summary>
        /// The search window opens only when GoogleImageSearchUtil.Search returns at least one URL.
        /// It runs modally with the selected word and the URLs as its model.
        /// </summary>
        partial void SearchPictureButton_Clicked(Foundation.NSObject sender)
        {
            Word w = WordsTV.SelectedWord;
            List<string> pictures = GoogleImageSearchUtil.Search(w.Text);

            if (pictures.Count > 0)
            {
                GoogleImageSearchWindow window = NSStoryboard.FromName("Main", null).InstantiateControllerWithIdentifier("GoogleImageSearch") as GoogleImageSearchWindow;
                GoogleImageSearchViewController vc = window.ContentViewController as GoogleImageSearchViewController;

                vc.PictureUpdated += Vc_PictureUpdated;

                vc.Model = new GoogleImageSearchModel
                {
                    SelectedWord = w,
                    PicturesUrls = pictures,
                };

                NSApplication.SharedApplication.RunModalForWindow(window.Window);
            }
        }

        #endregion Callbacks
    }
}
