/*
 * Keeps the view model's selected-interaction collections in step with the selections in the two
 * interaction grids.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using LANTENOR.IDBAnalyzer.AnalysisModule.ViewModels;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.Views
{
    /// <summary>
    /// The Analysis module's view; its DataContext is the AnalysisModuleViewModel.
    /// </summary>
    public partial class AnalysisModuleView : UserControl
    {
        public AnalysisModuleView()
        {
            InitializeComponent();
        }

        // The view model removes the interactions selected in the grids.
        private void Interactions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Follow(((AnalysisModuleViewModel)DataContext).SelectedInteractionsInGrid, e);
        }

        private void InteractionsPV_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Follow(((AnalysisModuleViewModel)DataContext).SelectedInteractionsPVInGrid, e);
        }

        /// <summary>
        /// Removals are applied before additions, and items of another type are skipped by OfType.
        /// For example, with selection [a, b], removing b and adding c gives [a, c]. Removing an
        /// item that isn't present changes nothing.
        /// </summary>
        private static void Follow<T>(ObservableCollection<T> selection, SelectionChangedEventArgs e)
        {
            foreach (T item in e.RemovedItems.OfType<T>())
            {
                selection.Remove(item);
            }
            foreach (T item in e.AddedItems.OfType<T>())
            {
                selection.Add(item);
            }
        }
    }
}
