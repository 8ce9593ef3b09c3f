using System.Windows;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.Views
{
    /// <summary>
    /// Asks for the study and cycle of a data file that doesn't say it; DataContext is the QuerySurveyContextDialogViewModel.
    /// </summary>
    public partial class QuerySurveyContextDialog : Window
    {
        public QuerySurveyContextDialog()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
