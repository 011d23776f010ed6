/*
 * Starts the program and connects its platform windows, the dictionary database, speech and
 * prediction providers. Run builds everything in a fixed order: a single-instance mutex, the
 * configuration, the database, languages, speech, providers, then windows and event handlers.
 * Typed text reaches OnTextFound and OnSeparatorFound from MainWindow or from SpyService. Those
 * handlers ask the providers for predictions, and the results come back through PredictionsFound
 * to ShowPredictions on the UI thread. Keys, selection and Apply then turn a prediction into text
 * in whichever source sent the last event. The fields _source, _input and _predictions carry that
 * state between the handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalmebex.PhonoWriter.Core.Database;
using Jalmebex.PhonoWriter.Shared.Classes;
using Jalmebex.PhonoWriter.Shared.Predictions;
using Jalmebex.PhonoWriter.Shared.Predictions.Providers;
using Jalmebex.PhonoWriter.Shared.Resources;
using Jalmebex.PhonoWriter.Shared.Utils;
using Jalmebex.PhonoWriter.Shared.Windows;
using Jalmebex.PhonoWriter.SpeechEngines;
using Microsoft.Data.Sqlite;

namespace Jalmebex.PhonoWriter.Shared
{
    /// <summary>
    /// The program: starts it and joins its windows to the predictions and to speech. Each platform gives the windows.
    /// </summary>
    public abstract class App : IDisposable
    {
        #region Variables

        /// <summary>
        /// Named mutex owned for the life of the process, so a second start finds it already
        /// created; Dispose releases it.
        /// </summary>
        private Mutex _instance;
        /// <summary>
        /// F1 to F12 in order, so a key's index is the position of the prediction it applies;
        /// filled in Run after InitializeWindows.
        /// </summary>
        private List<int> _functionKeys;
        /// <summary>
        /// Sender of the last text or separator event, either SpyService or the main window; Apply
        /// and CurrentSentence route by its type.
        /// </summary>
        private object _source;
        /// <summary>
        /// The partial word last reported by OnTextFound, reset to empty after a separator, and
        /// passed with the prediction to MainWindow.Apply.
        /// </summary>
        private string _input = string.Empty;
        /// <summary>
        /// The list last shown, which function keys index into; replaced by an empty list whenever
        /// predictions are cleared.
        /// </summary>
        private List<string> _predictions = new List<string>();

        #endregion Variables

        #region Properties

        /// <summary>
        /// Set by the constructor to the instance built most recently;
        /// LanguagesManager.CurrentLanguage reads the configuration through it.
        /// </summary>
        public static App Current { get; private set; }

        public DatabaseController DatabaseController { get; private set; }

        public LanguagesManager LanguagessManager { get; private set; }

        public SpeechEnginesManager SpeechEnginesManager { get; private set; }

        public PredictionsProvidersManager PredictionsProvidersManager { get; private set; }

        public PredictionsService PredictionsService { get; private set; }

        public Services.SpyService.SpyService SpyService { get; protected set; }

        public abstract string Version { get; }

        public abstract IWindow AboutWindow { get; protected set; }

        public abstract IWindow ConfigurationWindow { get; protected set; }

        public abstract Constants Constants { get; }

        public abstract IConfiguration Configuration { get; protected set; }

        public abstract IMainWindow MainWindow { get; protected set; }

        public abstract IPredictionsWindow PredictionsWindow { get; protected set; }

        public abstract IProgressionWindow ProgressionWindow { get; protected set; }

        public abstract IWindow TextLearningWindow { get; protected set; }

        public abstract IWindow WordsManagementWindow { get; protected set; }

        protected abstract int KeyDown { get; }

        protected abstract int KeyEscape { get; }

        protected abstract int KeyEnter { get; }

        protected abstract int KeyF1 { get; }

        protected abstract int KeyF2 { get; }

        protected abstract int KeyF3 { get; }

        protected abstract int KeyF4 { get; }

        protected abstract int KeyF5 { get; }

        protected abstract int KeyF6 { get; }

        protected abstract int KeyF7 { get; }

        protected abstract int KeyF8 { get; }

        protected abstract int KeyF9 { get; }

        protected abstract int KeyF10 { get; }

        protected abstract int KeyF11 { get; }

        protected abstract int KeyF12 { get; }

        protected abstract int KeyReturn { get; }

        protected abstract int KeyUp { get; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Registers this instance as Current before any derived constructor body runs.
        /// </summary>
        protected App()
        {
            Current = this;
        }

        #endregion Constructors

        #region Platform Methods

        protected abstract void AlertAlreadyRunning(string message);

        protected abstract void AlertNotConnected();

        protected abstract void AlertNoUpdate();

        protected abstract void AlertReinstall(string message);

        protected abstract bool AlertUpdateDownload(string onlineVersion);

        protected abstract void AlertUpdateDownloadError();

        protected abstract void CloseSplashScreen();

        protected abstract void DispatchToUI(Action action);

        protected abstract void InitializeSpyService();

        protected abstract void InitializeWindows();

        protected abstract void LoadConfiguration();

        protected abstract void LoadProgressionWindow();

        protected abstract void OnCrash();

        protected abstract void OnLanguageError();

        /// <summary>
        /// Opens a file with the program the system gives it.
        /// </summary>
        protected abstract void OpenFile(string path);

        protected abstract void ShowSplashScreen();

        protected abstract void UpdateStartup();

        #endregion Platform Methods

        #region Public Methods

        /// <summary>
        /// Starts the program, once a machine.
        /// </summary>
        public void Run()
        {
            // Any unhandled exception in the domain calls OnCrash.
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => OnCrash();

            // single is false when another process already created the mutex of this name.
            // Configuration is still null at that point, which the null check in Exit allows.
            _instance = new Mutex(true, "Jalmebex.PhonoWriter", out bool single);
            if (!single)
            {
                AlertAlreadyRunning(Strings.AlreadyRunning);
                Exit();
                return;
            }

            ShowSplashScreen();
            // Must come before the database step because Configuration.Dictionary and the voice
            // and provider settings are read below.
            LoadConfiguration();

            try
            {
                // Throws FileNotFoundException, an IOException, when the file is missing, and a
                // SqliteException when its languages table cannot be queried.
                DatabaseController = new DatabaseController(Constants.DATABASE_FILE);
            }
            catch (Exception e) when (e is IOException || e is SqliteException)
            {
                AlertReinstall(Strings.Reinstall);
                Exit();
                return;
            }

            LanguagessManager = new LanguagesManager(DatabaseController);
            // An unknown dictionary id falls back to the first language, the one with the lowest
            // id because Languages is ordered by id.
            if (LanguagessManager.GetLanguage(Configuration.Dictionary) == null)
            {
                OnLanguageError();
                Configuration.Dictionary = LanguagessManager.Languages[0].Id;
            }

            SpeechEnginesManager = new SpeechEnginesManager(Constants.ENGINES_DIRECTORY_PATH);
            // The voice settings are copied once here; later changes to the configuration are not
            // pushed to the speech manager by this method.
            SpeechEnginesManager.CurrentVoice = Configuration.VoiceName;
            SpeechEnginesManager.CurrentVoiceSpeed = Configuration.VoiceSpeed;
            SpeechEnginesManager.CurrentVoiceVolume = Configuration.VoiceVolume;

            PredictionsService = new PredictionsService(LanguagessManager, SpeechEnginesManager);
            PredictionsProvidersManager = new PredictionsProvidersManager();
            // The local provider is always registered, then one remote provider for each
            // configured "host:port" entry.
            PredictionsProvidersManager.AddProvider("localhost", new LocalProvider(PredictionsService));
            foreach (string provider in Configuration.Providers)
            {
                // The port is split at the last colon: "server:9000" gives host "server" and port
                // 9000.
                int colon = provider.LastIndexOf(':');
                PredictionsProvidersManager.AddProvider(provider, new RemoteProvider(provider.Substring(0, colon), int.Parse(provider.Substring(colon + 1))));
            }
            // Results are reduced to their texts and handed to ShowPredictions through
            // DispatchToUI.
            PredictionsProvidersManager.PredictionsFound += (sender, e) => DispatchToUI(() => ShowPredictions(e.Select(p => p.Text).ToList()));
            Directory.CreateDirectory(Constants.IMAGES_CUSTOM_PATH);

            // The subscriptions below use MainWindow and PredictionsWindow, so they come after
            // InitializeWindows.
            InitializeWindows();
            _functionKeys = new List<int> { KeyF1, KeyF2, KeyF3, KeyF4, KeyF5, KeyF6, KeyF7, KeyF8, KeyF9, KeyF10, KeyF11, KeyF12 };
            MainWindow.TextFound += OnTextFound;
            MainWindow.SeparatorFound += OnSeparatorFound;
            // Punctuation ends the current word, so the list is cleared without asking for new
            // predictions.
            MainWindow.PunctuationFound += (sender, e) => ClearPredictions();
            MainWindow.KeyDown += OnKeyDown;
            PredictionsWindow.PredictionSelected += (sender, e) => Apply(e);
            PredictionsWindow.SelectionDidChange += OnSelectionDidChange;
            PredictionsWindow.Shortcuts = Configuration.UseFunctionButtons;
            PredictionsWindow.PredictionsFont = Configuration.PredictionsFont;
            PredictionsWindow.PredictionsFontSize = Configuration.PredictionsFontSize;
            PredictionsWindow.DefinitionsFont = Configuration.DefinitionsFont;
            PredictionsWindow.DefinitionsFontSize = Configuration.DefinitionsFontSize;

            InitializeSpyService();
            // InitializeSpyService may leave SpyService null, and then only the main window feeds
            // the text and separator handlers.
            if (SpyService != null)
            {
                SpyService.TextFound += OnTextFound;
                SpyService.SeparatorFound += OnSeparatorFound;
            }

            CloseSplashScreen();
            PredictionsWindow.Show();
            MainWindow.Show();
            UpdateStartup();
        }

        public void ShowAbout()
        {
            AboutWindow.ShowDialog();
        }

        public void ShowConfiguration()
        {
            PredictionsWindow.SetTopmost(false);
            ConfigurationWindow.ShowDialog();
            // Settings that the dialog may have changed are applied to the predictions window once
            // it closes.
            PredictionsWindow.Shortcuts = Configuration.UseFunctionButtons;
            PredictionsWindow.PredictionsPicture = Configuration.PictographicPrediction;
        }

        public void ShowTextLearning()
        {
            TextLearningWindow.ShowDialog();
        }

        public void ShowWordsManagement()
        {
            PredictionsWindow.SetTopmost(false);
            WordsManagementWindow.ShowDialog();
        }

        /// <summary>
        /// Compares the version of the update server with this one and offers to download and open a newer one.
        /// </summary>
        /// <param name="manual">Whether the user asked: only then is "no update" or "not connected" said.</param>
        public Task CheckForUpdateAsync(bool manual)
        {
            // Runs on the thread pool, and every alert or window call is passed to DispatchToUI.
            return Task.Run(() =>
            {
                string online;
                try
                {
                    // A network failure or timeout ends the check, and only a manual check tells
                    // the user.
                    online = HttpUtil.GetString(Configuration.UpdateUrl + "version.txt").Trim();
                }
                catch (Exception e) when (e is System.Net.Http.HttpRequestException || e is TaskCanceledException)
                {
                    if (manual) DispatchToUI(AlertNotConnected);
                    return;
                }

                // An unparsable version.txt counts as no update. Online "2.1.0" against Version
                // "2.0.5" passes on to the download offer.
                if (!System.Version.TryParse(online, out var newer) || newer <= System.Version.Parse(Version))
                {
                    if (manual) DispatchToUI(AlertNoUpdate);
                    return;
                }

                bool download = false;
                // The user's answer is stored in the captured local download and read right after
                // DispatchToUI returns.
                DispatchToUI(() => download = AlertUpdateDownload(online));
                if (!download) return;

                DispatchToUI(() =>
                {
                    LoadProgressionWindow();
                    ProgressionWindow.Show();
                });
                // For online "2.1.0" the package goes to the temp folder as PhonoWriter-2.1.0.pkg.
                string file = Path.Combine(Path.GetTempPath(), $"PhonoWriter-{online}.pkg");
                try
                {
                    // Each progress value the download reports updates the progression window on
                    // the UI thread.
                    HttpUtil.Download(Configuration.UpdateUrl + "PhonoWriter.pkg", file,
                                      progression => DispatchToUI(() => ProgressionWindow.Update(progression, Strings.Downloading)));
                    DispatchToUI(() =>
                    {
                        ProgressionWindow.Hide();
                        // The downloaded package is handed to the system's program for that file
                        // type.
                        OpenFile(file);
                    });
                }
                catch (Exception e) when (e is System.Net.Http.HttpRequestException || e is TaskCanceledException || e is IOException)
                {
                    DispatchToUI(() =>
                    {
                        ProgressionWindow.Hide();
                        AlertUpdateDownloadError();
                    });
                }
            });
        }

        /// <summary>
        /// Saves the configuration and ends the program.
        /// </summary>
        public void Exit()
        {
            // Environment.Exit ends the process, so code after a call to Exit never runs.
            Configuration?.Save();
            Dispose();
            Environment.Exit(0);
        }

        public virtual void Dispose()
        {
            SpeechEnginesManager?.Dispose();
            SpyService?.Dispose();
            _instance?.Dispose();
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Sends the chosen prediction to the source of the last event, then clears the list.
        /// </summary>
        private void Apply(string prediction)
        {
            if (_source is Services.SpyService.SpyService spy)
            {
                spy.Apply(prediction);
            }
            else
            {
                MainWindow.Apply(_input, prediction);
                // Focus goes back to the main window after the prediction is written there.
                MainWindow.Activate();
            }
            ClearPredictions();
        }

        private void ClearPredictions()
        {
            PredictionsProvidersManager.Cancel();
            _predictions = new List<string>();
            PredictionsWindow.Clear();
            MainWindow.UnblockKeys(new List<int> { KeyUp, KeyDown, KeyReturn, KeyEnter });
        }

        private string CurrentSentence(object source)
        {
            // The sentence comes from the same source as the event, so a SpyService event reads
            // the other application's sentence.
            return source is Services.SpyService.SpyService spy ? spy.CurrentSentence : MainWindow.GetCurrentSentence();
        }

        private void OnKeyDown(object sender, int key)
        {
            // IndexOf gives -1 for keys other than F1 to F12. F3 gives 2, the third prediction,
            // and is ignored when only two predictions are shown.
            int function = _functionKeys.IndexOf(key);

            if (function >= 0)
            {
                if (Configuration.UseFunctionButtons && function < _predictions.Count) Apply(_predictions[function]);
            }
            else if (key == KeyDown || key == KeyUp)
            {
                // Arrow keys move the selection only when arrow keys are enabled and at least one
                // prediction is shown.
                if (!Configuration.UseArrowKeys || _predictions.Count == 0) return;
                if (key == KeyDown) PredictionsWindow.SelectNext();
                else PredictionsWindow.SelectPrevious();
            }
            else if (key == KeyReturn || key == KeyEnter)
            {
                // Return and Enter apply only a non-empty selected prediction, and only when the
                // return button setting is on.
                if (Configuration.UseReturnButton && !string.IsNullOrEmpty(PredictionsWindow.SelectedPrediction)) Apply(PredictionsWindow.SelectedPrediction);
            }
            else if (key == KeyEscape)
            {
                ClearPredictions();
            }
        }

        private void OnSelectionDidChange(object sender, string prediction)
        {
            if (string.IsNullOrEmpty(prediction)) return;
            // Once a prediction is selected, Return and Enter are blocked in MainWindow and
            // OnKeyDown applies the selection with them instead.
            if (Configuration.UseReturnButton) MainWindow.BlockKeys(new List<int> { KeyReturn, KeyEnter });
            if (Configuration.PredictionsAudition) Speak(prediction);
        }

        /// <summary>
        /// After a word: the next words, or the end of a sentence, read when reading is on.
        /// </summary>
        private void OnSeparatorFound(object sender, SeparatorFoundArgs e)
        {
            _source = sender;
            _input = string.Empty;
            string sentence = CurrentSentence(sender);

            // Mid-sentence, the words that may follow are predicted from the sentence with empty
            // input. At a sentence end the list is cleared and the sentence may be read aloud.
            if (!StringUtil.EndsSentence(sentence))
            {
                Predict(string.Empty, sentence);
                return;
            }

            ClearPredictions();
            if (Configuration.Reading) Speak(sentence);
        }

        private void OnTextFound(object sender, TextFoundArgs e)
        {
            _source = sender;
            _input = e.Text;

            // Empty or whitespace-only text clears the list instead of asking for predictions.
            if (string.IsNullOrWhiteSpace(e.Text)) ClearPredictions();
            else Predict(e.Text, CurrentSentence(sender));
        }

        private void Predict(string input, string context)
        {
            var request = new PredictionsRequest
            {
                Input = input,
                Context = context,
                Language = Configuration.Dictionary,
                MinimumLength = Configuration.ClassicPredictionsMinCharNumber,
            };
            // A disabled prediction type asks for zero results; for example, with fuzzy off, Fuzzy
            // gets 0 instead of FuzzyPredictionNumber.
            request.Numbers[PredictionType.Classic] = Configuration.ClassicPredictionActivated ? Configuration.ClassicPredictionsNumber : 0;
            request.Numbers[PredictionType.Fuzzy] = Configuration.FuzzyPredictionActivated ? Configuration.FuzzyPredictionNumber : 0;
            request.Numbers[PredictionType.Phonetic] = Configuration.PhoneticPredictionActivated ? Configuration.PhoneticPredictionNumber : 0;
            // Relationship predictions always ask for the classic count, whatever the activation
            // flags.
            request.Numbers[PredictionType.Relationship] = Configuration.ClassicPredictionsNumber;

            PredictionsProvidersManager.Predict(request);
        }

        private void ShowPredictions(List<string> predictions)
        {
            if (Configuration.PictographicPrediction && Configuration.PictographicHidePictureless)
            {
                var language = LanguagessManager.GetLanguage(Configuration.Dictionary);
                // Keeps a prediction only when the current dictionary has a word with its
                // lowercased text and a non-null image.
                predictions = predictions.Where(p => language.FindWords("text = $1 AND image IS NOT NULL", p.ToLower()).Count > 0).ToList();
            }
            _predictions = predictions;
            // The window gets a copy, so _predictions keeps its own list.
            PredictionsWindow.SetPredictions(new List<string>(predictions));
            // Up and Down are blocked in MainWindow while predictions show, so that they move the
            // selection. An empty list unblocks all four keys, as ClearPredictions does.
            if (predictions.Count > 0 && Configuration.UseArrowKeys) MainWindow.BlockKeys(new List<int> { KeyUp, KeyDown });
            else MainWindow.UnblockKeys(new List<int> { KeyUp, KeyDown, KeyReturn, KeyEnter });
        }

        private void Speak(string text)
        {
            // The voice uses the ISO code of the configured dictionary's language.
            SpeechEnginesManager.Speak(text, LanguagessManager.GetLanguage(Configuration.Dictionary).Iso);
        }

        #endregion Private Methods
    }
}
