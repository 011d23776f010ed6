/*
 * Loads the shared Configuration into the settings window's AppKit controls in ViewDidLoad,
 * applies font, voice, speed and volume changes live through App's managers, and copies every
 * control back to Configuration in Save, which the window controller calls when the window closes.
 * Dictionary and language choices are stored 1-based in Configuration, while the combo boxes are
 * 0-based, so loading subtracts one and saving adds one. Remote prediction providers sit in a
 * key-value-observed NSMutableArray exposed as "providerModelArray" for Cocoa bindings. The add
 * and remove buttons keep that array, the providers manager and Configuration.Providers in step.
 * The font panel is shared, so the modifier field records which target the next changeFont:
 * message applies to.
 */
using AppKit;
using Foundation;
using Jalmebex.PhonoWriter.Core.Database.Models;
using Jalmebex.PhonoWriter.Mac.Models;
using Jalmebex.PhonoWriter.Shared;
using Jalmebex.PhonoWriter.Shared.Predictions.Providers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Jalmebex.PhonoWriter.Mac
{
    [Register("ConfigurationViewController")]
    public class ConfigurationViewController : NSViewController
    {
        /// <summary>
        /// Resolved through the application delegate on every access rather than cached.
        /// </summary>
        public App App => (NSApplication.SharedApplication.Delegate as AppDelegate).App;
        /// <summary>
        /// The as-cast yields null if App.Configuration is not this Configuration type, and every
        /// use below would then throw.
        /// </summary>
        private Configuration Configuration => App.Configuration as Configuration;

        /*
		 * Data
		 */
        [Export("providerModelArray")]
        public NSArray Providers => _providers;

        /// <summary>
        /// Backing store for Providers and the array that bindings observe. SetProvider replaces it
        /// wholesale, and Dispose disposes it.
        /// </summary>
        private NSMutableArray _providers = new NSMutableArray();
        /// <summary>
        /// Set by the three font button actions before the panel opens, and read by ChangeFont.
        /// Until a button is clicked it holds EDITOR, the enum's zero value.
        /// </summary>
        private FontModifier modifier;

        /*
		 * Constructor
		 */

        public ConfigurationViewController(IntPtr handle) : base(handle)
        {
        }

        /*
		 * Destructor
		 */

        protected override void Dispose(bool disposing)
        {
            // Outlets are released first, then the provider array is disposed and nulled, and the
            // base dispose runs last.
            ReleaseDesignerOutlets();
            _providers.Dispose();
            _providers = null;
            base.Dispose(disposing);
        }

        /*
		 * Private
		 */

        private void RefreshVoiceCombobox()
        {
            // The dictionary combo's 0-based index picks the language whose ISO code filters the
            // engine's voices. For example, code "fr" keeps only voice names containing "(fr)".
            string currentIso = App.LanguagessManager.Languages[(int)DictionaryComboBox.SelectedIndex].Iso;
            List<string> voices = App.SpeechEnginesManager.CurrentEngine.AvailableVoices;
            List<string> languageVoices = voices.Where(lng => lng.Contains("(" + currentIso + ")")).ToList();
            // If no voice is tagged with the language, the full voice list is offered instead of
            // an empty one.
            if (languageVoices.Count > 0)
            {
                voices = languageVoices;
            }
            VoiceComboBox.DataSource = new StringsComboBoxDataSource(voices);
            // The saved voice is kept if it is still offered. Otherwise the first voice is
            // selected, stored in Configuration and pushed to the speech engine through
            // VoiceComboBox_Changed. First() throws if the engine lists no voices.
            if (voices.Contains(Configuration.VoiceName))
            {
                VoiceComboBox.Select(Configuration.VoiceName);
            }
            else
            {
                VoiceComboBox.Select(voices.First());
                Configuration.VoiceName = voices.First();
                VoiceComboBox_Changed(null);
            }
        }

        /*
		 * Overrides
		 */



        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // Removes the third tab (index 2) every time the view loads.
            TabView.Remove(TabView.Item(2));

            // Each font button's title shows the font name followed by its size, the same format
            // ChangeFont writes later.
            FontButton.Title = $"{Configuration.Font} {Configuration.FontSize}";
            DefinitionsFontButton.Title = $"{Configuration.DefinitionsFont} {Configuration.DefinitionsFontSize}";
            PredictionsFontButton.Title = $"{Configuration.PredictionsFont} {Configuration.PredictionsFontSize}";

            DictionaryComboBox.DataSource = new StringsComboBoxDataSource(App.LanguagessManager.Languages.Select(s => s.Label).ToList());
            // Configuration.Dictionary is 1-based, so a stored 1 selects item 0.
            DictionaryComboBox.SelectItem(Configuration.Dictionary - 1);

            VoiceVolumeSlider.FloatValue = Configuration.VoiceVolume;
            VoiceSpeedSlider.FloatValue = Configuration.VoiceSpeed;

            foreach (Language lng in App.LanguagessManager.Languages)
            {
                LanguagesComboBox.Add(new NSString(lng.Label));
            }
            // Math.Max keeps the index at least 0, so a stored Language of 0 or less selects the
            // first language instead of -1.
            LanguagesComboBox.SelectItem(Math.Max(0, Configuration.Language - 1));

            /*
			 * Prediction
			 */
            ClassicalPredictionButton.Activated += (object sender, EventArgs e) => ClassicalNumberComboBox.Enabled = ClassicalPredictionButton.State == NSCellStateValue.On;
            // Each prediction checkbox enables or disables its count combo box when the user
            // toggles it. The initial states are assigned further down, after these handlers are
            // attached.
            FuzzyPredictionButton.Activated += (object sender, EventArgs e) => FuzzyNumberComboBox.Enabled = FuzzyPredictionButton.State == NSCellStateValue.On;
            PhoneticPredictionButton.Activated += (object sender, EventArgs e) => PhoneticNumberComboBox.Enabled = PhoneticPredictionButton.State == NSCellStateValue.On;

            /*
			 * Vocalization
			 */
            RefreshVoiceCombobox();

            /*
			 * Representation
			 */
            ClassicalPredictionButton.State = Configuration.ClassicPredictionActivated ? NSCellStateValue.On : NSCellStateValue.Off;
            // Checkbox states come straight from the boolean settings; On means the feature is
            // active.
            FuzzyPredictionButton.State = Configuration.FuzzyPredictionActivated ? NSCellStateValue.On : NSCellStateValue.Off;
            PhoneticPredictionButton.State = Configuration.PhoneticPredictionActivated ? NSCellStateValue.On : NSCellStateValue.Off;
            PictographicPredictionButton.State = Configuration.PictographicPrediction ? NSCellStateValue.On : NSCellStateValue.Off;
            PictographicPredictionHidePicturelessButton.State = Configuration.PictographicHidePictureless ? NSCellStateValue.On : NSCellStateValue.Off;

            // UsesDataSource must be true for the combo box to read its items from the DataSource
            // assigned next.
            ClassicalNumberComboBox.UsesDataSource = true;
            ClassicalNumberComboBox.DataSource = new RangeComboBoxDataSource(1, 9);
            ClassicalNumberComboBox.IntValue = Configuration.ClassicPredictionsNumber;

            ClassicalLengthComboBox.UsesDataSource = true;
            ClassicalLengthComboBox.DataSource = new RangeComboBoxDataSource(2, 3, 4, 5, 6, 7, 8, 9, 10, 20, 50);
            // IntValue shows the stored number directly instead of selecting an item by index.
            ClassicalLengthComboBox.IntValue = Configuration.ClassicPredictionsMinCharNumber;

            FuzzyNumberComboBox.UsesDataSource = true;
            FuzzyNumberComboBox.DataSource = new RangeComboBoxDataSource(1, 9);
            FuzzyNumberComboBox.IntValue = Configuration.FuzzyPredictionNumber;

            PhoneticNumberComboBox.UsesDataSource = true;
            PhoneticNumberComboBox.DataSource = new RangeComboBoxDataSource(1, 9);
            PhoneticNumberComboBox.IntValue = Configuration.PhoneticPredictionNumber;

            PhoneticLengthComboBox.UsesDataSource = true;
            PhoneticLengthComboBox.DataSource = new RangeComboBoxDataSource(new List<int>() { 2, 3, 4, 5, 6, 7, 8, 9, 10, 20, 50 });
            // Selects index 10, which in the list above is 50. This value does not come from
            // Configuration, and Save does not read it.
            PhoneticLengthComboBox.SelectItem(10);

            /*
			 * Control
			 */
            UseArrowKeysButton.State = Configuration.UseArrowKeys ? NSCellStateValue.On : NSCellStateValue.Off;
            UseFunctionalButtons.State = Configuration.UseFunctionButtons ? NSCellStateValue.On : NSCellStateValue.Off;
            UseEnterButton.State = Configuration.UseReturnButton ? NSCellStateValue.On : NSCellStateValue.Off;

            /*
			 * Predictions providers
			 */
            foreach (KeyValuePair<string, PredictionsProvider> provider in App.PredictionsProvidersManager.Providers)
            {
                // The "localhost" entry is never added to the table, so the remove button cannot
                // reach it. The table lists only the other providers.
                if (provider.Key != "localhost")
                {
                    AddProvider(new ProviderModel(provider.Key));
                }
            }
        }

        /// <summary>
        /// Passes straight through to the base property with no extra behaviour.
        /// </summary>
        public override NSObject RepresentedObject
        {
            get
            {
                return base.RepresentedObject;
            }
            set
            {
                base.RepresentedObject = value;
            }
        }

        /*
		 * Public
		 */

        public void Save()
        {
            // Save copies every control into Configuration and then persists once at the end.
            // Fonts are read from the live editor and predictions views, because ChangeFont
            // applies them immediately; the button titles are not used.
            Configuration.ClassicPredictionActivated = ClassicalPredictionButton.State == NSCellStateValue.On;
            Configuration.ClassicPredictionsMinCharNumber = ClassicalLengthComboBox.IntValue;
            Configuration.ClassicPredictionsNumber = ClassicalNumberComboBox.IntValue;
            Configuration.DefinitionsFont = App.PredictionsViewController.DefinitionsFont.FontName;
            Configuration.DefinitionsFontSize = (int)App.PredictionsViewController.DefinitionsFont.PointSize;
            // Adds one to convert back to the 1-based form that ViewDidLoad subtracts.
            Configuration.Dictionary = (int)DictionaryComboBox.SelectedIndex + 1;
            Configuration.Font = App.MainViewController.Editor.Font.FontName;
            Configuration.FontSize = (int)App.MainViewController.Editor.Font.PointSize;
            Configuration.FuzzyPredictionActivated = FuzzyPredictionButton.State == NSCellStateValue.On;
            Configuration.FuzzyPredictionNumber = FuzzyNumberComboBox.IntValue;
            Configuration.Language = (int)LanguagesComboBox.SelectedIndex + 1;
            Configuration.PhoneticPredictionActivated = PhoneticPredictionButton.State == NSCellStateValue.On;
            Configuration.PhoneticPredictionNumber = PhoneticNumberComboBox.IntValue;
            Configuration.PictographicPrediction = PictographicPredictionButton.State == NSCellStateValue.On;
            Configuration.PictographicHidePictureless = PictographicPredictionHidePicturelessButton.State == NSCellStateValue.On;
            Configuration.PredictionsFont = App.PredictionsViewController.PredictionsFont.FontName;
            Configuration.PredictionsFontSize = (int)App.PredictionsViewController.PredictionsFont.PointSize;
            Configuration.UseArrowKeys = UseArrowKeysButton.State == NSCellStateValue.On;
            Configuration.UseFunctionButtons = UseFunctionalButtons.State == NSCellStateValue.On;
            Configuration.UseReturnButton = UseEnterButton.State == NSCellStateValue.On;
            Configuration.VoiceName = VoiceComboBox.SelectedValue;
            // Speed is truncated to an int, so a slider value of 1.7 is saved as 1. Volume keeps
            // its float value.
            Configuration.VoiceSpeed = (int)VoiceSpeedSlider.FloatValue;
            Configuration.VoiceVolume = VoiceVolumeSlider.FloatValue;
            // Runs only after all fields are assigned, so the stored settings are written
            // together.
            Configuration.Save();
        }

        /// <summary>
        /// AppKit sends changeFont: from the shared font panel. The new font is read from the
        /// shared font manager's SelectedFont, and modifier decides whether the editor, definitions
        /// or predictions font gets it.
        /// </summary>
        [Export("changeFont:")]
        public void ChangeFont(NSFontManager sender)
        {
            switch (modifier)
            {
                case FontModifier.EDITOR:
                    FontButton.Title = $"{NSFontManager.SharedFontManager.SelectedFont.FontName} {NSFontManager.SharedFontManager.SelectedFont.PointSize}";
                    // The editor's font changes at once, and Save later reads it back from the
                    // editor.
                    App.MainViewController.Editor.SetGlobalFont(NSFontManager.SharedFontManager.SelectedFont);
                    break;
                case FontModifier.DEFINITIONS:
                    DefinitionsFontButton.Title = $"{NSFontManager.SharedFontManager.SelectedFont.FontName} {NSFontManager.SharedFontManager.SelectedFont.PointSize}";
                    App.PredictionsViewController.DefinitionsFont = NSFontManager.SharedFontManager.SelectedFont;
                    break;
                case FontModifier.PREDICTIONS:
                    PredictionsFontButton.Title = $"{NSFontManager.SharedFontManager.SelectedFont.FontName} {NSFontManager.SharedFontManager.SelectedFont.PointSize}";
                    App.PredictionsViewController.PredictionsFont = NSFontManager.SharedFontManager.SelectedFont;
                    break;
            }
        }

        /*
		 * Prediction provider data binding
		 */

        // Add
        [Export("addObject:")]
        public void AddProvider(ProviderModel provider)
        {
            // The Will/DidChange pair around each mutation notifies observers of
            // "providerModelArray", such as bound array controllers and tables, so they reload.
            // The same pattern repeats in the methods below.
            WillChangeValue("providerModelArray");
            _providers.Add(provider);
            DidChangeValue("providerModelArray");
        }

        //Insert
        [Export("insertObject:inProviderModelArrayAtIndex:")]
        public void InsertProvider(ProviderModel provider, nint index)
        {
            WillChangeValue("providerModelArray");
            // Inserts at the given position. The selector name follows the key-value coding form
            // that bindings call for indexed insertion.
            _providers.Insert(provider, index);
            DidChangeValue("providerModelArray");
        }

        //Remove
        [Export("removeAllObjectsFromProviderModelArray")]
        public void RemoveAllProviders()
        {
            WillChangeValue("providerModelArray");
            this._providers.RemoveAllObjects();
            DidChangeValue("providerModelArray");
        }

        [Export("removeObjectFromProviderModelArrayAtIndex:")]
        public void RemoveProvider(nint index)
        {
            WillChangeValue("providerModelArray");
            // Removes by position. RemoveProviderButton_Clicked passes the table's selected row,
            // so table rows must stay in the same order as the array.
            _providers.RemoveObject(index);
            DidChangeValue("providerModelArray");
        }

        //Set
        [Export("setProviderModelArray:")]
        public void SetProvider(NSMutableArray array)
        {
            WillChangeValue("providerModelArray");
            // Replaces the reference with the caller's array, so later adds and removes mutate
            // that array.
            _providers = array;
            DidChangeValue("providerModelArray");
        }

        /*
		 * Actions
		 */

        [Action("AddProviderButton_Clicked:")]
        private void AddProviderButton_Clicked(NSObject sender)
        {
            string text = ProviderTextField.StringValue;
            // The whole text must be "host:port": a host with no colon and a 4- or 5-digit port.
            // For example, "example.org:8080" gives host "example.org" and port 8080, while
            // "host:80" does not match. With ^ and $ there is at most one match.
            MatchCollection matches = Regex.Matches(text, @"^([^\:]+):([0-9]{4,5})$");
            if (matches.Count > 0)
            {
                // Text already registered as a provider key is ignored, so duplicates are not
                // added.
                if (!App.PredictionsProvidersManager.Providers.ContainsKey(text))
                {
                    string adress = matches[0].Groups[1].Value;
                    // At most five digits, so int.Parse cannot overflow here.
                    int port = int.Parse(matches[0].Groups[2].Value);

                    // The provider is recorded in three places, all keyed by the full text: the
                    // bound table array, the providers manager and Configuration.Providers.
                    // RemoveProviderButton_Clicked removes it from the same three places.
                    AddProvider(new ProviderModel(matches[0].Value));
                    App.PredictionsProvidersManager.AddProvider(text, new RemoteProvider(adress, port));
                    Configuration.Providers.Add(text);
                }
            }
        }

        [Action("DefinitionsFontButton_Clicked:")]
        private void DefinitionsFontButton_Clicked(NSButton sender)
        {
            // modifier must be set before the panel opens, so that the next ChangeFont applies to
            // the definitions font.
            modifier = FontModifier.DEFINITIONS;
            // Pre-selects the current font in the panel. false means a single font, not a mixed
            // selection.
            NSFontPanel.SharedFontPanel.SetPanelFont(App.PredictionsViewController.DefinitionsFont, false);
            NSFontPanel.SharedFontPanel.OrderFront(this);
        }

        [Action("DictionaryConboBox_Changed:")]
        private void DictionaryConboBox_Changed(NSObject sender)
        {
            // A new dictionary can change the language filter, so the voice list is rebuilt and
            // may reselect a voice.
            RefreshVoiceCombobox();
        }

        [Action("FontButton_Clicked:")]
        private void FontButton_Clicked(NSObject sender)
        {
            modifier = FontModifier.EDITOR;
            NSFontPanel.SharedFontPanel.SetPanelFont(App.MainViewController.Editor.Font, false);
            NSFontPanel.SharedFontPanel.OrderFront(this);
        }

        [Action("PredictionsFontButton_Clicked:")]
        private void PredictionsFontButton_Clicked(NSObject sender)
        {
            modifier = FontModifier.PREDICTIONS;
            NSFontPanel.SharedFontPanel.SetPanelFont(App.PredictionsViewController.PredictionsFont, false);
            NSFontPanel.SharedFontPanel.OrderFront(this);
        }

        [Action("RemoveProviderButton_Clicked:")]
        private void RemoveProviderButton_Clicked(NSObject sender)
        {
            // SelectedRow is -1 when nothing is selected, and the method returns without changes.
            if (ProvidersTableView.SelectedRow < 0) return;
            // The cell text is the same key used when adding, so it is used for the manager and
            // Configuration removal.
            string name = ProvidersTableView.SelectedCell.StringValue;
            RemoveProvider(ProvidersTableView.SelectedRow);
            App.PredictionsProvidersManager.RemoveProvider(name);
            Configuration.Providers.Remove(name);
        }

        [Action("VoiceComboBox_Changed:")]
        private void VoiceComboBox_Changed(NSObject sender)
        {
            // The voice is applied live. Configuration.VoiceName is updated only in Save or
            // RefreshVoiceCombobox.
            App.SpeechEnginesManager.CurrentVoice = VoiceComboBox.SelectedValue;
        }

        [Action("VoiceSpeedSlider_Changed:")]
        private void VoiceSpeedSlider_Changed(NSObject sender)
        {
            // Speed and volume reach the speech engine as floats while the slider moves, before
            // anything is saved.
            App.SpeechEnginesManager.CurrentVoiceSpeed = VoiceSpeedSlider.FloatValue;
        }

        [Action("VoiceVolumeSlider_Changed:")]
        private void VoiceVolumeSlider_Changed(NSObject sender)
        {
            App.SpeechEnginesManager.CurrentVoiceVolume = VoiceVolumeSlider.FloatValue;
        }

        /*
		 * Outlets
		 */

        [Outlet]
        private RangeComboBox ClassicalLengthComboBox { get; set; }

        [Outlet]
        private NSComboBox ClassicalNumberComboBox { get; set; }

        [Outlet]
        private NSTextField ClassicalNumberLabel { get; set; }

        [Outlet]
        private NSButton ClassicalPredictionButton { get; set; }

        [Outlet]
        private NSButton DefinitionsFontButton { get; set; }

        [Outlet]
        private StringsComboBox DictionaryComboBox { get; set; }

        [Outlet]
        private NSTextField DictionaryLabel { get; set; }

        [Outlet]
        private NSButton FontButton { get; set; }

        [Outlet]
        private NSFontManager fontManager { get; set; }

        [Outlet]
        private RangeComboBox FuzzyNumberComboBox { get; set; }

        [Outlet]
        private NSButton FuzzyPredictionButton { get; set; }

        [Outlet]
        private NSComboBox LanguagesComboBox { get; set; }

        [Outlet]
        private RangeComboBox PhoneticLengthComboBox { get; set; }

        [Outlet]
        private RangeComboBox PhoneticNumberComboBox { get; set; }

        [Outlet]
        private NSButton PhoneticPredictionButton { get; set; }

        [Outlet]
        private NSButton PictographicPredictionButton { get; set; }

        [Outlet]
        private NSButton PictographicPredictionHidePicturelessButton { get; set; }

        [Outlet]
        private NSButton PredictionsFontButton { get; set; }

        [Outlet]
        private NSArrayController providersArrayController { get; set; }

        [Outlet]
        private ProvidersTableView ProvidersTableView { get; set; }

        [Outlet]
        private NSTextField ProviderTextField { get; set; }

        [Outlet]
        private NSTabView TabView { get; set; }

        [Outlet]
        private NSButton UseArrowKeysButton { get; set; }

        [Outlet]
        private NSButton UseEnterButton { get; set; }

        [Outlet]
        private NSButton UseFunctionalButtons { get; set; }

        [Outlet]
        private StringsComboBox VoiceComboBox { get; set; }

        [Outlet]
        private NSSlider VoiceSpeedSlider { get; set; }

        [Outlet]
        private NSSlider VoiceVolumeSlider { get; set; }

        /// <summary>
        /// Disposes each outlet and then sets it to null, so a later access sees null rather than a
        /// disposed object.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            ClassicalLengthComboBox?.Dispose();
            ClassicalLengthComboBox = null;
            ClassicalNumberComboBox?.Dispose();
            ClassicalNumberComboBox = null;
            ClassicalNumberLabel?.Dispose();
            ClassicalNumberLabel = null;
            ClassicalPredictionButton?.Dispose();
            ClassicalPredictionButton = null;
            DefinitionsFontButton?.Dispose();
            DefinitionsFontButton = null;
            DictionaryComboBox?.Dispose();
            DictionaryComboBox = null;
            DictionaryLabel?.Dispose();
            DictionaryLabel = null;
            FontButton?.Dispose();
            FontButton = null;
            fontManager?.Dispose();
            fontManager = null;
            FuzzyNumberComboBox?.Dispose();
            FuzzyNumberComboBox = null;
            FuzzyPredictionButton?.Dispose();
            FuzzyPredictionButton = null;
            LanguagesComboBox?.Dispose();
            LanguagesComboBox = null;
            PhoneticLengthComboBox?.Dispose();
            PhoneticLengthComboBox = null;
            PhoneticNumberComboBox?.Dispose();
            PhoneticNumberComboBox = null;
            PhoneticPredictionButton?.Dispose();
            PhoneticPredictionButton = null;
            PictographicPredictionButton?.Dispose();
            PictographicPredictionButton = null;
            PictographicPredictionHidePicturelessButton?.Dispose();
            PictographicPredictionHidePicturelessButton = null;
            PredictionsFontButton?.Dispose();
            PredictionsFontButton = null;
            providersArrayController?.Dispose();
            providersArrayController = null;
            ProvidersTableView?.Dispose();
            ProvidersTableView = null;
            ProviderTextField?.Dispose();
            ProviderTextField = null;
            TabView?.Dispose();
            TabView = null;
            UseArrowKeysButton?.Dispose();
            UseArrowKeysButton = null;
            UseEnterButton?.Dispose();
            UseEnterButton = null;
            UseFunctionalButtons?.Dispose();
            UseFunctionalButtons = null;
            VoiceComboBox?.Dispose();
            VoiceComboBox = null;
            VoiceSpeedSlider?.Dispose();
            VoiceSpeedSlider = null;
            VoiceVolumeSlider?.Dispose();
            VoiceVolumeSlider = null;
        }

        /*
		 * Enum
		 */

        private enum FontModifier
        {
            EDITOR,
            DEFINITIONS,
            PREDICTIONS
        }
    }
}
