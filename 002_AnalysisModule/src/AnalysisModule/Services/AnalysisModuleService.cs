#region  using
using System.Collections.Generic;
using System;
using System.Linq;
using System.IO;
using System.ComponentModel;
using System.Collections.ObjectModel;


using LANTENOR.IDBAnalyzer.Contracts.Services;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.Contracts.Validators;
#endregion

#region namespace LANTENOR.IDBAnalyzer.AnalysisModule.Services
namespace LANTENOR.IDBAnalyzer.AnalysisModule.Services
{
    /// <summary>
    /// Analysis module service implementation.
    /// </summary>
    public class AnalysisModuleService : IAnalysisModuleService
    {
        #region private members
        /// <summary>
        /// Null until CreateObjects runs and again after ClearObjects. CanRunAnalysis checks for
        /// this, but most other members use it and idbmergeFile without a null check, so a data
        /// source must be selected first.
        /// </summary>
        private AnalysisContext.AnalyzeType analyzeType;

        /// <summary>
        /// Merged IDB file with metadata as a service.
        /// </summary>
        private AnalysisContext.IDBMergeFile idbmergeFile;

        #endregion

        #region public members
        /// <summary>
        /// Output html filename
        /// </summary>
        private string outputFile = string.Empty;
        /// <summary>
        /// The working directory to pick infile and the outfile is written
        /// Defaults to current directory.
        /// </summary>
        private string workingDirectory = string.Empty;
        /// <summary>
        /// The number of decimals to be rounded off to.
        /// </summary>
        private string nbrOfDecimals = string.Empty;
        /// <summary>
        /// Use cumulative percentages in Percentiles
        /// </summary>
        private bool isCumulative = false;
        /// <summary>
        /// The missing data option to be used in calculations.
        /// </summary>
        private MissingDataOptionsEnum missingDataOption;
        /// <summary>
        /// The type of hypothesis testing.
        /// </summary>
        private ContrastTypeOptionsEnum contrastTypeOption = ContrastTypeOptionsEnum.UNKNOWN;
        /// <summary>
        /// Highest Item Category
        /// </summary>
        private string sHicat = string.Empty;
        /// <summary>
        /// Identifies the hypothesis being tested
        /// </summary>
        private string contrast;
        /// <summary>
        /// The reference category or categories for the regression analysis
        /// </summary>
        private string refcats;
        /// <summary>
        /// The number of categories to be used in the latent profiles analysis
        /// </summary>
        private string numOfCats;
        
        /// <summary>
        /// The interaction variables to be used in the regression analysis
        /// Interactions are automatically included for clustering procedure
        /// </summary>
        private string interactions;
        /// <summary>
        /// The interaction variables involving Plausable Values to be used in the regression analysis
        /// Interactions are automatically included for clustering procedure
        /// </summary>
        private string interactionsPV;

        /// <summary>
        /// Written in log odds and in data units and the difference between log of the odds
        /// </summary>
        private string logRegCutPoint;
        /// <summary>
        /// The event test
        /// </summary>
        private string logRegEvent;
        /// <summary>
        /// The link function
        /// </summary>
        private string logRegLink;
        /// <summary>
        /// Whether plausible values are selected for the logistic regression
        /// </summary>
        private bool logRegPVSelected = false;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public AnalysisModuleService()
        {
            // The cast picks the string[,] overload of GetInstance when passing null. The result
            // is discarded, so the call is made only for its effect on the validator.
            VariableTypeValidator.GetInstance((string[,])null);
            this.outputFile = string.Empty;
            this.workingDirectory = string.Empty;
            this.nbrOfDecimals = string.Empty;
            this.isCumulative = false;
        }

        #region private functions

