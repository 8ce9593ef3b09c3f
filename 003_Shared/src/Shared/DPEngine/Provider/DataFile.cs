using System;
using System.Collections.Generic;
using System.IO;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider
{
    /// <summary>
    /// A data file read by one of the package readers (.sav, .sas7bdat, .RData): its variables in file order
    /// and its cases.
    /// </summary>
    public abstract class DataFile
    {
        protected DataFile(string filename)
        {
            FileName = filename;
            TimeStamp = File.GetLastWriteTimeUtc(filename);
            Variables = new List<VariableInfo>();
        }

        public string FileName { get; private set; }
        public DateTime TimeStamp { get; private set; }
        public List<VariableInfo> Variables { get; private set; }
        public int ObservationCount { get; protected set; }

        /// <summary>
        /// Reads the values of one case (1 = first case), one per variable, null for a missing value.
        /// </summary>
        public object[] GetCase(int caseNumber)
        {
            if (caseNumber < 1 || caseNumber > ObservationCount)
                throw new ArgumentOutOfRangeException("caseNumber", caseNumber, FileName);
            return ReadCase(caseNumber);
        }

        protected abstract object[] ReadCase(int caseNumber);

        public VariableInfo Find(string name)
        {
            return Variables.Find(v => string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Keeps the file already read while it is the same and unchanged, else reads it with open. The last error is that of this file.
        /// </summary>
        public static DataFile Load(DataFile current, string filename, Func<string, DataFile> open)
        {
            ProviderLog.LastError = null;
            if (current != null && current.FileName == filename && current.TimeStamp == File.GetLastWriteTimeUtc(filename))
                return current;
            try
            {
                DataFile file = open(filename);
                ProviderLog.Write(string.Format("{0}: {1} variables, {2} cases", filename, file.Variables.Count, file.ObservationCount));
                return file;
            }
            catch (Exception ex)
            {
                ProviderLog.Error(filename + ": " + ex.Message);
                throw;
            }
        }
    }
}
