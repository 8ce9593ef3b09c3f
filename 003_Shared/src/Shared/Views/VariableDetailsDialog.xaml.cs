using System.Windows;

namespace LANTENOR.IDBAnalyzer.Shared.Views
{
    /// <summary>
    /// Shows the details of a variable (DataContext: VariableDetailsDialogViewModel).
    /// </summary>
    public partial class VariableDetailsDialog : Window
    {
        public VariableDetailsDialog()
        {
            InitializeComponent();
        }
    }
}
