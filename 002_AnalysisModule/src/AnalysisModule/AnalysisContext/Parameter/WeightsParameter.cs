namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Parameter
{
  using System.Collections.ObjectModel;
  using Contracts.Enums;
  using Contracts.Exceptions;
  using Contracts.Model;
  using Contracts.Model.IDBContext;

  /// <summary>

  /// Implementiert Parameter für den

  /// <see cref="AnalyzeTypeEnum.Statistisch">statistischen</see>,

  /// <see cref="AnalyzeTypeEnum.Sensitivität">sensitiven</see>

  /// und <see cref="AnalyzeTypeEnum.Szenarien">Szenario</see>-Typen.

  /// </summary>
  public class WeightsParameter : ParameterType
  {
    /// <summary>

    /// Erstellt eine Instanz der <see cref="WeightsParameter">Parameterklasse</see>.

    /// </summary>

    /// <param name="type">Der Parametertyp.</param>

    /// <param name="analyzeType">Der Typ der Analyse</param>
    public WeightsParameter(EnParameterTypeEnum type, AnalyzeTypeEnum analyzeType) : base(type, analyzeType)
    {
    }

    #region massively overridden members
    /// <summary>

    /// Erstellt die Standardwerte aus der

    /// <see cref="IDBAnalyzer.Contracts.Model.ProjectManager.SelectedAnalysisType"></see>

    /// </summary>
    protected override void CreateDefaultValues()
    {
      // The switch has only a default branch, so every analysis type gets the same default.
      switch (AnalyzeType)
      {
        default:
          // The default weight is added only when Wgt is set and exists in the registry. Otherwise
          // there is no default, and the selection fails validation until the user picks one.
          if (ProjectManager.Instance.SelectedAnalysisType.Wgt != null && IDBMergeFileVariableRegistry.GETINSTANCE().Contains(ProjectManager.Instance.SelectedAnalysisType.Wgt))
          {
            _DefaultVariables.Add(ProjectManager.Instance.SelectedAnalysisType.Wgt);
          }

          break;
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

    /// <see cref="WeightsParameter">Parameter</see>

    /// zurück.

    /// </summary>

    /// <returns><c>1</c> für

    /// <see cref="AnalyzeTypeEnum.Statistisch">Statistische Analyse</see>

    /// ,

    /// <see cref="AnalyzeTypeEnum.Sensitivität">Sensitivanalyse</see>

    /// und

    /// <see cref="AnalyzeTypeEnum.Szenarien">Szenarioanalysen</see>

    /// </returns>
    protected override int GetMinimumCapacity()
    {
      // The minimum and maximum are both 1, so exactly one weight variable must be selected for
      // every analysis type.
      return 1;
    }

    /// <summary>

    /// Liefert die Maximalkapazität der

    /// <see cref="WeightsParameter">Parameter</see>

    /// für den <see cref="AnalyzeTypeEnum">Analysetypen</see> zurück.

    /// </summary>

    /// <returns><c>1</c> für

    /// <see cref="AnalyzeTypeEnum.Statistisch">Statistische Analyse</see>

    /// ,

    /// <see cref="AnalyzeTypeEnum.Sensitivität">Sensitivanalyse</see>

    /// und

    /// <see cref="AnalyzeTypeEnum.Szenarien">Szenarioanalysen</see>

    /// </returns>
    protected override int GetMaximumCapacity()
    {
      return 1;
    }

    /// <summary>

    /// Filtert aus den DBVariablen entsprechend dem Analysetypen die Variablen mit dem

    /// <see cref="EnParameterTypeEnum">Parametertypen</see> heraus

    /// und gibt diese als Liste zurück.

    /// </summary>

    /// <param name="mergeFile">Die DBPool-Datei</param>

    /// <returns>Die Liste der DBVariablen die als Parameter in Frage kommen.</returns>
    public override ObservableCollection<IDBFileVariable> GetFilter(IDBMergeFile mergeFile)
    {
      // A new collection is built on each call, so callers can change it freely.
      ObservableCollection<IDBFileVariable> vars = new ObservableCollection<IDBFileVariable>();

      foreach (IDBFileVariable var in mergeFile.GetWeightVariables())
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

    /// Wenn die Übergebene BDB-Version die

    /// <see cref="BDBDatamodelVersion.IsValidMinAnalyze">Bedingungen nich erfüllt</see>

    /// wird eine

    /// <see cref="InvalidParameterSelectionException"></see>

    /// geworfen, die die Fehlermeldung beinhaltet.

    /// </exception>
    internal override bool IsValidSelection(IDBMergeFile file)
    {
      // Die Anzahl der ausgewählten Variablen ermitteln
      int choice = GetNoOfSelectedParameters(file);
      // Mindestanzahl ist größer als ausgewählte Variablen
      // => MinimumCapacity-Fehler
      if (MinimumCapacity > choice)
      {
        throw new InvalidParameterSelectionException(string.Format(Strings.MIN_ERROR_WEIGHTPARAMETER, MinimumCapacity));
      }
      // Maximalanzahl ist kleiner als die ausgewählten Variablen
      // => MaximumCapacity
      if (MaximumCapacity < (choice))
      {
        throw new InvalidParameterSelectionException(string.Format(Strings.MAX_ERROR_WEIGHTPARAMETER, MaximumCapacity));
      }

      // A failed check throws, so this method never returns false.
      return true;
    }
    #endregion
  }
}
