using System;
using System.Collections.Generic;

namespace Jalmebex.PhonoWriter.Shared.Windows
{
    /// <summary>
    /// The floating window of the predictions.
    /// </summary>
    public interface IPredictionsWindow : IWindow
    {
        event EventHandler<string> PredictionSelected;

        event EventHandler<string> SelectionDidChange;

        string DefinitionsFont { get; set; }

        int DefinitionsFontSize { get; set; }

        bool PredictionsPicture { get; set; }

        string PredictionsFont { get; set; }

        int PredictionsFontSize { get; set; }

        /// <summary>
        /// The selection is read-only here. On this interface it moves only through SelectNext and
        /// SelectPrevious.
        /// </summary>
        string SelectedPrediction { get; }

        bool Shortcuts { get; set; }

        void Clear();

        void SelectNext();

        void SelectPrevious();

        void SetPredictions(List<string> predictions);

        /// <summary>
        /// App.cs calls SetTopmost(true) when the configuration or words window closes.
        /// </summary>
        void SetTopmost(bool topmost);
    }
}
