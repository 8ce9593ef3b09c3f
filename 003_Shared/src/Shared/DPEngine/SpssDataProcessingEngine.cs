/*
 * Adapts the shared data processing engine for SPSS in the same way the SAS engine does.
 * GetElementFactory creates an SPSSdpcEngineElementsFactory once and caches it in the inherited
 * _ElementFactory field. That factory supplies new SPSS data, metadata, log, error and
 * country-script providers, plus a macro engine set up for ".sps" script files. The lifecycle
 * overrides do nothing of their own, and IsBusy always returns false.
 */
using System.Windows;

using LANTENOR.IDBAnalyzer.Contracts.Interfaces;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine
{
    public class SpssDataProcessingEngine : DataProcessingEngine
    {
        public SpssDataProcessingEngine()
            : base()
        {
        }
        protected override IdpcEngineElementsFactory GetElementFactory()
        {

            // A null field means no factory exists yet. After the first call, the cached instance
            // is returned unchanged.
            if (_ElementFactory != null)
            {
                return _ElementFactory;
            }

            _ElementFactory = new SPSSdpcEngineElementsFactory();

            return _ElementFactory;
        }


        public override void Start()
        {
            // Stop does nothing here, so Start reduces to base.Start unless a subclass overrides
            // Stop.
            Stop();
            base.Start();
        }


        public override void Stop()
        {
            // nothing to do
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
            get { return "SPSS"; }
        }
    }

    class SPSSdpcEngineElementsFactory : IdpcEngineElementsFactory
    {

        public SPSSdpcEngineElementsFactory()
            : base()
        {
        }



        /// <summary>
        /// No instance is cached, so two calls return two separate provider objects.
        /// </summary>
        public IDataProvider GetDataProvider()
        {
            return new Provider.SPSS.SpssDataProviderImp();
        }

        public IMetaDataProvider GetMetaDataProvider()
        {
            return new Provider.SPSS.SpssMetaDataProviderImp();
        }

        public ILogProvider GetLogProvider()
        {
            return new Provider.SPSS.SpssLogProviderImp();
        }

        public IErrorProvider GetErrorProvider()
        {
            return new Provider.SPSS.SpssErrorProviderImp();
        }



        public IMacroEngine GetMacroEngine()
        {
            // The only difference from the SAS macro engine is the extension string: ".sps" here
            // where the SAS factory passes ".sas".
            return new ScriptFileMacroEngine(".sps");
        }



        public ICountryScriptFileProvider GetCountryScriptFileEngine()
        {
            return new Provider.SPSS.SpssCountryScriptFileProviderImp();
        }
    }

}
