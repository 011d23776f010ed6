/*
 * Shows a list of Alternative objects in an editable table. The table owns one data source holding
 * the list, which only reports the row count. The delegate builds a text field per cell, writes
 * edits back into the list and raises events. The table re-raises those events with itself as
 * sender. Setup runs in AwakeFromNib, so the table must come from a nib before its members are
 * used. Add, Clear and Remove change the shared list and reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using Jalmebex.PhonoWriter.Core.Database.Models;

namespace Jalmebex.PhonoWriter.Mac {
    public class WordsAlternativeTableDelegate : NSTableViewDelegate {

        /// <summary>
        /// Only a column with this identifier shows and edits the alternative's text.
        /// </summary>
        private const string _alternative_column_identifier = "AlternativeColumn";

        public event EventHandler SelectionChanging;

        public event EventHandler WrongFormat;
        public event EventHandler<Alternative> AlternativeUpdated;

        /// <summary>
        /// Must refer to the table's own data source before any cell is drawn or edited.
        /// </summary>
        public WordsAlternativeTableDataSource datasource;

        public WordsAlternativeTableDelegate() { }

        public WordsAlternativeTableDelegate(WordsAlternativeTableDataSource dataSource) {
            datasource = dataSource;
        }


        public override void SelectionDidChange(NSNotification notification) {

            this.SelectionChanging?.Invoke(this, new System.EventArgs());
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) {

            // Get a new ViewCell or reuse first and get it from the tableview
            NSTextField view = (NSTextField)tableView.MakeView(tableColumn.Title, this);

            if (view == null) {

                view = new NSTextField();
                view.Identifier = tableColumn.Identifier;
                view.BackgroundColor = NSColor.Clear;
                view.Bordered = false;
                view.Highlighted = true;
                view.Editable = tableColumn.Editable;

                // The handler reads the field's Tag when editing ends, so a reused field updates
                // whichever row it currently shows. The bounds check skips rows removed since the
                // cell was drawn.
                view.EditingEnded += (object sender, EventArgs e) => {
                    if (view.Tag < datasource.Alternative.Count) {
                        if (view.Identifier == _alternative_column_identifier) {
                            datasource.Alternative[(int)view.Tag].Text = view.StringValue;
                        }
                        // Raised even for columns other than the alternative column, with the
                        // row's unchanged object.
                        this.AlternativeUpdated?.Invoke(this, datasource.Alternative[(int)view.Tag]);
                    }
                };
            }

            // The row index is kept in Tag for the edit handler and for ViewWithTag in
            // EditLastCell.
            view.Tag = row;
            if (tableColumn.Identifier == _alternative_column_identifier) {
                view.StringValue = datasource.Alternative[(int)row].Text;
            }

            return view;
        }


    }

    /// <summary>
    /// Supplies only the row count; the delegate fills each cell from the same list.
    /// </summary>
    public class WordsAlternativeTableDataSource : NSObject, INSTableViewDataSource {
        public List<Alternative> Alternative = new List<Alternative>();
        public WordsAlternativeTableDataSource() { }





        /// <summary>
        /// The count tracks the list object currently assigned, including one swapped in through
        /// WordsAlternative.
        /// </summary>
        [Export("numberOfRowsInTableView:")]
        public nint GetRowCount(NSTableView tableView) => Alternative.Count;
    }



    [Register("WordsAlternativeTableView")]
    public class WordsAlternativeTableView : NSTableView {

        private WordsAlternativeTableDataSource _dataSource;

        private WordsAlternativeTableDelegate _delegate;

        public event EventHandler SelectionIsChanging;

        public event EventHandler<Alternative> AlternativeUpdated;

        public event EventHandler WrongFormat;


        public WordsAlternativeTableView(IntPtr handle) : base(handle) { }


        public Alternative SelectedAlternative {
            get {
                // SelectedRow is -1 when nothing is selected, which yields null.
                if (SelectedRow > -1) {
                    return _dataSource.Alternative[(int)SelectedRow];
                }
                return null;
            }
        }

        public List<Alternative> WordsAlternative {
            get {
                return _dataSource.Alternative;
            }

            set {
                // The delegate holds this same data source object, so it sees the new list without
                // being updated.
                _dataSource.Alternative = value;
                ReloadData();
            }
        }

        public override void AwakeFromNib() {
            base.AwakeFromNib();
            // Until this runs, _dataSource is null and WordsAlternative would throw.
            ConfigureComponent();
        }

        private void ConfigureComponent() {



            // Setup the source of data
            _dataSource = new WordsAlternativeTableDataSource();


			// Setup Delegate
			_delegate = new WordsAlternativeTableDelegate();
            // Each delegate event is re-raised with the table as sender, so subscribers attach to
            // the table.
            _delegate.SelectionChanging += (sender, e) =>
            {
                this.SelectionIsChanging?.Invoke(this, new EventArgs());
            };
            _delegate.AlternativeUpdated += (sender, e) => {
                this.AlternativeUpdated?.Invoke(this, e);
            };
            _delegate.WrongFormat += (sender,e ) => {
                this.WrongFormat?.Invoke(this, new EventArgs());
            };

            // Assign Everything
            DataSource = _dataSource;
            // The delegate reads and edits rows through this same data source, keeping cells and
            // row count in step.
            _delegate.datasource = _dataSource;
            Delegate = _delegate;
        }

        public void Add(Alternative alternative) {
            WordsAlternative.Add(alternative);
            ReloadData();
        }

        public void Clear() {
            WordsAlternative.Clear();
            ReloadData();
        }

		public bool Remove(Alternative alternative) {
			// Returns whether the list held the alternative; the table reloads in either case.
			var sucess = WordsAlternative.Remove(alternative);
			ReloadData();
            return sucess;
		}

        public void EditLastCell() {
            // For example, with 3 alternatives lastIndex is 2, so the field tagged 2 gets focus
            // and row 2 becomes the only selection; an empty list gives -1.
            var lastIndex = WordsAlternative.Count -1;
            var vw = ViewWithTag(lastIndex);
            if (vw != null) {
                vw.BecomeFirstResponder();
            }
            SelectRow(lastIndex, false);
        }


        void ReleaseDesignerOutlets() {
        }
    }



}
