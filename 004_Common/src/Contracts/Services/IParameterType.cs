namespace LANTENOR.IDBAnalyzer.Contracts.Services
{
    /// <summary>
    /// A parameter of an analysis type (see IAnalysisModuleService.SelectAnalyzeType).
    /// </summary>
    public interface IParameterType
    {
    }
}
