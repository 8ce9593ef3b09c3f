using LANTENOR.IDBAnalyzer.Contracts.Interfaces;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine
{
    /// <summary>
    /// The part of the engine that each package fills in: the factory of its providers,
    /// its state and its name.
    /// </summary>
    public abstract partial class DataProcessingEngine
    {
        protected IdpcEngineElementsFactory _ElementFactory;

        protected abstract IdpcEngineElementsFactory GetElementFactory();

        public abstract void Stop();

        public abstract bool IsBusy();

        public abstract void Interrupt();

        public abstract string DataProviderName { get; }
    }
}
