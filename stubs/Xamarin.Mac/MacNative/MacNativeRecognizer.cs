// Stand-in of the program's binding of the macOS speech recognizer: it recognizes a sound file that the
// stand-in speech synthesizer wrote as the text the file holds.
using System;
using System.Collections.Generic;
using System.IO;
using Foundation;

namespace Jalmebex.PhonoWriter.SpeechEngines.MacNative
{
    public class RecognitionResult
    {
        public string Text { get; set; }

        /// <summary>
        /// How sure the recognition is, from 0 to 1.
        /// </summary>
        public NSNumber Value { get; set; }
    }

    public class MacNativeRecognizer : IDisposable
    {
        public MacNativeRecognizer(NSLocale locale) { }

        public void PromptPermissionIfNecessary() { }

        public List<RecognitionResult> RecognizeFromFile(NSUrl fileUrl)
        {
            var text = File.ReadAllText(fileUrl.Path).Trim();
            return text.Length == 0 ? new List<RecognitionResult>() : new List<RecognitionResult> { new RecognitionResult { Text = text, Value = new NSNumber(1) } };
        }

        public void Dispose() { }
    }
}
