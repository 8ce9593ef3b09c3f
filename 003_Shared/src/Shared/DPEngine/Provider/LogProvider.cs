using LANTENOR.IDBAnalyzer.Contracts.Interfaces;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider
{
    /// <summary>
    /// The log text of the data providers.
    /// </summary>
    public abstract class LogProvider : ILogProvider
    {
        public string GetLogContent()
        {
            return ProviderLog.Text;
        }
    }
}
