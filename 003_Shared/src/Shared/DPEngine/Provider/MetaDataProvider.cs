using System;

using LANTENOR.IDBAnalyzer.Contracts.Interfaces;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider
{
    /// <summary>
    /// Variables and their descriptions of a data file; each package gives the reader of its file format.
    /// </summary>
    public abstract class MetaDataProvider : IMetaDataProvider
    {
        DataFile _file;

        protected abstract DataFile Open(string filename);

        public void SetDataSource(String filename)
        {
            _file = DataFile.Load(_file, filename, Open);
        }

        /// <summary>
        /// Names [i,0] and labels [i,1] of the variables in file order, null when the file has none.
        /// </summary>
        public String[,] GetVariables(bool bLabel)
        {
            if (_file.Variables.Count == 0)
                return null;
            string[,] variables = new string[_file.Variables.Count, 2];
            for (int i = 0; i < _file.Variables.Count; i++)
            {
                variables[i, 0] = _file.Variables[i].Name;
                variables[i, 1] = bLabel ? _file.Variables[i].Label : null;
            }
            return variables;
        }

        public int GetVariablesCount()
        {
            return _file.Variables.Count;
        }

        public IVariableFormat GetVariableFormats(String variable)
        {
            VariableInfo info = _file.Find(variable);
            return info == null ? null : info.Format;
        }

        /// <summary>
        /// The description of the variable, null when the file has no such variable.
        /// </summary>
        public IVariableInfo GetVariableInfo(String variable)
        {
            return _file.Find(variable);
        }

        public void TestDataSource(String filename)
        {
            DataFile.Load(null, filename, Open);
        }

        public void SetVariableValueLabels(String variable, String[] values, String[] labels)
        {
            VariableInfo info = _file.Find(variable);
            if (info == null)
                return;
            ((IVariableValueInfo)info).Values = values;
            info.Labels = labels;
        }
    }
}
