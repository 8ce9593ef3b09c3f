/*
 * Exposes a provider's log content as a single string.
 */
namespace LANTENOR.IDBAnalyzer.Contracts.Interfaces
{
    public interface ILogProvider
    {
        string GetLogContent();
    }
}