        /// <summary>
        /// This method checks that the variables required by the selected analysis type exist in the datasource
        /// </summary>
        /// <param name="analysisType">The selected analysis type</param>
        /// <param name="analysisTypes">List of all available analyses</param>
        /// <returns>true when all required variables are present</returns>
        /// <exception cref="T:System.ApplicationException"> Thrown when required variables are missing </exception>
        private bool SelectDataSourceInternal(AnalysisType analysisType, ObservableCollection<AnalysisType> analysisTypes)
        {
            // Needs idbmergeFile to have been initialised with Init, because every lookup below
            // reads its variable lists.
            ObservableCollection<IDBFileVariable> variables = idbmergeFile.GetAllVariables();
            ObservableCollection<IDBFileVariable> weightvariables = idbmergeFile.GetReplicateWeightVariables();
            ObservableCollection<IDBFileVariable> jackVars = idbmergeFile.GetJackknifeVariables();
            ObservableCollection<IDBFileVariable> cPVVars = idbmergeFile.GetCategoricalPlausibleVariables();
            ObservableCollection<IDBFileVariable> rPVVars = idbmergeFile.GetRegressorPlausibleVariables();
            ObservableCollection<IDBFileVariable> oPVVars = idbmergeFile.GetOtherPlausibleVariables();

            // analysisType is matched to the list by Name only. If no entry matches,
            // selectedanalysistype is null and the next line throws; SelectDataSource catches that
            // and reports it through strerror.
            AnalysisType selectedanalysistype = analysisTypes.Where(at => at.Name == analysisType.Name).FirstOrDefault();
            // The weight name must match exactly, including case.
            IDBFileVariable weightVar = variables.Where(v => v.Name == selectedanalysistype.Wgt).FirstOrDefault();

            string jackRep = selectedanalysistype.JKrep;
            string jackZone = selectedanalysistype.Jkzone;
            IDBFileVariable jackRepVar = null;
            IDBFileVariable jackZoneVar = null;
            // Jackknife variables are looked up only when configured. A null or empty name means
            // that variable is not required and produces no error.
            if (jackRep != string.Empty && jackRep != null)
            {
                jackRepVar = jackVars.Where(v => v.Name == selectedanalysistype.JKrep).FirstOrDefault();
            }
            if (jackZone != string.Empty && jackZone != null)
            {
                jackZoneVar = jackVars.Where(v => v.Name == selectedanalysistype.Jkzone).FirstOrDefault();
            }

            // check that all replicate weights are present
            int nbrOfReplicates = int.Parse(selectedanalysistype.Nrwgt);
            // Nrwgt, parsed just above, must be an integer string. A FormatException there reaches
            // the caller of SelectDataSource as strerror.
            string replicateWeight = selectedanalysistype.Rwgt;
            int replicate = 0;
            // An empty prefix means the analysis uses no replicate weights, and the count check at
            // the end is skipped.
            if (replicateWeight != string.Empty)
            {
                for (replicate = 0; replicate <= nbrOfReplicates; replicate++)
                {
                    // Replicate names are the prefix plus a 1-based index padded to two digits.
                    // With prefix "RW", index 0 gives "RW01" and index 9 gives "RW10"; from 100
                    // upward the name gets three digits.
                    string replicateName = selectedanalysistype.Rwgt + (replicate + 1).ToString("00");
                    // The loop stops at the first missing name, so replicate ends as the count of
                    // consecutive names found from 01. With Nrwgt "80" and RW01..RW80 present, it
                    // stops at 80 and passes. With only RW01..RW79 present, it stops at 79 and the
                    // check below reports an error.
                    if (weightvariables.Where(v => v.Name == replicateName).FirstOrDefault() == null)
                        break;
                }
            }

            bool multipleCvars = false;
            IDBFileVariable cvarVar = null;
            IDBFileVariable rvarVar = null;
            IDBFileVariable ovarVar = null;
            List<string> cPVVarErrCache = new List<string>();
            // A comma means a list of names. Both sides are lower-cased, so the match ignores
            // case, and the parts are not trimmed, so "a, b" looks for " b" and fails.
            if (selectedanalysistype.Cvar.ToLower().Contains(","))
            {
                multipleCvars = true;
                foreach (string cvar in selectedanalysistype.Cvar.ToLower().Split(','))
                {
                    // Categorical plausible values are searched first, then regressor, then other.
                    // The first hit wins, and a name found in none of them is collected for the
                    // error message.
                    cvarVar = cPVVars.FirstOrDefault(v => v.Name.ToLower() == cvar);
                    if (cvarVar == null)
                        cvarVar = rPVVars.FirstOrDefault(v => v.Name.ToLower() == cvar);
                    if (cvarVar == null)
                        cvarVar = oPVVars.FirstOrDefault(v => v.Name.ToLower() == cvar);
                    if (cvarVar == null)
                        cPVVarErrCache.Add(cvar);
                }
            }
            else
            {
                // A single name is matched exactly, case included, in all three lists
                // independently. A hit in any one of them is enough.
                cvarVar = cPVVars.Where(v => v.Name == selectedanalysistype.Cvar).FirstOrDefault();
                rvarVar = rPVVars.Where(v => v.Name == selectedanalysistype.Cvar).FirstOrDefault();
                ovarVar = oPVVars.Where(v => v.Name == selectedanalysistype.Cvar).FirstOrDefault();
            }

            // if some message is generated, throw it
            String error = String.Empty;
            // Every failure is appended, each ending in '\r', and thrown as one message, so the
            // user sees all missing variables at once rather than one per attempt.
            if (weightVar == null)
                error = string.Format(Properties.Resource.ErrorMessage_WeightVariable, selectedanalysistype.Wgt) + '\r';

            // When both jackknife variables are missing, one combined message is used. The else-if
            // chain guarantees only one jackknife message.
            if (jackRep != null && jackRep != string.Empty && jackRepVar == null && jackZone != null && jackZone != string.Empty && jackZoneVar == null)
            {
                error += string.Format(Properties.Resource.ErrorMessage_JackvariableMore, jackRep.ToUpper() + "," + jackZone.ToUpper()) + '\r';
            }
            else if (jackRep != null && jackRep != string.Empty && jackRepVar == null)
            {
                error += string.Format(Properties.Resource.ErrorMessage_Jackvariable, jackRep.ToUpper()) + '\r';
            }
            else if (jackZone != null && jackZone != string.Empty && jackZoneVar == null)
            {
                error += string.Format(Properties.Resource.ErrorMessage_Jackvariable, jackZone.ToUpper()) + '\r';
            }

            // This branch applies only to a single name. With several names, the collected misses
            // are reported instead.
            if (cvarVar == null && rvarVar == null && ovarVar == null && !multipleCvars)
            {
                error += string.Format(Properties.Resource.ErrorMessage_CVarVariable, selectedanalysistype.Cvar) + '\r';
            }
            else if (multipleCvars && cPVVarErrCache.Count != 0)
            {
                // Uses the singular resource message for one missing name and the plural one with
                // a comma-joined list for more.
                if (cPVVarErrCache.Count == 1)
                {
                    error += string.Format(Properties.Resource.ErrorMessage_CVarVariable, cPVVarErrCache[0].ToUpper()) + '\r';
                }
                else
                {
                    string temp = string.Join(", ", cPVVarErrCache);
                    error += string.Format(Properties.Resource.ErrorMessage_CVarVariables, temp.ToUpper()) + '\r';
                }
            }

            // replicate below the expected count means at least one replicate weight was missing.
            if (replicate < nbrOfReplicates && replicateWeight != string.Empty)
                error += string.Format(Properties.Resource.ErrorMessage_Replicationvariable, selectedanalysistype.Rwgt) + '\r';

            if (error != String.Empty)
            {
                // Caught by SelectDataSource, which turns the message into strerror.
                throw new ApplicationException(error);
            }
            // Always true when it returns at all. Failure is signalled only by the exception.
            return true;
        }
        #endregion

