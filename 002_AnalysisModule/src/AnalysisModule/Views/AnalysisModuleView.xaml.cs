using System.Windows.Controls;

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
    }
}
