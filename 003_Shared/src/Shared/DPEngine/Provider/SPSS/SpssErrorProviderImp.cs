namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS
{
    /// <summary>
    /// The errors of the SPSS data providers.
    /// </summary>
    public class SpssErrorProviderImp : ErrorProvider
    {
    }
}
