using System;
using System.Collections.Generic;
using Jalmebex.PhonoWriter.Shared.Classes;

namespace Jalmebex.PhonoWriter.Shared.Windows
{
    /// <summary>
    /// The editor.
    /// </summary>
    public interface IMainWindow : IWindow
    {
        event EventHandler<int> KeyDown;

        event EventHandler<TextFoundArgs> TextFound;

        event EventHandler<SeparatorFoundArgs> SeparatorFound;

        event EventHandler PunctuationFound;

        void Activate();

        void Apply(string input, string prediction);

        /// <summary>
        /// The keys are int codes, the type the App key properties return, e.g. (int)NSKey.F1 on
        /// the Mac.
        /// </summary>
        void BlockKeys(List<int> keys);

        void UnblockKeys(List<int> keys);

        string GetCurrentSentence();
    }
}
