using System;

using LANTENOR.IDBAnalyzer.Contracts.Interfaces;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider
{
    /// <summary>
    /// Description of one variable of a data file as the providers of every package return it:
    /// format, value labels and missing values are the same object seen through their interfaces.
    /// </summary>
    public class VariableInfo : IVariableInfo
    {
        object[] _values = new object[0];
        object[] _missingValues = new object[0];

        public VariableInfo(string name, int position)
        {
            Name = name;
            Position = position;
            Labels = new string[0];
            Sysmiss = -double.MaxValue;
        }

        /// <summary>Index of the variable in the file (0 = first).</summary>
        public int Position { get; private set; }

        public String Name { get; set; }
        public String Label { get; set; }
        public String MeasurementLevel { get; set; }

        public String Type { get; set; }
        public int Width { get; set; }
        public int Decimals { get; set; }

        public String[] Labels { get; set; }
        object[] IVariableValueInfo.Values
        {
            get { return _values; }
            set { _values = value; }
        }

        public int MissingValueFormat { get; set; }
        object[] IVariableMissingValues.Values
        {
            get { return _missingValues; }
            set { _missingValues = value; }
        }
        public double Sysmiss { get; set; }

        public IVariableFormat Format
        {
            get { return this; }
        }

        public IVariableValueInfo ValueInfo
        {
            get { return this; }
        }

        public IVariableMissingValues MissingValueInfo
        {
            get { return this; }
        }
    }
}
