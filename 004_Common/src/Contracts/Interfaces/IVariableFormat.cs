/*
 * Describes a variable's format by type name, width and number of decimals.
 */
using System;

namespace LANTENOR.IDBAnalyzer.Contracts.Interfaces
{
    public interface IVariableFormat
    {
        String Type { get; set; }
        int Width { get; set; }
        int Decimals { get; set; }
    }
}
