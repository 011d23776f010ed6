/*
 * Starts the whole program through TestProgram, feeds it lines on standard input and checks the
 * text screens it prints. Across the tests, lines starting with ":" name an action, lines starting
 * with "#" name a control, often with a value after "=", "<Key>" stands for a key press and other
 * lines are typed or answer a file prompt. The program ends each screen dump with a "---" line.
 * Some tests start OnlineServices as a local HTTP server, or read and change the program's SQLite
 * database with the sqlite3 command.
 */
using System.IO;
using System.Linq;
using System.Threading;
using Jalmebex.PhonoWriter.Core.Database;
using Jalmebex.PhonoWriter.Core.Enumerations;
using Jalmebex.PhonoWriter.Shared.Predictions.Algorithms.Fuzzy;

namespace Jalmebex.PhonoWriter.Tests
{
    /// <summary>
    /// The jobs of the program, from its start, driven through standard input on the stand-in of macOS.
    /// </summary>
    public class ProgramTests
    {
        /// <summary>
        /// Forwards to TestProgram.After, which each test calls with one of its input lines to look
        /// at the output of that step.
        /// </summary>
        private static string After(string output, string line) => TestProgram.After(output, line);

        [Fact]
        public void StartShowsTheEditorAndThePredictionsAndRefusesASecondInstance()
        {
            using var program = new TestProgram();
            // Reading up to the first "---" waits until the first instance has printed its
            // screens, so it is surely running before the second instance starts.
            using var first = program.Start();
            string screen = "", line;
            while ((line = first.StandardOutput.ReadLine()) != null && line != "---") screen += line + "\n";

            // Run while the first instance is alive: the second is expected to print the
            // already-running message and no "===" window header.
            var second = program.Run();
            // Closing the first instance's input, then waiting for it to exit, holds the test
            // until it ends, before the program object is disposed.
            first.StandardInput.Close();
            first.WaitForExit();

            Assert.Contains("=== Predictions", screen);
            Assert.Contains("=== PhonoWriter [key]", screen);
            Assert.Contains("PhonoWriter is already running.", second);
            Assert.DoesNotContain("===", second);
        }

        [Fact]
        public void TypingShowsPredictionsThatAreChosenByFunctionKeyArrowsAndReturnOrDoubleClick()
        {
            using var program = new TestProgram();

            // The editor closed and shown again by a double click: its keys still count once.
            var output = program.Run("hel", "<F1>", "wri", ":performClose:", "#PredictionsTableView=0", "#PredictionsTableView!", "hell", "<Down>", "<Return>",
                                     "sm", "<Escape>");

            // F1 labels the top prediction and pressing it inserts hello followed by a space.
            // <Down> marks a row with ">" and Return inserts that row. After "sm", Escape leaves
            // no labelled prediction.
            Assert.Contains("F1  hello", After(output, "hel"));
            Assert.Contains("TextView: hello \n", After(output, "<F1>"));
            Assert.Contains("TextView: hello write \n", After(output, "#PredictionsTableView!"));
            Assert.Contains("> F1  hello", After(output, "<Down>"));
            Assert.Contains("TextView: hello write hello \n", After(output, "<Return>"));
            Assert.Contains("F1  small", After(output, "sm"));
            Assert.DoesNotContain("F1", After(output, "<Escape>"));
        }

        [Fact]
        public void WithoutFunctionAndArrowKeysThePredictionsHaveNoLabelsAndTheKeysGoToTheEditor()
        {
            // Both keyboard options are switched off in the configuration before the program
            // starts.
            using var program = new TestProgram(c => { c.UseFunctionButtons = false; c.UseArrowKeys = false; });

            var output = program.Run("hel", "<F1>", "<Down>", "<Return>");

            // Without function keys, the label column holds spaces instead of F1.
            Assert.Contains("     hello", After(output, "hel"));
            // Removing the echoed "> <F1>" input line means any F1 left in the output would be a
            // label.
            Assert.DoesNotContain("F1", output.Replace("> <F1>", ""));
            // F1 and Down don't act on the list, and Return reaches the editor as a line break
            // after hel.
            Assert.Contains("TextView: hel\n", After(output, "<F1>"));
            Assert.DoesNotContain("> hello", After(output, "<Down>"));
            Assert.Contains("TextView: hel\n    \n", After(output, "<Return>"));
        }

