/*
 * Gathers what is known about one variable: name, label, measurement level, format, values with
 * labels, and missing values.
 */
using System;

namespace LANTENOR.IDBAnalyzer.Contracts.Interfaces
{
    /// <summary>
    /// Both IVariableValueInfo and IVariableMissingValues declare Values, so reading Values through
    /// IVariableInfo needs a cast, ValueInfo or MissingValueInfo.
    /// </summary>
    public interface IVariableInfo : IVariableFormat, IVariableValueInfo, IVariableMissingValues
    {
        String Name { get; set; }
        String Label { get; set; }
        IVariableFormat Format { get; }
        IVariableValueInfo ValueInfo { get; }
        IVariableMissingValues MissingValueInfo { get; }
        String MeasurementLevel { get; set; }
    }
}
