/*
 * Implements the shared application for macOS, supplying the constants, configuration, key codes,
 * alerts and windows that the shared base class uses. The constructor loads the Main storyboard
 * once. InitializeWindows builds each window controller from that storyboard on the main thread
 * and then publishes the controllers through the shared window interfaces. Alerts run as sheets
 * with no parent window, and UI work reaches the main thread through DispatchToUI. The splash
 * screen and progression window controllers are created on demand and reused.
 */
using System;

using AppKit;

using Foundation;
using Jalmebex.PhonoWriter.Mac.Services.SpyService;
using Jalmebex.PhonoWriter.Shared;
using Jalmebex.PhonoWriter.Shared.Classes;
using Jalmebex.PhonoWriter.Shared.Predictions.Predictors;
using Jalmebex.PhonoWriter.Shared.Services.SpyService;
using Jalmebex.PhonoWriter.Shared.Services.SpyService.Processes;
using Jalmebex.PhonoWriter.Shared.Windows;

namespace Jalmebex.PhonoWriter.Mac
{
    public sealed class App : Shared.App
    {
        #region Variables

        /// <summary>
        /// Single constants instance returned by the Constants override; AboutWindow casts
        /// App.Current.Constants back to this Mac type.
        /// </summary>
        private readonly Mac.Constants _constants = new Mac.Constants();
        /// <summary>
        /// Loaded once in the constructor and reused by every InstantiateControllerWithIdentifier
        /// call below.
        /// </summary>
        private NSStoryboard _storyboard;
        private MacRelationshipPredictor _macRelationshipPredictor;

        #endregion Variables

        #region Constructors

        public App() : base()
        {
            _storyboard = NSStoryboard.FromName("Main", null);
            // Disables the Xamarin.Mac check that reports attaching C# events to an AppKit object
            // that also has a delegate assigned.
            NSApplication.CheckForEventAndDelegateMismatches = false;
        }

        #endregion Constructors

        #region Properties

        public AboutWindowController AboutWindowController { get; private set; }

        public override string Version
        {
            get
            {
                // Reads the build number from the bundle's Info.plist, the same entry the About
                // window displays.
                return NSBundle.MainBundle.InfoDictionary[new NSString("CFBundleVersion")].ToString();
            }
        }

        /// <summary>
        /// Refers to the same object as AboutWindowController once InitializeWindows has run; each
        /// shared interface property below pairs with a Mac-typed controller property in the same
        /// way.
        /// </summary>
        public override IWindow AboutWindow { get; protected set; }

        public ConfigurationViewController ConfigurationViewController { get; private set; }

        public ConfigurationWindowController ConfigurationWindowController { get; private set; }

        public override IWindow ConfigurationWindow { get; protected set; }

        public override Shared.Constants Constants
        {
            get
            {
                return _constants;
            }
        }

        public override IMainWindow MainWindow { get; protected set; }

        public MainViewController MainViewController { get; private set; }

        public MainWindowController MainWindowController { get; private set; }

        public PredictionsViewController PredictionsViewController { get; private set; }

        public PredictionsWindowController PredictionsWindowController { get; private set; }

        public override IConfiguration Configuration { get; protected set; }

        public override IPredictionsWindow PredictionsWindow { get; protected set; }

        public ProgressionViewController ProgressionViewController { get; private set; }

        public ProgressionWindowController ProgressionWindowController { get; private set; }

        public override IProgressionWindow ProgressionWindow { get; protected set; }

        public SplashScreenWindowController SplashScreenWindowController { get; private set; }

        public TextLearningViewController TextLearnerViewController { get; private set; }

        public TextLearningWindowController TextLearnerWindowController { get; private set; }

        public override IWindow TextLearningWindow { get; protected set; }

        public override IWindow WordsManagementWindow { get; protected set; }

        public WordsManagerWindowController WordsManagerWindowController { get; private set; }

        /// <summary>
        /// Hands AppKit NSKey codes to the shared base class as plain ints; each Key property below
        /// maps one shared key to its NSKey value.
        /// </summary>
        protected override int KeyDown
        {
            get
            {
                return (int)NSKey.DownArrow;
            }
        }

        protected override int KeyEscape
        {
            get { return (int)NSKey.Escape; }
        }

        protected override int KeyEnter
        {
            // Maps to the keypad Enter key only; the main Return key is reported separately
            // through KeyReturn.
            get { return (int)NSKey.KeypadEnter; }
        }