        [Fact]
        public void ASpaceBringsTheNextWordsAndTheEndOfASentenceClearsThem()
        {
            using var server = new OnlineServices();
            // The local server is added as a prediction provider before start. It is expected to
            // offer cat and dog after "the ", and the period of "cat." must clear every labelled
            // prediction.
            using var program = new TestProgram(c => c.Providers.Add($"127.0.0.1:{server.Port}"));

            var output = program.Run("the ", "cat.");

            Assert.Contains("  cat\n", After(output, "the "));
            Assert.Contains("  dog\n", After(output, "the "));
            Assert.DoesNotContain("F1", After(output, "cat."));
        }

        [Fact]
        public void TheToolbarShowsThePictureAndDefinitionAndSpeaksTheSelectionAndTheSentence()
        {
            using var program = new TestProgram();

            // After the reading click, the toolbar lists the audition and reading items with their
            // images. Choosing house with Down and Return then speaks it and shows its picture and
            // definition, and finishing the sentence speaks the whole sentence.
            var output = program.Run(":PictureToolBarItem_Clicked:", ":DefinitionToolBarItem_Clicked:", ":AuditionToolBarItem_Clicked:",
                                     ":ReadingToolBarItem_Clicked:", "hou", "<Down>", "<Return>", "is big.", ":ConfigurationToolBarItem_Clicked:");

            Assert.Contains("Audition (PredictionsAudition.png)  Reading (PredictionsReading.png)", After(output, ":ReadingToolBarItem_Clicked:"));
            var selected = After(output, "<Down>");
            Assert.Contains("--- Speaking (Daniel, rate 200, volume 0.5): house", selected);
            Assert.Contains("PictoImageView: house.png", selected);
            Assert.Contains("DefinitionTextView: A building where people live.", selected);
            Assert.Contains("--- Speaking (Daniel, rate 200, volume 0.5): house is big.", After(output, "is big."));
            Assert.Contains("=== Options [key]", After(output, ":ConfigurationToolBarItem_Clicked:"));
        }

        [Fact]
        public void TheEditorFormatsSavesOpensAndEdits()
        {
            using var program = new TestProgram();
            // Paths.Temporary gives the folder for the RTF and text files written during the run.
            var folder = Paths.Temporary();
            string rtf = Path.Combine(folder, "text.rtf"), txt = Path.Combine(folder, "text.txt");

            // #actions=3 empties the editor and #actions=4 brings the text back. After select all,
            // #actions=0 empties it and each #actions=2 puts it back, so the text file ends with
            // Hello world twice.
            var output = program.Run("Hello world", ":orderFrontFontPanel:", "#Font=Courier 16", ":selectAll:", "#formatting=0", "#formatting=1",
                                     "#formatting=2", "#alignment=1", "#file=2", rtf, ":newDocument:", ":openDocument:", rtf,
                                     "#actions=3", "#actions=4", ":selectAll:", "#actions=0", "#actions=2", "#actions=2", ":saveDocumentAs:", txt);

            Assert.Matches(@"\\fnil Courier;.*\n\\pard\\qc\\f0\\fs32\\b\\i\\ul Hello world\}$", File.ReadAllText(rtf));
            Assert.Contains("TextView: \n", After(output, ":newDocument:"));
            Assert.Contains("TextView: Hello world\n", After(output, rtf));
            Assert.Contains("TextView: \n", After(output, "#actions=3"));
            Assert.Contains("TextView: Hello world\n", After(output, "#actions=4"));
            Assert.Contains("TextView: \n", After(output, "#actions=0"));
            Assert.Equal("Hello worldHello world", File.ReadAllText(txt));
        }

