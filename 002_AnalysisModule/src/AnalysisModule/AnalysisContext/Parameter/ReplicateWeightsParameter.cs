namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Parameter
{
  using System.Collections.ObjectModel;
  using Contracts.Enums;
  using Contracts.Exceptions;
  using Contracts.Model;
  using Contracts.Model.IDBContext;

  /// <summary>

  /// Parametertype für <see cref="EnParameterTypeEnum.ReplicateWeight">Replikationsgewichte</see>

  /// </summary>
  public class ReplicateWeightsParameter : ParameterType
  {
    /// <summary>

    /// Erstellt eine <see cref="ReplicateWeightsParameter">Instanz des Parameters</see>

    /// </summary>

    /// <param name="type">Der Typ des Parameters.</param>

    /// <param name="analyzeType">Der Analysetyp für diesen Parameter.</param>
    public ReplicateWeightsParameter(EnParameterTypeEnum type, AnalyzeTypeEnum analyzeType) : base(type, analyzeType)
    {
    }

    #region massively overridden members
    /// <summary>

    /// Erstellt die Replicateweight-Default-Werte.

    /// </summary>
    protected override void CreateDefaultValues()
    {
      string var;
      int i = 0;
      string rwgt;
      int cnt;

      // The switch has only a default branch, so every analysis type gets the same default
      // variables.
      switch (AnalyzeType)
      {
        default:
          {
            rwgt = string.Empty;
            cnt = 0;
            //Look if we have specified the number of
            //replicate weights.
            if (ProjectManager.Instance.SelectedAnalysisType.Rwgt != null)
            {
              rwgt = ProjectManager.Instance.SelectedAnalysisType.Rwgt;
              cnt = int.Parse(ProjectManager.Instance.SelectedAnalysisType.Nrwgt);
              var = rwgt;
              // Each name is the prefix plus an index of at least two digits. Rwgt "RW" with Nrwgt
              // "3" gives RW01, RW02 and RW03, and index 100 gives RW100.
              for (i = 1; i <= cnt; i++)
              {
                var += i.ToString("00");
                // Only names present in the registry become defaults, so missing indexes leave
                // silent gaps.
                if (IDBMergeFileVariableRegistry.GETINSTANCE().Contains(var))
                {
                  _DefaultVariables.Add(var);
                }

                // This resets the name to the bare prefix so that each candidate carries a single
                // suffix.
                var = rwgt;
              }
            }

            break;
          }
      }
    }

    /// <summary>

    /// Prüft ob die Variable für diesen Parametertypen gültig ist.

    /// </summary>

    /// <param name="var">Die zu prüfende Variable.</param>

    /// <returns>True wenn die Variable spezifikationskonform ist.</returns>
    public override bool IsValidVariable(IDBFileVariable var)
    {
      // Every variable from GetFilter is accepted; only the count is checked, in IsValidSelection.
      return true;
    }

    /// <summary>

    /// Liefert die Mindestkapazität der

    /// <see cref="ReplicateWeightsParameter">Parameter</see>

    /// zurück.

    /// </summary>

    /// <returns>

    /// Die Mindestanzahl abhängig von den im Datenpool vorhandenen Gewichtsvariablen

    /// und der gewählten Studie.

    /// 

    /// Sonst <c>0</c>.

    /// </returns>
    protected override int GetMinimumCapacity()
    {
      // The first marker name found in the registry decides the count, so the order of these
      // checks matters when a pool holds several markers. The PSABSWGT branch also needs Method
      // "FDB09H"; otherwise the later checks apply.
      if (IDBMergeFileVariableRegistry.GETINSTANCE().Contains("PSABSWGT") && ProjectManager.Instance.SelectedAnalysisType.Method == "FDB09H")
      {
        return 50;
      }
      else if (IDBMergeFileVariableRegistry.GETINSTANCE().Contains("PERSWGT") || IDBMergeFileVariableRegistry.GETINSTANCE().Contains("PSABPERWGT") || IDBMergeFileVariableRegistry.GETINSTANCE().Contains("PERPWGT"))
      {
        return 80;
      }
      else if (IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WT00001S") || IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WTAA1S") || IDBMergeFileVariableRegistry.GETINSTANCE().Contains("W00001S") || IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WAA1S"))
      {
        return 62;
      }
      else if (IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WTAA1LRE"))
      {
        return 30;
      }
      else if (IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WT000101") || IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WT0001W01") || IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WTAA1LW01VC1") || IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WTAA1LW01VC2"))
      {
        // For these markers the count also depends on the selected study. Any other study gets 0.
        if (ProjectManager.Instance.SelectedStudy == "FDJ97H")
        {
          return 100;
        }
        else if (ProjectManager.Instance.SelectedStudy == "FDJ97V" || ProjectManager.Instance.SelectedStudy == "FDJ12H")
        {
          return 92;
        }
        else
        {
          return 0;
        }
      }
      else if (IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WTAA1S14") || IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WT001S14") || IDBMergeFileVariableRegistry.GETINSTANCE().Contains("W001S14") || IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WAA1S14"))
      {
        return 32;
      }
      else if (IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WTAA1LT1RUSW01"))
      {
        return 120;
      }
      else
      {
        // No known marker gives 0.
        return 0;
      }
    }

    /// <summary>

    /// Liefert die Maximalkapazität der

    /// <see cref="ReplicateWeightsParameter">Parameter</see>

    /// für den <see cref="AnalyzeTypeEnum">Analysetypen</see> zurück

    ///.

    /// </summary>

    /// <returns>

    /// Die Höchstanzahl abhängig von den im Datenpool vorhandenen Gewichtsvariablen

    /// und der gewählten Studie.

    /// 

    /// Sonst <c>0</c>.

    /// </returns>
    protected override int GetMaximumCapacity()
    {
      // Each marker gives the same number as in GetMinimumCapacity, so a match fixes an exact
      // count. For example, PERSWGT means exactly 80 variables.
      if (IDBMergeFileVariableRegistry.GETINSTANCE().Contains("PSABSWGT") && ProjectManager.Instance.SelectedAnalysisType.Method == "FDB09H")
      {
        return 50;
      }
      else if (IDBMergeFileVariableRegistry.GETINSTANCE().Contains("PERSWGT") || IDBMergeFileVariableRegistry.GETINSTANCE().Contains("PSABPERWGT") || IDBMergeFileVariableRegistry.GETINSTANCE().Contains("PERPWGT"))
      {
        return 80;
      }
      else if (IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WT00001S") || IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WTAA1S") || IDBMergeFileVariableRegistry.GETINSTANCE().Contains("W00001S") || IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WAA1S"))
      {
        return 62;
      }
      else if (IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WT000101") || IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WT0001W01") || IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WTAA1LW01VC1") || IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WTAA1LW01VC2"))
      {
        if (ProjectManager.Instance.SelectedStudy == "FDJ97H")
        {
          return 100;
        }
        else if (ProjectManager.Instance.SelectedStudy == "FDJ97V" || ProjectManager.Instance.SelectedStudy == "FDJ12H")
        {
          return 92;
        }
        else
        {
          return 0;
        }
      }
      else if (IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WTAA1LRE"))
      {
        return 30;
      }
      else if (IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WTAA1S14") || IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WT001S14") || IDBMergeFileVariableRegistry.GETINSTANCE().Contains("W001S14") || IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WAA1S14"))
      {
        return 32;
      }
      else if (IDBMergeFileVariableRegistry.GETINSTANCE().Contains("WTAA1LT1RUSW01"))
      {
        return 120;
      }
      else
      {
        return 0;
      }
    }

    /// <summary>

    /// Filtert aus den DBVariablen entsprechend dem Analysetypen die Variablen mit dem

    /// <see cref="EnParameterTypeEnum">Parametertypen</see> heraus

    /// und gibt diese als Liste zurück.

    /// </summary>

    /// <param name="mergeFile">Der Datenpool</param>

    /// <returns>Die Liste der DBVariablen die als Parameter in Frage kommen.</returns>
    public override ObservableCollection<IDBFileVariable> GetFilter(IDBMergeFile mergeFile)
    {
      // A new collection is built on each call, so callers can change it freely.
      ObservableCollection<IDBFileVariable> vars = new ObservableCollection<IDBFileVariable>();

      foreach (IDBFileVariable var in mergeFile.GetReplicateWeightVariables())
      {
        vars.Add(var);
      }
      return vars;
    }

    /// <summary>

    /// Prüft ob die Übergebene Version von <see cref="BDBDatamodelVersion">Datenmodell</see>

    /// die Analyseparamter auswahlen wird und ob diese in der Mindest- bzw. Maxmimalkapazität

    /// enthalten sind.

    /// </summary>

    /// <param name="file">Eine gültige Datenmodellversion.</param>

    /// <returns>True wenn das Modeld die Bedinungen erfüllt.</returns>

    /// <exception cref="InvalidParameterSelectionException">

    /// Wenn das Datenmodell die Bedingungen nich erfüllt wird eine

    /// <see cref="InvalidParameterSelectionException">InvalidParameterSelectionException</see>

    /// geworfen, die die Fehlermeldung beinhaltet.

    /// </exception>
    internal override bool IsValidSelection(IDBMergeFile file)
    {
      // Only files with these ID prefixes are checked. Any other file passes with any count,
      // including zero.
      if (file.IDBID.StartsWith("FDB09H") || file.IDBID.StartsWith("FDB09R") || file.IDBID.StartsWith("FDB09A") || file.IDBID.StartsWith("FDB09V") || file.IDBID.StartsWith("FDB09D") || file.IDBID.StartsWith("FDB07F") || file.IDBID.StartsWith("FDJ97V") || file.IDBID.StartsWith("FDJ12V") || file.IDBID.StartsWith("FDJ97H") || file.IDBID.StartsWith("FDJ97W") || file.IDBID.StartsWith("FDJ12H"))
      {
        int choice = GetNoOfSelectedParameters(file);
        // If the minimum and maximum capacities are both 0, only an empty selection passes for the
        // listed prefixes.
        if (MinimumCapacity > choice)
        {
          throw new InvalidParameterSelectionException(string.Format(Strings.MIN_ERROR_REPLICATEWEIGHTS, MinimumCapacity));
        }

        if (MaximumCapacity < choice)
        {
          throw new InvalidParameterSelectionException(string.Format(Strings.MAX_ERROR_REPLICATEWEIGHTS, MaximumCapacity));
        }
      }

      // A failed check throws, so this method never returns false.
      return true;
    }
    #endregion
  }
}
