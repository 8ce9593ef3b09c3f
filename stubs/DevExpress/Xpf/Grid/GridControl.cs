// Stand-in replacing DevExpress.Xpf.Grid.GridControl (DevExpress can't be had here): shows its ItemsSource as
// rows of a WPF DataGrid, through a view of its own (so its sorting and filter touch no other control).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Core;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// A grid of rows (the items of ItemsSource) and Columns (auto-generated, read-only, when none is given).
    /// Many rows can be selected; SelectedItems, when bound to a list, is kept equal to the selection both ways.
    /// FilterString (see CriteriaOperator) hides the rows that don't fit it. StartSorting and EndSorting are
    /// raised around a sort by column header click; PropertyChanged when one of the grid's own properties
    /// changes once it is loaded.
    /// </summary>
    [ContentProperty("Columns")]
    public class GridControl : FrameworkElement
    {
        public const int InvalidRowHandle = int.MinValue;

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(GridControl), new PropertyMetadata(null, OnItemsSourceChanged));

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem", typeof(object), typeof(GridControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((GridControl)d).RaisePropertyChanged(e)));

        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(
            "SelectedItems", typeof(IList), typeof(GridControl), new PropertyMetadata(null, OnSelectedItemsChanged));

        public static readonly DependencyProperty FilterStringProperty = DependencyProperty.Register(
            "FilterString", typeof(string), typeof(GridControl), new PropertyMetadata(string.Empty, OnFilterStringChanged));

        public static readonly DependencyProperty ViewProperty = DependencyProperty.Register(
            "View", typeof(GridViewBase), typeof(GridControl), new PropertyMetadata(null, OnViewChanged));

        public static readonly RoutedEvent StartSortingEvent = EventManager.RegisterRoutedEvent(
            "StartSorting", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(GridControl));

        public static readonly RoutedEvent EndSortingEvent = EventManager.RegisterRoutedEvent(
            "EndSorting", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(GridControl));

        private readonly List<GridColumn> shownColumns = new List<GridColumn>();
        private readonly List<GridColumn> generatedColumns = new List<GridColumn>();
        private ListCollectionView rows;
        private CriteriaOperator filter;
        private bool syncingSelection;
        private bool syncingFilterBoxes;

        public GridControl()
        {
            DataGrid = new DataGrid
            {
                AutoGenerateColumns = true,
                IsReadOnly = true,
                CanUserAddRows = false,
                CanUserDeleteRows = false,
                SelectionMode = DataGridSelectionMode.Extended,
                SelectionUnit = DataGridSelectionUnit.FullRow,
                HeadersVisibility = DataGridHeadersVisibility.Column,
                ContextMenu = new ContextMenu()
            };
            DataGrid.SetBinding(Selector.SelectedItemProperty, new Binding("SelectedItem") { Source = this, Mode = BindingMode.TwoWay });
            DataGrid.Sorting += DataGrid_Sorting;
            DataGrid.SelectionChanged += DataGrid_SelectionChanged;
            DataGrid.ContextMenuOpening += DataGrid_ContextMenuOpening;
            DataGrid.CellEditEnding += DataGrid_CellEditEnding;
            DataGrid.AutoGeneratingColumn += DataGrid_AutoGeneratingColumn;
            DataGrid.AddHandler(Binding.SourceUpdatedEvent, new EventHandler<DataTransferEventArgs>(DataGrid_SourceUpdated));
            DataGrid.AddHandler(MouseMoveEvent, new MouseEventHandler((sender, e) => View?.RaiseMouseMove(e)), true);
            DataGrid.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler((sender, e) => View?.RaiseMouseLeftButtonDown(e)), true);
            DataGrid.AddHandler(DragEnterEvent, new DragEventHandler((sender, e) => View?.RaiseDragEnter(e)), true);
            DataGrid.MouseDoubleClick += (sender, e) =>
            {
                if (RowElementAt(e) != null)
                {
                    View?.RaiseMouseDoubleClick(e);
                }
            };
            AddVisualChild(DataGrid);
            AddLogicalChild(DataGrid);

            Columns = new ObservableCollection<GridColumn>();
            Columns.CollectionChanged += (sender, e) => ShowColumns();
            View = new TableView();
        }

        public event RoutedEventHandler StartSorting
        {
            add { AddHandler(StartSortingEvent, value); }
            remove { RemoveHandler(StartSortingEvent, value); }
        }

        public event RoutedEventHandler EndSorting
        {
            add { AddHandler(EndSortingEvent, value); }
            remove { RemoveHandler(EndSortingEvent, value); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public IList SelectedItems
        {
            get { return (IList)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        public string FilterString
        {
            get { return (string)GetValue(FilterStringProperty); }
            set { SetValue(FilterStringProperty, value); }
        }

        public GridViewBase View
        {
            get { return (GridViewBase)GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }

        public ObservableCollection<GridColumn> Columns { get; }

        /// <summary>
        /// The number of rows shown (those that fit the filter).
        /// </summary>
        public int VisibleRowCount => DataGrid.Items.Count;

        internal DataGrid DataGrid { get; }

        protected override int VisualChildrenCount => 1;

        protected override IEnumerator LogicalChildren => new object[] { DataGrid }.Concat(shownColumns).GetEnumerator();

        private IList Source => rows?.SourceCollection as IList;

        /// <summary>
        /// The row with the handle (its index in ItemsSource), or null.
        /// </summary>
        public object GetRow(int rowHandle)
        {
            return Source != null && rowHandle >= 0 && rowHandle < Source.Count ? Source[rowHandle] : null;
        }

        /// <summary>
        /// The handle of the row shown at the visible index (as sorted and filtered).
        /// </summary>
        public int GetRowHandleByVisibleIndex(int visibleIndex)
        {
            return visibleIndex >= 0 && visibleIndex < VisibleRowCount ? GetRowHandle(DataGrid.Items[visibleIndex]) : InvalidRowHandle;
        }

        /// <summary>
        /// Whether the handle is a group row's (negative, other than InvalidRowHandle). This grid makes no
        /// groups, so no handle it gives out is one.
        /// </summary>
        public bool IsGroupRowHandle(int rowHandle)
        {
            return rowHandle < 0 && rowHandle != InvalidRowHandle;
        }

        /// <summary>
        /// Shows the rows in their ItemsSource order again.
        /// </summary>
        public void ClearSorting()
        {
            DataGrid.Items.SortDescriptions.Clear();

            foreach (DataGridColumn column in DataGrid.Columns)
            {
                column.SortDirection = null;
            }
        }

        internal int GetRowHandle(object row)
        {
            int index = row == null || Source == null ? -1 : Source.IndexOf(row);
            return index >= 0 ? index : InvalidRowHandle;
        }

        internal DataGridRow RowElementAt(MouseEventArgs e)
        {
            return LayoutHelper.FindParentObject<DataGridRow>(DataGrid.InputHitTest(e.GetPosition(DataGrid)) as DependencyObject);
        }

        /// <summary>
        /// Applies the view's sorting and filtering settings.
        /// </summary>
        internal void ApplyView()
        {
            var table = View as TableView;
            DataGrid.CanUserSortColumns = table?.AllowSorting ?? true;

            foreach (GridColumn column in FilterColumns)
            {
                column.ShowFilterBox(table != null && table.ShowAutoFilterRow, table == null || table.AllowColumnFiltering);
            }
        }

        /// <summary>
        /// Sets FilterString from the texts in the auto filter row.
        /// </summary>
        internal void FilterBoxChanged()
        {
            if (!syncingFilterBoxes)
            {
                SetCurrentValue(FilterStringProperty, new CriteriaOperator(FilterColumns
                    .Where(column => !string.IsNullOrEmpty(column.FieldName) && !string.IsNullOrEmpty(column.FilterBox.Text))
                    .Select(column => new KeyValuePair<string, string>(column.FieldName, column.FilterBox.Text))).ToString());
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            return index == 0 ? DataGrid : throw new ArgumentOutOfRangeException(nameof(index));
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            DataGrid.Measure(availableSize);
            return DataGrid.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            DataGrid.Arrange(new Rect(finalSize));
            return finalSize;
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (GridControl)d;
            IList source = e.NewValue as IList ?? (e.NewValue as IEnumerable)?.Cast<object>().ToList();

            grid.rows = source == null ? null : new ListCollectionView(source);
            grid.DataGrid.ItemsSource = grid.rows;
            grid.DataGrid.Items.Filter = grid.filter == null ? null : new Predicate<object>(grid.filter.Fit);
            grid.SelectFromList();
            grid.RaisePropertyChanged(e);
        }

        private static void OnFilterStringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (GridControl)d;
            grid.filter = CriteriaOperator.Parse((string)e.NewValue);

            grid.DataGrid.CommitEdit(DataGridEditingUnit.Row, true);
            grid.DataGrid.Items.Filter = grid.filter == null ? null : new Predicate<object>(grid.filter.Fit);

            grid.syncingFilterBoxes = true;

            foreach (GridColumn column in grid.FilterColumns)
            {
                column.FilterBox.Text = grid.filter?.TextFor(column.FieldName) ?? string.Empty;
            }

            grid.syncingFilterBoxes = false;
            grid.RaisePropertyChanged(e);
        }

        private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (GridControl)d;

            if (e.OldValue is INotifyCollectionChanged oldList)
            {
                oldList.CollectionChanged -= grid.SelectedItems_CollectionChanged;
            }

            if (e.NewValue is INotifyCollectionChanged newList)
            {
                newList.CollectionChanged += grid.SelectedItems_CollectionChanged;
            }

            grid.SelectFromList();
            grid.RaisePropertyChanged(e);
        }

        private static void OnViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (GridControl)d;

            if (e.OldValue == e.NewValue)
            {
                return; // a change inside the view
            }

            if (e.OldValue is GridViewBase oldView)
            {
                oldView.Grid = null;
            }

            if (e.NewValue is GridViewBase view)
            {
                view.Grid = grid;
                grid.DataGrid.SetBinding(DataGrid.CurrentItemProperty, new Binding("FocusedRow") { Source = view, Mode = BindingMode.TwoWay });
            }
            else
            {
                BindingOperations.ClearBinding(grid.DataGrid, DataGrid.CurrentItemProperty);
            }

            grid.ApplyView();
            grid.RaisePropertyChanged(e);
        }

        private void RaisePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (IsLoaded)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(e.Property.Name));
            }
        }

        /// <summary>
        /// The columns with a box in the auto filter row: the declared ones, else the generated ones.
        /// </summary>
        private IEnumerable<GridColumn> FilterColumns => Columns.Count > 0 ? (IEnumerable<GridColumn>)Columns : generatedColumns;

        /// <summary>
        /// A column generated for a property of the rows (no Columns declared) is shown as a read-only GridColumn,
        /// so that it has its box in the auto filter row too.
        /// </summary>
        private void DataGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            generatedColumns.RemoveAll(column => !DataGrid.Columns.Contains(column.DataGridColumn));

            var generated = new GridColumn { FieldName = e.PropertyName, Grid = this };
            generatedColumns.Add(generated);
            e.Column = generated.DataGridColumn;

            var table = View as TableView;
            generated.ShowFilterBox(table != null && table.ShowAutoFilterRow, table == null || table.AllowColumnFiltering);
        }

        private void ShowColumns()
        {
            foreach (GridColumn column in shownColumns.Except(Columns).ToList())
            {
                column.Grid = null;
                shownColumns.Remove(column);
                RemoveLogicalChild(column);
            }

            foreach (GridColumn column in Columns.Except(shownColumns).ToList())
            {
                column.Grid = this;
                shownColumns.Add(column);
                AddLogicalChild(column);
            }

            DataGrid.Columns.Clear();

            foreach (GridColumn column in Columns)
            {
                DataGrid.Columns.Add(column.DataGridColumn);
            }

            DataGrid.AutoGenerateColumns = Columns.Count == 0;
            DataGrid.IsReadOnly = Columns.Count == 0;
            ApplyView();
        }

        /// <summary>
        /// Selects the rows that are in SelectedItems, and no others.
        /// </summary>
        private void SelectFromList()
        {
            if (syncingSelection)
            {
                return;
            }

            syncingSelection = true;
            DataGrid.UnselectAll();

            foreach (object row in SelectedItems?.Cast<object>().Where(DataGrid.Items.Contains).ToList() ?? new List<object>())
            {
                DataGrid.SelectedItems.Add(row);
            }

            syncingSelection = false;
        }

        private void SelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SelectFromList();
        }

        /// <summary>
        /// Keeps SelectedItems equal to the selection. The DataGrid's SelectionChanged ends here: the grid
        /// has no such event, and it must not reach a Selector (e.g. a TabControl) around the grid.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != DataGrid)
            {
                return;
            }

            e.Handled = true;
            IList list = SelectedItems;

            if (list != null && !syncingSelection)
            {
                syncingSelection = true;

                foreach (object row in e.RemovedItems)
                {
                    list.Remove(row);
                }

                foreach (object row in e.AddedItems.Cast<object>().Where(row => !list.Contains(row)))
                {
                    list.Add(row);
                }

                syncingSelection = false;
            }
        }

        /// <summary>
        /// Sorts by the clicked column (ascending, then descending), raising StartSorting before and EndSorting after.
        /// </summary>
        private void DataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            e.Handled = true;

            if (rows == null || string.IsNullOrEmpty(e.Column.SortMemberPath))
            {
                return;
            }

            RaiseEvent(new RoutedEventArgs(StartSortingEvent, this));

            ListSortDirection direction = e.Column.SortDirection == ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;

            DataGrid.CommitEdit(DataGridEditingUnit.Row, true);
            ClearSorting();
            DataGrid.Items.SortDescriptions.Add(new SortDescription(e.Column.SortMemberPath, direction));
            e.Column.SortDirection = direction;

            RaiseEvent(new RoutedEventArgs(EndSortingEvent, this));
        }

        /// <summary>
        /// Builds the grid menu of a column header or row: raises the view's ShowGridMenu, then applies the
        /// customizations it made; opens the menu only when it has items.
        /// </summary>
        private void DataGrid_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var source = e.OriginalSource as DependencyObject;
            var items = new List<Bars.BarButtonItem>();
            GridMenuType? menuType = LayoutHelper.FindParentObject<DataGridColumnHeader>(source) != null ? GridMenuType.Column
                : LayoutHelper.FindParentObject<DataGridRow>(source) != null ? GridMenuType.RowCell
                : (GridMenuType?)null;

            if (menuType != null && View != null)
            {
                var args = new GridMenuEventArgs(menuType.Value);
                View.RaiseShowGridMenu(args);

                if (!args.Handled)
                {
                    foreach (Bars.IBarManagerAction action in args.Customizations)
                    {
                        action.Execute(items);
                    }
                }
            }

            DataGrid.ContextMenu.Items.Clear();

            foreach (Bars.BarButtonItem item in items)
            {
                DataGrid.ContextMenu.Items.Add(item.CreateMenuItem());
            }

            e.Handled = items.Count == 0;
        }

        /// <summary>
        /// Raises the view's ValidateCell for an edited cell; an invalid value keeps the cell in edit mode.
        /// </summary>
        private void DataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            GridColumn column = Columns.FirstOrDefault(candidate => candidate.DataGridColumn == e.Column);

            if (e.EditAction == DataGridEditAction.Commit && column != null && View != null)
            {
                var args = new GridCellValidationEventArgs(e.Row.Item, column, (e.EditingElement as TextBox)?.Text);
                View.RaiseValidateCell(args);
                e.EditingElement.ToolTip = args.ErrorContent;
                e.Cancel = !args.IsValid;
            }
        }

        /// <summary>
        /// Raises the view's CellValueChanged once an edited cell is written back to its row.
        /// </summary>
        private void DataGrid_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            DataGridCell cell = LayoutHelper.FindParentObject<DataGridCell>(e.TargetObject);

            if (Columns.Any(candidate => candidate.DataGridColumn == cell?.Column))
            {
                View?.RaiseCellValueChanged(new CellValueChangedEventArgs());
            }
        }
    }
}
