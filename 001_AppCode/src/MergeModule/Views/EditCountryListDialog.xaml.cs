using System.Windows;
using System.Windows.Controls;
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

        // The code of a country of the reference list stays; a newly added country's code can be edited.
        private void CountryGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            Country country = e.Row.Item as Country;
            if (e.Column.SortMemberPath == Resource.PropertyID && country != null && !ViewModel.IsNewCountry(country.ID, Resource.PropertyID))
            {
                e.Cancel = true;
            }
        }

        private void CountryGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            TextBox editor = e.EditingElement as TextBox;
            if (e.EditAction != DataGridEditAction.Commit || editor == null)
            {
                return;
            }
            if (e.Column.SortMemberPath == Resource.PropertyID && ViewModel.ValidateDuplicateCode(editor.Text))
            {
                MessageBox.Show(Resource.ErrorMessage_Code, Resource.Error_Title);
                e.Cancel = true;
                return;
            }
            if (e.Column.SortMemberPath == "ISO" && ViewModel.ValidateDuplicateISO(editor.Text))
            {
                MessageBox.Show(Resource.ErrorMessage_ISO, Resource.Error_Title);
                e.Cancel = true;
                return;
            }
            ViewModel.CountryEdited();
        }

        private void Restore_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.RestoreDefaultsDatabase();
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            countryGrid.CommitEdit(DataGridEditingUnit.Row, true);
            bool isEdited;
            bool save;
            ViewModel.ClosedCommand(out isEdited, out save);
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
