/*
 * Code-behind that forwards grid focus, double clicks and tab switching to MergeModuleViewModel.
 * The focus handlers set flags that record whether the available or the selected grid was last
 * focused. Loaded hands the grid controls to the view model. Clicks on tab headers are
 * intercepted, so a tab change goes through the same selection checks as the Next and Back
 * buttons.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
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
            // Loaded can fire more than once for a WPF control; the count check keeps the grids
            // from being added a second time.
            if (ViewModel.ParticipantsGrids.Count == 0)
            {
                ViewModel.ParticipantsGrids.AddRange(new[] { countriesGrid, selectedCountriesGrid });
                ViewModel.VariableGrids.AddRange(new[] { availableBackgroundGrid, availableIDGrid, selectedBackgroundGrid, selectedIDGrid });
            }
        }

        private void CountriesGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            // True means the available countries grid has focus; the selected grid's handler below
            // sets it to false.
            ViewModel.AvailableParticipantsGridSelected = true;
        }

        private void SelectedCountriesGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            ViewModel.AvailableParticipantsGridSelected = false;
        }

        private void CountriesGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ViewModel.DoubleClickCountry();
        }

        private void SelectedCountriesGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ViewModel.DoubleClickDeselectedCountry();
        }

        private void AvailableVariablesGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            ViewModel.AvailableVariablesGridSelected = true;
        }

        private void SelectedVariablesGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            ViewModel.AvailableVariablesGridSelected = false;
        }

        private void AvailableVariablesGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ViewModel.DoubleClickVariable();
        }

        private void SelectedVariablesGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ViewModel.DoubleClickDeselectedVariable();
        }

        private void Details_Click(object sender, RoutedEventArgs e)
        {
            // Details are shown only when at least one variable is selected.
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
            // The clicked file type comes from the hyperlink's DataContext, and only its Name is
            // passed on.
            FileType fileType = ((Hyperlink)sender).DataContext as FileType;
            ViewModel.FileTypesHyperlinkSelectionChanged(fileTypesList, fileType.Name);
        }

        private void BackToFirstTab_Click(object sender, RoutedEventArgs e)
        {
            // When the variable selection check fails, the tab stays where it is.
            if (ViewModel.CheckVariableSelection())
            {
                ViewModel.BackToFirstTabCommand.Execute(null);
            }
        }

        // Switching tabs by their headers takes the same path as the Next and Back buttons (Next loads the file types).
        private void MainTab_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The lookup gives null when the click isn't inside a tab item. A click on the tab
            // that is already open passes through untouched.
            TabItem tab = ItemsControl.ContainerFromElement(mainTab, e.OriginalSource as DependencyObject) as TabItem;
            if (tab == null || tab.IsSelected)
            {
                return;
            }
            // Marking the event handled stops the tab control from switching on its own. The tab
            // then changes only through the commands below, or not at all when a check fails.
            e.Handled = true;
            if (tab == countriesTab)
            {
                BackToFirstTab_Click(sender, e);
            }
            else if (ViewModel.CheckParticipantSelection())
            {
                // Any tab other than the countries tab goes through the participant check and then
                // the Next command.
                ViewModel.NextCommand.Execute(null);
            }
        }
    }
}