        protected override int KeyF1
        {
            get
            {
                return (int)NSKey.F1;
            }
        }

        protected override int KeyF2
        {
            get
            {
                return (int)NSKey.F2;
            }
        }

        protected override int KeyF3
        {
            get
            {
                return (int)NSKey.F3;
            }
        }

        protected override int KeyF4
        {
            get
            {
                return (int)NSKey.F4;
            }
        }

        protected override int KeyF5
        {
            get
            {
                return (int)NSKey.F5;
            }
        }

        protected override int KeyF6
        {
            get
            {
                return (int)NSKey.F6;
            }
        }

        protected override int KeyF7
        {
            get
            {
                return (int)NSKey.F7;
            }
        }

        protected override int KeyF8
        {
            get
            {
                return (int)NSKey.F8;
            }
        }

        protected override int KeyF9
        {
            get
            {
                return (int)NSKey.F9;
            }
        }

        protected override int KeyF10
        {
            get
            {
                return (int)NSKey.F10;
            }
        }

        protected override int KeyF11
        {
            get
            {
                return (int)NSKey.F11;
            }
        }

        protected override int KeyF12
        {
            get
            {
                return (int)NSKey.F12;
            }
        }

        protected override int KeyReturn
        {
            get
            {
                return (int)NSKey.Return;
            }
        }

        protected override int KeyUp
        {
            get
            {
                return (int)NSKey.UpArrow;
            }
        }

        #endregion Properties

        #region Overriden Methods

        /// <summary>
        /// Shows the message as an informational sheet with no parent window, titled with the
        /// localized application name.
        /// </summary>
        protected override void AlertAlreadyRunning(string message)
        {
            var alert = new NSAlert()
            {
                AlertStyle = NSAlertStyle.Informational,
                InformativeText = message,
                MessageText = NSBundle.MainBundle.GetLocalizedString("PhonoWriter"),
            };
            alert.RunSheetModal(null);
        }

        /// <summary>
        /// The not-connected case reuses the no-update alert, so both cases show the same message.
        /// </summary>
        protected override void AlertNotConnected()
        {
            AlertNoUpdate();
        }

        protected override void AlertNoUpdate()
        {
            var alert = new NSAlert()
            {
                AlertStyle = NSAlertStyle.Informational,
                MessageText = NSBundle.MainBundle.GetLocalizedString("UpdateNotAvailable"),
            };
            alert.RunSheetModal(null);
        }

        protected override void AlertReinstall(string message)
        {
            var alert = new NSAlert()
            {
                AlertStyle = NSAlertStyle.Critical,
                MessageText = message,
            };
            alert.RunSheetModal(null);
        }

        /// <summary>
        /// Asks whether to download the given online version. The first added button, Yes, returns
        /// 1000 (NSAlertFirstButtonReturn), so only Yes yields true.
        /// </summary>
        protected override bool AlertUpdateDownload(string onlineVersion)
        {
            var alert = new NSAlert()
            {
                AlertStyle = NSAlertStyle.Informational,
                MessageText = string.Format(NSBundle.MainBundle.GetLocalizedString("UpdateAvailable"), onlineVersion),
            };
            alert.AddButton(NSBundle.MainBundle.GetLocalizedString("Yes"));
            alert.AddButton(NSBundle.MainBundle.GetLocalizedString("No"));
            return alert.RunSheetModal(null) == 1000;
        }

	    protected override void AlertUpdateDownloadError()
	    {
		    // Nop
	    }

		/// <summary>
		/// Closes and disposes the splash controller, then clears the property so a later
		/// ShowSplashScreen creates a fresh one. It must follow ShowSplashScreen, because a null
		/// controller throws here.
		/// </summary>
		protected override void CloseSplashScreen()
        {
            SplashScreenWindowController.Window.Close();
            SplashScreenWindowController.Dispose();
            SplashScreenWindowController = null;
        }

        /// <summary>
        /// Runs the action on the main thread, where AppKit objects must be created and used;
        /// InvokeOnMainThread waits for the action to finish.
        /// </summary>
        protected override void DispatchToUI(Action action)
        {
            NSApplication.SharedApplication.InvokeOnMainThread(action);
        }

