using System;
using System.Collections.Generic;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SAS
{
    public class SasDataProviderImp : IDataProvider
    {
        public void SetDataSource(string filename)
        {
        }

        public object[] GetData(IVariableInfo variable, int Row)
        {
            return null;
        }

        public int GetObservationCount()
        {
            return 0;
        }
    }
}