        #region IAnalysisModuleService Members
        public AnalysisContext.IDBMergeFile IDBMergeFile
        {
            get { return this.idbmergeFile; }
        }

        public string Benchmarks_Percentiles_CutPoints { get; set; }

        public string LogRegCutPoint
        {
            get { return logRegCutPoint; }
            set { logRegCutPoint = value; }
        }
        public string LogRegEvent
        {
            get { return logRegEvent; }
            set { logRegEvent = value; }
        }
        public string LogRegLink
        {
            get { return logRegLink; }
            set { logRegLink = value; }
        }
        public bool LogRegPVSelected
        {
            get { return logRegPVSelected; }
            set { logRegPVSelected = value; }
        }

        /// <summary>
        /// Output html filename
        /// </summary>
        public string OutputFile
        {
            get { return this.outputFile; }
            set { this.outputFile = value; }
        }
        /// <summary>
        /// The working directory to pick infile and the outfile is written
        /// Defaults to current directory.
        /// </summary>
        public string WorkingDirectory
        {
            get { return this.workingDirectory; }
            set { this.workingDirectory = value; }
        }
        /// <summary>
        /// The number of decimals to be rounded off to.
        /// </summary>
        public string NbrOfDecimals
        {
            get { return this.nbrOfDecimals; }
            set { this.nbrOfDecimals = value; }
        }
        /// <summary>
        /// Use cumulative percentages in Percentiles
        /// </summary>
        public bool Cumulative
        {
            get { return this.isCumulative; }
            set { this.isCumulative = value; }
        }
        /// <summary>
        /// The missing data option to be used in calculations.
        /// </summary>
        public MissingDataOptionsEnum MissingDataOption
        {
            get { return this.missingDataOption; }
            set { this.missingDataOption = value; }
        }
        /// <summary>
        /// The type of hypothesis testing.
        /// </summary>
        public ContrastTypeOptionsEnum ContrastTypeOption
        {
            get { return this.contrastTypeOption; }
            set { this.contrastTypeOption = value; }
        }

