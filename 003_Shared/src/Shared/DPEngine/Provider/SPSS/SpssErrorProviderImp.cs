using System;
using System.Collections.Generic;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS
{
    public class SpssErrorProviderImp : IErrorProvider
    {
        public event EventHandler ErrorOccurred;

        public bool HasErrors()
        {
            return false;
        }

        public string GetErrorMessage()
        {
            return string.Empty;
        }
    }
}
