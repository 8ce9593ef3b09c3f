#region Namespaces

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using DevExpress.Utils;

using LANTENOR.IDBAnalyzer.Contracts.Configuration;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.MergeModule.Properties;
using LANTENOR.IDBAnalyzer.Shared.BaseClasses;

#endregion

namespace LANTENOR.IDBAnalyzer.MergeModule.ViewModels
{
    /// <summary>
    /// This is the viewmodel for edit country dialog view.
    /// </summary>
    public class EditCountryListDialogViewModel : ModelBase
    {
        #region Fields

        private bool isAdded;
        private ObservableCollection<Country> newcountries;
        private ObservableCollection<Country> countries;
        private int currentrow;
        private Country currentRecord;
        private DefaultBoolean isEditableID;
        private DefaultBoolean isEditableISO;
        private DefaultBoolean isEditable;
        private DelegateCommand addCountryCommand;
        private DelegateCommand deleteCountryCommand;
        private DelegateCommand saveCountryCommand;
        private DelegateCommand exitCountryCommand;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public EditCountryListDialogViewModel()
        {
            this.AddCountryCommand = new DelegateCommand(this.AddCountryCommandCanExecute, this.OnExecuteAddCountryCommand);
            this.DeleteCountryCommand = new DelegateCommand(this.DeleteCountryCommandCanExecute, this.OnExecuteDeleteCountryCommand);
        }

        #region Public Properties
        /// <summary>
        /// This potperty to save new country details for each input.
        /// </summary>
        public ObservableCollection<Country> Newcountries
        {
            get
            {
                if (this.newcountries == null)
                {
                    this.newcountries = new ObservableCollection<Country>();
                }

                return this.newcountries;
            }
        }
        /// <summary>
        /// Gets or sets country names.
        /// </summary>
        public ObservableCollection<Country> Countries
        {
            get
            {
                // The list is filled only on first read. A later set replaces it without reloading
                // from the reference data.
                if (this.countries == null)
                {
                    this.countries = new ObservableCollection<Country>();

                    // Create a copy from the original country names to manipulate the data for CountryList
                    foreach (Country country in StudyReferenceContext.GetInstance().CountriesReference)
                    {
                        // Each entry is rebuilt as a new Country, so edits in the dialog do not
                        // change the objects held in CountriesReference.
                        Country clone = new Country(country.ID, country.ISO.ToString(), country.Name);

                        this.countries.Add(clone);
                    }
                }
                return this.countries;
            }

            set
            {
                this.countries = value;
                this.OnPropertyChanged(Resource.PropertyCountries);
            }
        }

        /// <summary>
        /// Gets or sets the current row.
        /// </summary>
        public int Currentrow
        {
            get
            {
                return this.currentrow;
            }

            set
            {
                this.currentrow = value;
                this.OnPropertyChanged(Resource.PropertyCurrentrow);
            }
        }