        /// <summary>
        /// Highest Item Category
        /// </summary>
        public string Hicat
        {
            get { return this.sHicat; }
            set { this.sHicat = value; }
        }

        /// <summary>
        /// Identifies the hypothesis being tested
        /// </summary>
        public string Contrast
        {
            get { return this.contrast; }
            set { this.contrast = value; }
        }

        /// <summary>
        /// The reference category or categories for the regression analysis
        /// </summary>
        public string RefCats
        {
            get { return this.refcats; }
            set { this.refcats = value; }
        }

        /// <summary>
        /// The number of categories to be used in the latent profiles analysis
        /// </summary>
        public string NumOfCats
        {
            get { return this.numOfCats; }
            set { this.numOfCats = value; }
        }

        /// <summary>
        /// The interaction variables to be used in the regression analysis
        /// Interactions are automatically included for clustering procedure
        /// </summary>
        public string Interactions
        {
            get { return this.interactions; }
            set { this.interactions = value; }
        }

        /// <summary>
        /// The interaction variables to be used in the regression analysis for PVs only
        /// Interactions are automatically included for clustering procedure
        /// </summary>
        public string InteractionsPV
        {
            get { return this.interactionsPV; }
            set { this.interactionsPV = value; }
        }

        /// <summary>
        /// This method checks if the fileName points to a merged data source.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool IsMergedDataSource(string filename)
        {
            // check IDBID directly if there are variables in the datasource.
            if (!File.Exists(filename))
                throw new ApplicationException(Properties.Resource.Error_FileDoesNotExist + ": " + filename);

            // The data provider engine is shared. Pointing its metadata source at this file stays
            // in effect for later calls until another method points it elsewhere.
            IDataProviderEngine dataprovider = ProjectManager.Instance.SelectedDataProvider.DataProviderEngine;
            ((IMetaDataProvider)dataprovider).SetDataSource(filename);
            return ((IMetaDataProvider)dataprovider).GetVariableInfo(AnalysisContext.IDBMergeFile.ID_ID) != null;
        }
        /// <summary>
        /// Gets IDBID from datafile
        /// </summary>
        /// <param name="filename">filename of file to get IDBID from</param>
        /// <returns>IDBID as string. string.Empty if not present or no IDBID.</returns>
        public string GetIDBID(string filename)
        {
            // check IDBID directly if there are variables in the datasource.
            if (!File.Exists(filename))
                throw new ApplicationException(Properties.Resource.Error_FileDoesNotExist + ": " + filename);

            // Unlike the check methods, this also points the data side of the engine at the file,
            // because a value is read and not just metadata.
            IDataProviderEngine dataprovider = ProjectManager.Instance.SelectedDataProvider.DataProviderEngine;
            ((IMetaDataProvider)dataprovider).SetDataSource(filename);
            ((IDataProvider)dataprovider).SetDataSource(filename);
            IVariableInfo variabletemp = ((IMetaDataProvider)dataprovider).GetVariableInfo(AnalysisContext.IDBMergeFile.ID_ID);

            object[] data = null;
            if (variabletemp != null)
            {
                // Only the first element of the returned array is used. A null value there gives
                // string.Empty, the same as when the variable is absent.
                data = ((IDataProvider)dataprovider).GetData(variabletemp, 1);
                string strIDB = string.Empty;
                if (data[0] != null)
                    strIDB = data[0].ToString();
                return strIDB;
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets TALIS2024PV from datafile
        /// </summary>
        /// <param name="filename">filename of file to get TALIS2024PV from</param>
        /// <returns>TALIS2024PV as string. string.Empty if not present or no TALIS2024PV.</returns>
        public string GetTALIS2024PV(string filename)
        {
            // check TALIS2024PV directly if there are variables in the datasource.
            if (!File.Exists(filename))
                throw new ApplicationException(Properties.Resource.Error_FileDoesNotExist + ": " + filename);

            IDataProviderEngine dataprovider = ProjectManager.Instance.SelectedDataProvider.DataProviderEngine;
            ((IMetaDataProvider)dataprovider).SetDataSource(filename);
            ((IDataProvider)dataprovider).SetDataSource(filename);
            // Same procedure as GetIDBID, but for a fixed variable name.
            IVariableInfo variabletemp = ((IMetaDataProvider)dataprovider).GetVariableInfo("TALIS2024PV");

            object[] data = null;
            if (variabletemp != null)
            {
                data = ((IDataProvider)dataprovider).GetData(variabletemp, 1);
                string strTalis2024PV = string.Empty;
                if (data[0] != null)
                    strTalis2024PV = data[0].ToString();
                return strTalis2024PV;
            }
            return string.Empty;
        }

        /// <summary>
        /// This method checks if the fileName points to a PISA datasource.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool IsPISADataSource(string filename)
        {
            if (!File.Exists(filename))
                throw new ApplicationException(Properties.Resource.Error_FileDoesNotExist + ": " + filename);

            IDataProviderEngine dataprovider = ProjectManager.Instance.SelectedDataProvider.DataProviderEngine;
            ((IMetaDataProvider)dataprovider).SetDataSource(filename);
            // A file is treated as this kind of source when the Coh variable exists in it,
            // whatever else it contains.
            return ((IMetaDataProvider)dataprovider).GetVariableInfo(AnalysisContext.IDBMergeFile.Coh) != null;
        }

        /// <summary>
        /// This method selects a new datasource
        /// </summary>
        /// <param name="datasource">Filename of datasource to select.</param>
        /// <param name="idbid">IDB ID to be selected</param>
        /// <param name="analysisTypes">List of all available analyses</param>
        /// <returns>Variables for the selected datasource, or null on error with the message in strerror</returns>
        public ObservableCollection<IDBFileVariable> SelectDataSource(string datasource, string idbid, AnalysisType selectedanalysistype, ObservableCollection<AnalysisType> analysisTypes, out string strerror, bool analysisFileHasChanged)
        {
            // The objects are rebuilt only when the file changed. Otherwise the existing
            // idbmergeFile is reused and re-initialised with false.
            if(analysisFileHasChanged)
            {
                // Clearing first is required because CreateObjects builds only fields that are
                // null. Without it, the previous analysis type and IDB ID would be kept.
                this.ClearObjects();
                this.CreateObjects(idbid, selectedanalysistype);
            }
            // Init must come before validation, because validation reads the variables loaded
            // here.
            this.idbmergeFile.Init(datasource, analysisFileHasChanged);
            strerror = string.Empty;
            try
            {
                this.SelectDataSourceInternal(selectedanalysistype, analysisTypes);

            }
            catch (Exception e)
            {
                strerror = e.Message;
                // After a failure both fields are null. Only a later call with
                // analysisFileHasChanged true creates them again.
                this.ClearObjects();
                return null; // on error nothing to show
            }
            return idbmergeFile.Variables;
        }
        /// <summary>
        /// Clears analyzetype and idbmergeFile
        /// </summary>
        private void ClearObjects()
        {
            // The shared variable registry is emptied together with the objects, so nothing
            // registered for the previous file survives into the next one.
            AnalysisContext.IDBMergeFileVariableRegistry.GETINSTANCE().Clear();
            this.analyzeType = null;
            this.idbmergeFile = null;
        }
        /// <summary>
        /// Creates analyzetype and idbmergeFile when needed.
        /// </summary>
        private void CreateObjects(string idbid, AnalysisType analysisType)
        {
            if (this.analyzeType == null)
            {
                // analyzeType is created first because the merge file is constructed with it and
                // shares that instance.
                this.analyzeType = new AnalysisContext.AnalyzeType();
            }
            if (this.idbmergeFile == null)
            {
                this.idbmergeFile = new AnalysisContext.IDBMergeFile(this.analyzeType, idbid, analysisType);
            }
        }
        /// <summary>
        /// Selects the analyzetype and returns the parametertype with defaults
        /// </summary>
        /// <param name="type">Type of parameter to select.</param>
        /// <returns>parameter type or null an fault</returns>
        /// <exception cref="System.ArgumentException">When parameter type is not existing pr enum type not existing.</exception>
        public List<IParameterType> SelectAnalyzeType(AnalyzeTypeEnum type)
        {
            // Clears every selection before applying the new type's defaults, so nothing chosen
            // for the previous analysis type carries over.
            this.idbmergeFile.DeselectAllVariables();
            List<IParameterType> parameters = this.analyzeType.SelectAnalyzeType(type);
            // Each entry is cast to the concrete ParameterType, so a different IParameterType
            // implementation in the list would throw InvalidCastException. Only the four kinds
            // below get default variables preselected.
            foreach (AnalysisContext.Parameter.ParameterType pt in parameters)
            {
                switch (pt.Type)
                {
                    case EnParameterTypeEnum.Classification:
                        this.SelectClassificationVariables(pt.DefaultVariables);
                        break;
                    case EnParameterTypeEnum.Weight:
                        this.SelectWeightVariables(pt.DefaultVariables);
                        break;
                    case EnParameterTypeEnum.Jackknife:
                        this.SelectJackVariables(pt.DefaultVariables);
                        break;
                    case EnParameterTypeEnum.ReplicateWeight:
                        this.SelectReplicateWeightVariables(pt.DefaultVariables);
                        break;
                }
            }
            return parameters;
        }

        /// <summary>
        /// Get an observablecollection filtered for variabletype
        /// </summary>
        /// <param name="type">Type of filter to apply</param>
        /// <returns>Observable collection of applied variables. null if none found or type is not existing</returns>
        public ObservableCollection<IDBFileVariable> SelectFilter(EnParameterTypeEnum type)
        {
            // Returns whatever the merge file returns, null included, without further checks.
            return this.idbmergeFile.FilterVariabletype(type);
        }

        /// <summary>
        /// Sorts the modelidx and sortidx based on the
        /// order of the variablenames, with the 
        /// order specified by the order of variablenames in list.
        /// </summary>
        /// <param name="variableNamesInGrid"></param>/
        public void RecalculateSortIDs(bool resetOrder, List<string> variableNamesInGrid)
        {
            // Silently does nothing when no data source is loaded.
            if (this.idbmergeFile != null)
                this.idbmergeFile.RecalculateSortIDs(resetOrder, variableNamesInGrid);
        }

        /// <summary>
        /// Selects a list of variables as classification variables 
        /// </summary>
        /// <param name="variables"></param>
        public void SelectClassificationVariables(string[] variables)
        {
            // All Select and Deselect wrappers below ignore a null array but expect idbmergeFile
            // to exist.
            if (variables != null)
                this.idbmergeFile.SelectClassificationVariables(variables);
        }

        /// <summary>
        /// Deselect a list of existing classification variables
        /// </summary>
        /// <param name="variables"></param>
        public void DeselectClassificationVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.DeselectClassificationVariables(variables);
        }

        public void SelectWeightVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.SelectWeightVariables(variables);
        }

