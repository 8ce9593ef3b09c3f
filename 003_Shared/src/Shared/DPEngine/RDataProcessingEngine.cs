/*
 * Supplies the R flavour of the data processing engine. RDataProcessingEngine fills the base
 * engine's hooks: it names its provider "R", never reports itself busy, and has no work of its own
 * to stop or interrupt. Its element factory hands out the R provider objects and a macro engine
 * that writes scripts to ".R" files. The factory is built on first request and reused after that.
 */
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine
{
    public class RDataProcessingEngine : DataProcessingEngine
    {
        public RDataProcessingEngine()
            : base()
        {
        }

        /// <summary>
        /// The factory is kept in the base-class field _ElementFactory, so only the first call
        /// creates one and every later call returns that same instance.
        /// </summary>
        protected override IdpcEngineElementsFactory GetElementFactory()
        {
            if (_ElementFactory != null)
            {
                return _ElementFactory;
            }

            _ElementFactory = new RdpcEngineElementsFactory();

            return _ElementFactory;
        }

        public override void Stop()
        {
            // Nothing to do
        }

        public override void Start()
        {
            // Stop is empty here, so Start does nothing beyond base.Start.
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
            get { return "R"; }
        }
    }

    /// <summary>
    /// Each Get method returns a new object on every call, so two calls give two separate
    /// providers.
    /// </summary>
    class RdpcEngineElementsFactory : IdpcEngineElementsFactory
    {
        public RdpcEngineElementsFactory() : base() { }

        public IDataProvider GetDataProvider()
        {
            return new Provider.R.RDataProviderImp();
        }

        public IMetaDataProvider GetMetaDataProvider()
        {
            return new Provider.R.RMetaDataProviderImp();
        }

        public ILogProvider GetLogProvider()
        {
            return new Provider.R.RLogProviderImp();
        }

        public IErrorProvider GetErrorProvider()
        {
            return new Provider.R.RErrorProviderImp();
        }

        public IMacroEngine GetMacroEngine()
        {
            // The ".R" extension is what makes the written script open with the program associated
            // with R files.
            return new ScriptFileMacroEngine(".R");
        }

        public ICountryScriptFileProvider GetCountryScriptFileEngine()
        {
            return new Provider.R.RCountryScriptFileProviderImp();
        }
    }
}
