/*
 * Tests the dictionary database on fresh files built from the program's SQL with
 * Paths.NewDictionary, working through DatabaseController and LanguagesManager, mostly on English.
 * Changes are checked by opening the same file again, so they must have reached the file and not
 * only the first open's objects.
 */
using System.IO;
using System.Linq;
using Jalmebex.PhonoWriter.Core.Database;
using Jalmebex.PhonoWriter.Core.Database.Models;
using Jalmebex.PhonoWriter.Core.Enumerations;
using Jalmebex.PhonoWriter.Shared.Predictions.Algorithms.Fuzzy;
using Microsoft.Data.Sqlite;

namespace Jalmebex.PhonoWriter.Tests
{
    public class DictionaryTests
    {
        /// <summary>
        /// Each call opens a new DatabaseController, so a second call sees only what the file
        /// holds.
        /// </summary>
        private static Language English(string file) => new LanguagesManager(Paths.Open(file)).GetLanguage((int)LanguagesEnum.English);

        [Fact]
        public void WordAlternativeDefinitionAndImageAreKeptAfterReopening()
        {
            var file = Paths.NewDictionary();
            var database = Paths.Open(file);
            var english = English(file);

            // The fuzzy key comes from Fuzzy.Current, the same function the seed-word test checks
            // stored keys against.
            var word = english.Create(new Word(english.Id, "zebra", Fuzzy.Current("zebra", LanguagesEnum.English)));
            word.Occurrence = 12;
            word.Definition = database.DefinitionsController.Create("A striped horse.", 1);
            word.Image = database.ImagesController.Create(new Image { FileName = "zebra.png", IsUpdated = true });
            // All three are set before this one Update; the asserts after reopening show it stored
            // them.
            english.Update(word);
            var alternative = english.Create(new Alternative(word, "zebbra"));
            alternative.Text = "zeebra";
            english.Update(alternative);

            var reopened = English(file);
            var saved = reopened.Words.Single(w => w.Text == "zebra");
            Assert.Equal(12, saved.Occurrence);
            Assert.Equal("A striped horse.", saved.GetDefinition().Text);
            Assert.Equal("zebra.png", saved.GetImage().FileName);
            Assert.True(saved.GetImage().IsUpdated);
            Assert.Equal("zeebra", reopened.Alternatives.Single(a => a.Word == saved.Id).Text);

            // The alternative is deleted before its word, and each deletion is checked on a fresh
            // open of its own.
            reopened.Delete(reopened.Alternatives.Single(a => a.Word == saved.Id));
            reopened.Delete(saved);
            Assert.DoesNotContain(English(file).Words, w => w.Text == "zebra");
            Assert.DoesNotContain(English(file).Alternatives, a => a.Text == "zeebra");
        }

        [Fact]
        public void CreatingAWordThatExistsReturnsTheExistingOne()
        {
            var english = English(Paths.NewDictionary());
            var cat = english.Words.Single(w => w.Text == "cat");

            // The fuzzy key "23" differs from the stored one, yet the seed row comes back with its
            // occurrence of 110, so an existing text gives no second word.
            var created = english.Create(new Word(english.Id, "cat", "23"));

            Assert.Equal(cat.Id, created.Id);
            Assert.Equal(110, created.Occurrence);
            Assert.Single(english.Words, w => w.Text == "cat");
        }

        [Fact]
        public void DeletingAWordRemovesItsAlternativesAndPairs()
        {
            var file = Paths.NewDictionary();
            var english = English(file);
            var photo = english.Words.Single(w => w.Text == "photo");
            var cat = english.Words.Single(w => w.Text == "cat");

            english.Delete(photo);
            english.Delete(cat);

            Assert.DoesNotContain(english.Alternatives, a => a.Word == photo.Id);
            // first and next are a pair's two word columns, so either side naming cat counts; Trim
            // drops the newline sqlite3 prints.
            var pairs = Paths.Run("sqlite3", file, $"SELECT count(*) FROM relationships WHERE first = {cat.Id} OR next = {cat.Id}");
            Assert.Equal("0", pairs.Trim());
        }

        [Fact]
        public void EverySeedWordHasTheFuzzyKeyOfFuzzyCurrent()
        {
            var languages = new LanguagesManager(Paths.Open(Paths.NewDictionary())).Languages;

            Assert.Equal(new[] { "fr", "de", "en", "es", "it" }, languages.Select(l => l.Iso));
            foreach (var language in languages)
            {
                Assert.NotEmpty(language.Words);
                // The language id is cast to LanguagesEnum, so seed ids must equal the enum values
                // for the keys to match.
                Assert.All(language.Words, w => Assert.Equal(Fuzzy.Current(w.Text, (LanguagesEnum)language.Id), w.Fuzzy));
            }
        }

        [Fact]
        public void ADictionaryThatIsMissingOrEmptyCannotBeOpened()
        {
            var folder = Paths.Temporary();
            Assert.Throws<FileNotFoundException>(() => new DatabaseController(Path.Combine(folder, "none.db")));

            var empty = Path.Combine(folder, "empty.db");
            File.WriteAllBytes(empty, new byte[0]);
            // A file that exists but holds nothing throws SqliteException, not
            // FileNotFoundException.
            Assert.Throws<SqliteException>(() => new DatabaseController(empty));
        }
    }
}
