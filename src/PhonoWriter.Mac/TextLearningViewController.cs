/*
 * Learns words and word relationships from text typed into the text-learning view. Each text
 * change rescans the text with a word regex, rebuilds the list of adjacent word pairs, and
 * refreshes the statistics and the button state. A button click starts the spinner, pauses briefly
 * on a background task, then saves on the main thread. Saving creates every word of every pair (or
 * a lone word when the text holds exactly one) in the configured dictionary, and records each
 * pair's relationship in the predictions service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using AppKit;

using Foundation;
using Jalmebex.PhonoWriter.Core.Database.Models;
using Jalmebex.PhonoWriter.Core.Enumerations;
using Jalmebex.PhonoWriter.Shared.Predictions.Algorithms.Fuzzy;

namespace Jalmebex.PhonoWriter.Mac
{
    [Register("TextLearnerViewController")]
    public partial class TextLearningViewController : NSViewController
    {
        #region Variables

        /// <summary>
        /// Adjacent word pairs from the latest UpdateStatus scan, kept in text order with
        /// duplicates; Save walks this list.
        /// </summary>
        private List<Tuple<string, string>> pairs;
        private Regex regex;

        #endregion Variables

        #region Properties

        private Shared.App App
        {
            get
            {
                return Shared.App.Current;
            }
        }

        #endregion Properties

        #region Constructors

        public TextLearningViewController(IntPtr handle) : base(handle)
        {
            pairs = new List<Tuple<string, string>>();
            // A word is any run of regex word characters, so spaces and punctuation split words,
            // while digits and underscores stay inside them.
            regex = new System.Text.RegularExpressions.Regex(@"(\w+)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        }

        #endregion Constructors

        #region Overriden Methods

        protected override void Dispose(bool disposing)
        {
            ReleaseDesignerOutlets();
            base.Dispose(disposing);
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            StatsTextField.StringValue = string.Format(NSBundle.MainBundle.GetLocalizedString("TextLearningStats"), 0, 0);
            TextView.TextDidChange += TextView_TextDidChange;

            UpdateStatus();
        }

        #endregion Overriden Methods

        public void Reset()
        {
            TextView.TextStorage.MutableString.SetString(NSString.Empty);
            UpdateStatus();
        }

        #region Private Methods

        private void Save()
        {
            // Configuration.Dictionary is one-based, so a value of 1 selects the first entry in
            // Languages.
            var language = App.LanguagessManager.Languages[App.Configuration.Dictionary - 1];
            var text = TextView.String;

            var matches = regex.Matches(text);
            // A single word forms no pair, so it is saved on its own here; with two or more words,
            // the pair loop creates all of them.
            if (matches.Count == 1)
            {
                CreateWordInCurrentDictionnary(matches[0].Value);
            }
            foreach (var pair in pairs)
            {
                var word1 = CreateWordInCurrentDictionnary(pair.Item1);
                var word2 = CreateWordInCurrentDictionnary(pair.Item2);

                App.PredictionsService.UpdateRelationship(language, word1.Text, word2.Text);
            }
        }

        private Word CreateWordInCurrentDictionnary(string word)
        {
            var language = App.LanguagessManager.Languages[App.Configuration.Dictionary - 1];
            // The fuzzy form is computed with the language Id taken as a LanguagesEnum value.
            var fuzzy = Fuzzy.Current(word, (LanguagesEnum)language.Id);
            return language.Create(new Word(language.Id, word, fuzzy));
        }

        private void UpdateStatus()
        {
            var text = TextView.Value;
            var matches = regex.Matches(text);

            pairs.Clear();
            var newPairsCount = 0;
            // Pairs each match with the next one: the text "a b c" gives (a, b) and (b, c), and
            // zero or one match gives no pairs.
            for (int i = 0; i < matches.Count - 1; i++)
            {
                var pair = new Tuple<string, string>(matches[i].Value, matches[i + 1].Value);
                // Tuple equality compares both strings case-sensitively, so a repeated pair is
                // still added but counted once: "a b a b" gives three pairs and two new ones.
                if (pairs.Contains(pair) == false)
                    newPairsCount++;
                pairs.Add(pair);
            }

            StatsTextField.StringValue = string.Format(NSBundle.MainBundle.GetLocalizedString("TextLearningStats"), matches.Count, newPairsCount);
            // At least one word enables saving, since Save handles a single word on its own.
            Button.Enabled = matches.Count > 0;
        }

        #endregion Private Methods

        #region Events Handlers

        private void TextView_TextDidChange(object sender, EventArgs e)
        {
            UpdateStatus();
        }

        #endregion Events Handlers

        #region UI Events Handlers

        partial void Button_Clicked(NSButton sender)
        {
            Button.Enabled = false;
            Spinner.StartAnimation(this);

            // Save runs back on the main thread after a 20 ms pause off it, so the button stays
            // disabled and the spinner keeps running until saving completes.
            Task.Run(() =>
            {
                Thread.Sleep(20);
                InvokeOnMainThread(() =>
                {
                    Save();

                    Spinner.StopAnimation(this);
                    Button.Enabled = true;

                    var alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = NSBundle.MainBundle.GetLocalizedString("TextLearningSave"),
                        MessageText = NSBundle.MainBundle.GetLocalizedString("TextLearning"),
                    };
                    // Shows the confirmation as a sheet attached to this view's window.
                    alert.RunSheetModal(View.Window);
                });
            });
        }

        #endregion UI Events Handlers
    }
}
