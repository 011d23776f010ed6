/*
 * Supplies the row count for a words table from its public Words list, which WordsTableView
 * replaces and edits and WordsTableDelegate reads per row.
 */
using System;
using System.Collections.Generic;
using AppKit;

using Foundation;

using Jalmebex.PhonoWriter.Core.Database.Models;

namespace Jalmebex.PhonoWriter.Mac
{
    public class WordsTableDataSource : NSObject, INSTableViewDataSource
    {
        #region Variables

        public List<Word> Words = new List<Word>();

        #endregion Variables

        #region Constructors

        public WordsTableDataSource() : base()
        {
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Exported under the Objective-C selector the table calls; there is one row per word in
        /// the list.
        /// </summary>
        [Export("numberOfRowsInTableView:")]
        public nint GetRowCount(NSTableView tableView)
        {
            return Words.Count;
        }

        #endregion Public Methods
    }
}
