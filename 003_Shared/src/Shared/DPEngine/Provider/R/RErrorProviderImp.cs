namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.R
{
    /// <summary>
    /// The errors of the R data providers.
    /// </summary>
    public class RErrorProviderImp : ErrorProvider
    {
    }
}
