/*
 * Plugs SAS-specific parts into the shared data processing engine. The engine creates one
 * SASdpcEngineElementsFactory on first request and keeps it in the inherited _ElementFactory
 * field. That factory builds new SAS provider objects and a script-file macro engine on every
 * call. Start, Stop, IsBusy and Interrupt keep no state of their own, and the engine always
 * reports that it is not busy.
 */
using System.Windows;

using LANTENOR.IDBAnalyzer.Contracts.Interfaces;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine
{
    public class SasDataProcessingEngine : DataProcessingEngine
    {
        public SasDataProcessingEngine()
            : base()
        {
        }
        protected override IdpcEngineElementsFactory GetElementFactory()
        {

            // Later calls return the instance stored in the inherited field, so each engine
            // creates at most one factory.
            if (_ElementFactory != null)
            {
                return _ElementFactory;
            }

            _ElementFactory = new SASdpcEngineElementsFactory();

            return _ElementFactory;
        }

        public override void Stop()
        {
            // Nothing to do
        }

        public override void Start()
        {
            // Stop is empty in this class, so this call has no effect unless a subclass overrides
            // Stop.
            Stop();
            base.Start();
        }

        public override bool IsBusy()
        {
            return false;
        }

        public override void Interrupt()
        {
        }

        public override string DataProviderName
        {
            get { return "SAS"; }
        }


    }


    class SASdpcEngineElementsFactory : IdpcEngineElementsFactory
    {

        public SASdpcEngineElementsFactory() : base() { }



        /// <summary>
        /// Each Get method returns a fresh instance on every call, so callers never share provider
        /// objects through this factory.
        /// </summary>
        public IDataProvider GetDataProvider()
        {
            return new Provider.SAS.SasDataProviderImp();
        }

        public IMetaDataProvider GetMetaDataProvider()
        {
            return new Provider.SAS.SasMetaDataProviderImp();
        }

        public ILogProvider GetLogProvider()
        {
            return new Provider.SAS.SasLogProviderImp();
        }

        public IErrorProvider GetErrorProvider()
        {
            return new Provider.SAS.SasErrorProviderImp();
        }



        public IMacroEngine GetMacroEngine()
        {
            return new ScriptFileMacroEngine(".sas");
        }



        public ICountryScriptFileProvider GetCountryScriptFileEngine()
        {
            return new Provider.SAS.SasCountryScriptFileProviderImp();
        }
    }

}
