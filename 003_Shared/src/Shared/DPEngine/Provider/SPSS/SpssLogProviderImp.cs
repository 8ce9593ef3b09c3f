namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS
{
    /// <summary>
    /// The log of the SPSS data providers.
    /// </summary>
    public class SpssLogProviderImp : LogProvider
    {
    }
}
