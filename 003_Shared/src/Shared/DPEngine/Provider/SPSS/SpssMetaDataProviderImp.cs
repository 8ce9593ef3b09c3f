using System;
using System.Collections.Generic;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS
{
    public class SpssMetaDataProviderImp : IMetaDataProvider
    {
        public void SetDataSource(string filename)
        {
        }

        public string[,] GetVariables(bool bLabel)
        {
            return null;
        }

        public int GetVariablesCount()
        {
            return 0;
        }

        public IVariableFormat GetVariableFormats(string variable)
        {
            return null;
        }

        public IVariableInfo GetVariableInfo(string variable)
        {
            return null;
        }

        public void TestDataSource(string filename)
        {
        }

        public void SetVariableValueLabels(string variable, string[] values, string[] labels)
        {
        }
    }
}
