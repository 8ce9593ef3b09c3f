using System.Windows;

namespace LANTENOR.IDBAnalyzer.MainModule.Conversion.Views
{
    /// <summary>
    /// Interaktionslogik für RConversionDialog.xaml
    /// </summary>
    public partial class RConversionDialog
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RConversionDialog"/> class.
        /// </summary>
        public RConversionDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the Click event of the NoButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting a result; control goes back to the ShowDialog call that
            // opened this dialog.
            Close();
        }
    }
}
