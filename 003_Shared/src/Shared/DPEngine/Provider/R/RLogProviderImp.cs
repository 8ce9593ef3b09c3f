namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.R
{
    /// <summary>
    /// The log of the R data providers.
    /// </summary>
    public class RLogProviderImp : LogProvider
    {
    }
}