        [Fact]
        public void TheOptionsAreSetFromTheConfigurationAndSavedWhenTheWindowCloses()
        {
            // The display fonts are set only in the configuration. They are never touched in the
            // window, so they must come back unchanged in the saved file.
            using var program = new TestProgram(c => { c.PredictionsFont = "Times"; c.PredictionsFontSize = 18; c.DefinitionsFont = "Georgia"; c.DefinitionsFontSize = 11; });

            var output = program.Run(":showConfiguration:", ":RemoveProviderButton_Clicked:", ":FontButton_Clicked:", "#Font=Courier 16", "#DictionaryComboBox=Français",
                                     "#ClassicalLengthComboBox=5", "#PictographicPredictionButton", "#PictographicPredictionHidePicturelessButton",
                                     "#VoiceComboBox=Amelie (fr)", "#VoiceSpeedSlider=150", "#VoiceVolumeSlider=0.8", "#ClassicalNumberComboBox=7",
                                     "#FuzzyPredictionButton", "#UseFunctionalButtons", "#ProviderTextField=127.0.0.1:6001", ":AddProviderButton_Clicked:",
                                     "#ProviderTextField=no port", ":AddProviderButton_Clicked:", "#ProviderTextField=127.0.0.1:6002", ":AddProviderButton_Clicked:",
                                     "#ProvidersTableView=0", ":RemoveProviderButton_Clicked:", ":performClose:", "ma");

            var opened = After(output, ":showConfiguration:");
            Assert.Contains("VoiceComboBox: Daniel (en)", opened);
            Assert.Contains("[x] (Fuzzy predictions)", opened);
            // Choosing Français moves the voice selection to a French voice.
            Assert.Contains("VoiceComboBox: Thomas (fr)", After(output, "#DictionaryComboBox=Français"));
            // The first Remove click has no row selected. The entry "no port" is not kept, so
            // after row 0 is removed only 6002 is left.
            Assert.Contains("> 127.0.0.1:6002", After(output, ":RemoveProviderButton_Clicked:"));
            Assert.DoesNotContain("127.0.0.1:6001", After(output, ":RemoveProviderButton_Clicked:"));
            // Read after :performClose: closed the options window, which is the step the saving
            // depends on.
            var saved = TestProgram.SavedConfiguration();
            Assert.Equal(("Courier", 16, 1, "Amelie (fr)", 150, 0.8f), (saved.Font, saved.FontSize, saved.Dictionary, saved.VoiceName, saved.VoiceSpeed, saved.VoiceVolume));
            Assert.Equal((7, false, false), (saved.ClassicPredictionsNumber, saved.FuzzyPredictionActivated, saved.UseFunctionButtons));
            Assert.Equal(new[] { "127.0.0.1:6002" }, saved.Providers);
            Assert.Equal(("Times", 18, "Georgia", 11, 5), (saved.PredictionsFont, saved.PredictionsFontSize, saved.DefinitionsFont, saved.DefinitionsFontSize, saved.ClassicPredictionsMinCharNumber));
            // Once the window closes, the picture mode chosen in it shows in the toolbar. "ma"
            // then gives French words, and manger is expected to be missing after the
            // hide-pictureless button was toggled.
            Assert.Contains("Picture (PredictionsPicture.png)", After(output, ":performClose:"));
            Assert.Contains("  maison\n", After(output, "ma"));
            Assert.DoesNotContain("  manger\n", After(output, "ma"));

            // Remove clicked again once the last row is gone: nothing is selected, the list stays.
            output = program.Run(":showConfiguration:", "#ProviderTextField=127.0.0.1:6003", ":AddProviderButton_Clicked:", "#ProvidersTableView=1",
                                 ":RemoveProviderButton_Clicked:", ":RemoveProviderButton_Clicked:", ":performClose:");
            // 6003 was row 1 and goes with the first Remove click.
            Assert.Contains("  127.0.0.1:6002\n", After(output, ":RemoveProviderButton_Clicked:"));
            Assert.Equal(new[] { "127.0.0.1:6002" }, TestProgram.SavedConfiguration().Providers);
        }

        [Fact]
        public void AProviderAddedInTheOptionsAddsItsPredictions()
        {
            using var server = new OnlineServices();
            using var program = new TestProgram();
            // Once dog is deleted from the local words table, only the provider can bring it back,
            // so its presence after the provider is added shows that the provider is used.
            Paths.Run("sqlite3", program.Database, "DELETE FROM words WHERE text = 'dog'");

            var output = program.Run("do", "<Escape>", ":showConfiguration:", $"#ProviderTextField=127.0.0.1:{server.Port}", ":AddProviderButton_Clicked:",
                                     ":performClose:", " do");

            // Before the provider is added, "do" must not give dog.
            Assert.DoesNotContain("  dog\n", After(output, "do"));
            Assert.Contains("  dog\n", After(output, " do"));
        }

