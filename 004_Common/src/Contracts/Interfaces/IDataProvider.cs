/*
 * Reads variable values row by row from a data source chosen by file name, and reports how many
 * observations it holds.
 */
using System;

namespace LANTENOR.IDBAnalyzer.Contracts.Interfaces
{
    public interface IDataProvider
    {
        void SetDataSource(String filename);
        object[] GetData(IVariableInfo variable, int Row);
        int GetObservationCount();
    }
}
