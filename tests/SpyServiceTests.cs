/*
 * Drives the program's spy service by hand through Analyse, with an application name, a text and
 * two numbers that act as a position and a length, and checks the word, range and sentence it
 * reports and the events it raises.
 */
namespace Jalmebex.PhonoWriter.Tests
{
    public class SpyServiceTests
    {
        [Fact]
        public void AnElementsTextAndSelectionGiveTheWordToPredictAndTheRangeToReplace()
        {
            // The program's spy service: the accessibility API is not there, so it watches nothing by itself.
            using var spy = new Mac.Services.SpyService.SpyService();
            string word = null, previous = null;
            int found = 0;
            spy.TextFound += (sender, e) => { word = e.Text; found++; };
            spy.SeparatorFound += (sender, e) => previous = e.PreviousWord;

            // Position 13 is the end of the text. The word is the 3 letters from index 10, and the
            // sentence begins after "Hi. ".
            spy.Analyse("TextEdit", "Hi. Hello wor", 13, 0);
            Assert.Equal(("wor", 10, 3, "Hello wor"), (word, spy.WordLocation, spy.WordLength, spy.CurrentSentence));

            // The same call again raises no second TextFound.
            spy.Analyse("TextEdit", "Hi. Hello wor", 13, 0);
            Assert.Equal(1, found);

            // With a length of 5 at position 0, the selection itself is the word: Hello, then Hell
            // with a length of 4.
            spy.Analyse("TextEdit", "Hello world", 0, 5);
            Assert.Equal(("Hello", 0, 5), (word, spy.WordLocation, spy.WordLength));

            spy.Analyse("TextEdit", "Hello world", 0, 4);
            Assert.Equal(("Hell", 0, 4), (word, spy.WordLocation, spy.WordLength));

            // Non-breaking spaces count as separators, so the word before the final one is
            // reported as previous.
            spy.Analyse("Pages", "Hello\u00A0world\u00A0", 12, 0);
            Assert.Equal("world", previous);
        }
    }
}
