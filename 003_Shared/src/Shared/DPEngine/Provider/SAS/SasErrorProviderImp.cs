namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SAS
{
    /// <summary>
    /// The errors of the SAS data providers.
    /// </summary>
    public class SasErrorProviderImp : ErrorProvider
    {
    }
}
