using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.MergeModule.ViewModels;

namespace LANTENOR.IDBAnalyzer.MergeModule.Views
{
    /// <summary>
    /// View of the merge module (MergeModuleViewModel): data folder, countries, file types and variables, merge syntax.
    /// </summary>
    public partial class MergeModuleView : UserControl
    {
        public MergeModuleView()
        {
            InitializeComponent();
        }

        private MergeModuleViewModel ViewModel
        {
            get { return DataContext as MergeModuleViewModel; }
        }

        private void MergeModuleView_Loaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel.ParticipantsGrids.Count == 0)
            {
                ViewModel.ParticipantsGrids.AddRange(new[] { countriesGrid, selectedCountriesGrid });
                ViewModel.VariableGrids.AddRange(new[] { availableBackgroundGrid, availableIDGrid, selectedBackgroundGrid, selectedIDGrid });
            }
        }

        // A click marks the row (Ctrl adds to the marked rows); the view model's commands act on the marked rows.
        private static bool Mark<T>(ObservableCollection<T> marked, GridControl grid, TableView view, MouseEventArgs e) where T : class
        {
            T row = grid.GetRow(view.GetRowHandleByMouseEventArgs(e)) as T;
            if (row == null)
            {
                return false;
            }
            if ((Keyboard.Modifiers & ModifierKeys.Control) == 0)
            {
                marked.Clear();
            }
            if (!marked.Remove(row))
            {
                marked.Add(row);
            }
            return true;
        }

        private void CountriesGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            ViewModel.AvailableParticipantsGridSelected = true;
        }

        private void SelectedCountriesGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            ViewModel.AvailableParticipantsGridSelected = false;
        }

        private void CountriesGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ViewModel.AvailableParticipantsGridSelected = true;
            Mark(ViewModel.SelectedParticipantsInGrid, countriesGrid, (TableView)sender, e);
        }

        private void SelectedCountriesGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ViewModel.AvailableParticipantsGridSelected = false;
            Mark(ViewModel.SelectedParticipantsInGrid, selectedCountriesGrid, (TableView)sender, e);
        }

        private void CountriesGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ViewModel.SelectedParticipantsInGrid.Clear();
            if (Mark(ViewModel.SelectedParticipantsInGrid, countriesGrid, (TableView)sender, e))
            {
                ViewModel.DoubleClickCountry();
            }
        }

        private void SelectedCountriesGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ViewModel.SelectedParticipantsInGrid.Clear();
            if (Mark(ViewModel.SelectedParticipantsInGrid, selectedCountriesGrid, (TableView)sender, e))
            {
                ViewModel.DoubleClickDeselectedCountry();
            }
        }

        private void AvailableVariablesGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            ViewModel.AvailableVariablesGridSelected = true;
        }

        private void SelectedVariablesGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            ViewModel.AvailableVariablesGridSelected = false;
        }

        private void VariablesGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TableView view = (TableView)sender;
            GridControl grid = new[] { availableBackgroundGrid, availableIDGrid, selectedBackgroundGrid, selectedIDGrid }.First(g => g.View == view);
            ViewModel.AvailableVariablesGridSelected = grid == availableBackgroundGrid || grid == availableIDGrid;
            Mark(ViewModel.SelectedVariablesInGrid, grid, view, e);
        }

        private void AvailableVariablesGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ViewModel.SelectedVariablesInGrid.Clear();
            if (Mark(ViewModel.SelectedVariablesInGrid, availableBackgroundGrid, (TableView)sender, e))
            {
                ViewModel.DoubleClickVariable();
            }
        }

        private void SelectedVariablesGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ViewModel.SelectedVariablesInGrid.Clear();
            if (Mark(ViewModel.SelectedVariablesInGrid, selectedBackgroundGrid, (TableView)sender, e))
            {
                ViewModel.DoubleClickDeselectedVariable();
            }
        }

        private void Details_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.SelectedVariablesInGrid.Count > 0)
            {
                ViewModel.ShowVariableDetails();
            }
        }

        private void FileTypesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.FileTypesSelectionChanged(fileTypesList);
        }

        private void FileTypeHyperlink_Click(object sender, RoutedEventArgs e)
        {
            FileType fileType = ((Hyperlink)sender).DataContext as FileType;
            ViewModel.FileTypesHyperlinkSelectionChanged(fileTypesList, fileType.Name);
        }

        private void BackToFirstTab_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.CheckVariableSelection())
            {
                ViewModel.BackToFirstTabCommand.Execute(null);
            }
        }

        // Switching tabs by their headers passes the same checks as the Next and Back buttons.
        private void MainTab_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TabItem tab = ItemsControl.ContainerFromElement(mainTab, e.OriginalSource as DependencyObject) as TabItem;
            if (tab == null || tab.IsSelected)
            {
                return;
            }
            ViewModel.TriggeredByUser = true;
            e.Handled = tab == variablesTab ? !ViewModel.CheckParticipantSelection() : !ViewModel.CheckVariableSelection();
        }
    }
}
