using System;

using LANTENOR.IDBAnalyzer.Contracts.Interfaces;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider
{
    /// <summary>
    /// Values of the cases of a data file; each package gives the reader of its file format.
    /// </summary>
    public abstract class DataProvider : IDataProvider
    {
        DataFile _file;

        protected abstract DataFile Open(string filename);

        public void SetDataSource(String filename)
        {
            _file = DataFile.Load(_file, filename, Open);
        }

        /// <summary>
        /// The value of the variable in the case Row (1 = first case) as [0], null when it is missing.
        /// </summary>
        public object[] GetData(IVariableInfo variable, int Row)
        {
            VariableInfo info = _file.Find(variable.Name);
            if (info == null)
                return null;
            return new object[] { _file.GetCase(Row)[info.Position] };
        }

        public int GetObservationCount()
        {
            return _file.ObservationCount;
        }
    }
}
