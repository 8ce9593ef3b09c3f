/*
 * Models one data file type of a population: which countries supply a file for it, how its file
 * names are matched, and which of its variables are selected for analysis. The type is built
 * either from configuration strings or by cloning a template for a single file. Each file passed
 * in is matched against the type's file name patterns, and its country code and file name tail are
 * recorded. Variable metadata is read from the selected data provider the first time any variable
 * getter runs, and is then sorted into category collections. Setting Selected ties these together:
 * it loads and preselects variables, pulls in the linked file type named by SelectWith, and checks
 * country coverage against the population's shared country list.
 */
using LANTENOR.IDBAnalyzer.Contracts.Configuration;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Exceptions;
using LANTENOR.IDBAnalyzer.Contracts.Helper;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Properties;
using LANTENOR.IDBAnalyzer.Contracts.Validators;
using LANTENOR.TEMAS.Common.Guards;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;

namespace LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext
{
    /// <summary>
    /// Raises change notifications through ModelBase.OnPropertyChanged for the members the UI binds
    /// to. Instances live in Population.FileTypes, which the selection logic scans to find linked
    /// and conflicting file types.
    /// </summary>
    public class FileType : ModelBase
    {
        #region fields
        /// <summary>
        /// Owning population; it supplies Survey (the survey ID, the alternate ID and the study
        /// file pattern) and the IDBCountries list shared by every file type of that population.
        /// </summary>
        private Population _population = null;
        private readonly string _ID = string.Empty;
        private readonly string _name = string.Empty;
        private readonly string _additionalInfo = string.Empty;
        private readonly int _index = -1;
        private readonly int _order = -1;
        private readonly bool _visible = true;
        private readonly bool _enabled = true;
        /// <summary>
        /// ID of the file type that is selected and deselected together with this one; an empty
        /// string means no link.
        /// </summary>
        private string _selectWith = string.Empty;
        /// <summary>
        /// Searched with string.Contains for other file type IDs, so it can hold several IDs in one
        /// string.
        /// </summary>
        private string _notSelectableWith = string.Empty;
        private string _extension = string.Empty;
        /// <summary>
        /// Regex text built from the study's FilePattern; GetCountry and IsValidFile read its named
        /// group CNT as the country code.
        /// </summary>
        private string _filenamePattern = string.Empty;
        /// <summary>
        /// Same pattern built with Survey.IDAlt in place of the survey ID; it stays empty when the
        /// survey has no alternate ID.
        /// </summary>
        private string _alternatFilenamePattern = string.Empty;
        /// <summary>
        /// Decides whether GetFilenameWithoutExtension uses Survey.IDAlt or Survey.ID. It becomes
        /// true in the constructor when IDAlt exists, in IsValidFile when the alternate pattern is
        /// tried, and in LoadData when only an IDAlt-named file is found.
        /// </summary>
        private bool _useAlternateIDForFile = false;
        /// <summary>
        /// True when the ID is longer than three characters, e.g. "abcd" gives true and "abc" gives
        /// false.
        /// </summary>
        private bool _isMergedFileType = false;
        /// <summary>
        /// Maps a country ID to the part of that country's file name left after a fixed-length
        /// prefix is cut off; Dictionary.Add throws on a second file for the same country ID.
        /// </summary>
        private Dictionary<string, string> _filenames = new Dictionary<string, string>();
        private string _parent = string.Empty;
        private string _attributeFile = string.Empty;
        private string[] _child = null;
        private bool _selected = false;
        /// <summary>
        /// Set only when the provider returns no variable array. It stops LoadData from asking
        /// again, because in that case _allVariables stays empty and the usual guard does not
        /// apply.
        /// </summary>
        private bool _isDataLoaded = false;
        /// <summary>
        /// Every loaded variable and score group. The category collections below hold the same
        /// objects, so setting Selected through one collection is visible through the others.
        /// </summary>
        private ObservableCollection<IDBFileVariable> _allVariables = new ObservableCollection<IDBFileVariable>();
        private ObservableCollection<IDBFileVariable> _backgroundVariables = new ObservableCollection<IDBFileVariable>();
        private ObservableCollection<IDBFileVariable> _weightVariables = new ObservableCollection<IDBFileVariable>();
        private ObservableCollection<IDBFileVariable> _replicatePseudovariableVariables = new ObservableCollection<IDBFileVariable>();
        private ObservableCollection<IDBFileVariable> _jacknifeVariables = new ObservableCollection<IDBFileVariable>();
        private ObservableCollection<IDBFileVariable> _scoreVariables = new ObservableCollection<IDBFileVariable>();
        private ObservableCollection<IDBFileVariable> _idVariables = new ObservableCollection<IDBFileVariable>();
        private ObservableCollection<Country> _countries = null;
        /// <summary>
        /// Names split from the comma-separated configuration value; IsMappingVariable compares
        /// against them ignoring case.
        /// </summary>
        private ArrayList _mappingVariables = new ArrayList();
        private EnIDBFileVariableSorting _sorting = EnIDBFileVariableSorting.Index;
        private bool _radioButtonsExpanded = false;
        /// <summary>
        /// Built once, on first read of RadioOptions, from the semicolon-separated AdditionalInfo.
        /// </summary>
        private ObservableCollection<OptionViewModel> _radioOptions = null;
        private bool _isSelectedToShowVariables = false;
        #endregion