        /// <summary>
        /// Gets or sets the current country.
        /// </summary>
        public Country CurrentRecord
        {
            get
            {
                return this.currentRecord;
            }

            set
            {
                this.currentRecord = value;
                this.OnPropertyChanged(Resource.PropertyCurrentRecord);
                // IsDeleteEnabled is derived from CurrentRecord, so its binding must be told to
                // refresh here too.
                this.OnPropertyChanged(Resource.PropertyIsDeleteEnabled);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current record can be deleted.
        /// </summary>
        public bool IsDeleteEnabled
        {
            get
            {
                return (this.CurrentRecord != null);
            }
        }

        /// <summary>
        /// Gets or sets the value that specifies the property to decide wheter the recordid is enabled for editing.
        /// </summary>
        public DefaultBoolean IsEditableID
        {
            // Always returns True. The setter stores a value and raises a change, but this getter
            // never reads it.
            get
            {
                return DefaultBoolean.True;
            }

            set
            {
                this.isEditableID = value;
                this.OnPropertyChanged(Resource.PropertyIsEditableID);
            }
        }

        /// <summary>
        /// Gets or sets the value that specifies the property to decide wheter the RecordISO is enabled for editing.
        /// </summary>
        public DefaultBoolean IsEditableISO
        {
            // Always returns True, whatever was last set.
            get
            {
                return DefaultBoolean.True;
            }

            set
            {
                this.isEditableISO = value;
                this.OnPropertyChanged(Resource.PropertyIsEditableISO);
            }
        }

        /// <summary>
        /// Gets or sets the value that specifies the property to decide wheter the record is enabled for editing.
        /// </summary>
        public DefaultBoolean IsEditable
        {
            // Always returns True, whatever was last set.
            get
            {
                return DefaultBoolean.True;
            }

            set
            {
                this.isEditable = value;
                this.OnPropertyChanged(Resource.PropertyIsEditable);
            }
        }

        /// <summary>
        /// Gets or sets command of add country
        /// </summary>
        public DelegateCommand AddCountryCommand
        {
            get
            {
                return this.addCountryCommand;
            }

            set
            {
                this.addCountryCommand = value;
                this.OnPropertyChanged(Resource.PropertyAddCountryCommand);
            }
        }

        /// <summary>
        /// Gets or sets command of delete country
        /// </summary>
        public DelegateCommand DeleteCountryCommand
        {
            get
            {
                return this.deleteCountryCommand;
            }

            set
            {
                this.deleteCountryCommand = value;
                this.OnPropertyChanged(Resource.PropertyDeleteCountryCommand);
            }
        }
        /// <summary>
        /// Gets or sets command of save countries
        /// </summary>
        public DelegateCommand SaveCountryCommand
        {
            get
            {
                return this.saveCountryCommand;
            }

            set
            {
                this.saveCountryCommand = value;
                this.OnPropertyChanged(Resource.PropertySaveCountryCommand);
            }
        }

        /// <summary>
        /// Gets or sets command of close dialog
        /// </summary>
        public DelegateCommand ExitCountryCommand
        {
            get
            {
                return this.exitCountryCommand;
            }

            set
            {
                this.exitCountryCommand = value;
                this.OnPropertyChanged(Resource.PropertyExitCountryCommand);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Determines the boolean value of AddCountryCommand
        /// </summary>
        /// <param name="obj">object of AddCountryCommand</param>
        /// <returns>boolean value</returns>
        private bool AddCountryCommandCanExecute(object obj)
        {
            return true;
        }

        /// <summary>
        /// Method to Execute for Add button
        /// </summary>
        ///<param name="obj">object of Execute method</param>
        private void OnExecuteAddCountryCommand(object obj)
        {
            // isAdded is the single dirty flag. Add, delete, restore and edit all set it, and it
            // drives IsSaveEnabled and the save prompt in ClosedCommand.
            this.isAdded = true;
            var country = new Country(string.Empty, string.Empty, string.Empty);
            this.Countries.Add(country);
            this.OnPropertyChanged(Resource.PropertyCountries);
            // Count is taken after the add, so with four existing rows this becomes 5.
            this.Currentrow = this.Countries.Count();
            this.OnPropertyChanged(Resource.PropertyCurrentrow);
            this.CurrentRecord = country;
            this.OnPropertyChanged(Resource.PropertyCurrentRecord);
            //To save the newly added only countries
            this.Newcountries.Add(country);
            this.OnPropertyChanged(Resource.PropertyPropertyIsSaveEnabled);
        }


        /// <summary>
        /// Determines the boolean value of DeleteCommand
        /// </summary>
        /// <param name="obj">Object of DeleteCommand</param>
        /// <returns>Boolean value</returns>
        private bool DeleteCountryCommandCanExecute(object obj)
        {
            return true;
        }

        /// <summary>
        /// Method to execute for Delete button
        /// </summary>
        /// <param name="obj">Object of Delete method.</param>
        private void OnExecuteDeleteCountryCommand(object obj)
        {
            this.isAdded = true;
            // When CurrentRecord is null or not in the list, Remove returns false and the list is
            // unchanged. The list is still marked as changed.
            this.Countries.Remove(this.CurrentRecord);
            this.OnPropertyChanged(Resource.PropertyCountries);
            this.OnPropertyChanged(Resource.PropertyPropertyIsSaveEnabled);
        }

        /// <summary>
        /// Restore the settings to default.
        /// </summary>
        public bool RestoreDefaultsDatabase()
        {
            bool bRestore = false;
            // Nothing is changed unless the user answers Yes. The return value tells the caller
            // whether the restore happened.
            var result = MessageBox.Show(Resource.Confirmation_Restore, Resource.Confirmation_Header, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
            if (result == MessageBoxResult.Yes)
            {
                this.isAdded = true;
                bRestore = true;
                this.countries.Clear();
                string[,] countryLst = ConfigurationManager.Instance.CountryListConfiguration.GetCountries();
                // Setting the field to null makes the next read of Countries reload the copies
                // from CountriesReference.
                if (countryLst == null)
                {
                    this.countries = null;
                }
                else
                {
                    // GetLength(0) is the row count. Columns 0, 1 and 2 are passed in the same ID,
                    // ISO, Name order as the Country constructor.
                    for (int i = 0; i < countryLst.GetLength(0); i++)
                    {
                        this.countries.Add(new Country(countryLst[i, 0], countryLst[i, 1], countryLst[i, 2]));
                    }
                }
                this.OnPropertyChanged(Resource.PropertyCountries);
                this.OnPropertyChanged(Resource.PropertyPropertyIsSaveEnabled);
            }

            return bRestore;
        }

        /// <summary>
        /// check for the conditions on ok click button 
        /// </summary>
        /// <param name="_isEditd">Check the record exist or not</param>
        /// <param name="_bsave">Varify the save status</param>
        public void ClosedCommand(out bool _isEditd, out bool _bsave)
        {
            // The checks run in the order ID, ISO, Name, and only the first failing check shows a
            // message. If every field is filled and nothing changed, the method returns without a
            // prompt, with _isEditd false and _bsave true.
            _isEditd = false;
            _bsave = true;
            if (this.Countries.Any(country => string.IsNullOrEmpty(country.ID)))
            {
                _bsave = false;
                _isEditd = true;
                MessageBox.Show(Resource.ErrorMessage_EmptyCode);
            }
            else if (this.Countries.Any(country => string.IsNullOrEmpty(country.ISO.ToString())))
            {
                _bsave = false;
                _isEditd = true;
                MessageBox.Show(Resource.ErrorMessage_EmptyISO);
            }
            else if (this.Countries.Any(country => string.IsNullOrEmpty(country.Name)))
            {
                _bsave = false;
                _isEditd = true;
                MessageBox.Show(Resource.ErrorMessage_EmptyName);
            }
            else if (this.isAdded == true)
            {
                var result = MessageBox.Show(Resource.Confirmation_Save, Resource.Confirmation_Header, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
                if (result == MessageBoxResult.Yes)
                {
                    _bsave = true;
                    _isEditd = true;
                    this.OnPropertyChanged(Resource.PropertyCountries);
                }
                else
                {
                    _bsave = false;
                    _isEditd = false;
                }
            }
        }

        /// <summary>
        /// Determine the new value from the newcountries list
        /// </summary>
        /// <param name="value">Record ID or Name</param>
        /// <param name="columnName">Country ID or Name</param>
        /// <returns>True if a newly added country has the value.</returns>
        public bool IsNewCountry(string value, string columnName)
        {
            // Matching is exact and case-sensitive. A column name other than these two always
            // returns false.
            if (columnName == Resource.PropertyNAME)
            {
                if (this.Newcountries.Where(country => country.Name == value).FirstOrDefault() == null)
                {
                    return false;
                }
                return true;
            }
            else if (columnName == Resource.PropertyID)
            {
                if (this.Newcountries.Where(country => country.ID == value).FirstOrDefault() == null)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// To avoid duplicate recordID's.
        /// </summary>
        /// <param name="code">Current Record ID.</param>
        /// <returns>True if another country already has the code.</returns>
        public bool ValidateDuplicateCode(string code)
        {
            // CurrentRecord must not be null here. A code equal to the current row's own ID is not
            // reported, so an unchanged row does not count as a duplicate of itself. For example,
            // with the current ID "A" and another row "B", "B" gives true and "A" gives false.
            if (this.CurrentRecord.ID != code)
            {
                if (this.Countries.Any(country => country.ID == code))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Set to modify the edited country.
        /// </summary>
        public void CountryEdited()
        {
            this.isAdded = true;
            this.OnPropertyChanged(Resource.PropertyPropertyIsSaveEnabled);
        }

        /// <summary>
        /// Validate when iso add duplicte values
        /// </summary>
        /// <param name="iso">Current Record ISO.</param>
        /// <returns>True if another country already has the ISO value.</returns>
        public bool ValidateDuplicateISO(string iso)
        {
            // CurrentRecord must not be null here. The comparison uses the ISO string form, and
            // the current row's own value never counts as a duplicate.
            if (this.CurrentRecord.ISO.ToString() != iso)
            {
                if (this.Countries.Any(country => country.ISO.ToString() == iso))
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Gets a value indicating whether saving is enabled.
        /// </summary>
        public bool IsSaveEnabled
        {
            // Becomes true after any add, delete, restore or edit, and this class never resets it.
            get { if (this.isAdded) { return true; } return false; }
        }
        #endregion
    }
}
