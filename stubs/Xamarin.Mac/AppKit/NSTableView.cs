// Stand-in of Xamarin.Mac's table and collection views: they ask their data source and delegate through
// the Objective-C selectors, as Cocoa does, and tell the delegate when the selection changes.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
    public interface INSTableViewDataSource { }

    public interface INSTableViewDelegate { }

    public class NSTableViewDataSource : NSObject, INSTableViewDataSource
    {
        [Export("numberOfRowsInTableView:")]
        public virtual nint GetRowCount(NSTableView tableView) => 0;
    }

    public class NSTableViewDelegate : NSObject, INSTableViewDelegate
    {
        [Export("tableView:viewForTableColumn:row:")]
        public virtual NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) => null;

        [Export("tableViewSelectionDidChange:")]
        public virtual void SelectionDidChange(NSNotification notification) { }
    }

    public class NSTableColumn : NSObject
    {
        public string Identifier { get; set; }

        public string Title { get; set; }

        public nfloat Width { get; set; }

        public bool Editable { get; set; }

        /// <summary>
        /// The key path of the value binding: the row's object's key.
        /// </summary>
        internal string ValueKey;
    }

    /// <summary>
    /// The arranged objects of a bound array: read from the bound object whenever they are asked for.
    /// </summary>
    public class NSArrayController : NSObject
    {
        internal NSObject ContentObject;
        internal string ContentKeyPath;

        internal List<NSObject> ArrangedObjects => (Runtime.ValueForKeyPath(ContentObject, ContentKeyPath) as NSArray)?.Items ?? new List<NSObject>();
    }

    public class NSTableView : NSControl
    {
        internal readonly List<NSTableColumn> Columns = new List<NSTableColumn>();
        internal NSArrayController ContentBinding;
        private readonly Dictionary<(int, int), NSView> _views = new Dictionary<(int, int), NSView>();
        private int _rows;

        public NSTableView() { }

        public NSTableView(IntPtr handle) : base(handle) { }

        public event EventHandler DoubleClick;

        public INSTableViewDataSource DataSource { get; set; }

        public INSTableViewDelegate Delegate { get; set; }

        /// <summary>
        /// No selection once the selected row is past the last one (the bound array shrank), as on macOS.
        /// </summary>
        public nint SelectedRow { get => field < RowCount ? field : (field = -1); private set; } = -1;

        public nint SelectedRowCount => SelectedRow < 0 ? 0 : 1;

        public nint RowCount => ContentBinding != null ? ContentBinding.ArrangedObjects.Count : _rows;

        public nfloat RowHeight { get; set; }

        public CGSize IntercellSpacing { get; set; }

        public bool UsesAlternatingRowBackgroundColors { get; set; }

        public bool AllowsEmptySelection { get; set; } = true;

        public override NSCell SelectedCell => SelectedRow < 0 ? null : new NSCell(null) { StringValue = CellText((int)SelectedRow, 0) };

        public override bool AcceptsFirstResponder() => true;

        public NSTableColumn[] TableColumns() => Columns.ToArray();

        /// <summary>
        /// Always null in this stub. AppKit returns a reused view or one made from the nib
        /// registered under the identifier, and null only when there is none.
        /// </summary>
        public NSView MakeView(string identifier, NSObject owner) => null;

        /// <summary>
        /// Does nothing here; AppKit scrolls the enclosing scroll view so the row shows.
        /// </summary>
        public void ScrollRowToVisible(nint row) { }

        /// <summary>
        /// Asks the data source for the rows and the delegate for their views.
        /// </summary>
        public void ReloadData()
        {
            // Views are asked for every row and column at once here. A view-based AppKit table
            // asks its delegate only for the rows it is about to show.
            _views.Clear();
            _rows = (int)(Runtime.Send(DataSource, "numberOfRowsInTableView:", this) as nint? ?? 0);
            for (int row = 0; row < RowCount; row++)
            {
                for (int column = 0; column < Columns.Count; column++) GetView(column, row, true);
            }
            if (SelectedRow >= RowCount) SelectedRow = -1;
            if (!AllowsEmptySelection && SelectedRow < 0 && RowCount > 0) SelectRow(0, false);
        }

        public NSView GetView(nint column, nint row, bool makeIfNecessary)
        {
            var key = ((int)row, (int)column);
            if (!_views.TryGetValue(key, out var view) && makeIfNecessary && row < RowCount)
            {
                view = Runtime.Send(Delegate, "tableView:viewForTableColumn:row:", this, Columns[(int)column], row) as NSView;
                if (view != null)
                {
                    _views[key] = view;
                    AddSubview(view);
                }
            }
            return view;
        }

        public override NSView ViewWithTag(nint tag) => _views.Values.FirstOrDefault(v => v.Tag == tag);

        /// <summary>
        /// byExtendingSelection is ignored, so at most one row is ever selected. In AppKit a true
        /// value adds the row to the selection.
        /// </summary>
        public void SelectRow(nint row, bool byExtendingSelection)
        {
            if (row < 0 || row >= RowCount) return;
            SelectedRow = row;
            Runtime.Send(Delegate, "tableViewSelectionDidChange:", new NSNotification { Object = this });
        }

        /// <summary>
        /// The text a cell shows: its view's value, or the bound value.
        /// </summary>
        internal string CellText(int row, int column)
        {
            if (ContentBinding != null)
            {
                var item = ContentBinding.ArrangedObjects.ElementAtOrDefault(row);
                return item == null ? null : Runtime.ValueForKeyPath(item, Columns[column].ValueKey)?.ToString();
            }
            return (GetView(column, row, false) as NSControl)?.StringValue;
        }

        internal void PerformDoubleClick() => DoubleClick?.Invoke(this, EventArgs.Empty);

        public override void KeyDown(NSEvent theEvent)
        {
            var key = (NSKey)theEvent.KeyCode;
            if (key == NSKey.DownArrow && SelectedRow < RowCount - 1) SelectRow(SelectedRow + 1, false);
            else if (key == NSKey.UpArrow && SelectedRow > 0) SelectRow(SelectedRow - 1, false);
        }
    }

    public class NSCollectionViewDelegate : NSObject
    {
        public NSCollectionViewDelegate() { }

        protected NSCollectionViewDelegate(NSObjectFlag t) : base(t) { }

        protected internal NSCollectionViewDelegate(IntPtr handle) : base(handle) { }

        [Export("collectionView:didSelectItemsAtIndexPaths:")]
        public virtual void ItemsSelected(NSCollectionView collectionView, NSSet indexPaths) { }
    }

    public class NSCollectionViewDataSource : NSObject
    {
        [Export("collectionView:itemForRepresentedObjectAtIndexPath:")]
        public virtual NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath) => null;

        [Export("collectionView:numberOfItemsInSection:")]
        public virtual nint GetNumberofItems(NSCollectionView collectionView, nint section) => 0;
    }

    public class NSCollectionViewLayout : NSObject
    {
    }

    public class NSCollectionViewFlowLayout : NSCollectionViewLayout
    {
        public CGSize ItemSize { get; set; }

        public NSEdgeInsets SectionInset { get; set; }

        public nfloat MinimumInteritemSpacing { get; set; }

        public nfloat MinimumLineSpacing { get; set; }
    }

    public struct NSEdgeInsets
    {
        public nfloat Top, Left, Bottom, Right;

        public NSEdgeInsets(nfloat top, nfloat left, nfloat bottom, nfloat right)
        {
            Top = top;
            Left = left;
            Bottom = bottom;
            Right = right;
        }
    }

    public class NSCollectionViewItem : NSViewController
    {
        public NSCollectionViewItem() { }

        public NSCollectionViewItem(IntPtr handle) : base(handle) { }

        public NSCollectionViewItem(NSCoder coder) : base(coder) { }

        public NSCollectionViewItem(string nibName, NSBundle nibBundle) : base(nibName, nibBundle) { }

        public virtual bool Selected { get; set; }
    }

    /// <summary>
    /// Items made by the data source from the registered classes; selecting one tells the delegate.
    /// </summary>
    public class NSCollectionView : NSView
    {
        private readonly Dictionary<string, Type> _classes = new Dictionary<string, Type>();
        internal readonly List<NSCollectionViewItem> Items = new List<NSCollectionViewItem>();

        public NSCollectionViewLayout CollectionViewLayout { get; set; }

        public NSCollectionViewDelegate Delegate { get; set; }

        public NSCollectionViewDataSource DataSource { get; set; }

        public bool Selectable { get; set; }

        public bool AllowsEmptySelection { get; set; }

        public bool AllowsMultipleSelection { get; set; }

        public void RegisterClassForItem(Type itemClass, string identifier) => _classes[identifier] = itemClass;

        public NSCollectionViewItem MakeItem(string identifier, NSIndexPath indexPath)
        {
            var item = (NSCollectionViewItem)Activator.CreateInstance(_classes[identifier]);
            AddSubview(item.View);
            return item;
        }

        public void ReloadData()
        {
            Items.ForEach(i => Children.Remove(i.View));
            Items.Clear();
            // Only section 0 is asked for. AppKit also asks numberOfSectionsInCollectionView: when
            // the data source implements it.
            int count = (int)(Runtime.Send(DataSource, "collectionView:numberOfItemsInSection:", this, (nint)0) as nint? ?? 0);
            for (int i = 0; i < count; i++)
            {
                if (Runtime.Send(DataSource, "collectionView:itemForRepresentedObjectAtIndexPath:", this, NSIndexPath.FromItemSection(i, 0)) is NSCollectionViewItem item) Items.Add(item);
            }
        }

        internal void Select(int index)
        {
            Items[index].Selected = true;
            Runtime.Send(Delegate, "collectionView:didSelectItemsAtIndexPaths:", this, new NSSet(NSIndexPath.FromItemSection(index, 0)));
        }
    }
}
