/*
 * Table view of words that creates its own data source and delegate when it wakes from the nib. It
 * re-raises the delegate's selection, update and format events as its own, with itself as sender.
 * The Words property and the Add, Clear and Remove helpers all edit the data source's list and
 * reload the table afterwards.
 */
using System;
using System.Collections.Generic;
using AppKit;

using Foundation;

using Jalmebex.PhonoWriter.Core.Database.Models;

namespace Jalmebex.PhonoWriter.Mac
{
    [Register("WordsTableView")]
    public partial class WordsTableView : NSTableView
    {
        private WordsTableDataSource _dataSource;
        private WordsTableDelegate _delegate;

        #region Events

        public event EventHandler SelectionIsChanging;

        public event EventHandler<Word> WordUpdated;

        public event EventHandler WrongFormat;

        #endregion Events

        #region Properties

        public Word SelectedWord
        {
            get
            {
                // SelectedRow is -1 when nothing is selected, which yields null here.
                if (SelectedRow > -1)
                    return _dataSource.Words[(int)SelectedRow];
                return null;
            }
        }

        public List<Word> Words
        {
            get
            {
                return _dataSource.Words;
            }
            // Replaces the list object itself; the delegate reads through the same data source, so
            // it sees the new list.
            set
            {
                _dataSource.Words = value;
                ReloadData();
            }
        }

        #endregion Properties

        #region Constructors

        public WordsTableView(IntPtr handle) : base(handle)
        {
        }

        #endregion Constructors

        #region Overriden Methods

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            ConfigureComponent();
        }

        #endregion Overriden Methods

        #region Private Methods

        private void ConfigureComponent()
        {
            _dataSource = new WordsTableDataSource();
            _delegate = new WordsTableDelegate();
            _delegate.SelectionChanging += (sender, e) =>
            {
                if (SelectionIsChanging != null)
                    SelectionIsChanging(this, new EventArgs());
            };
            _delegate.WordUpdated += (sender, e) =>
            {
                if (WordUpdated != null)
                    WordUpdated(this, e);
            };
            _delegate.WrongFormat += (sender, e) =>
            {
                if (WrongFormat != null)
                    WrongFormat(this, new EventArgs());
            };
            // The table and the delegate share one data source object, so row counts and cell
            // edits index the same list.
            DataSource = _dataSource;
            _delegate.datasource = _dataSource;
            Delegate = _delegate;
        }

        #endregion Private Methods

        #region Public Methods

        public void Add(Word word)
        {
            Words.Add(word);
            ReloadData();
        }

        public void Clear()
        {
            Words.Clear();
            ReloadData();
        }

        public bool Remove(Word word)
        {
            // Returns false when the word was not in the list; the table is reloaded either way.
            bool val = Words.Remove(word);
            ReloadData();
            return val;
        }

        #endregion Public Methods
    }
}