        #region constructor
        /// <summary>
        /// Builds a file type from configuration values. visible and enabled go through bool.Parse,
        /// so only "true" or "false" in any letter case is accepted and anything else throws
        /// FormatException.
        /// </summary>
        public FileType(Population population, string FileTypeID, string visible, string selectwith, string notselectablewith, string mappingVariables, string enabled, string Name, string additionalInfo, int index, int order)
        {
            _population = population;
            _ID = FileTypeID;
            _selectWith = selectwith;
            _visible = bool.Parse(visible);
            _notSelectableWith = notselectablewith;
            _enabled = bool.Parse(enabled);
            _name = Name;
            _additionalInfo = additionalInfo;
            _index = index;
            _order = order;
            _isMergedFileType = _ID.Length > 3;
            // Split always returns at least one element, e.g. "a,b" gives ["a","b"] and an empty
            // string gives one empty entry, so the mapping list is never empty after this
            // constructor.
            string[] values = mappingVariables.Split(new char[] { ',' });

            _mappingVariables.AddRange(values);
            // Fills the study pattern's placeholders: each FileTypeVariable token becomes this ID
            // and each PopulationVariable token becomes the survey ID, e.g. "x1s" and "CY07".
            _filenamePattern = Population.Survey.Study.FilePattern.Replace(Repository.StudyResource.FileTypeVariable, _ID).Replace(Repository.StudyResource.PopulationVariable, Population.Survey.ID);
            // A survey with an alternate ID gets a second pattern, and from the start file names
            // are built with IDAlt.
            if (Population.Survey.IDAlt != string.Empty)
            {
                _alternatFilenamePattern = Population.Survey.Study.FilePattern.Replace(Repository.StudyResource.FileTypeVariable, _ID).Replace(Repository.StudyResource.PopulationVariable, Population.Survey.IDAlt);
                _useAlternateIDForFile = true;
            }
        }

        /// <summary>
        /// Clones a template type for a population and registers the one file passed in.
        /// Configuration, patterns and the alternate-ID flag are copied from the template, while
        /// countries, file names and variables start empty, so the clone loads its own metadata.
        /// </summary>
        public FileType(Population population, FileType type, string file)
        {
            _population = population;
            _ID = type._ID;
            _selectWith = type.SelectWith;
            _visible = type.Visible;
            _enabled = type.Enabled;
            _notSelectableWith = type._notSelectableWith;
            _name = type.Name;
            _additionalInfo = type.AdditionalInfo;
            _index = type.Index;
            _order = type.Order;
            _isMergedFileType = _ID.Length > 3;
            _mappingVariables.AddRange(type.MappingVariables);
            _filenamePattern = type.FilenamePattern;
            _alternatFilenamePattern = type.AlternatFilenamePattern;
            _useAlternateIDForFile = type.UseAlternateIDForFile;

            // The country code comes from the pattern's CNT group. When FindCountry returns null,
            // the file is ignored and nothing is recorded.
            Country country = StudyReferenceContext.GetInstance().FindCountry(GetCountry(file));
            if (country != null)
            {
                Countries.Add(country);
                // The ".SAV" test ignores case through ToUpper. Those names lose their first 9
                // characters and all others lose 8, e.g. "abcdefghijk.sav" keeps "jk.sav". A
                // shorter name makes Substring throw ArgumentOutOfRangeException.
                if (file.ToUpper().EndsWith(".SAV"))
                {
                    _filenames.Add(country.ID, file.Substring(9));
                }
                else
                {
                    _filenames.Add(country.ID, file.Substring(8));
                }
                // IDBCountries is shared by all file types of the population; the Contains check
                // keeps each country in it once.
                if (!Population.IDBCountries.Contains(country))
                {
                    Population.IDBCountries.Add(country);
                }
            }
        }

        /// <summary>
        /// Registers one more country file on an existing file type, using the same matching,
        /// prefix cutting and shared-list update as the cloning constructor.
        /// </summary>
        public void AddCountry(string file)
        {
            Country country = StudyReferenceContext.GetInstance().FindCountry(GetCountry(file));
            if (country != null)
            {
                Countries.Add(country);
                if (file.ToUpper().EndsWith(".SAV"))
                {
                    _filenames.Add(country.ID, file.Substring(9));
                }
                else
                {
                    _filenames.Add(country.ID, file.Substring(8));
                }
                if (!Population.IDBCountries.Contains(country))
                {
                    Population.IDBCountries.Add(country);
                }
            }
        }

        #endregion

        #region publicproperties
        public Population Population
        {
            get { return _population; }
        }

        public string ID
        {
            get { return _ID; }
        }

        /// <summary>
        /// Returns the same value as ID.
        /// </summary>
        public string Source
        {
            get { return _ID; }
        }

        public DataMergePopulationEnum NumericPopulation { get; set; }

        public string Name
        {
            get { return _name; }
        }

        public string AdditionalInfo
        {
            get { return _additionalInfo; }
        }

        /// <summary>
        /// Raises PropertyChanged only when the value really changes.
        /// </summary>
        public bool RadioButtonsExpanded
        {
            get { return _radioButtonsExpanded; }

            set
            {
                if (_radioButtonsExpanded != value)
                {
                    _radioButtonsExpanded = value;
                    OnPropertyChanged("RadioButtonsExpanded");
                }
            }
        }

        /// <summary>
        /// Built lazily and cached. An empty AdditionalInfo gives an empty collection. "A;B;C"
        /// gives three options numbered 1 to 3, and only the first gets true as its third
        /// constructor argument.
        /// </summary>
        public ObservableCollection<OptionViewModel> RadioOptions
        {
            get
            {
                if (_radioOptions == null)
                {
                    if (string.IsNullOrEmpty(AdditionalInfo))
                    {
                        _radioOptions = new ObservableCollection<OptionViewModel>();
                        return _radioOptions;
                    }

                    List<string> infos = new List<string>(AdditionalInfo.Split(new char[] { ';' }));
                    _radioOptions = new ObservableCollection<OptionViewModel>();
                    for (int i = 0; i < infos.Count; i++)
                    {
                        OptionViewModel option = new OptionViewModel(i + 1, infos[i], 0 == i, this);
                        _radioOptions.Add(option);
                    }
                }
                return _radioOptions;
            }
        }

        /// <summary>
        /// Raises RadioOptionSelected with this file type as the first argument; with no handlers
        /// attached, nothing happens.
        /// </summary>
        public void OnRadioOptionSelected(OptionViewModel selectedOption)
        {
            RadioOptionSelected?.Invoke(this, selectedOption);
        }

        public event Action<FileType, OptionViewModel> RadioOptionSelected;

        public int Index
        {
            get { return _index; }
        }

        public int Order
        {
            get { return _order; }
        }

        public bool Visible
        {
            get { return _visible; }
        }

        public bool Enabled
        {
            get { return _enabled; }
        }

