/*
 * Combines every engine role into one contract and adds a busy check, so one object provides data,
 * metadata, macros, log, errors, naming and country scripts.
 */
using System.ComponentModel.Composition;

using LANTENOR.IDBAnalyzer.Contracts.Enums;

namespace LANTENOR.IDBAnalyzer.Contracts.Interfaces
{
    public interface ISPSSDataProcessingEngine : IDataProvider,
                                                 IMetaDataProvider,
                                                 IMacroEngine,
                                                 ILogProvider,
                                                 IErrorProvider,
                                                 IDataProviderEngine,
                                                 ICountryScriptFileProvider
    {
        void Start();
        /// <summary>
        /// Stop and Interrupt are also declared by IMacroEngine, so one public method of each name
        /// in an implementing class satisfies both declarations.
        /// </summary>
        void Stop();
        bool IsBusy();
        void Interrupt();
    }
}
