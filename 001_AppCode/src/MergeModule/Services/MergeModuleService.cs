/*
 * Walks a database selection chain of study, then survey, then population, then countries and file
 * types, and keeps the current choice as Selected flags on the model objects in the IDB.
 * SelectDataSource loads the database. Each Select method clears the flag on the level's siblings,
 * sets it on one item and returns that item's children for the next step. Later calls read the
 * first selected item at each level to find file types, variables and the filter-weights strategy.
 * Merge picks a scripting process from the project's selected data provider name, passes this
 * service to it and writes the generated script to a syntax file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Collections;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using LANTENOR.IDBAnalyzer.Contracts.Events;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Services;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.Contracts.Validators;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Extensions;
using LANTENOR.IDBAnalyzer.Contracts.Adapters;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.MergeModule.Models.FilterWeights;
using LANTENOR.IDBAnalyzer.MergeModule.MergeContext;
using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.R;
using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Spss;
using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Sas;
using LANTENOR.IDBAnalyzer.Shared.LogProvider;

namespace LANTENOR.IDBAnalyzer.MergeModule.Services
{
  public class MergeModuleService : IMergeModuleService
  {
    #region Constructor
    public MergeModuleService()
    {
      // Starts empty. SelectPopulation replaces it with the population's own country collection,
      // so the country select and deselect methods change those Country objects.
      this.countries = new ObservableCollection<Country>();
      _idb = new IDB();
    }
    #endregion

    #region Properties
    public IDB IDB
    {
      get { return _idb; }
    }

    public string DataSourceDirectory
    {
      get { return _idb.DataSourceDirectory; }
    }

    public Study CurrentStudy
    {
      // Evaluated again on every read. Returns the first study with Selected set, or null when
      // none is selected.
      get { return IDB.Studies.Where(st => st.Selected == true).FirstOrDefault(); }
    }

    public ObservableCollection<Country> Countries
    {
      get { return countries; }
      set { countries = value; }
    }

    public string OutputFile
    {
      get { return outputFile; }
    }

    public SelectStatus SelectStatus
    {
      get
      {
        // Gives the deepest level reached by following the first selected item at each level. For
        // example, a selected study and survey with no selected population gives Survey. Country
        // needs at least one selected country in the first selected population.
        selectStatus = SelectStatus.None;
        if (_idb == null) return selectStatus;
        if (_idb.Studies == null) return selectStatus;

        List<Study> studies = _idb.Studies.Where(st => st.Selected == true).ToList();
        if (studies.Count > 0)
        {
          selectStatus = SelectStatus.Study;
          List<Survey> surveys = studies[0].Surveys.Where(sur => sur.Selected == true).ToList();
          if (surveys.Count > 0)
          {
            selectStatus = SelectStatus.Survey;
            List<Population> populations = surveys[0].Populations.Where(pop => pop.Selected == true).ToList();
            if (populations.Count > 0)
            {
              selectStatus = SelectStatus.Population;
              if (populations[0].IDBCountries.Any(c => c.Selected == true))
              {
                selectStatus = SelectStatus.Country;
              }
            }
          }
        }

        return selectStatus;
      }
    }
    #endregion

    #region IMergeModuleService Members
    #region Data Separation
    /// <summary>
    /// File Types for data files available for merging (data or codebook)
    /// </summary>
    /// <returns></returns>
    public ObservableCollection<FileType> GetFileTypes()
    {
      // Returns null when any level of the chain has no selected item.
      List<Study> studies = IDB.Studies.Where(st => st.Selected == true).ToList();
      if (studies == null || studies.Count == 0) return null;

      List<Survey> surveys = studies[0].Surveys.Where(sur => sur.Selected == true).ToList();
      if (surveys == null || surveys.Count == 0) return null;

      List<Population> populations = surveys[0].Populations.Where(pop => pop.Selected == true).ToList();
      if (populations == null || populations.Count == 0) return null;

      ObservableCollection<FileType> fts = populations[0].FileTypes;

      // Only for the two codebook cases is a collection built from the file types ordered by ID.
      // These cases are the pre-2016 PIRLS study with its codebook survey among the selected
      // surveys, and TIMSS with its codebook survey. In every other case the population's own
      // FileTypes collection is returned.
      if (!(studies[0].ID == IDBConstants.PIRLSPrePIRLS2016StudyID && surveys.Any(sur => sur.ID == IDBConstants.PIRLSCodebookSurveyID)) &&
          !(studies[0].ID == IDBConstants.TIMSSStudyID && surveys.Any(sur => sur.ID == IDBConstants.TIMSSCodebookSurveyID)))
      {
        return fts;
      }

      return fts.OrderBy(ft => ft.ID).ToObservableCollection();
    }

    public ObservableCollection<IDBFileVariable> GetBackgroundAndScoreVariables(FileType ft)
    {
      // Delegates to the file type. The service adds no filtering of its own.
      return ft.GetBackgroundAndScoreVariables();
    }

    public ObservableCollection<IDBFileVariable> GetIDAndSamplingVariables(FileType ft)
    {
      return ft.GetIDAndSamplingVariables();
    }
    #endregion

    #region Filter Weights Variables
    /// <summary>
    /// Gets the appropriate filter weights object based on the selected Study
    /// </summary>
    /// <returns></returns>
    public IFilterWeightsStrategy GetFilterWeightsStrategy()
    {
      // Each supported study ID maps to its own strategy, and both PIRLS IDs share one. Any other
      // study, or no selected study, gives null. The file types passed in come from GetFileTypes,
      // so they are null when no survey or population is selected.
      if (CurrentStudy == null) return null;

      if (CurrentStudy.ID == IDBConstants.TALISStudyID) return new FilterWeightsTALIS(CurrentStudy, GetFileTypes());
      if (CurrentStudy.ID == IDBConstants.ICCSStudyID) return new FilterWeightsICCS(CurrentStudy, GetFileTypes());
      if (CurrentStudy.ID == IDBConstants.TEDSStudyID) return new FilterWeightsTEDS(CurrentStudy, GetFileTypes());
      if (CurrentStudy.ID == IDBConstants.PIRLSPrePIRLS2016StudyID || CurrentStudy.ID == IDBConstants.PIRLSStudyID) return new FilterWeightsPIRLS(CurrentStudy, GetFileTypes());
      if (CurrentStudy.ID == IDBConstants.TIMSSStudyID) return new FilterWeightsTIMSS(CurrentStudy, GetFileTypes()); 
      if (CurrentStudy.ID == IDBConstants.TIPIStudyID) return new FilterWeightsTIPI(CurrentStudy, GetFileTypes());
      if (CurrentStudy.ID == IDBConstants.ICILSStudyID) return new FilterWeightsICILS(CurrentStudy, GetFileTypes());
      if (CurrentStudy.ID == IDBConstants.TIMSSAdvancedStudyID) return new FilterWeightsTIMSSAdvanced(CurrentStudy, GetFileTypes());
      if (CurrentStudy.ID == IDBConstants.StartingStrongSurveyStudyID) return new FilterWeightsStartingStrongSurvey(CurrentStudy, GetFileTypes());
      if (CurrentStudy.ID == IDBConstants.REDSStudyID) return new FilterWeightsREDS(CurrentStudy, GetFileTypes());

      return null;
    }
    #endregion

    #region Database Selection
    /// <summary>
    /// Selects the database source to be used
    /// </summary>
    /// <param name="datasource">The filepath of the database</param>
    /// <returns>List of studies that are valid in this database</returns>
    public IEnumerable<Study> SelectDataSource(string datasource)
    {
      // Selections, output file and process model are cleared before loading, so a new source
      // starts with no study chosen. They are cleared again on failure before the exception is
      // rethrown.
      try
      {
        //clear the idb and all selections
        ClearIDB();

        _idb.Init(datasource);
      }
      catch (Exception ex)
      {
        ClearIDB();

        throw ex;
      }

      return _idb.Studies;
    }

    public void InitIDB(string datasource)
    {
      try
      {
        // Unlike SelectDataSource, this loads without clearing existing selections, output file or
        // process model.
        _idb.Init(datasource);
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }
    #endregion

    #region Study, Survey, Population, File Type Selection
    /// <summary>
    /// Selects the study to be used
    /// </summary>
    /// <param name="StudyID">Selected Study ID</param>
    /// <returns>Surveys in this Study</returns>
    public ObservableCollection<Survey> SelectStudy(string StudyID)
    {
      Study Study = IDB.Studies.Where(st => st.ID == StudyID).FirstOrDefault();

      // An unknown ID returns null and leaves the previous study selection unchanged.
      if (Study == null) return null;

      Study.Selected = true;
      // Called with the study's variable type pattern. The returned value is not kept.
      VariableTypeValidator.GetInstance(Study.VariableTypePattern);

      //deselect all other studies
      foreach (Study st in IDB.Studies)
      {
        // Deselecting after selecting leaves only studies with this ID selected.
        if (st.ID != Study.ID)
        {
          st.Selected = false;
        }
      }

      return Study.Surveys;
    }

    /// <summary>
    /// Selects the Survey to be used
    /// </summary>
    /// <param name="SurveyID">Selected Survey ID</param>
    /// <returns>populations in this Survey</returns>
    public ObservableCollection<Population> SelectSurvey(string SurveyID)
    {
      Survey Survey = null;
      List<Study> Studies = IDB.Studies.Where(st => st.Selected == true).ToList();

      //deselect all surveys
      foreach (Study st in Studies)
      {
        foreach (Survey sur in st.Surveys)
        {
          sur.Selected = false;
        }
      }

      foreach (Study st in Studies)
      {
        // The first selected study that contains the ID supplies the survey.
        Survey = st.Surveys.Where(sur => sur.ID == SurveyID).FirstOrDefault();
        if (Survey != null) break;
      }

      if (Survey == null) return null;

      Survey.Selected = true;
      return Survey.Populations;
    }

    /// <summary>
    /// Selects the Population to be used
    /// </summary>
    /// <param name="PopID">Selected Population ID</param>
    /// <returns>Countries in this Population</returns>
    public ObservableCollection<Country> SelectPopulation(string PopID)
    {
      Population Population = null;
      List<Study> Studies = IDB.Studies.Where(st => st.Selected == true).ToList();
      // Only populations under selected surveys of selected studies are deselected. Populations
      // elsewhere keep their flags.
      foreach (Study st in Studies)
      {
        //deselect all populations
        foreach (Survey sur in st.Surveys.Where(sur => sur.Selected == true).ToList())
        {
          foreach (Population pop in sur.Populations)
          {
            pop.Selected = false;
          }
        }
      }

      foreach (Study st in Studies)
      {
        foreach (Survey sur in st.Surveys.Where(sur => sur.Selected == true).ToList())
        {
          Population = sur.Populations.Where(pop => pop.ID == PopID).FirstOrDefault();
          if (Population != null) break;
        }
      }

      if (Population == null) return null;

      Population.Selected = true;
      // From here on, the country methods act on this population's collection.
      Countries = Population.IDBCountries;
      return countries;
    }
    #endregion

    #region Country Selection
    public void SelectCountries(IEnumerable<string> countryIDs)
    {
      foreach (string countryID in countryIDs)
      {
        // IDs with no match are skipped. Only the first country with a matching ID is changed.
        Country Country = countries.Where(c => c.ID == countryID).FirstOrDefault();
        if (Country != null)
        {
          Country.Selected = true;
        }
      }
    }

    public void DeselectCountries(IEnumerable<string> countryIDs)
    {
      foreach (string countryID in countryIDs)
      {
        Country Country = countries.Where(c => c.ID == countryID).FirstOrDefault();
        if (Country != null)
        {
          Country.Selected = false;
        }
      }
    }

    public void SelectAllCountries()
    {
      // Acts on the current countries collection, which is empty until a population has been
      // selected.
      foreach (Country c in countries)
      {
        c.Selected = true;
      }
    }

    public void DeselectAllCountries()
    {
      foreach (Country c in countries)
      {
        c.Selected = false;
      }
    }
    #endregion

    #region FileType Selection
    public void DeselectAllFileTypes()
    {
      List<Study> Studies = IDB.Studies.Where(st => st.Selected == true).ToList();
      if (Studies == null || Studies.Count == 0) return;

      List<Survey> Surveys = Studies[0].Surveys.Where(sur => sur.Selected == true).ToList();
      if (Surveys == null || Surveys.Count == 0) return;

      List<Population> Populations = Surveys[0].Populations.Where(pop => pop.Selected == true).ToList();
      if (Populations == null || Populations.Count == 0) return;

      // Only the file types of the first selected population are reset.
      foreach (FileType ft in Populations[0].FileTypes)
      {
        ft.Selected = false;
      }
    }
    #endregion

    #region Variable Selection
    public void SelectBackgroundAndScoreVariables(string fileTypeID, List<IDBFileVariable> variables)
    {
      // Expects a selected study, survey and population. Indexing with [0] throws an
      // ArgumentOutOfRangeException if any level has none. An unknown fileTypeID is ignored.
      List<Population> Populations = IDB.Studies.Where(st => st.Selected == true).ToList()[0].Surveys.Where(sur => sur.Selected == true).ToList()[0].Populations.Where(pop => pop.Selected == true).ToList();

      var ft = Populations[0].FileTypes.Where(f => f.ID == fileTypeID).FirstOrDefault();
      if (ft != null)
      {
        ft.SelectVariables(variables);
      }
    }

    public void DeselectBackgroundAndScoreVariables(string fileTypeID, List<IDBFileVariable> variables)
    {
      // Has the same preconditions as the select method. The variables are passed to the file
      // type's own deselect logic.
      List<Population> Populations = IDB.Studies.Where(st => st.Selected == true).ToList()[0].Surveys.Where(sur => sur.Selected == true).ToList()[0].Populations.Where(pop => pop.Selected == true).ToList();

      var ft = Populations[0].FileTypes.Where(f => f.ID == fileTypeID).FirstOrDefault();
      if (ft != null)
      {
        ft.DeselectVariables(variables);
      }
    }


    #endregion

    #region Helper Methods
    private void ClearIDB()
    {
      // Only study flags are reset here. Survey, population, country and file type flags keep
      // their values until the next Select call at that level.
      foreach (Study st in _idb.Studies)
      {
        st.Selected = false;
      }
      _idb.DataSourceDirectory = string.Empty;
      outputFile = string.Empty;
      processModel = null;
    }
    #endregion

    #region Script Creation
    public void SelectOutputFile(string filename)
    {
      // The extension follows the provider name: SAS gives sas7bdat, SPSS gives sav and any other
      // name gives rda. For example, "results" with SPSS becomes "results.sav".
      if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == IDBConstants.SASDataProviderName)
      {
        outputFile = string.Format("{0}.sas7bdat", filename);
      }
      else if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == IDBConstants.SPSSDataProviderName)
      {
        outputFile = string.Format("{0}.sav", filename);
      }
      else
      {
        outputFile = string.Format("{0}.rda", filename);
      }
    }
    public void Merge(string syntaxFile)
    {
      // Any provider name other than SPSS or SAS falls through to the R process.
      if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == IDBConstants.SPSSDataProviderName)
      {
        processModel = new SpssMergeScriptingProcess();
      }
      else if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == IDBConstants.SASDataProviderName)
      {
        processModel = new SasMergeScriptingProcess();
      }
      else
      {
        processModel = new RMergeScriptingProcess();
      }

      // These shared instances are reset so that state from an earlier merge does not carry into
      // this one.
      FileRetriver.Instance.Clear();
      LogService.Instance.Clear();
      // The order matters: the model is built from this service's selections and output file, then
      // the script is built, then it is read back.
      processModel.BuildProcessModel(this);
      processModel.BuildScript();
      string output = processModel.GetScript();

      // The StreamWriter(string) constructor replaces any existing content of syntaxFile.
      StreamWriter file = new System.IO.StreamWriter(syntaxFile);
      file.Write(output);
      file.Close();
    }
    #endregion
    #endregion
    #region Private Members
    /// <summary>
    /// Set by Merge and reset to null by ClearIDB.
    /// </summary>
    private IMergeScriptingProcess processModel;
    private IDB _idb;
    private ObservableCollection<Country> countries;
    /// <summary>
    /// Overwritten on every read of SelectStatus. Its value is not used anywhere else.
    /// </summary>
    private SelectStatus selectStatus;
    /// <summary>
    /// Holds the file name with the provider's extension, as set by SelectOutputFile. ClearIDB
    /// resets it to empty.
    /// </summary>
    private string outputFile = string.Empty;
    #endregion
  }
}
