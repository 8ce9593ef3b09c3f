namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Parameter
{
  using System.Collections.ObjectModel;
  using System.Collections.Specialized;
  using Contracts.Enums;
  using Contracts.Exceptions;
  using Contracts.Model.BDBContext;
  using Contracts.Model.IDBContext;
  using Contracts.Services;

  /// <summary>

  /// Wird von Enums entsprechend der Typen (für statistische Analyse/Sensitivitätsanalyse)

  /// erweitert.

  /// </summary>
  public abstract class ParameterType : IParameterType
  {
    /// <summary>
    /// Created lazily by DefaultVariables, and null until that first read.
    /// </summary>
    protected StringCollection _DefaultVariables;
    private EnParameterTypeEnum _type = EnParameterTypeEnum.NOTSELECTED;
    private AnalyzeTypeEnum _analyzeType = AnalyzeTypeEnum.UNKNOWN;
#region methods

    /// <summary>

    /// Erstellt die Standardwerte

    /// </summary>
    protected abstract void CreateDefaultValues();

    /// <summary>

    /// Gibt die maximale Kapazität an.

    /// </summary>

    /// <remarks>-1 für unendlich</remarks>
    protected abstract int GetMaximumCapacity();
    /// <summary>

    /// Gibt die minimale Kapazität an.

    /// </summary>

    /// <remarks>-1 für unendlich</remarks>
    protected abstract int GetMinimumCapacity();
    /// <summary>
    /// The type and analysis type are fixed at construction; neither property has a setter.
    /// </summary>
    public ParameterType(EnParameterTypeEnum type, AnalyzeTypeEnum analyzeType)
    {
      _type = type;
      _analyzeType = analyzeType;
    }

    /// <summary>

    /// Gibt den DB-Variablenfilter aller erlaubten Analysevariablen für die Übergabeparamter aus

    /// Datenmodell

    /// </summary>

    /// <param name="mergeFile">Das DB-Datenmodell</param>

    /// <returns>Eine Liste der erlaubten Variablen für das Datenmodell</returns>
    public abstract ObservableCollection<IDBFileVariable> GetFilter(IDBMergeFile mergeFile);

    /// <summary>

    /// Prüft ob die Variable für diesen Parametertypen gültig ist.

    /// </summary>

    /// <param name="var">Die zu prüfende Variable.</param>

    /// <returns>True wenn die Variable spezifikationskonform ist.</returns>
    public abstract bool IsValidVariable(IDBFileVariable var);

    /// <summary>

    /// Prüft ob die Übergebene Version von <see cref="BDBDatamodelVersion"/>

    /// die Analyseparamter auswahlen wird und ob diese in der Mindest- bzw. Maxmimalkapazität

    /// enthalten sind.

    /// </summary>

    /// <param name="file">Eine gültige Datenmodellversion.</param>

    /// <returns>True wenn das Modeld die Bedinungen erfüllt.</returns>

    /// <exception cref="InvalidParameterSelectionException">

    /// Wenn das Datenmodell die Bedingungen nich erfüllt wird eine

    /// <see cref="InvalidParameterSelectionException"/>

    /// geworfen, die die Fehlermeldung beinhaltet.

    /// </exception>
    internal virtual bool IsValidSelection(IDBMergeFile file) { return CheckSelectedParameters(file); }
    /// <summary>
    /// The default accepts any selection. Subclasses that override IsValidSelection never reach
    /// this.
    /// </summary>
    internal virtual bool CheckSelectedParameters(IDBMergeFile file) { return true; }
    /// <summary>
    /// The boolean result is discarded, so failure is signalled only by
    /// InvalidParameterSelectionException.
    /// </summary>
    internal void Validate(IDBMergeFile file) { IsValidSelection(file); }
#endregion

#region properties

    /// <summary>

    /// Gibt den Parametertyp an.

    /// </summary>
    public EnParameterTypeEnum Type
    {
      get
      {
        return _type;
      }
    }

    /// <summary>

    /// Gibt an welcher Analysetyp es ist.

    /// </summary>
    public AnalyzeTypeEnum AnalyzeType
    {
      get
      {
        return _analyzeType;
      }
    }

    /// <summary>

    /// Gibt die Standardvariablen für diesen Parametertype zurück.

    /// </summary>

    /// <value>Die Standardvariablen</value>

    /// <returns>Giebt die Standardvariablen als Array zurück.

    /// 

    /// Giebt <c>nothihng </c>zurück

    /// wenn die Standardvariablen nicht gefunden wurden.</returns>
    public string[] DefaultVariables
    {
      get
      {
        // CreateDefaultValues runs only on the first read. Later reads reuse the stored
        // collection, so values it depended on that change afterwards are not picked up.
        if (_DefaultVariables == null)
        {
          _DefaultVariables = new StringCollection();
          CreateDefaultValues();
        }

        // A new array is built on each read, so callers cannot alter the stored collection. An
        // empty collection yields null, not an empty array.
        if (_DefaultVariables.Count > 0)
        {
          string[] vars = new string[_DefaultVariables.Count];
          for (int i = 0; i < _DefaultVariables.Count; i++)
          {
            vars[i] = _DefaultVariables[i];
          }
          return vars;
        }
        else
        {
          return default(string[]);
        }
      }
    }
    /// <summary>

    /// Gibt die erlaubte Mindestanzahl von Parameter an.

    /// </summary>

    /// <remarks>-1 für unendlich</remarks>
    public int MinimumCapacity
    {
      // Recomputed on every read, so bounds based on the registry count follow changes to the
      // registry.
      get
      {
        return GetMinimumCapacity();
      }
    }

    /// <summary>

    /// Gibt die erlaubte Höchstanzahl von Parameter an.

    /// </summary>

    /// <remarks>-1 für unendlich</remarks>
    public int MaximumCapacity
    {
      get
      {
        return GetMaximumCapacity();
      }
    }

    /// <summary>

    /// Zählt wieviel ausgewählte Parameter von einem bestimmten Typen im Datenmodell vorhanden sind.

    /// </summary>

    /// <param name="file">Das Datenmodell</param>

    /// <returns>Die Anzahl der selektierten Parameter für diese Parametertyp.</returns>
    public int GetNoOfSelectedParameters(IDBMergeFile file)
    {
      int cnt = 0;
      // Only selected variables whose SelectionType equals this parameter's type are counted. A
      // group adds its member count, so a selected group of 5 plus one single variable gives 6.
      foreach (IDBFileVariable var in file.Variables)
      {
        if (var.Selected && var.SelectionType == this._type)
        {
          if (var is IDBFileVariableGroup)
          {
            cnt += (var as IDBFileVariableGroup).VariableGroup.Count;
          }
          else
          {
            cnt += 1;
          }
        }
      }
      return cnt;
    }

    #endregion
  }
}
