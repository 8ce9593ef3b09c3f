/*
 * Holds a variable's values and their labels as two separate arrays.
 */
using System;

namespace LANTENOR.IDBAnalyzer.Contracts.Interfaces
{
    public interface IVariableValueInfo
    {
        object[] Values { get; set; }
        String[] Labels { get; set; }
    }
}
