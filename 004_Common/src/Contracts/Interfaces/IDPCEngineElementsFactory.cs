/*
 * Hands out each role of a data-processing engine through its own getter: data, metadata, log,
 * errors, macros and country script files.
 */
using LANTENOR.IDBAnalyzer.Contracts.Enums;

namespace LANTENOR.IDBAnalyzer.Contracts.Interfaces
{
    public interface IdpcEngineElementsFactory
    {
        IDataProvider GetDataProvider();
        IMetaDataProvider GetMetaDataProvider();
        ILogProvider GetLogProvider();
        IErrorProvider GetErrorProvider();
        IMacroEngine GetMacroEngine();
        ICountryScriptFileProvider GetCountryScriptFileEngine();
    }
}
