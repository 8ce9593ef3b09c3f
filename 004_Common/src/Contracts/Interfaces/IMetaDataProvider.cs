/*
 * Reads variable metadata from a data source named by a file: variable lists and counts, formats
 * and full variable info. It can also test a source and set value labels.
 */
using System;

namespace LANTENOR.IDBAnalyzer.Contracts.Interfaces
{
    public interface IMetaDataProvider
    {
        void SetDataSource(String filename);
        String[,] GetVariables(bool bLabel);
        int GetVariablesCount();
        IVariableFormat GetVariableFormats(String variable);
        IVariableInfo GetVariableInfo(String variable);
        void TestDataSource(String filename);
        void SetVariableValueLabels(String variable, String[] values, String[] labels);
    }
}