        /// <summary>
        /// For surveys "CY07" and "CY03", the x2s type gets a suffix. For "CY12", x2s gets the same
        /// suffix and x1s gets a different one. Every other case returns the bare ID. All
        /// comparisons are case-sensitive.
        /// </summary>
        public string TooltipFileType
        {
            get
            {
                if (Population.Survey.ID == "CY07" || Population.Survey.ID == "CY03")
                {
                    if (ID== EnFileTypeIDs.x2s)
                    {
                        return ID + " (not in CY07 US dataset)";
                    }
                    else
                    {
                        return ID;
                    }
                    
                }
                else if (Population.Survey.ID == "CY12")
                {
                    if (ID == EnFileTypeIDs.x2s)
                    {
                        return ID + " (not in CY07 US dataset)";
                    }
                    else if (ID == EnFileTypeIDs.x1s)
                    {
                        return ID + " Contextual Questionnaire Scored File";
                    }
                    else
                    {
                        return ID;
                    }
                }
                else
                {
                    return ID;
                }
                   
            }
        }

        /// <summary>
        /// Unlike RadioButtonsExpanded, this raises PropertyChanged even when the value is
        /// unchanged.
        /// </summary>
        public EnIDBFileVariableSorting Sorting
        {
            get { return _sorting; }

            set
            {
                _sorting = value;
                OnPropertyChanged("Sorting");
            }
        }

        public string NotSelectableWith
        {
            get { return _notSelectableWith; }
        }

        public string SelectWith
        {
            get { return _selectWith; }
        }

        public string FileExtension
        {
            get { return _extension; }
        }

        public string FilenamePattern
        {
            get { return _filenamePattern; }
        }

        public string AlternatFilenamePattern
        {
            get { return _alternatFilenamePattern; }
        }

        public bool UseAlternateIDForFile
        {
            get { return _useAlternateIDForFile; }
        }

        public bool IsMergedFileType
        {
            get { return _isMergedFileType; }
        }

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public bool IsSelectedToShowVariables
        {
            get { return _isSelectedToShowVariables; }
            set
            {
                _isSelectedToShowVariables = value;
                OnPropertyChanged("IsSelectedToShowVariables");
            }
        }
        /// <summary>
        /// The test for "D" is case-sensitive, so "x2D" counts as a linkage type, while "x2d" only
        /// counts if it equals "x5d2".
        /// </summary>
        public bool IsLinkageFileType
        {
            get
            {
                if (this.ID.Contains("D") || this.ID == "x5d2")
                    return true;
                return false;
            }
        }

        public ArrayList MappingVariables
        {
            get { return _mappingVariables; }
        }

        /// <summary>
        /// Appends every entry followed by del, then removes the last delimiter, e.g. ["a","b"]
        /// with ';' gives "a;b". An empty list would make Remove(-1, 1) throw.
        /// </summary>
        public string GetMappingVariableString(char del)
        {
            StringBuilder str = new StringBuilder();
            foreach (object item in _mappingVariables)
            {
                str.Append(item.ToString());
                str.Append(del);
            }
            str.Remove(str.Length - 1, 1);
            return str.ToString();
        }

        public string Parent
        {
            get { return _parent; }
        }

        public string[] Child
        {
            get { return _child; }
        }

        public string AttributeFile
        {
            get { return _attributeFile; }
        }