        [Fact]
        public void TheWordsManagerSearchesAddsEditsAndRemovesWords()
        {
            using var program = new TestProgram();
            // A picture from the repository's resources is chosen in the file prompt after
            // :ChangePictureButton_Clicked:.
            var picture = Path.Combine(Paths.Root, "src/PhonoWriter.Mac/Resources/Images/cat.png");

            // Adds zebra, gets a critical alert for the non-numeric weight "many", sets weight 7,
            // renames the word to zebu, and gives it a definition, an alternative spelling and a
            // picture. After reopening, it searches "hou" and removes the first row once a warning
            // has been shown.
            var output = program.Run(":showWordsManager:", "zebra", ":AddEditButton_Clicked:", "#WordsTV/BalancingColumn/0=many",
                                     "#WordsTV/BalancingColumn/0=7", "#WordsTV/WordColumn/0=zebu", "#DefinitionTextView=A striped horse.", ":AlternativeAdd_Clicked:",
                                     "#AlternateWordTV/AlternativeColumn/0=zebbra", ":ChangePictureButton_Clicked:", picture, ":performClose:",
                                     ":showWordsManager:", "#SearchTextField", "hou", "#WordsTV=0", ":RemoveButton_Clicked:", ":performClose:");

            Assert.Contains("--- Alert (Critical): Wrong format value", After(output, "#WordsTV/BalancingColumn/0=many"));
            Assert.Contains("ImageView: ", After(output, picture));
            Assert.Contains("--- Alert (Warning): Remove this word?", After(output, ":RemoveButton_Clicked:"));
            // A fresh LanguagesManager on the program's database makes the checks see what the
            // program wrote.
            var english = new LanguagesManager(Paths.Open(program.Database)).GetLanguage(3);
            var zebra = english.Words.Single(w => w.Text == "zebu");
            // Occurrence 7, and a fuzzy key equal to the one recomputed for zebu, show that both
            // the weight and the rename reached the database.
            Assert.Equal((7, Fuzzy.Current("zebu", LanguagesEnum.English)), (zebra.Occurrence, zebra.Fuzzy));
            Assert.Equal("A striped horse.", zebra.GetDefinition().Text);
            // The picture must be copied into the custom images folder under the file name held by
            // the word's image record.
            Assert.True(File.Exists(Path.Combine(new Mac.Constants().IMAGES_CUSTOM_PATH, zebra.GetImage().FileName)));
            Assert.Equal("zebbra", english.Alternatives.Single(a => a.Word == zebra.Id).Text);
            Assert.DoesNotContain(english.Words, w => w.Text == "house");
        }

        [Fact]
        public void APictureSearchedOnlineBecomesTheWordsPicture()
        {
            // The stub images are copied into a temporary root, so deleting one of them leaves the
            // repository copy alone.
            var root = Paths.Temporary();
            Paths.Run("cp", "-r", Path.Combine(Paths.Root, "stubs/OnlineServices/images"), root);
            using var server = new OnlineServices(root);
            using var program = new TestProgram(c => c.ImageSearchUrl = server.Url + "search");
            using var process = program.Start();
            // Sends one line unless it is null, then reads the screen up to "---". Type(null) only
            // reads the screens printed at start.
            string Type(string text)
            {
                if (text != null) process.StandardInput.WriteLine(text);
                string screen = "", line;
                while ((line = process.StandardOutput.ReadLine()) != null && line != "---") screen += line + "\n";
                return screen;
            }

            Type(null); Type(":showWordsManager:"); Type("cat"); Type("#WordsTV=0");
            var found = Type(":SearchPictureButton_Clicked:");
            // With black-cat.png deleted, choosing result 0 must fail and leave the Pictures
            // window open. Result 1, cat.png, is then chosen.
            File.Delete(Path.Combine(root, "images/black-cat.png"));
            var failed = Type("#ImageListCollection=0");
            var chosen = Type("#ImageListCollection=1");
            process.StandardInput.Close();
            process.WaitForExit();

            Assert.Contains("image: black-cat.png", found);
            Assert.Contains("image: cat.png", found);
            Assert.Contains("=== Pictures", failed);
            var cat = new LanguagesManager(Paths.Open(program.Database)).GetLanguage(3).Words.Single(w => w.Text == "cat");
            Assert.True(cat.GetImage().IsUpdated);
            Assert.Contains($"ImageView: {cat.GetImage().FileName}", chosen);
            // Exactly one image row is flagged as updated, so the failed attempt adds no second
            // flagged row.
            Assert.Equal("1\n", Paths.Run("sqlite3", program.Database, "SELECT count(*) FROM images WHERE is_updated = 1"));
        }

