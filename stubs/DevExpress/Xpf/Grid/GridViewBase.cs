// Stand-in replacing DevExpress.Xpf.Grid.GridViewBase and TableView (DevExpress can't be had here): how a
// GridControl shows its rows. The grid raises the view's mouse, drag, menu and cell events, with the view as sender.
using System.Windows;
using System.Windows.Input;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// The focused row and the selection of the grid that shows this view. A row handle is the row's
    /// index in the grid's ItemsSource (GridControl.InvalidRowHandle for none).
    /// </summary>
    public abstract class GridViewBase : Freezable
    {
        public static readonly DependencyProperty FocusedRowHandleProperty = DependencyProperty.Register(
            "FocusedRowHandle", typeof(int), typeof(GridViewBase),
            new FrameworkPropertyMetadata(GridControl.InvalidRowHandle, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnFocusedRowHandleChanged));

        public static readonly DependencyProperty FocusedRowProperty = DependencyProperty.Register(
            "FocusedRow", typeof(object), typeof(GridViewBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnFocusedRowChanged));

        private bool focusing;

        public event MouseEventHandler MouseMove;

        public event MouseButtonEventHandler MouseLeftButtonDown;

        /// <summary>
        /// Raised for a double click on a row.
        /// </summary>
        public event MouseButtonEventHandler MouseDoubleClick;

        public event DragEventHandler DragEnter;

        public event GridMenuEventHandler ShowGridMenu;

        public event GridCellValidationEventHandler ValidateCell;

        public event CellValueChangedEventHandler CellValueChanged;

        /// <summary>
        /// The handle of the focused (current) row.
        /// </summary>
        public int FocusedRowHandle
        {
            get { return (int)GetValue(FocusedRowHandleProperty); }
            set { SetValue(FocusedRowHandleProperty, value); }
        }

        /// <summary>
        /// The focused (current) row; null for none.
        /// </summary>
        public object FocusedRow
        {
            get { return GetValue(FocusedRowProperty); }
            set { SetValue(FocusedRowProperty, value); }
        }

        internal GridControl Grid { get; set; }

        /// <summary>
        /// Deselects all rows.
        /// </summary>
        public void ClearSelection()
        {
            Grid?.DataGrid.UnselectAll();
        }

        /// <summary>
        /// Adds the row to the selection, when it is shown.
        /// </summary>
        public void SelectRow(int rowHandle)
        {
            object row = Grid?.GetRow(rowHandle);

            if (row != null && Grid.DataGrid.Items.Contains(row))
            {
                Grid.DataGrid.SelectedItems.Add(row);
            }
        }

        internal void RaiseMouseMove(MouseEventArgs e) => MouseMove?.Invoke(this, e);

        internal void RaiseMouseLeftButtonDown(MouseButtonEventArgs e) => MouseLeftButtonDown?.Invoke(this, e);

        internal void RaiseMouseDoubleClick(MouseButtonEventArgs e) => MouseDoubleClick?.Invoke(this, e);

        internal void RaiseDragEnter(DragEventArgs e) => DragEnter?.Invoke(this, e);

        internal void RaiseShowGridMenu(GridMenuEventArgs e) => ShowGridMenu?.Invoke(this, e);

        internal void RaiseValidateCell(GridCellValidationEventArgs e) => ValidateCell?.Invoke(this, e);

        internal void RaiseCellValueChanged(CellValueChangedEventArgs e) => CellValueChanged?.Invoke(this, e);

        /// <summary>
        /// A view changes only through its own setters.
        /// </summary>
        protected override bool FreezeCore(bool isChecking)
        {
            return false;
        }

        private static void OnFocusedRowHandleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (GridViewBase)d;

            if (!view.focusing)
            {
                view.focusing = true;
                view.SetCurrentValue(FocusedRowProperty, view.Grid?.GetRow((int)e.NewValue));
                view.focusing = false;
            }
        }

        private static void OnFocusedRowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (GridViewBase)d;

            if (!view.focusing)
            {
                view.focusing = true;
                view.SetCurrentValue(FocusedRowHandleProperty, view.Grid?.GetRowHandle(e.NewValue) ?? GridControl.InvalidRowHandle);
                view.focusing = false;
            }
        }
    }

    /// <summary>
    /// Shows the rows as a table, with sorting by column header click (AllowSorting) and a row of filter
    /// boxes under the headers (ShowAutoFilterRow; typing in them when AllowColumnFiltering).
    /// </summary>
    public class TableView : GridViewBase
    {
        public static readonly DependencyProperty AllowSortingProperty = DependencyProperty.Register(
            "AllowSorting", typeof(bool), typeof(TableView), new PropertyMetadata(true, OnLayoutChanged));

        public static readonly DependencyProperty AllowColumnFilteringProperty = DependencyProperty.Register(
            "AllowColumnFiltering", typeof(bool), typeof(TableView), new PropertyMetadata(true, OnLayoutChanged));

        public static readonly DependencyProperty ShowAutoFilterRowProperty = DependencyProperty.Register(
            "ShowAutoFilterRow", typeof(bool), typeof(TableView), new PropertyMetadata(false, OnLayoutChanged));

        public bool AllowSorting
        {
            get { return (bool)GetValue(AllowSortingProperty); }
            set { SetValue(AllowSortingProperty, value); }
        }

        public bool AllowColumnFiltering
        {
            get { return (bool)GetValue(AllowColumnFilteringProperty); }
            set { SetValue(AllowColumnFilteringProperty, value); }
        }

        public bool ShowAutoFilterRow
        {
            get { return (bool)GetValue(ShowAutoFilterRowProperty); }
            set { SetValue(ShowAutoFilterRowProperty, value); }
        }

        /// <summary>
        /// The handle of the row under the mouse, or GridControl.InvalidRowHandle when it is over no row.
        /// </summary>
        public int GetRowHandleByMouseEventArgs(MouseEventArgs e)
        {
            return Grid?.GetRowHandle(Grid.RowElementAt(e)?.Item) ?? GridControl.InvalidRowHandle;
        }

        /// <summary>
        /// The element that shows the row under the mouse, or null when it is over no row.
        /// </summary>
        public FrameworkElement GetRowElementByMouseEventArgs(MouseEventArgs e)
        {
            return Grid?.RowElementAt(e);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new TableView();
        }

        private static void OnLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TableView)d).Grid?.ApplyView();
        }
    }
}