        /// <summary>
        /// The field is set and announced before EnabledVariables runs, so CanBeSelected and
        /// CheckMissingCountries already see this type as selected. When selection fails, the field
        /// is reset directly instead of through the setter, which raises no PropertyChanged for the
        /// revert and does not run the deselect branch again.
        /// </summary>
        public bool Selected
        {
            get
            {
                return _selected;
            }

            set
            {
                _selected = value;
                OnPropertyChanged("Selected");
                if (_selected)
                {
                    try
                    {
                        EnabledVariables();
                        if (!string.IsNullOrEmpty(AdditionalInfo))
                        {
                            RadioButtonsExpanded = true;
                            // Index 0 exists because a non-empty AdditionalInfo always yields at
                            // least one option.
                            RadioOptions[0].IsChecked = true;
                            OnPropertyChanged("RadioButtonsExpanded");
                        }
                    }
                    catch (LinkageFileTypeNotAvailableException ex)
                    {
                        MessageBox.Show(ex.Message, Resource.MessageBox_Information, MessageBoxButton.OK, MessageBoxImage.Information);
                        DisabledVariables();
                        _selected = false;
                    }
                    catch (ApplicationException ex)
                    {
                        MessageBox.Show(ex.Message, Resource.MessageBox_Information, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    catch (FileTypeNotAvailableException ex)
                    {
                        MessageBox.Show(ex.Message, Resource.MessageBox_Information, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    catch (FileTypeNotSelectableException ex)
                    {
                        MessageBox.Show(ex.Message, Resource.MessageBox_Information, MessageBoxButton.OK, MessageBoxImage.Information);
                        DisabledVariables();
                        _selected = false;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, Resource.MessageBox_Information, MessageBoxButton.OK, MessageBoxImage.Information);
                        DisabledVariables();
                        _selected = false;
                    }
                }
                else
                {
                    // Deselects this type's variables, may disable the linked type, then collapses
                    // the radio options and unchecks each one.
                    DisabledVariables();
                    if (!string.IsNullOrEmpty(AdditionalInfo))
                    {
                        RadioButtonsExpanded = false;
                        foreach (var option in RadioOptions)
                        {
                            option.IsChecked = false;
                        }
                        OnPropertyChanged("RadioButtonsExpanded");
                    }
                }
            }
        }

        /// <summary>
        /// Reads Population.FileTypes, so every file type of the population must already be in that
        /// list.
        /// </summary>
        public bool CanBeSelected
        {
            get
            {
                if (SelectWith != string.Empty && this.Population.FileTypes.Where(IsSelect) == null)
                {
                    throw new LinkageFileTypeNotAvailableException();
                }

                // Returns false when any selected file type lists this ID in its
                // NotSelectableWith. The test is a substring match, so an ID "x1" would also match
                // a list "x1s,x2s". The Selected setter sets its field first, so this type is
                // itself among the selected ones here.
                IEnumerable<FileType> preselected = this.Population.FileTypes.Where(ft => ft.Selected);
                foreach (FileType file in preselected)
                {
                    if (file.NotSelectableWith.Contains(this.ID))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Created on first access, so readers never get null through this property.
        /// </summary>
        public ObservableCollection<Country> Countries
        {
            get
            {
                if (_countries != null)
                {
                    return _countries;
                }

                return _countries = new ObservableCollection<Country>();
            }
        }
        #endregion


        #region private function
        /// <summary>
        /// Runs when a type is selected. It loads the variables, preselects the sampling and score
        /// variables, selects the linked type, then checks country coverage. Any exception it
        /// throws goes to the Selected setter, which decides whether the selection stays.
        /// </summary>
        private void EnabledVariables()
        {
            if (CanBeSelected)
            {
                // Shows a wait cursor for the possibly slow metadata read and restores it when the
                // using block ends.
                using (OtherCursor.Wait)
                {
                    GetVariables();
                }
                // Variables of type ID are not preselected; only the Unknown, Jacknife, Weight and
                // ReplicateWeight entries of the combined list are.
                foreach (IDBFileVariable idVariable in GetIDAndSamplingVariables())
                {
                    if (idVariable.Type == EnIDBFileVariableTypes.Unknown
                        || idVariable.Type == EnIDBFileVariableTypes.Jacknife
                        || idVariable.Type == EnIDBFileVariableTypes.Weight
                        || idVariable.Type == EnIDBFileVariableTypes.ReplicateWeight)
                    {
                        idVariable.Selected = true;
                    }
                }
                foreach (IDBFileVariable idVariable in GetScoreVariables())
                {
                    idVariable.Selected = true;
                }

                // Selects the file type whose ID equals SelectWith through its own Selected
                // setter, so that type runs its own EnabledVariables and reports its own errors.
                if (this.SelectWith != string.Empty)
                {
                    FileType ft = this.Population.FileTypes.Where(Isx2d).FirstOrDefault();
                    if (ft == null)
                    {
                        throw new LinkageFileTypeNotAvailableException();
                    }
                    ft.Selected = true;
                    // Only when the link points to x2d or x2d_Tsm (compared in lower case) are all
                    // of the linked type's variables selected as well.
                    if (this.SelectWith.ToLower() == EnFileTypeIDs.x2d || this.SelectWith.ToLower() == EnFileTypeIDs.x2d_Tsm)
                    {
                        foreach (IDBFileVariable idVariable in ft.GetVariables())
                        {
                            idVariable.Selected = true;
                        }
                    }

                    //Additional Complexity for PISA
                    if (this.ID.ToLower() == EnFileTypeIDs.pv)
                    {
                        if (string.IsNullOrEmpty(this.AdditionalInfo))
                        {
                            // With no AdditionalInfo, the pv type takes back the linked type's
                            // first Jacknife variable and all its Unknown variables. If there is
                            // no Jacknife variable, FirstOrDefault returns null and the resulting
                            // exception reaches the setter's general catch, which deselects this
                            // type.
                            ft.GetIDAndSamplingVariables().Where(v => v.Type == EnIDBFileVariableTypes.Jacknife).FirstOrDefault().Selected = false;
                            foreach (IDBFileVariable unknownVariable in ft.GetIDAndSamplingVariables().Where(v => v.Type == EnIDBFileVariableTypes.Unknown))
                            {
                                unknownVariable.Selected = false;
                            }
                        }
                    }
                    else if (this.ID.ToLower() == EnFileTypeIDs.sc)
                    {
                        if (string.IsNullOrEmpty(this.AdditionalInfo))
                        {
                            // With no AdditionalInfo, the sc type deselects the linked type's
                            // variables named WEIGHT and AGE, matched ignoring case; a missing one
                            // fails the same way as the Jacknife case above.
                            ft.GetIDAndSamplingVariables().Where(v => v.Name.ToUpper() == "WEIGHT").FirstOrDefault().Selected = false;
                            ft.GetIDAndSamplingVariables().Where(v => v.Name.ToUpper() == "AGE").FirstOrDefault().Selected = false;
                        }
                    }
                }
                // Runs last, so its exceptions arrive after all variables above have been
                // selected.
                CheckMissingCountries();
            }
            else
            {
                throw new FileTypeNotSelectableException();
            }
        }

        /// <summary>
        /// Clears Selected on every variable of this type. For linked types it then looks at a
        /// peer: x2d checks the x2d_Tsm type and x2d_Tsm checks the x5d type. When that peer is
        /// missing or not selected, the type whose ID equals SelectWith is disabled too.
        /// </summary>
        private void DisabledVariables()
        {
            foreach (IDBFileVariable idVariable in _allVariables)
            {
                idVariable.Selected = false;
            }
            if (this.SelectWith != string.Empty)
            {
                FileType ft = null;
                if (this.ID == EnFileTypeIDs.x2d)
                {
                    ft = this.Population.FileTypes.Where(f => f.ID == EnFileTypeIDs.x2d_Tsm).FirstOrDefault();
                }
                else if (this.ID == EnFileTypeIDs.x2d_Tsm)
                {
                    ft = this.Population.FileTypes.Where(f => f.ID == EnFileTypeIDs.x5d).FirstOrDefault();
                }
                if (ft == null || !ft.Selected)
                {
                    FileType tsmFileType = this.Population.FileTypes.Where(Isx2d_Tsm).FirstOrDefault();
                    if (tsmFileType != null)
                    {
                        tsmFileType.DisabledVariables();
                        // Sets the field directly, so the linked type raises no PropertyChanged
                        // and does not run its deselect branch.
                        tsmFileType._selected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live collection, not a copy, so callers see and change the same variable
        /// objects this type holds.
        /// </summary>
        public ObservableCollection<IDBFileVariable> GetVariables()
        {
            LoadData(ProjectManager.Instance.DataDirectory);

            return _allVariables;
        }

        /// <summary>
        /// Returns a new collection with the background variables first and then the score
        /// variables; the variable objects themselves are shared with this type.
        /// </summary>
        public ObservableCollection<IDBFileVariable> GetBackgroundAndScoreVariables()
        {
            LoadData(ProjectManager.Instance.DataDirectory);
            ObservableCollection<IDBFileVariable> vars = new ObservableCollection<IDBFileVariable>();
            if (_backgroundVariables != null)
            {
                foreach (IDBFileVariable idVar in _backgroundVariables)
                {
                    vars.Add(idVar);
                }
            }
            if (_scoreVariables != null)
            {
                foreach (IDBFileVariable idVar in _scoreVariables)
                {
                    vars.Add(idVar);
                }
            }
            return vars;
        }

        /// <summary>
        /// Returns a new collection holding the score variables and score groups, in load order.
        /// </summary>
        public ObservableCollection<IDBFileVariable> GetScoreVariables()
        {
            LoadData(ProjectManager.Instance.DataDirectory);
            ObservableCollection<IDBFileVariable> vars = new ObservableCollection<IDBFileVariable>();
            if (_scoreVariables != null)
            {
                foreach (IDBFileVariable idVar in _scoreVariables)
                {
                    vars.Add(idVar);
                }
            }
            return vars;
        }

        /// <summary>
        /// Order of the result is ID, weight, replicate weight, then Jacknife variables;
        /// EnabledVariables relies on this list to find sampling variables by type.
        /// </summary>
        public ObservableCollection<IDBFileVariable> GetIDAndSamplingVariables()
        {
            LoadData(ProjectManager.Instance.DataDirectory);
            ObservableCollection<IDBFileVariable> vars = new ObservableCollection<IDBFileVariable>(_idVariables);
            if (_weightVariables != null)
            {
                foreach (IDBFileVariable idVar in _weightVariables)
                {
                    vars.Add(idVar);
                }
            }
            if (_replicatePseudovariableVariables != null)
            {
                foreach (IDBFileVariable idVar in _replicatePseudovariableVariables)
                {
                    vars.Add(idVar);
                }
            }
            if (_jacknifeVariables != null)
            {
                foreach (IDBFileVariable idVar in _jacknifeVariables)
                {
                    vars.Add(idVar);
                }
            }
            return vars;
        }

        /// <summary>
        /// Same as GetIDAndSamplingVariables but without the ID variables.
        /// </summary>
        public ObservableCollection<IDBFileVariable> GetWeightAndJackknifingVariables()
        {
            LoadData(ProjectManager.Instance.DataDirectory);
            ObservableCollection<IDBFileVariable> vars = new ObservableCollection<IDBFileVariable>();
            if (_weightVariables != null)
            {
                foreach (IDBFileVariable idVar in _weightVariables)
                {
                    vars.Add(idVar);
                }
            }
            if (_replicatePseudovariableVariables != null)
            {
                foreach (IDBFileVariable idVar in _replicatePseudovariableVariables)
                {
                    vars.Add(idVar);
                }
            }
            if (_jacknifeVariables != null)
            {
                foreach (IDBFileVariable idVar in _jacknifeVariables)
                {
                    vars.Add(idVar);
                }
            }
            return vars;
        }

        /// <summary>
        /// Weight and replicate weight variables only; Jacknife variables are left out.
        /// </summary>
        public ObservableCollection<IDBFileVariable> GetWeightVariables()
        {
            LoadData(ProjectManager.Instance.DataDirectory);
            ObservableCollection<IDBFileVariable> vars = new ObservableCollection<IDBFileVariable>();
            if (_weightVariables != null)
            {
                foreach (IDBFileVariable idVar in _weightVariables)
                {
                    vars.Add(idVar);
                }
            }

            if (_replicatePseudovariableVariables != null)
            {
                foreach (IDBFileVariable idVar in _replicatePseudovariableVariables)
                {
                    vars.Add(idVar);
                }
            }
            return vars;
        }

        /// <summary>
        /// Tries the main pattern first. Whenever the alternate pattern is tried, the alternate-ID
        /// flag is set, even if that match also fails. A match counts only when its CNT group names
        /// a known country, and the &amp;&amp; skips the lookup when nothing matched.
        /// </summary>
        public bool IsValidFile(string file)
        {
            Match match = null;
            match = GetRegEx(_filenamePattern).Match(file);
            bool isValid = match.Success;
            if (!isValid && _alternatFilenamePattern != string.Empty)
            {
                match = GetRegEx(_alternatFilenamePattern).Match(file);
                isValid = match.Success;
                _useAlternateIDForFile = true;
            }
            isValid = isValid && StudyReferenceContext.GetInstance().FindCountry(match.Groups["CNT"].Value) != null;
            return isValid;
        }

        /// <summary>
        /// Compares the population's selected countries with the countries that have a file for
        /// this type. For example, with A, B and C selected and only A available, it throws
        /// FileTypeNotAvailableException with "B,C". When no selected country is available, it
        /// throws FileTypeNotSelectableException. Since 0 equals 0, this also happens when no
        /// country is selected at all.
        /// </summary>
        public void CheckMissingCountries()
        {
            StringBuilder countryNames;
            ObservableCollection<Country> unavailableCountryList = new ObservableCollection<Country>();
            ObservableCollection<Country> idbCountryList = this.Population.IDBCountries;
            ObservableCollection<Country> selectedCountryList = new ObservableCollection<Country>();
            countryNames = new StringBuilder();
            foreach (Country country in idbCountryList)
            {
                if (country.Selected)
                {
                    if (!IsCountryAvailable(country.ID))
                    {
                        countryNames.Append(country.Name);
                        countryNames.Append(',');
                        unavailableCountryList.Add(country);
                    }
                    selectedCountryList.Add(country);
                }
            }
            string unavailableCountryString = string.Empty;
            // Drops the trailing comma, e.g. "B,C," becomes "B,C".
            if (countryNames.ToString().EndsWith(","))
            {
                unavailableCountryString = countryNames.ToString().Substring(0, countryNames.ToString().Length - 1);
            }
            if (unavailableCountryList.Count == selectedCountryList.Count)
            {
                throw new FileTypeNotSelectableException(true);
            }
            else if (unavailableCountryList.Count > 0)
            {
                throw new FileTypeNotAvailableException(this.ID, unavailableCountryString);
            }
        }

        /// <summary>
        /// Looks for "&lt;ID&gt;_&lt;surveyID&gt;&lt;extension&gt;", e.g. "x1s_CY07" plus the
        /// extension, then for the IDAlt form, and reads the metadata of one variable from the
        /// first hit. It returns null when neither file exists. SetDataSource points the shared
        /// provider engine at that file, so it stays the engine's source afterwards.
        /// </summary>
        public IVariableInfo GetVariableInfo(string variablename)
        {
            string popuID = this.Population.Survey.ID;
            string dataDir = ProjectManager.Instance.DataDirectory;
            string extension = string.Empty;
            // The extension follows the selected provider's name: the Paradox name uses the first
            // entry of IDBFileExtensions, the SPSS name uses the SPSS data extension, and any
            // other provider uses the SAS one.
            if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == Resource.ParadoxDataProviderName)
            {
                extension = Resource.IDBFileExtensions[0];
            }
            else if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == Resource.SpssDataProviderName)
            {
                extension = Resource.FileExtension_SpssData;
            }
            else
            {
                extension = Resource.FileExtension_SasData;
            }
            StringCollection fileList = FileUtility.SearchDirectory(dataDir, _ID + "_" + popuID + extension, false, SearchResult.Path);

            if (fileList.Count == 0 && this.Population.Survey.IDAlt != string.Empty)
            {
                fileList = FileUtility.SearchDirectory(dataDir, _ID + "_" + this.Population.Survey.IDAlt + extension, false, SearchResult.Path);
            }

            if (fileList.Count != 0)
            {
                IDataProviderEngine engine = ProjectManager.Instance.SelectedDataProvider.DataProviderEngine;
                ((IMetaDataProvider)engine).SetDataSource(fileList[0]);
                return ((IMetaDataProvider)engine).GetVariableInfo(variablename);
            }

            return null;
        }

        /// <summary>
        /// Joins ID, country, survey ID (or IDAlt when the flag is set) and the stored name tail,
        /// e.g. "x1s", "AUS", "CY07" and "rest" give "x1sAUSCY07rest". When the country has no
        /// entry, TryGetValue yields null and string.Format renders it as nothing.
        /// </summary>
        public string GetFilenameWithoutExtension(string country)
        {
            string fileName = string.Empty;
            string fileNameExtension = string.Empty;
            if (_useAlternateIDForFile)
            {
                _filenames.TryGetValue(country, out fileNameExtension);
                fileName = string.Format("{0}{1}{2}{3}", _ID, country, Population.Survey.IDAlt, fileNameExtension);
            }
            else
            {
                _filenames.TryGetValue(country, out fileNameExtension);
                fileName = string.Format("{0}{1}{2}{3}", _ID, country, Population.Survey.ID, fileNameExtension);
            }
            return fileName;
        }

        /// <summary>
        /// Sets Selected only on variables held by this type; others are skipped. Members nested
        /// inside a score group are not in these collections, so they are skipped too. A variable
        /// found in several collections just gets the same value several times.
        /// </summary>
        public void SelectVariables(List<IDBFileVariable> variables)
        {
            foreach (IDBFileVariable v in variables)
            {
                if (_allVariables.Contains(v))
                {
                    v.Selected = true;
                }
                if (_idVariables.Contains(v))
                {
                    v.Selected = true;
                }

                if (_backgroundVariables.Contains(v))
                {
                    v.Selected = true;
                }

                if (_scoreVariables.Contains(v))
                {
                    v.Selected = true;
                }

                if (_weightVariables.Contains(v))
                {
                    v.Selected = true;
                }

                if (_jacknifeVariables.Contains(v))
                {
                    v.Selected = true;
                }

                if (_replicatePseudovariableVariables.Contains(v))
                {
                    v.Selected = true;
                }
            }
        }

        /// <summary>
        /// Mirror of SelectVariables that clears Selected, with the same membership rules.
        /// </summary>
        public void DeselectVariables(List<IDBFileVariable> variables)
        {
            foreach (IDBFileVariable v in variables)
            {
                if (_allVariables.Contains(v))
                {
                    v.Selected = false;
                }
                if (_idVariables.Contains(v))
                {
                    v.Selected = false;
                }

                if (_backgroundVariables.Contains(v))
                {
                    v.Selected = false;
                }

                if (_scoreVariables.Contains(v))
                {
                    v.Selected = false;
                }

                if (_weightVariables.Contains(v))
                {
                    v.Selected = false;
                }

                if (_jacknifeVariables.Contains(v))
                {
                    v.Selected = false;
                }

                if (_replicatePseudovariableVariables.Contains(v))
                {
                    v.Selected = false;
                }
            }
        }

        /// <summary>
        /// Writes isAnalysisVar into Selected. AddVariable puts every weight and replicate variable
        /// into _allVariables too, so membership in _allVariables alone decides which variables
        /// change.
        /// </summary>
        public void SetIsAnalysisVariableFlag(List<IDBFileVariable> variables, bool isAnalysisVar)
        {
            foreach (var v in variables)
            {
                if (_allVariables.Contains(v))
                {
                    v.Selected = isAnalysisVar;
                }
                if (_weightVariables.Contains(v))
                {
                    v.Selected = isAnalysisVar;
                }

                if (_replicatePseudovariableVariables.Contains(v))
                {
                    v.Selected = isAnalysisVar;
                }
            }
        }
        #endregion

        #region privatefunction
        /// <summary>
        /// Uses the same pattern order as IsValidFile but does not touch the alternate-ID flag.
        /// When neither pattern matches, the CNT group of the failed match gives an empty string.
        /// </summary>
        private string GetCountry(string filename)
        {
            Match match = null;
            match = GetRegEx(_filenamePattern).Match(filename);
            if (!match.Success && _alternatFilenamePattern != string.Empty)
            {
                match = GetRegEx(_alternatFilenamePattern).Match(filename);
            }
            return match.Groups["CNT"].Value;
        }

        /// <summary>
        /// Builds a new Regex on every call. IgnorePatternWhitespace makes unescaped spaces in the
        /// pattern insignificant and lets '#' start a comment, so study patterns must escape both.
        /// </summary>
        private Regex GetRegEx(string pattern)
        {
            RegexOptions options = RegexOptions.None;
            options |= RegexOptions.IgnoreCase;
            options |= RegexOptions.Multiline;
            options |= RegexOptions.IgnorePatternWhitespace;
            options |= RegexOptions.CultureInvariant;

            try
            {
                return new Regex(pattern, options);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Compares IDs ignoring case by lowering both sides.
        /// </summary>
        private bool IsCountryAvailable(string id)
        {
            foreach (Country country in _countries)
            {
                if (country.ID.ToLower() == id.ToLower())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the variable list once. It returns early when variables are already loaded, when
        /// no data directory is set, or when an earlier read returned no array. It finds the data
        /// file, asks the provider for names and labels, then turns each row into a variable or
        /// adds it to a score group.
        /// </summary>
        private void LoadData(string dataDir)
        {
            if (_allVariables != null && _allVariables.Count > 0)
            {
                return;
            }
            if (dataDir == string.Empty || this._isDataLoaded)
            {
                return;
            }

            string popuID = this.Population.Survey.ID;
            string extension = string.Empty;
            if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == Resource.ParadoxDataProviderName)
            {
                extension = Resource.IDBFileExtensions[0];
            }
            else if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == Resource.SpssDataProviderName)
            {
                extension = Resource.FileExtension_SpssData;
            }
            else
            {
                extension = Resource.FileExtension_SasData;
            }
            // Same file naming as GetVariableInfo: "<ID>_<surveyID><extension>" first, then the
            // IDAlt form.
            StringCollection fileList = FileUtility.SearchDirectory(dataDir, _ID + "_" + popuID + extension, false, SearchResult.Path);
            if (fileList.Count == 0)
            {
                if (this.Population.Survey.IDAlt != string.Empty)
                {
                    fileList = FileUtility.SearchDirectory(dataDir, _ID + "_" + this.Population.Survey.IDAlt + extension, false, SearchResult.Path);
                }
                if (fileList.Count == 0)
                {
                    // No file under either name; the Selected setter shows this message and keeps
                    // the selection.
                    throw new ApplicationException(Resource.ErrorMessage_NoFilesOfType + ": " + _ID);
                }
                else
                {
                    this._useAlternateIDForFile = true;
                }
            }

            string[,] array = null;
            IDataProviderEngine dataProviderEngine = ProjectManager.Instance.SelectedDataProvider.DataProviderEngine;
            ((IMetaDataProvider)dataProviderEngine).SetDataSource(fileList[0]);
            array = ((IMetaDataProvider)dataProviderEngine).GetVariables(true);
            if (array == null)
            {
                this._isDataLoaded = true;
                return;
            }

            // The validator is built from the study's VariableTypePattern, and each
            // IDBFileVariable uses it to set its Type. The row index is passed as the variable's
            // index, and the mapping flag comes from the configured mapping names.
            VariableTypeValidator validator = VariableTypeValidator.GetInstance(this.Population.Survey.Study.VariableTypePattern);
            IDBFileVariable var;
            int i = 0;
            for (i = 0; i < (array).GetLength(0); i++)
            {
                var = new IDBFileVariable(array[i, 0], array[i, 1], i, this.IsMappingVariable(array[i, 0]), true, validator, this);
                IDBFileVariableGroup group = null;

                // Score variables are grouped under a derived name chosen by ProjectManager's
                // selected study, while the group description below depends on this population's
                // study ID. Every rule cuts a fixed number of characters, so names that are too
                // short throw ArgumentOutOfRangeException.
                if (var.Type == EnIDBFileVariableTypes.Score)
                {
                    string variableName = string.Empty;
                    int offset = 0;
                    string variableDesription = string.Empty;
                    if (ProjectManager.Instance.SelectedStudy.Equals(Resource.CBA) || ProjectManager.Instance.SelectedStudy.Equals(Resource.CBA_ICCS))
                    {
                        // The name is lowercased, then its first two characters, "XYZ" and
                        // everything from index 3 are joined, e.g. "abcdefg" gives "abXYZdefg";
                        // index 2 is dropped.
                        variableName = string.Format("{0}XYZ{1}", var.Name.ToLower().Substring(0, 2), var.Name.ToLower().Substring(3, var.Name.Length - 3));
                    }
                    else if (ProjectManager.Instance.SelectedStudy.Equals(Resource.PIAAC))
                    {
                        if (var.Name.ToLower().Contains("weight"))
                        {
                            // "SCORE" plus the lowercased name without its last two characters,
                            // e.g. "weightab12" gives "SCOREweightab"; names without "weight" lose
                            // only one character, e.g. "pvlit1" gives "SCOREpvlit".
                            variableName = string.Format("SCORE{0}", var.Name.ToLower().Substring(0, var.Name.Length - 2));
                        }
                        else
                        {
                            variableName = string.Format("SCORE{0}", var.Name.ToLower().Substring(0, var.Name.Length - 1));
                        }
                    }
                    else if (ProjectManager.Instance.SelectedStudy.Equals(Resource.TIMSS))
                    {
                        // Drops the last character and appends "S", e.g. "abcd1" gives "abcdS".
                        variableName = string.Format("{0}S", var.Name.ToLower().Substring(0, var.Name.Length - 1));
                    }
                    else if (ProjectManager.Instance.SelectedStudy.Equals(Resource.TIMSSADVANCED))
                    {
                        // First four characters, "XYZ", then everything from index 5, e.g.
                        // "abcdefgh" gives "abcdXYZfgh".
                        variableName = string.Format("{0}XYZ{1}", var.Name.ToLower().Substring(0, 4), var.Name.ToLower().Substring(5));
                    }
                    else if (ProjectManager.Instance.SelectedStudy.Equals(Resource.PISA) && ProjectManager.Instance.SelectedSurvey == "CY15")
                    {
                        // The second-to-last character of the unlowered name picks the suffix:
                        // "abcR1" gives "abcS", "abcP1" gives "abcSUPPLEMENT", "abcD1" gives
                        // "abcSIMPLE", and anything else gives "abcS".
                        string lastCharacter = var.Name.Substring(var.Name.Length - 2, 1);
                        switch (lastCharacter)
                        {
                            case "R":
                                variableName = string.Format("{0}S", var.Name.ToLower().Substring(0, var.Name.Length - 2));
                                break;
                            case "P":
                                variableName = string.Format("{0}SUPPLEMENT", var.Name.ToLower().Substring(0, var.Name.Length - 2));
                                break;
                            case "D":
                                variableName = string.Format("{0}SIMPLE", var.Name.ToLower().Substring(0, var.Name.Length - 2));
                                break;
                            default:
                                variableName = string.Format("{0}S", var.Name.ToLower().Substring(0, var.Name.Length - 2));
                                break;
                        }                           
                    }
                    else
                    {
                        // Default rule: drop two characters and append "S", e.g. "abc12" gives
                        // "abcS".
                        variableName = string.Format("{0}S", var.Name.ToLower().Substring(0, var.Name.Length - 2));
                    }

                    // Later members of a group find it by the derived name, ignoring case, and are
                    // only added to its VariableGroup; they are never added to the category
                    // collections.
                    if (_allVariables.Where(v => v.Name.ToLower() == variableName.ToLower()).Any())
                    {
                        group = _allVariables.Where(v => v.Name.ToLower() == variableName.ToLower()).FirstOrDefault() as IDBFileVariableGroup;
                        group.VariableGroup.Add(var);
                    }
                    else
                    {
                        // offset is where the uppercased label contains LABEL_REPLICATE_VARIABLE,
                        // or else LABEL_REPLICATE_VARIABLE_ALT, and -1 when the label is empty or
                        // has neither.
                        if (array[i, 1] == null || array[i, 1].Length == 0)
                        {
                            offset = -1;
                        }
                        else
                        {
                            offset = array[i, 1].ToUpper(CultureInfo.InvariantCulture).IndexOf(Resource.LABEL_REPLICATE_VARIABLE) >= 0 ?
                                array[i, 1].ToUpper(CultureInfo.InvariantCulture).IndexOf(Resource.LABEL_REPLICATE_VARIABLE) :
                                array[i, 1].ToUpper(CultureInfo.InvariantCulture).IndexOf(Resource.LABEL_REPLICATE_VARIABLE_ALT);
                        }

                        // Study "ALL" builds its description whatever the offset is: survey "FL04"
                        // takes the label from offset, and other surveys take the label minus its
                        // last character.
                        if (this.Population.Survey.Study.ID == "ALL")
                        {
                            if (ProjectManager.Instance.SelectedSurvey == "FL04")
                            {
                                variableDesription = string.Format("{0} is variable specific", array[i, 1].Substring(offset));
                            }
                            else
                            {
                                variableDesription = string.Format("{0} is variable specific", array[i, 1].Substring(0, array[i, 1].Length - 1));
                            }
                        }
                        else if (offset > -1)
                        {
                            if (this.Population.Survey.Study.ID == "CBA")
                            {
                                string description = array[i, 1].Substring(offset);
                                // Cuts off the tail from offset plus three more characters, e.g. a
                                // 30-character label with offset 20 keeps the first 17 characters.
                                variableDesription = string.Format("{0} is variable specific", array[i, 1].Substring(0, array[i, 1].Length - description.Length - 3));
                            }
                            else if (this.Population.Survey.Study.ID == "PIAAC")
                            {
                                variableDesription = string.Format("{0} is specific to a content area", array[i, 1].Substring(0, offset));
                            }
                            else if (this.Population.Survey.Study.ID == "TIMSSADVANCED")
                            {
                                // Keeps the label text ending seven characters before the offset,
                                // e.g. offset 20 keeps the first 13 characters.
                                variableDesription = string.Format("{0} is specific to a content area", array[i, 1].Substring(0, offset - 7));
                            }
                            else
                            {
                                variableDesription = string.Format("{0} is variable specific", array[i, 1].Substring(offset));
                            }
                        }
                        else
                        {
                            // Labels without either marker get a fixed description.
                            variableDesription = string.Format("Replicate weight set variable");
                        }


                        // The group takes the uppercased derived name, position i + 4 and type
                        // Score, and goes into _allVariables and _scoreVariables. The variable
                        // that created it becomes its first member.
                        group = new IDBFileVariableGroup(variableName.ToUpper(), variableDesription, i + 4, EnIDBFileVariableTypes.Score, this);
                        AddVariable(group);
                        group.VariableGroup.Add(var);
                    }
                }
                else
                {
                    AddVariable(var);
                }
            }
        }

        /// <summary>
        /// Case-insensitive lookup among the configured mapping names.
        /// </summary>
        private bool IsMappingVariable(string variable)
        {
            foreach (object obj in _mappingVariables)
            {
                if (obj.ToString().ToLower() == variable.ToLower())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Files each variable into its category collection and into _allVariables. Background and
        /// Item share one collection, and a type not listed here, such as Unknown, is stored
        /// nowhere.
        /// </summary>
        private void AddVariable(IDBFileVariable variable)
        {
            switch (variable.Type)
            {
                case EnIDBFileVariableTypes.ID:
                    _idVariables.Add(variable);
                    _allVariables.Add(variable);
                    break;
                case EnIDBFileVariableTypes.Background:
                case EnIDBFileVariableTypes.Item:
                    _backgroundVariables.Add(variable);
                    _allVariables.Add(variable);
                    break;
                case EnIDBFileVariableTypes.Score:
                    _scoreVariables.Add(variable);
                    _allVariables.Add(variable);
                    break;
                case EnIDBFileVariableTypes.Weight:
                    _weightVariables.Add(variable);
                    _allVariables.Add(variable);
                    break;
                case EnIDBFileVariableTypes.ReplicateWeight:
                    _replicatePseudovariableVariables.Add(variable);
                    _allVariables.Add(variable);
                    break;
                case EnIDBFileVariableTypes.Jacknife:
                    _jacknifeVariables.Add(variable);
                    _allVariables.Add(variable);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Predicate for LINQ: true when the candidate's ID equals this type's SelectWith, compared
        /// case-sensitively.
        /// </summary>
        private bool IsSelect(FileType ft)
        {
            return ft.ID == SelectWith;
        }
        /// <summary>
        /// Used by EnabledVariables to find the linked type; it compares the candidate's ID with
        /// SelectWith, case-sensitively.
        /// </summary>
        private bool Isx2d(FileType ft)
        {
            return ft.ID == SelectWith;
        }

        /// <summary>
        /// Used by DisabledVariables to find the linked type to disable; it compares the
        /// candidate's ID with SelectWith, case-sensitively.
        /// </summary>
        private bool Isx2d_Tsm(FileType ft)
        {
            return ft.ID == SelectWith;
        }
    }
}