        [Fact]
        public void TheTextLearnerCountsAndLearnsTheWordsAndPairs()
        {
            using var program = new TestProgram();

            var output = program.Run(":showTextLearner:", "the green apple", ":Button_Clicked:");

            // Three words give two pairs, the → green and green → apple, counted before anything
            // is learnt.
            Assert.Contains("StatsTextField: 3 words, 2 new pairs", After(output, "the green apple"));
            Assert.Contains("--- Alert (Informational): Text learning", After(output, ":Button_Clicked:"));
            var pairs = Paths.Run("sqlite3", program.Database, "SELECT f.text || ' ' || n.text FROM relationships r JOIN words f ON f.id = r.first JOIN words n ON n.id = r.next WHERE f.language = 3 AND f.text IN ('the', 'green') ORDER BY 1");
            // Of these pairs only "green apple" and "the green" come from the typed text. The
            // other three pairs starting with "the" are already in the database.
            Assert.Equal("green apple\nthe cat\nthe dog\nthe green\nthe house\n", pairs);
        }

        [Fact]
        public void TheAboutWindowShowsTheVersion()
        {
            using var program = new TestProgram();

            // The About window must show version 5.0.0, which is the version the update tests
            // compare against.
            Assert.Contains("VersionTextField: Version 5.0.0", After(program.Run(":showAboutWindow:"), ":showAboutWindow:"));
        }

        [Fact]
        public void ANewerVersionIsDownloadedAndOpened()
        {
            var root = Paths.Temporary();
            Directory.CreateDirectory(Path.Combine(root, "update"));
            // 5.2.1 is newer than the running 5.0.0, so an update is offered.
            File.WriteAllText(Path.Combine(root, "update/version.txt"), "5.2.1\n");
            // A 300000-byte package served by the local server. Its size is checked after the
            // download.
            File.WriteAllBytes(Path.Combine(root, "update/PhonoWriter.pkg"), new byte[300000]);
            using var server = new OnlineServices(root);
            using var program = new TestProgram(c => c.UpdateUrl = server.Url + "update/");

            var output = After(program.Run(":update:"), ":update:");

            // The question is answered Yes on its own during the run, and the opening of the
            // download is printed.
            Assert.Contains("PhonoWriter 5.2.1 is available. Download it? [Yes, No] -> Yes", output);
            // The package is expected in the system temporary folder with the version in its name,
            // and all its bytes must arrive.
            var file = Path.Combine(Path.GetTempPath(), "PhonoWriter-5.2.1.pkg");
            Assert.Contains("--- Opening " + file, output);
            Assert.Equal(300000, new FileInfo(file).Length);
        }

        [Fact]
        public void NoUpdateIsOfferedForTheSameVersionOrWithoutTheServer()
        {
            var root = Paths.Temporary();
            Directory.CreateDirectory(Path.Combine(root, "update"));
            File.WriteAllText(Path.Combine(root, "update/version.txt"), "5.0.0");
            using var server = new OnlineServices(root);
            using var same = new TestProgram(c => c.UpdateUrl = server.Url + "update/");
            var sameVersion = same.Run(":update:");
            // Points at a port from Paths.FreePort on which the test starts no server, so the
            // check cannot connect and must end in the same alert as the same-version case.
            using var down = new TestProgram(c => c.UpdateUrl = $"http://127.0.0.1:{Paths.FreePort()}/update/");
            var notConnected = down.Run(":update:");

            Assert.Contains("--- Alert (Informational): No update is available.", sameVersion);
            Assert.Contains("--- Alert (Informational): No update is available.", notConnected);
            Assert.DoesNotContain("Opening", sameVersion + notConnected);
        }

        [Fact]
        public void PhoneticPredictionsAreWhatTheSpeechEngineRecognizes()
        {
            using var program = new TestProgram(c => c.PhoneticPredictionActivated = true);

            // The stand-in recognizer hears the spelling it was given: a word no dictionary holds comes back.
            Assert.Contains("  fotto\n", After(program.Run("fotto"), "fotto"));

            // A dictionary of a language that the engine has no recognizer for keeps its other predictions.
            using var dutch = new TestProgram(c => { c.PhoneticPredictionActivated = true; c.Dictionary = 6; });
            // Inserts language 6 with code nl, which the configuration selects, and one word for
            // it, so that dictionary exists for the run.
            Paths.Run("sqlite3", dutch.Database, "INSERT INTO languages VALUES (6, 'nl', 'Nederlands'); INSERT INTO words (language, text, fuzzy) VALUES (6, 'fotografie', '')");
            Assert.Contains("  fotografie\n", After(dutch.Run("foto"), "foto"));
        }
    }
}
