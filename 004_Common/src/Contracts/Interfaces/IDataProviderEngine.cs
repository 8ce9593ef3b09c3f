/*
 * Names a data provider engine and exposes an engine of this same interface type.
 */
namespace LANTENOR.IDBAnalyzer.Contracts.Interfaces
{
    public interface IDataProviderEngine
    {
        string DataProviderName { get; }
        IDataProviderEngine DataProviderEngine { get; }
    }
}
