/*
 * Code-behind for a DevExpress grid of variables that plays one of two roles, chosen by its Name.
 * As "lbAvailableVariables", its parent's DataContext is the AnalysisModuleViewModel. As
 * "variablesGrid", that DataContext is a VariableGroup, and the view model is reached through the
 * StackPanel above the enclosing Expander. FindParentType resolves both contexts, and nearly every
 * handler branches on Name. A left press on a data row arms m_MouseMove, MouseMove then starts a
 * drag carrying the row handle, and Drop sets DropVariableGroup before calling the same view model
 * methods a double click uses. VariableGroup events wired on DataContext change drive grid
 * selection and drop suppression, and the sorting handlers pass visible row names to
 * RecalculateSortIDs.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using LANTENOR.IDBAnalyzer.AnalysisModule.Model;
using LANTENOR.IDBAnalyzer.AnalysisModule.Properties;
using LANTENOR.IDBAnalyzer.AnalysisModule.ViewModels;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Helper;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.Controls
{
    /// <summary>
    /// Interaction logic for ucVariableDataGrid.xaml
    /// </summary>
    public partial class ucVariableDataGrid : UserControl
    {
        #region Members

        /// <summary>
        /// Set by a left press on a data row and cleared once a drag finishes; MouseMove starts a
        /// drag only while it is true, so each drag needs a fresh press on a row.
        /// </summary>
        private  bool m_MouseMove;
        /// <summary>
        /// Controlled by the group's SetDropAllowed event; when false, the next Drop is ignored and
        /// the flag is set back to true, so a false value suppresses exactly one drop.
        /// </summary>
        private bool m_allowDrop = true;

        #endregion Members

        #region ctor

        public ucVariableDataGrid()
        {
            InitializeComponent();

            // The group is known only through DataContext, so its events are wired whenever the
            // context changes rather than once in the constructor.
            DataContextChanged += AvailableVariablesDataGrid_DataContextChanged;
        }

        #endregion ctor

        #region EventMethods

        /// <summary>
        /// Subscribes to the selection and drop events of the new variable group
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AvailableVariablesDataGrid_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // In the available-variables role the context is the view model, so this cast yields
            // null and no group events are wired.
            VariableGroup group = e.NewValue as VariableGroup;

            if (group != null)
            {
                group.ChangeVariableSelectionInGrid += Group_ChangeVariableSelectionInGrid;
                group.ClearSelectionInGrid += Group_ClearSelectionInGrid;
                group.SetDropAllowed += Group_SetDropAllowed;
            }
        }

        private void Group_SetDropAllowed(bool obj)
        {
            // Read only by tableViewSource_Drop.
            m_allowDrop = obj;
        }

        private void Group_ClearSelectionInGrid()
        {
            GridViewBase viewBase = this.gridControl.View as GridViewBase;
            viewBase.ClearSelection();
        }

        /// <summary>
        /// Clears the selection, then walks visible indices 0 to VisibleRowCount-1 and compares
        /// each requested variable with the row via Equals; every match is selected and focused, so
        /// with several matches the last one found keeps focus. An empty list just clears the
        /// selection.
        /// </summary>
        private void Group_ChangeVariableSelectionInGrid(IList<IDBFileVariable> obj)
        {
            GridViewBase viewBase = this.gridControl.View as GridViewBase;
            viewBase.ClearSelection();

            for (int i = 0; i < gridControl.VisibleRowCount; i++)
            {
                foreach (var variable in obj)
                {
                    if (variable.Equals(gridControl.GetRow(i)))
                    {
                        viewBase.FocusedRowHandle = i;
                        viewBase.SelectRow(i);
                    }
                }
            }
        }

        /// <summary>
        /// Event Handler for Customization Menu of DevExpress Grid
        /// </summary>
        /// <param name="sender">paramter passed by the framework</param>
        /// <param name="e">Instance of parameter</param>
        private void GridControl_ShowGridMenu(object sender, GridMenuEventArgs e)
        {
            // Column header menus are suppressed completely by marking the event handled.
            if (e.MenuType == GridMenuType.Column)
            {
                e.Handled = true;
                return;
            }

            // The return value is the parent's DataContext (view model or group, depending on
            // role); the out StackPanel carries the view model for the group role.
            var rootStackPanel = FindParentType(out StackPanel rootStackPanel1);

            if (this.Name == "lbAvailableVariables")
            {
                // With more than one variable selected the method returns before customizing, so
                // the default menu appears without the chooser removed and without the filter
                // item.
                if ((rootStackPanel as AnalysisModuleViewModel).SelectedVariablesInGrid.Count() > 1)
                {
                    return;
                }
            }
            else if(((AnalysisModuleViewModel)rootStackPanel1.DataContext).SelectedVariablesInGrid.Count() > 1)
            {
                return;
            }

            //Remove Column Chooser
            BarManagerActionCollection customization = e.Customizations;
            // Removes the menu item whose name is GeneralHelper.VARIABLE_CHOOSER from the default
            // row menu.
            RemoveBarItemAndLinkAction removeChooserItem = new RemoveBarItemAndLinkAction();
            removeChooserItem.ItemName = GeneralHelper.VARIABLE_CHOOSER;
            customization.Add(removeChooserItem);

            // The filter item is offered only when the current data provider's name equals the
            // SPSS provider resource string.
            if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == Contracts.Properties.Resource.DataProvider_SPSS)
            {
                BarButtonItem itemFilter = new BarButtonItem();
                itemFilter.Name = GeneralHelper.SHOW_FILTER_EDITOR;
                itemFilter.Content = Resource.TextBox_Filter;
                itemFilter.ItemClick += ItemFilter_ItemClick;
                e.Customizations.Add(itemFilter);
            }
        }

        /// <summary>
        /// To Show filter editor
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">ItemClickEventArgs</param>
        private void ItemFilter_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Resolves the view model the same way the menu handler does, then opens the variable
            // details.
            var rootStackPanel = FindParentType(out StackPanel rootStackPanel1);

            if (this.Name == "lbAvailableVariables")
            {
                (rootStackPanel as AnalysisModuleViewModel).ShowVariableDetails();
            }
            else
            {
                ((AnalysisModuleViewModel)rootStackPanel1.DataContext).ShowVariableDetails();
            }
        }

        /// <summary>
        /// Got focus event on grid
        /// </summary>
        /// <param name="sender">object of source</param>
        /// <param name="e">Routed event arguments</param>
        private void GridControl_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // The grid's own Parent must exist, because its DataContext decides which role's focus
            // logic runs.
            if (sender != null && sender is GridControl && ((FrameworkElement)this.Parent) != null)
            {
                var datacontext = ((FrameworkElement)this.Parent).DataContext;

                // Focus on the available grid marks it as the active grid and passes null to
                // RefreshVariableGroupSelection.
                if (datacontext is AnalysisModuleViewModel && this.Name == "lbAvailableVariables")
                {
                    (datacontext as AnalysisModuleViewModel).AvailableVariablesGridSelected = true;
                    (datacontext as AnalysisModuleViewModel).RefreshVariableGroupSelection(null);
                }
                else if (datacontext is VariableGroup && this.Name == "variablesGrid")
                {
                    // For a group grid the view model sits on the StackPanel around the enclosing
                    // Expander; without that panel, focus changes nothing.
                    FindParentType(out StackPanel rootStackPanel1);

                    if (rootStackPanel1 != null)
                    {
                        VariableGroup group = datacontext as VariableGroup;
                        datacontext = rootStackPanel1.DataContext;
                        (datacontext as AnalysisModuleViewModel).AvailableVariablesGridSelected = false;

                        if (group != null)
                        {
                            group.IsVariableGroupSelected = true;
                        }

                        // Repeats the selection for categorical groups that are not yet the view
                        // model's SelectedVariableGroup while VariableGroupsRefreshed is false.
                        if (group.Type == EnParameterTypeEnum.CategoricalVariable &&
                            (datacontext as AnalysisModuleViewModel).SelectedVariableGroup != group &&
                            !((AnalysisModuleViewModel)datacontext).VariableGroupsRefreshed)
                        {
                            group.IsVariableGroupSelected = true;
                        }

                        // After the selection flags change, the ListBox above the Expander is
                        // forced through a layout pass.
                        Expander exp = CtrlUtility.FindLogicalParent<Expander>((FrameworkElement)this.Parent);

                        if (exp != null)
                        {
                            CtrlUtility.FindVisualParent<ListBox>(exp).UpdateLayout();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Double Click event on grid
        /// </summary>
        /// <param name="sender">object of source</param>
        /// <param name="e">Mouse Click events</param>
        private void TableView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                TableView _tableview = sender as TableView;
                if (_tableview != null)
                {
                    var rootStackPanel = FindParentType(out StackPanel rootStackPanel1);

                    // The available grid calls DoubleClickVariable and a group grid calls
                    // DoubleClickDeselectedVariable; Drop calls the same pair, so double click and
                    // drag-drop share one path.
                    if (this.Name == "lbAvailableVariables")
                    {
                        (rootStackPanel as AnalysisModuleViewModel).DoubleClickVariable();
                    }
                    else
                    {
                        ((AnalysisModuleViewModel)rootStackPanel1.DataContext).DoubleClickDeselectedVariable();
                    }
                    
                    // The focused row is cleared after the view model call.
                    _tableview.FocusedRow = null;
                }
            }
        }

        /// <summary>
        /// To Enable and disable Drag based on dragmove flag valaue
        /// </summary>
        /// <param name="sender">Object recieved from the source</param>
        /// <param name="e">MouseEventArgs</param>
        private void tableViewSource_MouseMove(object sender, MouseEventArgs e)
        {
            // Drags start only with the left button held and over a row with a non-negative
            // handle, so headers and other non-data positions are ignored.
            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            int rowHandle = tableViewSource.GetRowHandleByMouseEventArgs(e);
            if (rowHandle < 0) return;

            if (m_MouseMove)
            {
                // Flags the view model that the drag came from a group grid; both Drop branches
                // clear the flag again.
                if (this.Name == "variablesGrid")
                {
                    var rootStackPanel = FindParentType(out StackPanel rootStackPanel1);

                    ((AnalysisModuleViewModel)rootStackPanel1.DataContext).DragAndDropStartFromVariableGroups = true;
                }

                var data = CreateDataObject(rowHandle);

                // DoDragDrop blocks until the drop completes, so m_MouseMove is cleared only after
                // the whole drag-and-drop has finished.
                System.Windows.DragDrop.DoDragDrop(tableViewSource.GetRowElementByMouseEventArgs(e), data, DragDropEffects.Copy | DragDropEffects.Move);
                m_MouseMove = false;
            }
        }

        /// <summary>
        /// Create Custom Data Object Instance
        /// </summary>
        /// <param name="rowHandle">Row Handle Instance</param>
        /// <returns></returns>
        private DataObject CreateDataObject(int rowHandle)
        {
            // The payload is the row handle stored under typeof(int); Drop rejects any data
            // without an int entry.
            var dragDropData = new DataObject();
            dragDropData.SetData(typeof(int), rowHandle);
            return dragDropData;
        }

        /// <summary>
        /// Drop variable group based on selected or non selected
        /// </summary>
        private void ResetVariableGroups()
        {
            // Runs on every left press and records the pressed grid as the drop target: null for
            // the available grid, or the grid's VariableGroup for a group grid.
            object item = FindParentType(out StackPanel rootStackPanel);

            if (this.Name == "lbAvailableVariables")
            {
                (item as AnalysisModuleViewModel).DropVariableGroup = null;
            }
            else
            {
                VariableGroup group = item as VariableGroup;
                item = rootStackPanel.DataContext;
                (item as AnalysisModuleViewModel).DropVariableGroup = group;
                var isVisible = group.IsVariableGroupSelected;
            }
        }

        /// <summary>
        /// To handle Drop event
        /// </summary>
        /// <param name="sender">Object recieved from the source</param>
        /// <param name="e">DragEventArgs</param>
        private void tableViewSource_Drop(object sender, DragEventArgs e)
        {
            if (m_allowDrop)
            {
                // Drags from other sources without an int payload are ignored.
                if (!e.Data.GetDataPresent(typeof(int)))
                {
                    return;
                }

                int rowHandle = (int)e.Data.GetData(typeof(int));
                var rootStackPanel = FindParentType(out StackPanel rootStackPanel1);

                // Dropping on a group grid makes that group the DropVariableGroup, and the
                // variable is moved only if the group is enabled, through AllowDrop and
                // DoubleClickVariable.
                if (this.Name == "variablesGrid")
                {
                    VariableGroup group = rootStackPanel as VariableGroup;
                    var datacontext = rootStackPanel1.DataContext;
                    (datacontext as AnalysisModuleViewModel).DropVariableGroup = group;

                    if (group.IsVariableGroupEnabled)
                    {
                        (datacontext as AnalysisModuleViewModel).AllowDrop = true;
                        
                        (datacontext as AnalysisModuleViewModel).DoubleClickVariable();
                        (datacontext as AnalysisModuleViewModel).DragAndDropStartFromVariableGroups = false;
                    }
                }
                else
                {
                    (rootStackPanel as AnalysisModuleViewModel).DropVariableGroup = null;
                    // In the available-variables role the view model is the parent's DataContext,
                    // the same object FindParentType returned.
                    rootStackPanel = ((FrameworkElement)this.Parent).DataContext;
                    (rootStackPanel as AnalysisModuleViewModel).DoubleClickDeselectedVariable();
                    (rootStackPanel as AnalysisModuleViewModel).DragAndDropStartFromVariableGroups = false;
                }
            }
            else
            {
                // A suppressed drop re-enables dropping for the next one.
                m_allowDrop = true;
            }
        }

        /// <summary>
        /// Find Parent type of a specific control and give stackpanel out parameter
        /// </summary>
        /// <param name="rootStackPanel1">stackpanel instance</param>
        /// <returns></returns>
        private object FindParentType(out StackPanel rootStackPanel1)
        {
            // Looks for the logical Expander above the parent, then the visual StackPanel above
            // it; with no Expander the out value is null, but the parent's DataContext is still
            // returned.
            var parent = CtrlUtility.FindLogicalParent<Expander>((FrameworkElement)this.Parent);
            if (parent != null)
            {
                rootStackPanel1 = CtrlUtility.FindVisualParent<StackPanel>(parent);
            }
            else
            {
                rootStackPanel1 = null;
            }
            return ((FrameworkElement)this.Parent).DataContext;
        }

        /// <summary>
        /// To handle drag over event
        /// </summary>
        /// <param name="sender">Object recieved from the source</param>
        /// <param name="e">DragEventArgs</param>
        private void tableViewSource_DragOver(object sender, DragEventArgs e)
        {
            // Keeps DropVariableGroup pointing at the grid under the pointer while a drag moves:
            // the group for a group grid, null for the available grid.
            var rootStackPanel = FindParentType(out StackPanel rootStackPanel1);

            if (this.Name == "variablesGrid")
            {
                VariableGroup group = rootStackPanel as VariableGroup;
                var datacontext = rootStackPanel1.DataContext;
                (datacontext as AnalysisModuleViewModel).DropVariableGroup = group;
                var isVisible = group.IsVariableGroupSelected;
            }
            else
            {
                (rootStackPanel as AnalysisModuleViewModel).DropVariableGroup = null;
                var datacontext = ((FrameworkElement)this.Parent).DataContext;
            }
        }

        /// <summary>
        /// To handle Drag enter event
        /// </summary>
        /// <param name="sender">Object recieved from the source</param>
        /// <param name="e">DragEventArgs</param>
        private void tableViewSource_DragEnter(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// Sets up filtering and sorting of the grid and registers it with the view model once it is loaded.
        /// </summary>
        /// <param name="sender">Object recieved from the source</param>
        /// <param name="e">RoutedEventArgs</param>
        private void gridControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            GridControl sourceGrid = sender as GridControl;

            if (sourceGrid != null && ((FrameworkElement)this.Parent) != null)
            {
                TableView _tablveView = (TableView)sourceGrid.View;
                var datacontext = ((FrameworkElement)this.Parent).DataContext;
                // The available grid gets column filtering and an auto-filter row, and registers
                // itself as the view model's AvailableVariablesGrid.
                if (datacontext is AnalysisModuleViewModel && this.Name == "lbAvailableVariables")
                {
                    _tablveView.AllowColumnFiltering = true;
                    _tablveView.ShowAutoFilterRow = true;
                    (datacontext as AnalysisModuleViewModel).AvailableVariablesGrid = sourceGrid;
                }
                else if (datacontext is VariableGroup && this.Name == "variablesGrid")
                {
                    // Group grids have no filtering, and a group whose name equals the
                    // TextBox_Group resource also cannot be sorted.
                    _tablveView.AllowColumnFiltering = false;
                    _tablveView.ShowAutoFilterRow = false;

                    if ((datacontext as VariableGroup).VariableGroupName == Resource.TextBox_Group)
                    {
                        _tablveView.AllowSorting = false;
                    }

                    var rootStackPanel = FindParentType(out StackPanel rootStackPanel1);

                    if (rootStackPanel1 != null)
                    {
                        // Each Loaded event of a group grid adds it to the view model's
                        // VariableGroupGrids.
                        datacontext = rootStackPanel1.DataContext;
                        (datacontext as AnalysisModuleViewModel).VariableGroupGrids.Add(sourceGrid);
                    }
                }
            }
        }

        /// <summary>
        /// Selects the variable group and stores the current row order before the grid is sorted.
        /// </summary>
        /// <param name="sender">Object recieved from the source</param>
        /// <param name="e">RoutedEventArgs</param>
        private void gridControl_StartSorting(object sender, System.Windows.RoutedEventArgs e)
        {
            // The return value is the parent's DataContext; the out StackPanel holds the view
            // model for the group role.
            object rootStackPanel1 = FindParentType(out StackPanel rootStackPanel);

            if (this.Name == "variablesGrid")
            {
                VariableGroup group = rootStackPanel1 as VariableGroup;
                rootStackPanel1 = rootStackPanel.DataContext;

                if (group != null)
                {
                    group.IsVariableGroupSelected = true;
                }

                // Selection is reinforced only for a visible group that is not already the
                // selected one, and only while groups are not being refreshed.
                if ((rootStackPanel1 as AnalysisModuleViewModel).SelectedVariableGroup != group &&
                    !(rootStackPanel1 as AnalysisModuleViewModel).VariableGroupsRefreshed &&
                    group.IsVariableGroupVisible)
                {
                    group.IsVariableGroupSelected = true;

                    if (group.Type == EnParameterTypeEnum.CategoricalVariable ||
                        group.Type == EnParameterTypeEnum.ContinuousVariable)
                    {
                        group.VariableGroupParent.IsNestedVariableGroupSelected = true;
                    }
                    else if (group.Type == EnParameterTypeEnum.CategoricalVariable ||
                             group.Type == EnParameterTypeEnum.ContinuousVariable)
                    {
                        group.VariableGroupParent.IsNestedVariableGroupSelected = false;
                    }
                }

                // Collects the Name of each visible row in display order and passes it with false;
                // EndSorting passes the order after the sort with true. For example, rows A, B, C
                // sorted descending give [A, B, C] here and [C, B, A] there.
                if (sender is GridControl sourceGrid)
                {
                    //Getting the rows on the grid.
                    var rowsOnGrid = new List<string>(sourceGrid.VisibleRowCount);

                    for (int ctr = 0; ctr < sourceGrid.VisibleRowCount; ctr++)
                    {
                        int rowhandle = sourceGrid.GetRowHandleByVisibleIndex(ctr);
                        var rowdata = sourceGrid.GetRow(rowhandle) as IDBFileVariable;

                        rowsOnGrid.Add(rowdata.Name);
                    }

                    (rootStackPanel1 as AnalysisModuleViewModel).RecalculateSortIDs(false, rowsOnGrid);
                }
            }
            else if (this.Name == "lbAvailableVariables")
            {
                (rootStackPanel1 as AnalysisModuleViewModel).RefreshVariableGroupSelection(null);
            }
        }

        /// <summary>
        /// Stores the new row order after the grid is sorted.
        /// </summary>
        /// <param name="sender">Object recieved from the source</param>
        /// <param name="e">RoutedEventArgs</param>
        private void gridControl_EndSorting(object sender, System.Windows.RoutedEventArgs e)
        {
            object rootStackPanel1 = FindParentType(out StackPanel rootStackPanel);

            if (this.Name == "variablesGrid")
            {
                // The view model comes from the StackPanel, because a group grid's own context is
                // the VariableGroup.
                rootStackPanel1 = rootStackPanel.DataContext;
                GridControl sourceGrid = sender as GridControl;

                if (sourceGrid != null)
                {
                    //Getting the rows on the grid.
                    var rowsOnGrid = new List<string>(sourceGrid.VisibleRowCount);

                    for (int ctr = 0; ctr < sourceGrid.VisibleRowCount; ctr++)
                    {
                        int rowhandle = sourceGrid.GetRowHandleByVisibleIndex(ctr);
                        var rowdata = sourceGrid.GetRow(rowhandle) as IDBFileVariable;

                        rowsOnGrid.Add(rowdata.Name);
                    }

                    (rootStackPanel1 as AnalysisModuleViewModel).RecalculateSortIDs(true, rowsOnGrid);
                }
            }
        }

        /// <summary>
        /// Stores the row order of the grid when one of its properties changes.
        /// </summary>
        /// <param name="sender">Object recieved from the source</param>
        /// <param name="e">PropertyChangedEventArgs</param>
        private void gridControlSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Sends the same visible row order as both the before (false) and after (true) lists,
            // so both orders stay identical after any property change.
            if (this.Name == "variablesGrid")
            {
                GridControl sourceGrid = sender as GridControl;

                if (sourceGrid != null)
                {
                    //Getting the rows on the grid.
                    var rowsOnGrid = new List<string>(sourceGrid.VisibleRowCount);

                    for (int ctr = 0; ctr < sourceGrid.VisibleRowCount; ctr++)
                    {
                        int rowhandle = sourceGrid.GetRowHandleByVisibleIndex(ctr);
                        var rowdata = sourceGrid.GetRow(rowhandle) as IDBFileVariable;

                        rowsOnGrid.Add(rowdata.Name);
                    }

                    var rootStackPanel = FindParentType(out StackPanel rootStackPanel1);

                    object _datacontext = rootStackPanel1.DataContext;

                    (_datacontext as AnalysisModuleViewModel).RecalculateSortIDs(false, rowsOnGrid);
                    (_datacontext as AnalysisModuleViewModel).RecalculateSortIDs(true, rowsOnGrid);
                }
            }
        }

        /// <summary>
        /// To handle the left mouse button down event on grid
        /// </summary>
        /// <param name="sender">object of the source</param>
        /// <param name="e">MouseButtonEventArgs</param>
        private void gridControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A handle of int.MinValue (no row under the pointer) or a group row handle does not
            // arm a drag.
            int rowHandle = tableViewSource.GetRowHandleByMouseEventArgs(e);

            if (rowHandle != int.MinValue && !gridControl.IsGroupRowHandle(rowHandle))
            {
                m_MouseMove = true;
            }
            // Every press, on a row or not, updates DropVariableGroup for this grid.
            ResetVariableGroups();

            // Marking the press handled stops it from routing on to further handlers.
            e.Handled = true;
        }

        #endregion EventMethods
    }
}
