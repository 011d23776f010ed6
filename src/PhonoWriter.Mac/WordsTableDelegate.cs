/*
 * Builds and edits the cells of a words table and reports changes through events. Each cell is a
 * borderless text field tagged with its row. When editing ends, the column identifier decides what
 * is written back to the data source's word list: the word text and its fuzzy form, the occurrence
 * count, or nothing. WordUpdated then fires. In the balancing column, text that is not an integer
 * restores the old count and raises WrongFormat instead. Selection changes are forwarded as
 * SelectionChanging.
 */
using System;

using AppKit;
using Foundation;

using Jalmebex.PhonoWriter.Core.Database.Models;
using Jalmebex.PhonoWriter.Core.Enumerations;
using Jalmebex.PhonoWriter.Shared.Predictions.Algorithms.Fuzzy;

namespace Jalmebex.PhonoWriter.Mac
{
    public class WordsTableDelegate : NSTableViewDelegate
    {
        /// <summary>
        /// Must be set before the table asks for views, either through the constructor or by
        /// WordsTableView; every cell reads and writes words through it.
        /// </summary>
        public WordsTableDataSource datasource;

        #region Events

        public event EventHandler SelectionChanging;

        public event EventHandler<Word> WordUpdated;

        public event EventHandler WrongFormat;

        #endregion Events

        #region Constructors

        public WordsTableDelegate()
            : base()
        {
        }

        public WordsTableDelegate(WordsTableDataSource dataSource)
            : base()
        {
            datasource = dataSource;
        }

        #endregion Constructors

        #region Public Methods

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            // Looks for a reusable view under the column title; a new field is created and wired
            // only when none is returned.
            var view = (NSTextField)tableView.MakeView(tableColumn.Title, this);
            if (view == null)
            {
                view = new NSTextField
                { Identifier = tableColumn.Identifier, BackgroundColor = NSColor.Clear };
                view.Bordered = false;
                view.Editable = tableColumn.Editable;
                // Attached once per new field; it reads view.Tag when editing ends, so it writes
                // to whichever row the field currently shows, even after reuse.
                view.EditingEnded += (sender, e) =>
                {
                    switch (view.Identifier)
                    {
                        case "WordColumn":
                            datasource.Words[(int)view.Tag].Text = view.StringValue;
                            datasource.Words[(int)view.Tag].Fuzzy = Fuzzy.Current(view.StringValue, (LanguagesEnum)datasource.Words[(int)view.Tag].LanguageId);
                            if (WordUpdated != null)
                                WordUpdated(this, datasource.Words[(int)view.Tag]);
                            break;

                        case "BalancingColumn":
                            int IntValue;
                            // A non-integer entry such as "12a" puts the stored count back and
                            // fires WrongFormat without WordUpdated.
                            if (int.TryParse(view.StringValue, out IntValue))
                            {
                                datasource.Words[(int)view.Tag].Occurrence = IntValue;

                                if (WordUpdated != null)
                                    WordUpdated(this, datasource.Words[(int)view.Tag]);
                            }
                            else
                            {
                                view.StringValue = datasource.Words[(int)view.Tag].Occurrence.ToString();

                                if (WrongFormat != null)
                                    WrongFormat(this, new EventArgs());
                            }
                            break;

                        case "CorrectionColumn":
                        default:
                            if (WordUpdated != null)
                                WordUpdated(this, datasource.Words[(int)view.Tag]);
                            break;
                    }
                };
            }

            // Set on every call, for new and reused fields alike, so the editing handler indexes
            // the current row.
            view.Tag = row;
            switch (tableColumn.Identifier)
            {
                case "WordColumn":
                    view.StringValue = datasource.Words[(int)row].Text;
                    break;

                case "BalancingColumn":
                    view.StringValue = datasource.Words[(int)row].Occurrence.ToString();
                    break;

                // The correction column gets no value here, so its field keeps whatever text it
                // already had.
                case "CorrectionColumn":
                    break;
            }
            return view;
        }

        public override void SelectionDidChange(NSNotification notification)
        {
            if (SelectionChanging != null)
                SelectionChanging(this, new EventArgs());
        }

        #endregion Public Methods
    }
}
