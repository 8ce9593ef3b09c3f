/*
 * Describes a variable's missing values by a format code, the listed values and a system-missing
 * value.
 */
namespace LANTENOR.IDBAnalyzer.Contracts.Interfaces
{
    public interface IVariableMissingValues
    {
        int MissingValueFormat { get; set; }
        object[] Values { get; set; }
        double Sysmiss { get; set; }
    }
}