        /// <summary>
        /// Lets the base class release its resources first, then disposes the main and
        /// configuration view controllers and nulls them, so a repeated call skips them.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (MainViewController != null)
            {
                MainViewController.Dispose();
                MainViewController = null;
            }
            if (ConfigurationViewController != null)
            {
                ConfigurationViewController.Dispose();
                ConfigurationViewController = null;
            }
        }

        protected override void InitializeSpyService()
        {
            DispatchToUI(() =>
            {
                SpyService = new Services.SpyService.SpyService();
            });
        }

        /// <summary>
        /// Builds every window from its storyboard identifier in a single main-thread block, then
        /// publishes the controllers through the shared interface properties. The predictions font
        /// is read from Configuration, so LoadConfiguration must have run first.
        /// </summary>
        protected override void InitializeWindows()
        {
            DispatchToUI(() =>
            {
                MainWindowController = _storyboard.InstantiateControllerWithIdentifier("MainWindow") as MainWindowController;
                MainViewController = MainWindowController.View;

                PredictionsWindowController = _storyboard.InstantiateControllerWithIdentifier("PredictionsWindow") as PredictionsWindowController;
                PredictionsViewController = PredictionsWindowController.View;
                PredictionsViewController.PredictionsFont = NSFont.FromFontName(Configuration.Font, Configuration.FontSize);
                PredictionsViewController.PredictionSelected += (sender, e) =>
                {
                };

                ConfigurationWindowController = _storyboard.InstantiateControllerWithIdentifier("ConfigurationWindow") as ConfigurationWindowController;
                ConfigurationViewController = ConfigurationWindowController.View;

                // Closing the configuration window, or the words manager window below, puts the
                // predictions window back on top.
                ConfigurationWindowController.Window.WillClose += (sender, e) =>
                {
                    PredictionsWindow.SetTopmost(true);
                };

                WordsManagerWindowController = _storyboard.InstantiateControllerWithIdentifier("WordsManagerWindow") as WordsManagerWindowController;

                WordsManagerWindowController.Window.WillClose += (sender, e) =>
                {
                    PredictionsWindow.SetTopmost(true);
                };

                TextLearnerWindowController = _storyboard.InstantiateControllerWithIdentifier("TextLearnerWindow") as TextLearningWindowController;

                AboutWindowController = new AboutWindowController();

                MainWindow = MainWindowController;
                PredictionsWindow = PredictionsWindowController;
                WordsManagementWindow = WordsManagerWindowController;
                ConfigurationWindow = ConfigurationWindowController;
                TextLearningWindow = TextLearnerWindowController;
                AboutWindow = AboutWindowController;
            });

            // Runs after the dispatched block has completed and swaps the Mac relationship
            // predictor into the predictions service.
            _macRelationshipPredictor = new MacRelationshipPredictor();
            PredictionsService.OverrideRelationshipPredictor(_macRelationshipPredictor);
        }

        protected override void LoadConfiguration()
        {
            // Opens the configuration file named by the constants as the Mac Configuration type.
            Configuration = (Configuration)Shared.Configuration.Open<Configuration>(Constants.CONFIGURATION_FILE);
        }

        /// <summary>
        /// Creates the controller on first use and reuses it afterwards; unlike InitializeWindows,
        /// this runs on the calling thread.
        /// </summary>
        protected override void LoadProgressionWindow()
        {
            if (ProgressionWindowController == null)
                ProgressionWindowController = _storyboard.InstantiateControllerWithIdentifier("ProgressionWindow") as ProgressionWindowController;
            ProgressionWindow = ProgressionWindowController;
        }

        protected override void OnCrash()
        {
        }

        protected override void OnLanguageError()
        {
        }

        /// <summary>
        /// Opens the path with whatever application the workspace associates with it.
        /// </summary>
        protected override void OpenFile(string path)
        {
            NSWorkspace.SharedWorkspace.OpenFile(path);
        }

        /// <summary>
        /// Creates the controller on the first call, or after CloseSplashScreen has cleared it, and
        /// then shows the window.
        /// </summary>
        protected override void ShowSplashScreen()
        {
            if (SplashScreenWindowController == null)
                SplashScreenWindowController = _storyboard.InstantiateControllerWithIdentifier("SplashScreenWindow") as SplashScreenWindowController;
            SplashScreenWindowController.Show();
        }

        protected override void UpdateStartup()
        {
        }

        #endregion Overriden Methods
    }
}
