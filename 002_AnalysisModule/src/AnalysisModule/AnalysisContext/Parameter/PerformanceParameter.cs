namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Parameter
{
  using System.Collections.ObjectModel;
  using Contracts.Enums;
  using Contracts.Exceptions;
  using Contracts.Model;
  using Contracts.Model.BDBContext;
  using Contracts.Model.IDBContext;

  /// <summary>

  /// Implementiert Parameter für den Performance-Typen.

  /// </summary>
  public class PerformanceParameter : ParameterType
  {
    /// <summary>

    /// Erstellt eine Instanz des <see cref="PerformanceParameter">PerformanceParameters</see>

    /// </summary>

    /// <param name="type">Der Typ des Parameters.</param>

    /// <param name="analyzeType">Der Analysetyp für diesen Parameter.</param>
    public PerformanceParameter(EnParameterTypeEnum type, AnalyzeTypeEnum analyzeType) : base(type, analyzeType)
    {
    }

    #region massively overridden methods
    /// <summary>

    /// Kann für diese Variablen ohne Standardvariablen

    /// </summary>
    protected override void CreateDefaultValues()
    {
    }

    /// <summary>

    /// Prüft ob die Variable für diesen Parametertypen gültig ist.

    /// </summary>

    /// <param name="var">Die zu prüfende Variable.</param>

    /// <returns>

    /// True wenn die Variable spezifikationskonform ist.

    /// 

    /// Für die <see cref="PerformanceParameter">Parameter</see>

    /// liefert diese Funktion immer <c>true</c> zurück.

    /// </returns>

    public override bool IsValidVariable(IDBFileVariable var)
    {
      // Every variable offered by GetFilter is accepted here; the count rules are checked only in
      // IsValidSelection.
      return true;
    }

    /// <summary>

    /// Liefert die Mindestkapazität der <see cref="PerformanceParameter">Parameter</see>

    /// zurück.

    /// </summary>

    /// <returns>

    /// <list type="">

    /// <item>

    /// <description>Liefert 1 für <see cref="AnalyzeTypeEnum.Temporal">zeitliche</see>

    /// Analyse zurück.</description>

    /// </item>

    /// <item>

    /// <description>Liefert 1 für <see cref="AnalyzeTypeEnum.Scenario">Szenario-</see>

    /// Analyse zurück..</description>

    /// </item>

    /// </list>

    /// 

    /// Ansonsten liefert diese Funktion -1 zurück.

    /// </returns>
    protected override int GetMinimumCapacity()
    {
      // Both performance analysis types allow exactly one parameter, because the minimum and
      // maximum are equal; any other analysis type gets -1.
      switch (AnalyzeType)
      {
        case AnalyzeTypeEnum.GroupDifferencesByPerformance:
        case AnalyzeTypeEnum.GroupDifferencesByPerformanceScores:
          {
            return 1;
          }

        default:
          {
            return -1;
          }
      }
    }

    /// <summary>

    /// Liefert die Maximalkapazität für <see cref="PerformanceParameter">Parameter</see>

    /// zurück.

    /// </summary>

    /// <returns><c>1</c> für <see cref="AnalyzeTypeEnum.Temporal">zeitliche</see>

    /// und für <see cref="AnalyzeTypeEnum.Scenario">Szenarionanalyse</see>.

    /// 

    /// Sonst <c>-1</c> für unendlich.</returns>
    protected override int GetMaximumCapacity()
    {
      // These are the same values as GetMinimumCapacity, so a change here must be made there too
      // to keep an exact count.
      switch (AnalyzeType)
      {
        case AnalyzeTypeEnum.GroupDifferencesByPerformance:
        case AnalyzeTypeEnum.GroupDifferencesByPerformanceScores:
          {
            return 1;
          }

        default:
          {
            return -1;
          }
      }
    }

    /// <summary>

    /// Filtert aus den DBVariablen entsprechend dem Analysetypen die Variablen mit dem

    /// <see cref="EnParameterTypeEnum">Parametertypen</see> heraus

    /// und gibt diese als Liste zurück.

    /// </summary>

    /// <param name="mergeFile">Der Datenpool.</param>

    /// <returns>Die Liste der DBVariablen die als Parameter in Frage kommen.</returns>
    public override ObservableCollection<IDBFileVariable> GetFilter(IDBMergeFile mergeFile)
    {
      // A new collection is built on each call, so callers can change it without touching the
      // merge file's groups.
      ObservableCollection<IDBFileVariable> vars = new ObservableCollection<IDBFileVariable>();

      switch (AnalyzeType)
      {
        case AnalyzeTypeEnum.GroupDifferencesByPerformance:
          {
            // The result keeps this order: person groups, then ground groups, then time period
            // groups.
            foreach (IDBFileVariable var in mergeFile.GetTempPersGroups())
            {
              vars.Add(var);
            }

            foreach (IDBFileVariable var in mergeFile.GetTempGroundGroups())
            {
              vars.Add(var);
            }

            foreach (IDBFileVariable var in mergeFile.GetTempTimePeriodGroups())
            {
              vars.Add(var);
            }

            return vars;
          }

        case AnalyzeTypeEnum.GroupDifferencesByPerformanceScores:
          {
            foreach (IDBFileVariable var in mergeFile.GetScenarioGroups())
            {
              vars.Add(var);
            }

            return vars;
          }

        default:
          {
            // Other analysis types get null, not an empty collection, so callers must check for
            // it.
            return null;
          }
      }
    }

    /// <summary>

    /// Prüft ob die Übergebene Version von <see cref="BDBDatamodelVersion"/>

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
      // For any other analysis type both counts stay 0, so any selection of one or more parameters
      // fails with the maximum message.
      int minCnt = 0;
      int maxCnt = 0;

      switch (AnalyzeType)
      {
        case AnalyzeTypeEnum.GroupDifferencesByPerformance:
          minCnt = MinimumCapacity;
          maxCnt = MaximumCapacity;
          break;
        case AnalyzeTypeEnum.GroupDifferencesByPerformanceScores:
          // The factor depends on the file ID prefix and the selected analysis type. It is 10 for
          // FDB09H, FDB09V, or FDB09R with Npv "V4"; 20 for FDB09D and FDJ97V; 10 or 5 for FDB09A;
          // and 5 otherwise.
          if (file.IDBID.StartsWith("FDB09H") || file.IDBID.StartsWith("FDB09V") || (file.IDBID.StartsWith("FDB09R") && ProjectManager.Instance.SelectedAnalysisType.Npv == "V4"))
          {
            // The minimum and maximum get the same factor, so the count must match exactly. With a
            // capacity of 1, FDB09H needs exactly 10 selected variables.
            minCnt = 10 * MinimumCapacity;
            maxCnt = 10 * MaximumCapacity;
          }
          else if (file.IDBID.StartsWith("FDB09D") || file.IDBID.StartsWith("FDJ97V"))
          {
            minCnt = 20 * MinimumCapacity;
            maxCnt = 20 * MaximumCapacity;
          }
          else if (file.IDBID.StartsWith("FDB09A"))
          {
            // The match is a substring test on the analysis type name, not an equality test.
            if (ProjectManager.Instance.SelectedAnalysisType.Name.Contains("RemainingEarningCapacity"))
            {
              minCnt = 10 * MinimumCapacity;
              maxCnt = 10 * MaximumCapacity;
            }
            else
            {
              minCnt = 5 * MinimumCapacity;
              maxCnt = 5 * MaximumCapacity;
            }
          }
          else
          {
            minCnt = 5 * MinimumCapacity;
            maxCnt = 5 * MaximumCapacity;
          }

          break;
      }

      int vars = GetNoOfSelectedParameters(file);
      if (minCnt > vars)
      {
        throw new InvalidParameterSelectionException(string.Format(Strings.MIN_ERROR_SCENARIOPARAMETER, MinimumCapacity));
      }

      if (maxCnt < vars)
      {
        throw new InvalidParameterSelectionException(string.Format(Strings.MAX_ERROR_SCENARIOPARAMETER, MaximumCapacity));
      }

      // A failed check throws instead of returning, so this method never returns false.
      return true;
    }
    #endregion
  }
}
