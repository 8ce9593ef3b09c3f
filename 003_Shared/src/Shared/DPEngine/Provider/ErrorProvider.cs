using System;

using LANTENOR.IDBAnalyzer.Contracts.Interfaces;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider
{
    /// <summary>
    /// The errors of the data providers: a data file that could not be read.
    /// </summary>
    public abstract class ErrorProvider : IErrorProvider
    {
        public event EventHandler ErrorOccurred
        {
            add { ProviderLog.ErrorOccurred += value; }
            remove { ProviderLog.ErrorOccurred -= value; }
        }

        public bool HasErrors()
        {
            return ProviderLog.LastError != null;
        }

        public string GetErrorMessage()
        {
            return ProviderLog.LastError;
        }
    }
}