        public void DeselectWeightVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.DeselectWeightVariables(variables);
        }

        public void SelectReplicateWeightVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.SelectReplicateWeightVariables(variables);
        }

        public void DeselectReplicateWeightVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.DeselectReplicateWeightVariables(variables);
        }

        public void SelectJackVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.SelectJackVariables(variables);
        }

        public void SelectDependentVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.SelectDependentVariables(variables);
        }

        public void DeselectDependentVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.DeselectDependentVariables(variables);
        }

        public void SelectDependentNonPVVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.SelectDependentNonPVVariables(variables);
        }

        public void DeselectDependentNonPVVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.DeselectDependentNonPVVariables(variables);
        }


        public void SelectDependentPVVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.SelectDependentPVVariables(variables);
        }

        public void DeselectDependentPVVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.DeselectDependentPVVariables(variables);
        }

        public void SelectIndependentVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.SelectIndependentVariables(variables);
        }

        public void DeselectIndependentVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.DeselectIndependentVariables(variables);
        }

        public void SelectIndependentNonPVVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.SelectIndependentNonPVVariables(variables);
        }

        public void DeselectIndependentNonPVVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.DeselectIndependentNonPVVariables(variables);
        }


        public void SelectIndependentPVVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.SelectIndependentPVVariables(variables);
        }

        public void DeselectIndependentPVVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.DeselectIndependentPVVariables(variables);
        }
        public void SelectAchievementScores(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.SelectAchievementScores(variables);
        }

        public void DeselectAchievementScores(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.DeselectAchievementScores(variables);
        }

        public void SelectAnalysisVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.SelectAnalysisVariables(variables);
        }

        public void DeselectAnalysisVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.DeselectAnalysisVariables(variables);
        }

        public void SelectAnalysisGroupVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.SelectAnalysisGroupVariables(variables);
        }

        public void DeselectAnalysisGroupVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.DeselectAnalysisGroupVariables(variables);
        }

        public void SelectAlmanacVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.SelectAlmanacVariables(variables);
        }

        public void DeselectAlmanacVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.DeselectAlmanacVariables(variables);
        }

        public void SelectPerformanceVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.SelectPerformanceVariables(variables);
        }

        public void DeselectPerformanceVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.DeselectPerformanceVariables(variables);
        }

        public void SelectCategoricalVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.SelectCategoricalVariables(variables);
        }

        public void DeselectCategoricalVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.DeselectCategoricalVariables(variables);
        }

        public void SelectContinuousVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.SelectContinuousVariables(variables);
        }

        public void DeselectContinuousVariables(string[] variables)
        {
            if (variables != null)
                this.idbmergeFile.DeselectContinuousVariables(variables);
        }

        /// <summary>
        /// Checks whether the analysis can be run with the selected analyzetype, parameters and variables
        /// </summary>
        public bool CanRunAnalysis(out string msg)
        {
            msg = string.Empty;
            // Returns false with an empty message when no analysis type has been created yet.
            if (this.analyzeType == null)
                return false;

            // some of the analyse types require benchmarks
            if (this.analyzeType.Type == AnalyzeTypeEnum.Benchmarks ||
                this.analyzeType.Type == AnalyzeTypeEnum.BenchmarksWithAnalysisVar ||
                this.analyzeType.Type == AnalyzeTypeEnum.PercentilesScores ||
                this.analyzeType.Type == AnalyzeTypeEnum.Percentiles ||
                this.analyzeType.Type == AnalyzeTypeEnum.GroupDifferencesByPerformance ||
                this.analyzeType.Type == AnalyzeTypeEnum.GroupDifferencesByPerformanceScores)
            {
                // These types cannot run until cut points are supplied. No message is set in that
                // case.
                if (string.IsNullOrEmpty(this.Benchmarks_Percentiles_CutPoints))
                    return false;
            }
            if (this.analyzeType.Type == AnalyzeTypeEnum.LogisticRegression ||
                this.analyzeType.Type == AnalyzeTypeEnum.LogisticRegressionScores)
            {
                // Logistic types must first pass the type's own check, then meet extra
                // requirements that depend on the data provider.
                if (this.analyzeType.CanRunAnalysis(this.idbmergeFile, out msg))
                {
                    if (this.analyzeType.Type == AnalyzeTypeEnum.LogisticRegressionScores)
                    {
                        // With the SAS provider and plausible values, both cut point and link are
                        // needed. With another provider and plausible values, only the cut point.
                        // With SAS and no plausible values, event and link. With another provider
                        // and no plausible values, nothing extra.
                        if ((ProjectManager.Instance.SelectedDataProvider.DataProviderName == Contracts.Properties.Resource.DataProvider_SAS && this.LogRegPVSelected && (string.IsNullOrEmpty(this.LogRegCutPoint) || string.IsNullOrEmpty(this.LogRegLink))) ||
                            (ProjectManager.Instance.SelectedDataProvider.DataProviderName != Contracts.Properties.Resource.DataProvider_SAS && this.LogRegPVSelected && string.IsNullOrEmpty(this.LogRegCutPoint)) ||
                            (ProjectManager.Instance.SelectedDataProvider.DataProviderName == Contracts.Properties.Resource.DataProvider_SAS && !this.LogRegPVSelected && (string.IsNullOrEmpty(this.LogRegEvent) || string.IsNullOrEmpty(this.LogRegLink))))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // For plain logistic regression, only the SAS provider needs a link and an
                        // event.
                        if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == Contracts.Properties.Resource.DataProvider_SAS)
                        {
                            if (string.IsNullOrEmpty(this.LogRegLink) || string.IsNullOrEmpty(this.LogRegEvent))
                        { return false; }
                    }
                    }                       
                    return true;
                }
                // msg then holds whatever the analysis type's own check reported.
                return false;
            }
            return this.analyzeType.CanRunAnalysis(this.idbmergeFile, out msg);
        }

        public void RunAnalysis(bool exludMissings, bool notClassifiedCases, bool isShowGraphsChecked, bool isTwoGroupsChecked, bool isReportCasesWithMissingsChecked, bool isComputeWithinBenchmarksChecked,  string syntaxFile)
        {
            // Every setting is passed by position, so this list must follow the parameter order of
            // the analysis type's RunAnalysis exactly.
            this.analyzeType.RunAnalysis(this.idbmergeFile, exludMissings, notClassifiedCases, isShowGraphsChecked, isTwoGroupsChecked, isReportCasesWithMissingsChecked, Benchmarks_Percentiles_CutPoints, syntaxFile, this.outputFile, this.workingDirectory, this.nbrOfDecimals, this.isCumulative, this.missingDataOption, this.ContrastTypeOption,
                                             this.Hicat, this.Contrast, this.RefCats, this.NumOfCats, this.Interactions, this.InteractionsPV, this.LogRegCutPoint,this.LogRegEvent, this.LogRegLink, this.LogRegPVSelected, isComputeWithinBenchmarksChecked);
        }

        public IVariableInfo GetVariableInfo(string variablename)
        {
            // The engine is pointed back at the current merge file first, because the check
            // methods above may have left it set to another file.
            IDataProviderEngine dataprovider = ProjectManager.Instance.SelectedDataProvider.DataProviderEngine;
            ((IMetaDataProvider)dataprovider).SetDataSource(this.idbmergeFile.Name);
            return ((IMetaDataProvider)dataprovider).GetVariableInfo(variablename);
        }
        #endregion
    }
}
#endregion
