/*
 * Loads the variable list of one data file into categorised observable collections and records
 * which variables are chosen for each analysis parameter. Init stores the file name and calls
 * PopulateParameters, which reads names and labels through the selected data provider. It folds
 * score variables into named groups and routes other variables and new groups through AddVariable
 * into the master list, one category list and a shared registry. GetVariableTypeValidator runs
 * before any variable is built and reads the file's IDBID value, which sets _idbID and
 * ProjectManager.Instance.SelectedStudy; both choose the grouping and labelling rules. The Select
 * and Deselect methods find variables in the registry by lowercased name and set their selection,
 * parameter type and a sort order from a counter shared with RecalculateSortIDs.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Parameter;
using LANTENOR.IDBAnalyzer.Contracts.Configuration;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.Contracts.Validators;
using LANTENOR.IDBAnalyzer.Shared.DPEngine;
using LANTENOR.TEMAS.Common.Guards;
using LANTENOR.IDBAnalyzer.AnalysisModule.Properties;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext
{
    /// <summary>
    /// Holds the loaded variables of one data file, grouped by variable type, together with the
    /// selection state that the analysis parameters build on; all lookups by name go through
    /// IDBMergeFileVariableRegistry rather than the local collections.
    /// </summary>
    public class IDBMergeFile
    {
        #region declarations
        /// <summary>
        /// Shared context taken from StudyReferenceContext.GetInstance; it supplies Countries and
        /// the studies list that GetVariableTypeValidator searches.
        /// </summary>
        private StudyReferenceContext _studyReferenceContext;
        /// <summary>
        /// File path set by Init; GetVariableTypeValidator and CheckValueLabel pass it to the data
        /// provider as the data source, so it must be set before either runs.
        /// </summary>
        private string _name = string.Empty;
        /// <summary>
        /// Set by the constructor or the IDBID setter, then overwritten by GetVariableTypeValidator
        /// with the value read from the file; its prefix picks the grouping, labelling and
        /// classification rules.
        /// </summary>
        private string _idbID = string.Empty;
        /// <summary>
        /// Supplies ParameterTypeCollection, which every Select method and SelectByParameterType
        /// search for the first parameter of a given type.
        /// </summary>
        private AnalyzeType _analyzeType;
        private AnalysisType _selectedAnalysisType;
        /// <summary>
        /// Master list: every variable or group passed to AddVariable lands here as well as in one
        /// category list, while single score variables that join a group are kept only inside that
        /// group.
        /// </summary>
        private ObservableCollection<IDBFileVariable> _variables = new ObservableCollection<IDBFileVariable>();
        /// <summary>
        /// AddVariable fills these lists by variable.Type: Item goes to filler, ID to
        /// identification, Background to analysis, Score to achievement scores, and Weight,
        /// Jacknife and ReplicateWeight to their own lists.
        /// </summary>
        private ObservableCollection<IDBFileVariable> _fillerVariables = new ObservableCollection<IDBFileVariable>();
        private ObservableCollection<IDBFileVariable> _identificationVariables = new ObservableCollection<IDBFileVariable>();
        private ObservableCollection<IDBFileVariable> _analysisVariables = new ObservableCollection<IDBFileVariable>();
        /// <summary>
        /// Holds score groups built by PopulateParameters; Init drops or trims them against the
        /// selected analysis type's Npv count.
        /// </summary>
        private ObservableCollection<IDBFileVariable> _analysisAchievementScores = new ObservableCollection<IDBFileVariable>();
        private ObservableCollection<IDBFileVariable> _weights = new ObservableCollection<IDBFileVariable>();
        private ObservableCollection<IDBFileVariable> _jacks = new ObservableCollection<IDBFileVariable>();
        private ObservableCollection<IDBFileVariable> _replicateWeights = new ObservableCollection<IDBFileVariable>();
        private Survey _survey;
        /// <summary>
        /// Set only when the provider returns no variable table; once true, PopulateParameters
        /// never loads again for this instance.
        /// </summary>
        private bool initHasBeenSuccsessful = false;
        /// <summary>
        /// Running counter shared by SelectVariable and RecalculateSortIDs; it only grows, so sort
        /// IDs reflect the order of selection across all parameter types.
        /// </summary>
        private int _analyzeParameterVariableSortID;
        #endregion

        #region ctor
        /// <summary>
        /// Binds the instance to an analyze type and the shared reference context; the file name
        /// and variables stay empty until Init is called.
        /// </summary>
        internal IDBMergeFile(AnalyzeType type)
        {
            _analyzeType = type;
            // Takes the shared instance, so every IDBMergeFile sees the same study and country
            // references.
            _studyReferenceContext = StudyReferenceContext.GetInstance();
        }
        /// <summary>
        /// Also presets the IDB identifier and analysis type; the identifier is used only if the
        /// file's IDBID value is missing, because GetVariableTypeValidator overwrites it.
        /// </summary>
        internal IDBMergeFile(AnalyzeType type, string id, AnalysisType analysisType)
            : this(type)
        {
            _idbID = id;
            _selectedAnalysisType = analysisType;
        }
        #endregion

        #region ----- IDataMergeFile Members -----
        /// <summary>
        /// Loads the file when analysisFileHasChanged is true, then always trims the score groups
        /// so each keeps exactly Npv members; groups with fewer members are removed from the lists,
        /// and the live master collection is returned.
        /// </summary>
        public ObservableCollection<IDBFileVariable> Init(string filename, bool analysisFileHasChanged)
        {
            // With false the existing collections are kept and only the trimming below runs again.
            if (analysisFileHasChanged)
            {
                // The scope is disposed when loading finishes or throws, so whatever it holds is
                // released on error too.
                using (OtherCursor.Wait)
                {
                    _name = filename;
                    // Name must be set first, because GetVariableTypeValidator inside this call
                    // reads it as the data source.
                    PopulateParameters(filename);
                }
            }

            //Remove extra CGR variable groups
            IDBFileVariableGroup resultingVariable = null;
            IDBFileVariableGroup width = null;
            int j;
            List<IDBFileVariable> toRemove;
            List<IDBFileVariable> toDelete = new List<IDBFileVariable>();
            List<string> CGRVariableGroups = new List<string>();
            // Sorts groups by size against Npv: with Npv "5", a group of 3 is marked for deletion,
            // a group of 5 is left alone and a group of 7 is marked for trimming; entries that are
            // not groups are skipped.
            foreach (IDBFileVariable e in _analysisAchievementScores)
            {
                resultingVariable = e as IDBFileVariableGroup;
                // Npv is a string parsed on each test, so a value that is not an integer throws
                // FormatException here.
                if (resultingVariable != null && resultingVariable.VariableGroup.Count < int.Parse(ProjectManager.Instance.SelectedAnalysisType.Npv))
                {
                    toDelete.Add(resultingVariable);
                }
                else if (resultingVariable != null && resultingVariable.VariableGroup.Count > int.Parse(ProjectManager.Instance.SelectedAnalysisType.Npv))
                {
                    CGRVariableGroups.Add(((IDBFileVariable)resultingVariable).Name);
                }

            }

            // Removal is done after the loop, because changing an ObservableCollection while
            // enumerating it throws InvalidOperationException.
            foreach (IDBFileVariable d in toDelete)
            {
                _analysisAchievementScores.Remove(d);
                // Dropped from the master list too; the registry is not touched here, so the group
                // can still be found by name.
                _variables.Remove(d);
            }


            toRemove = new List<IDBFileVariable>();
            // Groups are found again by name, since only names were recorded in the first pass.
            foreach (var groupName in CGRVariableGroups)
            {

                var matchingVariableGroup = _analysisAchievementScores.FirstOrDefault(x => x.Name == groupName);
                if (matchingVariableGroup != null)
                {
                    width = matchingVariableGroup as IDBFileVariableGroup;
                    if (width != null)
                    {
                        // Collects the members past the first Npv: with Npv 5 and 7 members,
                        // indices 5 and 6 are removed, leaving 5.
                        for (j = Int32.Parse(ProjectManager.Instance.SelectedAnalysisType.Npv); j < width.VariableGroup.Count; j++)
                        {
                            toRemove.Add(width.VariableGroup[j]);
                        }

                        // Removed after collecting, for the same enumeration reason as above.
                        foreach (IDBFileVariable h in toRemove)
                        {
                            width.VariableGroup.Remove(h);
                        }
                    }

                    // The list is reused for the next group, so it is emptied after each one.
                    toRemove.Clear();
                }

            }

            // Returns the field itself, so callers see later changes made to it.
            return Variables;
        }
        public StudyReferenceContext StudyReferenceContext
        {
            get
            {
                return _studyReferenceContext;
            }
        }
        public string Name
        {
            get
            {
                return _name;
            }
        }
        public string IDBID
        {
            get
            {
                return _idbID;
            }

            set
            {
                _idbID = value;
            }
        }
        public AnalysisType SelectedAnalysisType
        {
            get
            {
                return _selectedAnalysisType;
            }
        }
        public ObservableCollection<IDBFileVariable> Variables
        {
            get
            {
                return _variables;
            }
        }

        /// <summary>
        /// Clears only the Selected flag; SelectionType and AnalyzeParameterSortID keep their
        /// values until DeselectVariable runs.
        /// </summary>
        public void DeselectAllVariables()
        {
            for (int variableNameIndex = 0; variableNameIndex < _variables.Count; variableNameIndex++)
            {
                _variables[variableNameIndex].Selected = false;
            }
        }

        /// <summary>
        /// Marks each name as selected under the first dependent parameter in the analyze type; the
        /// parameter is looked up again for every name but is the same each time.
        /// </summary>
        public void SelectDependentVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                ParameterType parameter = null;

                // Either Dependent or DependentLogisticRegression qualifies, whichever comes first
                // in the collection.
                foreach (ParameterType p in _analyzeType.ParameterTypeCollection)
                {
                    if (p.Type == EnParameterTypeEnum.Dependent || p.Type == EnParameterTypeEnum.DependentLogisticRegression)
                    {
                        parameter = p;
                        break;
                    }
                }

                // An unknown name throws from SelectVariable, leaving the names before it selected
                // and the rest untouched.
                this.SelectVariable(variables[variableNameIndex], parameter);
            }
        }

        /// <summary>
        /// Clears every named variable whatever parameter type it was selected under;
        /// DeselectVariable throws on the first name not in the registry.
        /// </summary>
        public void DeselectDependentVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                this.DeselectVariable(variables[variableNameIndex]);
            }
        }


        /// <summary>
        /// Uses the first Dependent_NonPV or DependentLogReg_NonPV parameter for every name, in
        /// array order, so the sort IDs follow the order of the array.
        /// </summary>
        public void SelectDependentNonPVVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                ParameterType parameter = null;

                foreach (ParameterType p in _analyzeType.ParameterTypeCollection)
                {
                    // The first matching entry wins; the two types are not told apart here.
                    if (p.Type == EnParameterTypeEnum.Dependent_NonPV || p.Type == EnParameterTypeEnum.DependentLogReg_NonPV)
                    {
                        parameter = p;
                        break;
                    }
                }

                this.SelectVariable(variables[variableNameIndex], parameter);
            }
        }

        /// <summary>
        /// Deselection needs no parameter type, so this does the same as the other Deselect
        /// methods.
        /// </summary>
        public void DeselectDependentNonPVVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                this.DeselectVariable(variables[variableNameIndex]);
            }
        }

        /// <summary>
        /// Selects the names under the first Dependent_PV or DependentLogReg_PV parameter.
        /// </summary>
        public void SelectDependentPVVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                ParameterType parameter = null;

                foreach (ParameterType p in _analyzeType.ParameterTypeCollection)
                {
                    // The search stops at the first of the two plausible-value dependent types
                    // found.
                    if (p.Type == EnParameterTypeEnum.Dependent_PV || p.Type == EnParameterTypeEnum.DependentLogReg_PV)
                    {
                        parameter = p;
                        break;
                    }
                }

                this.SelectVariable(variables[variableNameIndex], parameter);
            }
        }

        /// <summary>
        /// Names are handled in array order; a missing one stops the loop with an exception.
        /// </summary>
        public void DeselectDependentPVVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                this.DeselectVariable(variables[variableNameIndex]);
            }
        }

        /// <summary>
        /// Selects under the first Independent parameter; the return value is always 0, since
        /// failures surface as exceptions.
        /// </summary>
        public int SelectIndependentVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                ParameterType p = null;

                foreach (ParameterType pt in _analyzeType.ParameterTypeCollection)
                {
                    // Only the plain Independent type matches here; the PV and NonPV variants have
                    // their own methods.
                    if (pt.Type == EnParameterTypeEnum.Independent)
                    {
                        p = pt;
                        break;
                    }
                }

                SelectVariable(variables[variableNameIndex], p);
            }
            return 0;
        }

        /// <summary>
        /// Resets selection, type and sort ID for each name through DeselectVariable.
        /// </summary>
        public void DeselectIndependentVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                this.DeselectVariable(variables[variableNameIndex]);
            }
        }

        /// <summary>
        /// Same flow with the Independent_NonPV parameter; returns 0 whenever no exception is
        /// thrown.
        /// </summary>
        public int SelectIndependentNonPVVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                ParameterType p = null;

                foreach (ParameterType pt in _analyzeType.ParameterTypeCollection)
                {
                    if (pt.Type == EnParameterTypeEnum.Independent_NonPV)
                    {
                        p = pt;
                        break;
                    }
                }

                SelectVariable(variables[variableNameIndex], p);
            }
            return 0;
        }

        /// <summary>
        /// Clears each named variable, also one selected under another parameter type.
        /// </summary>
        public void DeselectIndependentNonPVVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                this.DeselectVariable(variables[variableNameIndex]);
            }
        }

        /// <summary>
        /// Uses the Independent_PV parameter; every name gets the next sort ID from the shared
        /// counter.
        /// </summary>
        public int SelectIndependentPVVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                ParameterType p = null;

                foreach (ParameterType pt in _analyzeType.ParameterTypeCollection)
                {
                    if (pt.Type == EnParameterTypeEnum.Independent_PV)
                    {
                        p = pt;
                        break;
                    }
                }

                SelectVariable(variables[variableNameIndex], p);
            }
            return 0;
        }

        /// <summary>
        /// Clears the named variables one by one in array order.
        /// </summary>
        public void DeselectIndependentPVVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                this.DeselectVariable(variables[variableNameIndex]);
            }
        }

        /// <summary>
        /// Selects the names under the first Classification parameter in the analyze type.
        /// </summary>
        public void SelectClassificationVariables(string[] variables)
        {

            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                ParameterType parameter = null;

                foreach (ParameterType p in _analyzeType.ParameterTypeCollection)
                {
                    if (p.Type == EnParameterTypeEnum.Classification)
                    {
                        parameter = p;
                        break;
                    }
                }

                this.SelectVariable(variables[variableNameIndex], parameter);
            }
        }

        /// <summary>
        /// Deselects each named variable unless it is on a keep list that depends on the file's IDB
        /// prefix and the analysis type; kept names stay selected.
        /// </summary>
        public void DeselectClassificationVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                // The prefix tests run in order and the first match decides; StartsWith is
                // case-sensitive, so the identifier's case must match the constants.
                if (_idbID.StartsWith(Resource.const_nauIDbName) || _idbID.StartsWith(Resource.const_nation))
                {
                    // Education-survey files keep five names; any other name is deselected.
                    if (_selectedAnalysisType.Method == Resource.const_EducationSurvey)
                    {
                        // A name is kept only when its upper-cased form equals one of the
                        // constants, because CompareTo returns 0 only for equal strings.
                        if ((variables[variableNameIndex].ToUpper().CompareTo(Resource.const_Sex) != 0) &&
                        (variables[variableNameIndex].ToUpper().CompareTo(Resource.const_Race) != 0) &&
                        (variables[variableNameIndex].ToUpper().CompareTo(Resource.const_SchoolLevel) != 0) &&
                        (variables[variableNameIndex].ToUpper().CompareTo(Resource.const_CurrentShortage) != 0) &&
                        (variables[variableNameIndex].ToUpper().CompareTo(Resource.const_IndividualEd) != 0)
                       )
                        {
                            DeselectVariable(variables[variableNameIndex]);
                        }
                    }
                    else if (ProjectManager.Instance.SelectedAnalysisType.Npv == Resource.const_10)
                    {
                        // When Npv equals const_10, only const_CurrentGrade is kept.
                        if ((variables[variableNameIndex].ToUpper().CompareTo(Resource.const_CurrentGrade)) != 0)
                        {
                            DeselectVariable(variables[variableNameIndex]);
                        }
                    }
                    else
                    {
                        // In the remaining case for these prefixes, const_Sex is the only name
                        // kept.
                        if ((variables[variableNameIndex].ToUpper().CompareTo(Resource.const_Sex)) != 0)
                        {
                            DeselectVariable(variables[variableNameIndex]);
                        }
                    }

                }
                else if (_idbID.StartsWith(Resource.const_R7IDbName))
                {
                    // Files with the const_R7IDbName prefix keep const_CurrentGrade only.
                    if ((variables[variableNameIndex].ToUpper().CompareTo(Resource.const_CurrentGrade)) != 0)
                    {
                        DeselectVariable(variables[variableNameIndex]);
                    }
                }
                else if (_idbID.StartsWith(Resource.const_stuIDbName) || _idbID.StartsWith(Resource.const_stqIDbName))
                {
                    // stu and stq files keep three names: const_AdultsCode, const_Courses and
                    // const_AltClassRanking.
                    if ((variables[variableNameIndex].ToUpper().CompareTo(Resource.const_AdultsCode)) != 0 &&
                        (variables[variableNameIndex].ToUpper().CompareTo(Resource.const_Courses)) != 0 &&
                        (variables[variableNameIndex].ToUpper().CompareTo(Resource.const_AltClassRanking)) != 0
                       )
                    {
                        DeselectVariable(variables[variableNameIndex]);
                    }
                }
                else if ((_idbID.StartsWith(Resource.const_asqIDbName) || _idbID.StartsWith(Resource.const_corIDbName)) &&
                    ProjectManager.Instance.SelectedAnalysisType.Name.Contains(Resource.const_nationalSurvey))
                {
                    // Reached only when the analysis type name contains const_nationalSurvey;
                    // otherwise asq and cor files fall through to the last branch.
                    if ((variables[variableNameIndex].ToUpper().CompareTo(Resource.const_ASTQ_Schooltype)) != 0)
                        DeselectVariable(variables[variableNameIndex]);
                }
                else if (_idbID.StartsWith(Resource.const_scqIDbName))
                {
                    // scq files keep const_SCQ_Character.
                    if ((variables[variableNameIndex].ToUpper().CompareTo(Resource.const_SCQ_Character)) != 0)
                    {
                        DeselectVariable(variables[variableNameIndex]);
                    }
                }
                else if (_idbID.StartsWith(Resource.const_t3sfrp))
                {
                    // const_t3sfrp files keep const_ETHNIC.
                    if ((variables[variableNameIndex].ToUpper().CompareTo(Resource.const_ETHNIC)) != 0)
                    {
                        DeselectVariable(variables[variableNameIndex]);
                    }
                }
                else
                {
                    // Any other prefix keeps const_SchoolLevel and deselects the rest.
                    if ((variables[variableNameIndex].ToUpper().CompareTo(Resource.const_SchoolLevel)) != 0)
                    {
                        DeselectVariable(variables[variableNameIndex]);
                    }
                }
            }
        }
        /// <summary>
        /// Selects each name under the first Weight parameter.
        /// </summary>
        public void SelectWeightVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                ParameterType p = null;

                foreach (ParameterType pt in _analyzeType.ParameterTypeCollection)
                {
                    if (pt.Type == EnParameterTypeEnum.Weight)
                    {
                        p = pt;
                        break;
                    }
                }

                SelectVariable(variables[variableNameIndex], p);
            }
        }
        /// <summary>
        /// Clears the named weight selections through DeselectVariable.
        /// </summary>
        public void DeselectWeightVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                this.DeselectVariable(variables[variableNameIndex]);
            }
        }

        /// <summary>
        /// Selects each name under the first ReplicateWeight parameter.
        /// </summary>
        public void SelectReplicateWeightVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                ParameterType p = null;

                foreach (ParameterType pt in _analyzeType.ParameterTypeCollection)
                {
                    if (pt.Type == EnParameterTypeEnum.ReplicateWeight)
                    {
                        p = pt;
                        break;
                    }
                }

                SelectVariable(variables[variableNameIndex], p);
            }
        }

        /// <summary>
        /// Clears the named variables regardless of their current selection type.
        /// </summary>
        public void DeselectReplicateWeightVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                this.DeselectVariable(variables[variableNameIndex]);
            }
        }
        /// <summary>
        /// Selects each name under the first Jackknife parameter.
        /// </summary>
        public void SelectJackVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                ParameterType p = null;

                foreach (ParameterType pt in _analyzeType.ParameterTypeCollection)
                {
                    if (pt.Type == EnParameterTypeEnum.Jackknife)
                    {
                        p = pt;
                        break;
                    }
                }

                SelectVariable(variables[variableNameIndex], p);
            }
        }
        /// <summary>
        /// Selects each name under the first AchievementScores parameter; score names are usually
        /// group names, since single members are not registered by PopulateParameters.
        /// </summary>
        public void SelectAchievementScores(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                ParameterType p = null;

                foreach (ParameterType pt in _analyzeType.ParameterTypeCollection)
                {
                    if (pt.Type == EnParameterTypeEnum.AchievementScores)
                    {
                        p = pt;
                        break;
                    }
                }

                SelectVariable(variables[variableNameIndex], p);
            }
        }
        /// <summary>
        /// Clears the named achievement-score selections.
        /// </summary>
        public void DeselectAchievementScores(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                this.DeselectVariable(variables[variableNameIndex]);
            }
        }
        /// <summary>
        /// Selects each name under the first Analysis parameter.
        /// </summary>
        public void SelectAnalysisVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                ParameterType p = null;

                foreach (ParameterType pt in _analyzeType.ParameterTypeCollection)
                {
                    if (pt.Type == EnParameterTypeEnum.Analysis)
                    {
                        p = pt;
                        break;
                    }
                }

                SelectVariable(variables[variableNameIndex], p);
            }
        }
        /// <summary>
        /// Clears the named analysis selections one by one.
        /// </summary>
        public void DeselectAnalysisVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                this.DeselectVariable(variables[variableNameIndex]);
            }
        }
        /// <summary>
        /// Selects each name under the first AnalysisGroup parameter.
        /// </summary>
        public void SelectAnalysisGroupVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                ParameterType p = null;

                foreach (ParameterType pt in _analyzeType.ParameterTypeCollection)
                {
                    if (pt.Type == EnParameterTypeEnum.AnalysisGroup)
                    {
                        p = pt;
                        break;
                    }
                }

                SelectVariable(variables[variableNameIndex], p);
            }
        }
        /// <summary>
        /// Clears the named analysis-group selections.
        /// </summary>
        public void DeselectAnalysisGroupVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                this.DeselectVariable(variables[variableNameIndex]);
            }
        }
        /// <summary>
        /// Selects each name under the first AlmanacVars parameter.
        /// </summary>
        public void SelectAlmanacVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                ParameterType p = null;

                foreach (ParameterType pt in _analyzeType.ParameterTypeCollection)
                {
                    if (pt.Type == EnParameterTypeEnum.AlmanacVars)
                    {
                        p = pt;
                        break;
                    }
                }

                SelectVariable(variables[variableNameIndex], p);
            }
        }
        /// <summary>
        /// Clears the named almanac selections.
        /// </summary>
        public void DeselectAlmanacVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                this.DeselectVariable(variables[variableNameIndex]);
            }
        }

        /// <summary>
        /// Selects each name under the first PerformanceVariable parameter.
        /// </summary>
        public void SelectPerformanceVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                ParameterType p = null;

                foreach (ParameterType pt in _analyzeType.ParameterTypeCollection)
                {
                    if (pt.Type == EnParameterTypeEnum.PerformanceVariable)
                    {
                        p = pt;
                        break;
                    }
                }

                SelectVariable(variables[variableNameIndex], p);
            }
        }

        /// <summary>
        /// Clears the named performance selections.
        /// </summary>
        public void DeselectPerformanceVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                this.DeselectVariable(variables[variableNameIndex]);
            }
        }

        /// <summary>
        /// Selects each name under the first CategoricalVariable parameter.
        /// </summary>
        public void SelectCategoricalVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                ParameterType p = null;

                foreach (ParameterType pt in _analyzeType.ParameterTypeCollection)
                {
                    if (pt.Type == EnParameterTypeEnum.CategoricalVariable)
                    {
                        p = pt;
                        break;
                    }
                }

                SelectVariable(variables[variableNameIndex], p);
            }
        }

        /// <summary>
        /// Clears the named categorical selections.
        /// </summary>
        public void DeselectCategoricalVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                this.DeselectVariable(variables[variableNameIndex]);
            }
        }

        /// <summary>
        /// Selects each name under the first ContinuousVariable parameter.
        /// </summary>
        public void SelectContinuousVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                ParameterType p = null;

                foreach (ParameterType pt in _analyzeType.ParameterTypeCollection)
                {
                    if (pt.Type == EnParameterTypeEnum.ContinuousVariable)
                    {
                        p = pt;
                        break;
                    }
                }

                SelectVariable(variables[variableNameIndex], p);
            }
        }

        /// <summary>
        /// Clears the named continuous selections.
        /// </summary>
        public void DeselectContinuousVariables(string[] variables)
        {
            for (int variableNameIndex = 0; variableNameIndex < variables.Length; variableNameIndex++)
            {
                this.DeselectVariable(variables[variableNameIndex]);
            }
        }

        /// <summary>
        /// Passes through the country list of the shared reference context.
        /// </summary>
        public ObservableCollection<Country> Countries
        {
            get
            {
                return _studyReferenceContext.CountriesReference;
            }
        }
        #endregion

        #region "internal IDataMergeFile Members"
        /// <summary>
        /// Returns the variables that the first parameter of the given type lets through, as
        /// filtered by that parameter against this file.
        /// </summary>
        internal ObservableCollection<IDBFileVariable> SelectByParameterType(EnParameterTypeEnum modelType)
        {
            ParameterType p = null;

            foreach (ParameterType pt in _analyzeType.ParameterTypeCollection)
            {
                if (pt.Type == modelType)
                {
                    p = pt;
                    break;
                }
            }

            // Callers must handle null, which means the analyze type has no parameter of this
            // type.
            if (p == null)
            {
                return null;
            }
            else
            {
                // The parameter decides the filter, reading the collections of this instance.
                return p.GetFilter(this);
            }
        }

        internal ObservableCollection<IDBFileVariable> IdentificationVariables()
        {
            return _identificationVariables;
        }
        internal ObservableCollection<IDBFileVariable> FillerVariables()
        {
            return _fillerVariables;
        }
        internal ObservableCollection<IDBFileVariable> AnalysisVariables()
        {
            return _analysisVariables;
        }
        internal ObservableCollection<IDBFileVariable> AnalysisJacks()
        {
            return _jacks;
        }
        internal ObservableCollection<IDBFileVariable> AnalysisWeights()
        {
            return _weights;
        }
        public ObservableCollection<IDBFileVariable> GetReplicateWeightVariables()
        {
            return _replicateWeights;
        }
        internal ObservableCollection<IDBFileVariable> AnalysisAchievementScores()
        {
            return _analysisAchievementScores;
        }

        public Survey SurveyContext
        {
            get { return _survey; }
        }

        /// <summary>
        /// Same variable name that GetVariableTypeValidator reads to find the study.
        /// </summary>
        public const string ID_ID = "IDBID";
        public const string Coh = "CNTSTUID";
        /// <summary>
        /// These members are aliases: several names return the same underlying collection, so a
        /// change through one shows through the others.
        /// </summary>
        public ObservableCollection<IDBFileVariable> AchievementScores => AnalysisAchievementScores();
        public ObservableCollection<IDBFileVariable> PlausibleValues => AnalysisAchievementScores();
        public ObservableCollection<IDBFileVariable> NonPlausibleValues => AnalysisVariables();
        public ObservableCollection<IDBFileVariable> Weights => AnalysisWeights();
        public ObservableCollection<IDBFileVariable> GetAllVariables() => Variables;
        public ObservableCollection<IDBFileVariable> GetJackknifeVariables() => AnalysisJacks();
        public ObservableCollection<IDBFileVariable> GetWeightVariables() => AnalysisWeights();
        public ObservableCollection<IDBFileVariable> GetPlausibleValueVariables() => AnalysisAchievementScores();
        public ObservableCollection<IDBFileVariable> GetCategoricalPlausibleVariables() => AnalysisVariables();
        public ObservableCollection<IDBFileVariable> GetRegressorPlausibleVariables() => IdentificationVariables();
        public ObservableCollection<IDBFileVariable> GetOtherPlausibleVariables() => FillerVariables();
        public ObservableCollection<IDBFileVariable> GetNominalVariables() => AnalysisVariables();
        /// <summary>
        /// Each of these returns a fresh empty collection per call, so items added to the result
        /// are not kept.
        /// </summary>
        public ObservableCollection<IDBFileVariable> GetOrdinalVariables() => new ObservableCollection<IDBFileVariable>();
        public ObservableCollection<IDBFileVariable> GetStringVariables() => new ObservableCollection<IDBFileVariable>();
        public ObservableCollection<IDBFileVariable> GetTempPersGroups() => new ObservableCollection<IDBFileVariable>();
        public ObservableCollection<IDBFileVariable> GetTempGroundGroups() => new ObservableCollection<IDBFileVariable>();
        public ObservableCollection<IDBFileVariable> GetTempTimePeriodGroups() => new ObservableCollection<IDBFileVariable>();
        public ObservableCollection<IDBFileVariable> GetScenarioGroups() => new ObservableCollection<IDBFileVariable>();
        /// <summary>
        /// Passes through to SelectByParameterType, so it also returns null when the type is
        /// absent.
        /// </summary>
        public ObservableCollection<IDBFileVariable> FilterVariabletype(EnParameterTypeEnum type) => SelectByParameterType(type);


        #endregion

        #region helpers
        public void Clear()
        {
        }
        /// <summary>
        /// Builds a case-insensitive, culture-invariant Regex; an invalid pattern yields null
        /// instead of an exception.
        /// </summary>
        Regex CreateRegex(string strRegex)
        {
            RegexOptions options = RegexOptions.None;
            options |= RegexOptions.IgnoreCase;
            options |= RegexOptions.CultureInvariant;

            try
            {
                return new Regex(strRegex, options);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Recalculates the sort ID, only for the variable names specified in the grid, in the same order in which we received
        /// the variable names.
        /// </summary>
        /// <param name="resetOrder">Whether to reset the order (also if we need to reset the sort IDs).</param>
        /// <param name="variableNamesInGrid">The variable names in the grid.</param>
        public void RecalculateSortIDs(bool resetOrder, List<string> variableNamesInGrid)
        {
            // Names not in the registry are skipped quietly, unlike SelectVariable; with
            // resetOrder true, numbering continues from the shared counter rather than restarting
            // at 1.
            foreach (string variable in variableNamesInGrid)
            {
                if (IDBMergeFileVariableRegistry.GETINSTANCE().Contains(variable.ToLower()))
                {
                    IDBFileVariable dataVariable = IDBMergeFileVariableRegistry.GETINSTANCE().GetVariable(variable.ToLower());

                    if (!resetOrder)
                    {
                        // -1 is the same "no order" value that DeselectVariable sets.
                        dataVariable.AnalyzeParameterSortID = -1;
                    }
                    else
                    {
                        // Example: counter at 4 and grid names a, b get 5 and 6, in grid order.
                        dataVariable.AnalyzeParameterSortID = ++_analyzeParameterVariableSortID;
                    }
                }
            }
        }

        /// <summary>
        /// Method to select the variable, to be used, before passing onto the IRE for analysis.
        /// Generic means, which will be used for selecting any number of variables associated with any
        /// variable type.
        /// </summary>
        /// <param name="variableName">name of the variable to be selected</param>
        /// <param name="parameter">the parameter which would be used to perform any validation on the variable, before selecting it.</param>
        /// <returns>returns 0 if successful</returns>
        int SelectVariable(string variableName, ParameterType parameter)
        {
            // The registry is always queried with the lowercased name, so lookups ignore case.
            if (IDBMergeFileVariableRegistry.GETINSTANCE().Contains(variableName.ToLower()))
            {
                // check if this variable selection is permissible or not
                //if it is valid
                IDBFileVariable dataVariable = IDBMergeFileVariableRegistry.GETINSTANCE().GetVariable(variableName.ToLower());
                parameter.IsValidVariable(dataVariable);

                // Example: a fresh instance gives its first selection sort ID 1 and the next 2,
                // whatever the parameter type.
                dataVariable.Selected = true;
                dataVariable.SelectionType = parameter.Type;
                dataVariable.AnalyzeParameterSortID = ++_analyzeParameterVariableSortID;

            }
            else
            {
                // Unknown names stop the caller's loop; the message is built from
                // Resource.Error_VariableDoesNotExist.
                throw new ApplicationException(string.Format(Resource.Error_VariableDoesNotExist, variableName));
            }

            return 0; //success
        }


        /// <summary>
        /// Reports whether a variable has value labels: it starts a new processing engine on the
        /// current file and returns true at the first label found, otherwise falls back to the
        /// registry's ValueLabels count.
        /// </summary>
        private bool CheckValueLabel(string variable)
        {
            var processingEngine = new SpssDataProcessingEngine();
            ((ISPSSDataProcessingEngine)processingEngine).Start();
            ((IMetaDataProvider)processingEngine).SetDataSource(Name);
            IVariableInfo varInfo = ((IMetaDataProvider)processingEngine).GetVariableInfo(variable);
            // Values may be null, in which case only the registry result decides.
            if (varInfo.ValueInfo.Values != null)
            {
                foreach (object value in (object[])varInfo.ValueInfo.Values)
                {
                    string[] labels = varInfo.Labels;
                    foreach (string label in labels)
                    {
                        // Returns on the first label of the first value, so any labelled value is
                        // enough.
                        return true;
                    }
                }
            }

            // Uses the lowercased name, matching how the other registry lookups are made.
            return IDBMergeFileVariableRegistry.GETINSTANCE().GetVariable(variable.ToLower()).ValueLabels.Count > 0;
        }
        /// <summary>
        /// Method to deselect the variable, to be used, before passing onto the IRE for analysis.
        /// Generic means, which will be used for deselecting any number of variables associated with any
        /// variable type.
        /// </summary>
        /// <param name="variableName">name of the variable to be deselected</param>
        private void DeselectVariable(string variableName)
        {
            // Lookup by lowercased name; the counter is left alone, so later selections keep
            // numbering upward.
            if (IDBMergeFileVariableRegistry.GETINSTANCE().Contains(variableName.ToLower()))
            {
                IDBFileVariable dataVariable = IDBMergeFileVariableRegistry.GETINSTANCE().GetVariable(variableName.ToLower());

                dataVariable.Selected = false;
                dataVariable.SelectionType = EnParameterTypeEnum.NOTSELECTED;
                // -1 is the "no order" marker also set by RecalculateSortIDs.
                dataVariable.AnalyzeParameterSortID = -1;
            }
            else
            {
                // A name not in the registry throws with Resource.Error_DeselectionVariable.
                throw new ApplicationException(string.Format(Resource.Error_DeselectionVariable, variableName));
            }
        }

        /// <summary>
        /// Builds the variable collections from the file's name and label table: non-score
        /// variables go straight to AddVariable, and score variables are gathered into groups whose
        /// names and labels come from prefix-specific rules.
        /// </summary>
        void PopulateParameters(string filename)
        {

            // Loads only while no variables are held and no empty load has happened; once loaded,
            // later calls keep the existing collections.
            if ((_variables == null || _variables.Count == 0) && initHasBeenSuccsessful == false)
            {
                // A missing file throws an ApplicationException naming the path, from the else
                // branch at the end.
                if (File.Exists(filename) == true)
                {
                    // The data provider is the one selected in ProjectManager; its source is set
                    // to the file before the table is read.
                    IDataProviderEngine processingEngine = ProjectManager.Instance.SelectedDataProvider.DataProviderEngine;
                    ((IMetaDataProvider)processingEngine).SetDataSource(filename);

                    IDBFileVariable variable;
                    string groupName;

                    // Column 0 holds variable names and column 1 their labels, one row per
                    // variable.
                    string[,] variables = ((IMetaDataProvider)processingEngine).GetVariables(true);
                    // An empty result marks the load as done, so it is not tried again.
                    if (variables == null)
                    {
                        this.initHasBeenSuccsessful = true;
                        return;
                    }


                    int index;
                    string label;
                    int rPosition;
                    int lastIndex;
                    IDBFileVariableGroup group;
                    string temp;
                    string frp;
                    // Must run before any IDBID test below, because it reads the file's IDBID
                    // value into _idbID and sets SelectedStudy, which later branches compare.
                    VariableTypeValidator validator = GetVariableTypeValidator();
                    List<string> gradeVariableVariablesFromRequiredFile = new List<string>();

                    // For stu and stq files, collects every score variable name in upper case, so
                    // later grouping can tell whether a shortened name is itself a variable of the
                    // file.
                    if (IDBID.StartsWith(Resource.const_stuIDbName) || IDBID.StartsWith(Resource.const_stqIDbName))
                    {
                        for (lastIndex = 0; lastIndex < variables.GetLength(0); lastIndex++)
                        {
                            if (validator.GetVariableType(variables[lastIndex, 0]) == EnIDBFileVariableTypes.Score)
                            {
                                gradeVariableVariablesFromRequiredFile.Add(variables[lastIndex, 0].ToUpper());
                            }
                        }
                    }
                    // Kept in step with index; a new group takes its index from it.
                    int variableIndex = 0;
                    // create each variable
                    Regex frpv = CreateRegex("[A-Za-z]{2}[0-9]{5}[a-z|$]*[v]{2}[0-9]+$");

                    // frpv matches two letters, five digits and names ending in "vv" plus digits;
                    // frpr matches a similar stem ending in "rr" plus digits, with a lookahead
                    // right after the "rr".
                    Regex frpr = CreateRegex("[A-Za-z]{2}[0-9]{5}[A-Za-z$]*r{2}(?![0-9]{2}[1-5w]{1})*[0-9]+$");

                    // frpi has the same stem ending in "ii" plus digits; with frpv and frpr it is
                    // matched anywhere in the name, as there is no start anchor.
                    Regex frpi = CreateRegex("[A-Za-z]{2}[0-9]{5}[A-Za-z$]*i{2}(?![0-9]{2}[1-5w]{1})[0-9]+$");

                    // Example match: "ca1readingxscale1".
                    Regex csl = CreateRegex("^ca[1-5w]{1}(reading|math|science)[a-z0-9]*scale1$");

                    // Example match: "elxsir1scale1".
                    Regex eslsr = CreateRegex("^el[a-z0-9]sir[1-5w]{1}scale1$");

                    // Example match: "neabcv2".
                    Regex nepsv = CreateRegex("^ne[a-z0-9]{3}v[1-5w]{1}$");

                    // Example match: "n1agbv3".
                    Regex nagbv = CreateRegex("^n[a-z0-9]{1}agbv[1-5w]{1}$");

                    // Example match: "t2s1234".
                    Regex t2sfrp = CreateRegex("^t2s[0-9]{4}$");

                    // Each row becomes a variable whose type the validator decides from its name.
                    for (index = 0; index < variables.GetLength(0); index++)
                    {
                        variable = new IDBFileVariable(variables[index, 0], variables[index, 1], index, true, validator);
                        group = null;
                        // Records the row of the member that may create a new group below.
                        variableIndex = index;

                        // Only Score variables are grouped; each one joins an existing group or
                        // creates a new one.
                        if (variable.Type == EnIDBFileVariableTypes.Score)
                        {
                            rPosition = 0;
                            label = string.Empty;
                            if (variables[index, 1] == null || variables[index, 1].Length == 0)
                            {
                                rPosition = -1;
                            }
                            else
                            {
                                // Position of the first " (F=" marker in the upper-cased label,
                                // else of " (t"; -1 when the label is empty or has neither marker.
                                rPosition = variables[index, 1].ToUpper(CultureInfo.InvariantCulture).IndexOf(" (F=") >= 0 ? variables[index, 1].ToUpper(CultureInfo.InvariantCulture).IndexOf(" (F=") : variables[index, 1].ToUpper(CultureInfo.InvariantCulture).IndexOf(" (t");
                            }

                            // Stays empty when no rule below applies, as in the scq branch when no
                            // pattern matches.
                            groupName = string.Empty;
                            // remove the last character from the variable name to get the group name.
                            if (IDBID.StartsWith(Resource.const_ecgIDbName) || IDBID.StartsWith(Resource.const_nepIDbName) || IDBID.StartsWith(Resource.const_nation) && variable.Name.ToLower().StartsWith(Resource.const_FRP))
                            {
                                // && binds tighter than ||, so the const_FRP test applies only to
                                // const_nation files; ecg and nep files always use this rule.
                                // Example: "xy1zw" drops its third character and becomes "xyzw".
                                groupName = string.Format("{0}{1}", variable.Name.ToLower().Substring(0, 2), variable.Name.ToLower().Substring(3, variable.Name.Length - 3));
                            }
                            else if (IDBID.StartsWith(Resource.const_R7IDbName) || IDBID.StartsWith(Resource.const_t3sfrp))
                            {
                                // Names containing const_10 lose two characters, others one,
                                // before "w" is appended; example "abc5" becomes "abcw".
                                if (variable.Name.ToLower().Contains(Resource.const_10))
                                {
                                    groupName = string.Format("{0}w", variable.Name.ToLower().Substring(0, variable.Name.Length - 2));
                                }
                                else
                                {
                                    groupName = string.Format("{0}w", variable.Name.ToLower().Substring(0, variable.Name.Length - 1));
                                }
                            }
                            else if (IDBID.StartsWith(Resource.const_frpIDbName))
                            {
                                // In national-survey frp files, names with the listed letters are
                                // skipped unless they contain const_FRPW.
                                if (ProjectManager.Instance.SelectedAnalysisType.Name.Contains(Resource.const_NATIONALSURVEY))
                                {
                                    // Skipped when the upper-cased name contains const_a, const_S,
                                    // const_R or const_I, or const_v without " (t", and does not
                                    // contain const_FRPW.
                                    if ((variable.Name.ToUpper().Contains(Resource.const_a) || variable.Name.ToUpper().Contains(Resource.const_S) ||
                                        variable.Name.ToUpper().Contains(Resource.const_v) && !variable.Name.ToUpper().Contains(" (t") ||
                                        variable.Name.ToUpper().Contains(Resource.const_R) || variable.Name.ToUpper().Contains(Resource.const_I)) && !variable.Name.ToUpper().Contains(Resource.const_FRPW))
                                    {
                                        // continue leaves the variable out of every collection and
                                        // the registry.
                                        continue;
                                    }

                                    // Same two-or-one character trim and "w" suffix as the R7 rule
                                    // above.
                                    if (variable.Name.ToLower().Contains(Resource.const_10))
                                    {
                                        groupName = string.Format("{0}w", variable.Name.ToLower().Substring(0, variable.Name.Length - 2));
                                    }
                                    else
                                    {
                                        groupName = string.Format("{0}w", variable.Name.ToLower().Substring(0, variable.Name.Length - 1));
                                    }
                                }
                                else
                                {
                                    // Other frp files skip names containing const_II or const_V
                                    // outright.
                                    if (variable.Name.ToUpper().Contains(Resource.const_II) ||
                                    variable.Name.ToUpper().Contains(Resource.const_V))
                                    {
                                        continue;
                                    }
                                    // Drops the last character and appends "w".
                                    groupName = string.Format("{0}w", variable.Name.ToLower().Substring(0, variable.Name.Length - 1));
                                }
                            }
                            else if (IDBID.StartsWith(Resource.const_stuIDbName) || IDBID.StartsWith(Resource.const_stqIDbName))
                            {
                                // The suffix for all stu and stq group names: const_ASQ for stu
                                // files, const_COR for stq files.
                                temp = IDBID.StartsWith(Resource.const_stuIDbName) ? Resource.const_ASQ : Resource.const_COR;

                                if (frpv.Match(variable.Name.ToLower()).Success)
                                {
                                    // Builds the name minus its last two characters plus "v", to
                                    // test whether that shorter name is itself a score variable in
                                    // the file.
                                    string gradevaribale = variable.Name.ToLower().Substring(0, variable.Name.Length - 2) + "v";
                                    if (gradeVariableVariablesFromRequiredFile.Contains(gradevaribale.ToUpper()))
                                    {
                                        // Example: "ab12345vv1" with "AB12345VV" present gives
                                        // "ab12345vv" followed by the suffix.
                                        groupName = string.Format("{0}v{1}", variable.Name.ToLower().Substring(0, variable.Name.Length - 2), temp);
                                    }
                                    else
                                    {
                                        // Otherwise the second-to-last character is kept:
                                        // "ab12345vv1" gives "ab12345vvv" followed by the suffix.
                                        groupName = string.Format("{0}{1}v{2}", variable.Name.ToLower().Substring(0, variable.Name.Length - 2), variable.Name.ToLower().Substring(variable.Name.Length - 2, 1), temp);
                                    }
                                }
                                else if (frpr.Match(variable.Name.ToLower()).Success)
                                {
                                    // Drops the last three characters, puts back the
                                    // third-to-last, then adds "v" and the suffix; example
                                    // "ab12345rr12" gives "ab12345rrv" followed by the suffix.
                                    groupName = string.Format("{0}{1}v{2}", variable.Name.ToLower().Substring(0, variable.Name.Length - 3), variable.Name.ToLower().Substring(variable.Name.Length - 3, 1), temp);
                                }
                                else
                                {
                                    // Any other stu or stq score drops its last character and
                                    // takes "v" plus the suffix.
                                    groupName = string.Format("{0}v{1}", variable.Name.ToLower().Substring(0, variable.Name.Length - 1), temp);
                                }
                            }
                            else if (IDBID.StartsWith(Resource.const_nauIDbName))
                            {
                                // The suffix depends on Npv: const_FRPW1 when it equals const_10,
                                // else const_FRPW2.
                                frp = ProjectManager.Instance.SelectedAnalysisType.Npv == Resource.const_10 ? Resource.const_FRPW1 : Resource.const_FRPW2;
                                if (variable.Name.ToLower().Contains(Resource.const_10))
                                {
                                    // Keeps the first two characters and everything from index 4,
                                    // dropping two characters, then adds "v" and the suffix.
                                    groupName = string.Format("{0}{1}v{2}", variable.Name.ToLower().Substring(0, 2), variable.Name.ToLower().Substring(4, variable.Name.Length - 4), frp);
                                }
                                else
                                {
                                    // Keeps the first two characters and everything from index 3,
                                    // dropping one character.
                                    groupName = string.Format("{0}{1}v{2}", variable.Name.ToLower().Substring(0, 2), variable.Name.ToLower().Substring(3, variable.Name.Length - 3), frp);
                                }
                            }
                            else if (IDBID.StartsWith(Resource.const_scqIDbName))
                            {
                                // scq scores are grouped into "avg" groups by pattern; the first
                                // pattern that matches decides how many leading characters are
                                // kept.
                                if (frpi.Match(variable.Name.ToLower()).Success)
                                {
                                    // Example: "ab12345ii1" keeps "ab12" and becomes "ab12avg".
                                    groupName = string.Format("{0}avg", variable.Name.ToLower().Substring(0, 4));
                                }
                                else if (csl.Match(variable.Name.ToLower()).Success)
                                {
                                    // Example: "ca1readingxscale1" keeps five characters, giving
                                    // "ca1reavg".
                                    groupName = string.Format("{0}avg", variable.Name.ToLower().Substring(0, 5));
                                }
                                else if (eslsr.Match(variable.Name.ToLower()).Success)
                                {
                                    // Example: "elxsir1scale1" gives "elxsir1avg".
                                    groupName = string.Format("{0}avg", variable.Name.ToLower().Substring(0, 7));
                                }
                                else if (nepsv.Match(variable.Name.ToLower()).Success)
                                {
                                    // Example: "neabcv2" gives "neabcvavg".
                                    groupName = string.Format("{0}avg", variable.Name.ToLower().Substring(0, 6));
                                }
                                else if (nagbv.Match(variable.Name.ToLower()).Success)
                                {
                                    // Example: "n1agbv3" gives "n1agbvavg".
                                    groupName = string.Format("{0}avg", variable.Name.ToLower().Substring(0, 6));
                                }
                                else if (t2sfrp.Match(variable.Name.ToLower()).Success)
                                {
                                    // Example: "t2s1234" gives "t2s123avg".
                                    groupName = string.Format("{0}avg", variable.Name.ToLower().Substring(0, 6));
                                }
                            }
                            else if (ProjectManager.Instance.SelectedStudy.Equals(Resource.const_bcslPrefix))
                            {
                                // These rules test SelectedStudy, which GetVariableTypeValidator
                                // set from the first character of the IDB identifier.
                                groupName = string.Format("{0}w", variable.Name.ToLower().Substring(0, variable.Name.Length - 1));
                            }
                            else if (ProjectManager.Instance.SelectedStudy.Equals(Resource.const_Cap) && ProjectManager.Instance.SelectedAnalysisType.Name.Contains(Resource.const_nationalStudy))
                            {
                                // The second-to-last character is compared case-sensitively, so an
                                // upper-case letter takes the default branch, which gives the same
                                // result as "w".
                                temp = variable.Name.Substring(variable.Name.Length - 2, 1);
                                switch (temp)
                                {
                                    case "w":
                                        groupName = string.Format("{0}w", variable.Name.ToLower().Substring(0, variable.Name.Length - 2));
                                        break;
                                    case "v":
                                        // Example: "abcv1" becomes "abcvw".
                                        groupName = string.Format("{0}vw", variable.Name.ToLower().Substring(0, variable.Name.Length - 2));
                                        break;
                                    case "r":
                                        groupName = string.Format("{0}rw", variable.Name.ToLower().Substring(0, variable.Name.Length - 2));
                                        break;
                                    default:
                                        groupName = string.Format("{0}w", variable.Name.ToLower().Substring(0, variable.Name.Length - 2));
                                        break;
                                }
                            }
                            else if (ProjectManager.Instance.SelectedStudy.Equals(Resource.const_asqIDbName))
                            {
                                // Drops the fifth character; example "abcdefg" becomes "abcdfg".
                                groupName = string.Format("{0}{1}", variable.Name.ToLower().Substring(0, 4), variable.Name.ToLower().Substring(5));
                            }
                            else
                            {
                                // Default rule: drop the last two characters and append "[pv]".
                                groupName = string.Format("{0}[pv]", variable.Name.ToLower().Substring(0, variable.Name.Length - 2));
                            }

                            // A group already registered under the lowercased name is reused, so
                            // members of one group meet however far apart their rows are.
                            if (IDBMergeFileVariableRegistry.GETINSTANCE().Contains(groupName.ToLower()))
                            {
                                group = (IDBMergeFileVariableRegistry.GETINSTANCE().GetVariable(groupName.ToLower()) as IDBFileVariableGroup);
                            }
                            else
                            {
                                // A new group needs a label; t2sfrp identifiers are handled first,
                                // before the marker-based rules.
                                if (IDBID.StartsWith(Resource.const_t2sfrp))
                                {
                                    // Identifiers ending in "4" take the label text from the
                                    // marker onward, or keep an empty label when there is no
                                    // marker.
                                    if (IDBID.EndsWith("4"))
                                    {
                                        if (rPosition > -1)
                                            label = string.Format("{0}", variables[index, 1].Substring(rPosition, variables[index, 1].Length - rPosition));
                                    }
                                    else
                                    {
                                        // Other t2sfrp files use the member's label without its
                                        // last character.
                                        label = string.Format("{0}", variables[index, 1].Substring(0, variables[index, 1].Length - 1));
                                    }
                                }
                                else if (rPosition > -1)
                                {
                                    if (IDBID.StartsWith(Resource.const_R7IDbName) || IDBID.StartsWith(Resource.const_t3sfrp))
                                    {
                                        // The part from the marker onward is cut off, along with
                                        // the three characters before it: "ABCDEF (F=2)" has its
                                        // marker at 6, so the label is "ABC".
                                        string code = variables[index, 1].Substring(rPosition, variables[index, 1].Length - rPosition);
                                        label = string.Format("{0}", variables[index, 1].Substring(0, variables[index, 1].Length - code.Length - 3));
                                    }
                                    else if (IDBID.StartsWith(Resource.const_nauIDbName) && ProjectManager.Instance.SelectedAnalysisType.Npv == Resource.const_10)
                                    {
                                        // Keeps the text from the marker to the end.
                                        label = string.Format("{0}", variables[index, 1].Substring(rPosition, variables[index, 1].Length - rPosition));
                                    }
                                    else if (IDBID.StartsWith(Resource.const_stuIDbName))
                                    {
                                        label = string.Format("{0}", variables[index, 1].Substring(rPosition, variables[index, 1].Length - rPosition));
                                    }
                                    else if (IDBID.StartsWith(Resource.const_scqIDbName))
                                    {
                                        // Only marker positions 0 and 3 are handled; any other
                                        // position leaves the label empty.
                                        if (rPosition == 0)
                                        {
                                            label = string.Format("{0}", variables[index, 1].Substring(4, variables[index, 1].Length - 4));
                                        }
                                        else if (rPosition == 3)
                                        {
                                            label = string.Format("{0}", variables[index, 1].Substring(6, variables[index, 1].Length - 6));
                                        }
                                    }
                                    else if (IDBID.StartsWith(Resource.const_bcslPrefix))
                                    {
                                        // Keeps the text before the marker.
                                        label = string.Format("{0}", variables[index, 1].Substring(0, rPosition));
                                    }
                                    else if (IDBID.StartsWith(Resource.const_asqIDbName))
                                    {
                                        // Keeps the text before the marker minus seven more
                                        // characters; a marker before position 7 throws
                                        // ArgumentOutOfRangeException.
                                        label = string.Format("{0}", variables[index, 1].Substring(0, rPosition - 7));
                                    }
                                    else
                                    {

                                        // The default keeps the text from the marker to the end.
                                        label = string.Format("{0}", variables[index, 1].Substring(rPosition, variables[index, 1].Length - rPosition));
                                    }
                                }
                                else if (IDBID.StartsWith(Resource.const_frpIDbName) && groupName.Contains(Resource.const_10) ||
                                        IDBID.StartsWith(Resource.const_nauIDbName) && ProjectManager.Instance.SelectedAnalysisType.Npv == Resource.const_10)
                                {
                                    // These fixed texts are used only when the label has no
                                    // marker.
                                    label = string.Format(" assesses the score after the first 10 items.");
                                }
                                else if (IDBID.StartsWith(Resource.const_stuIDbName))
                                {
                                    label = string.Format(" (COR) current grade.");
                                }
                                else
                                    label = string.Format(" assesses correct answer for items in block (a,S,v,v-I).");

                                // The group takes the upper-cased group name, the chosen label and
                                // the creating member's row index plus four, and is typed Score.
                                group = new IDBFileVariableGroup(groupName.ToUpper(), label, variableIndex + 4, EnIDBFileVariableTypes.Score, null);
                                // Registered as Score, so it lands in the achievement list that
                                // Init trims and becomes findable for the following members.
                                AddVariable(group);
                            }

                            // Members go only into the group, not into the master list or the
                            // registry.
                            group.VariableGroup.Add(variable);
                        }
                        else
                        {
                            // Non-score variables are routed by type; a type outside AddVariable's
                            // cases is not stored.
                            AddVariable(variable);
                        }

                    }
                }
                else
                {
                    throw new ApplicationException(Resource.Error_FileDoesNotExist + ": " + filename);
                }
            }
        }
        /// <summary>
        /// Puts a variable into its category list, the master list and the registry; each of the
        /// seven handled types does all three, and any other type is left out of all of them.
        /// </summary>
        void AddVariable(IDBFileVariable variable)
        {
            IDBMergeFileVariableRegistry registry = IDBMergeFileVariableRegistry.GETINSTANCE();
            // A group has type Score, so it follows the same path as a single score variable.
            switch (variable.Type)
            {
                case EnIDBFileVariableTypes.ID:
                    _identificationVariables.Add(variable);
                    _variables.Add(variable);
                    registry.SetVariable(variable);
                    break;
                case EnIDBFileVariableTypes.Item:
                    _fillerVariables.Add(variable);
                    _variables.Add(variable);
                    registry.SetVariable(variable);
                    break;
                case EnIDBFileVariableTypes.Score:
                    _analysisAchievementScores.Add(variable);
                    _variables.Add(variable);
                    registry.SetVariable(variable);
                    break;
                case EnIDBFileVariableTypes.Background:
                    _analysisVariables.Add(variable);
                    _variables.Add(variable);
                    registry.SetVariable(variable);
                    break;
                case EnIDBFileVariableTypes.Jacknife:
                    _jacks.Add(variable);
                    _variables.Add(variable);
                    registry.SetVariable(variable);
                    break;
                case EnIDBFileVariableTypes.ReplicateWeight:
                    _replicateWeights.Add(variable);
                    _variables.Add(variable);
                    registry.SetVariable(variable);
                    break;
                case EnIDBFileVariableTypes.Weight:
                    _weights.Add(variable);
                    _variables.Add(variable);
                    registry.SetVariable(variable);
                    break;
            }
        }

        /// <summary>
        /// Gets the variable type validator.
        /// </summary>
        /// <returns>VariableTypeValidator object for the study of the current data file</returns>
        VariableTypeValidator GetVariableTypeValidator()
        {
            #region step 1
            // Finds the study from the file's IDBID value and returns the name-pattern validator
            // for it; as a side effect it sets _idbID and ProjectManager.Instance.SelectedStudy.
            string studyName = string.Empty;
            string IDBNavigator = string.Empty;
            string studyContextRelType = string.Empty;

            // Both provider views get the same data source: one is needed for the variable info,
            // the other for reading data.
            IDataProviderEngine processingEngine = ProjectManager.Instance.SelectedDataProvider.DataProviderEngine;
            ((IMetaDataProvider)processingEngine).SetDataSource(Name);
            ((IDataProvider)processingEngine).SetDataSource(Name);
            // The IDBID variable is optional; when absent, the identifier from the constructor or
            // setter is used.
            IVariableInfo varInfo = ((IMetaDataProvider)processingEngine).GetVariableInfo("IDBID");

            if (varInfo != null)
            {
                // Takes the first value returned for the variable as the identifier and stores it,
                // so later prefix tests use the file's own value.
                studyContextRelType = ((object[])((IDataProvider)processingEngine).GetData(varInfo, 1))[0].ToString();
                _idbID = studyContextRelType;
            }

            if (studyContextRelType != string.Empty)
            {
                // In either case the study is the first character; a two-character identifier is
                // also kept for the error message.
                if (studyContextRelType.Length == 2)
                {
                    studyName = studyContextRelType.Substring(0, 1);
                    IDBNavigator = studyContextRelType;
                }
                else
                {
                    studyName = studyContextRelType.Substring(0, 1);
                }
            }
            else if (_idbID != string.Empty)
            {
                // Fallback on the preset identifier, with the same first-character rule; when both
                // are empty an ApplicationException is thrown.
                if (_idbID.Length == 2)
                {
                    studyName = _idbID.Substring(0, 1);
                    IDBNavigator = _idbID;
                }
                else
                {
                    studyName = _idbID.Substring(0, 1);
                }
            }
            else
                throw new ApplicationException(Resource.Error_InvalidIDBID);
            // Global state: later grouping rules in PopulateParameters compare SelectedStudy
            // against study constants.
            ProjectManager.Instance.SelectedStudy = studyName;

            Study currentStudy = null;
            try
            {
                // Matches on AnalysisTypesAbbreviation; the first study with that one-character
                // abbreviation wins.
                currentStudy = StudyReferenceContext.StudiesReference.Where(c => c.AnalysisTypesAbbreviation.Equals(studyName)).FirstOrDefault();
            }
            catch
            {
                // Any failure during the search is reported as an invalid identifier, with the
                // study and identifier appended.
                throw new ApplicationException(Resource.Error_InvalidIDBID + studyName.ToString() + IDBNavigator.ToString());
            }

            if (currentStudy == null)
            {
                // No matching study gives the same error as a failed search.
                throw new ApplicationException(Resource.Error_InvalidIDBID + studyName.ToString() + IDBNavigator.ToString());
            }

            // The validator is built from the study's pattern and decides each variable's type in
            // PopulateParameters.
            return VariableTypeValidator.GetInstance(currentStudy.VariableTypePattern);

            #endregion
        }

        #endregion
    }
}
