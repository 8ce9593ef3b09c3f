/*
 * Code-behind of the country list dialog. It checks each edited grid cell against the view model,
 * tells the view model of every change, and closes with a result decided by the view model's close
 * logic.
 */
using System.Windows;
using DevExpress.Xpf.Grid;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.MergeModule.Properties;
using LANTENOR.IDBAnalyzer.MergeModule.ViewModels;

namespace LANTENOR.IDBAnalyzer.MergeModule.Views
{
    /// <summary>
    /// Dialog to edit the reference country list (EditCountryListDialogViewModel).
    /// </summary>
    public partial class EditCountryListDialog : Window
    {
        public EditCountryListDialog()
        {
            InitializeComponent();
        }

        private EditCountryListDialogViewModel ViewModel
        {
            get { return DataContext as EditCountryListDialogViewModel; }
        }

        // A code or ISO code that another country has is refused; the code of a country of the reference list stays.
        private void CountryView_ValidateCell(object sender, GridCellValidationEventArgs e)
        {
            string value = e.Value as string;
            Country country = e.Row as Country;
            // The code checks apply only to the ID column, and a cell fails if either check holds.
            // For example, a unique value is still refused in a row whose ID IsNewCountry reports
            // as not new.
            if (e.Column.FieldName == Resource.PropertyID && (ViewModel.ValidateDuplicateCode(value) || !ViewModel.IsNewCountry(country.ID, Resource.PropertyID)))
            {
                e.IsValid = false;
                e.ErrorContent = Resource.ErrorMessage_Code;
            }
            else if (e.Column.FieldName == "ISO" && ViewModel.ValidateDuplicateISO(value))
            {
                e.IsValid = false;
                e.ErrorContent = Resource.ErrorMessage_ISO;
            }
        }

        private void CountryView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            ViewModel.CountryEdited();
        }

        private void Restore_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.RestoreDefaultsDatabase();
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            bool isEdited;
            bool save;
            ViewModel.ClosedCommand(out isEdited, out save);
            // Trace of the three cases: saved and edited closes with true, and nothing edited
            // closes with false. Edited but not saved sets no DialogResult, so the dialog stays
            // open.
            if (save || !isEdited)
            {
                DialogResult = save && isEdited;
            }
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
