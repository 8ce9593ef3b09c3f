using System;
using System.Collections.Generic;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.R
{
    public class RCountryScriptFileProviderImp : ICountryScriptFileProvider
    {
        public void WriteCountryListScriptFile(List<Country> countryReferenceCollection, string outputPath)
        {
        }
    }
}
