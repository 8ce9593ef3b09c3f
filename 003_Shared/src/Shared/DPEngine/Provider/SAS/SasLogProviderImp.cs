namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SAS
{
    /// <summary>
    /// The log of the SAS data providers.
    /// </summary>
    public class SasLogProviderImp : LogProvider
    {
    }
}
