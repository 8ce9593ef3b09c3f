using System;
using System.ComponentModel;
using System.Reflection;

namespace LANTENOR.IDBAnalyzer.Contracts.Model.Enums
{
    /// <summary>
    /// Methods of the analysis types; the description is the value of AnalysisType.Method.
    /// </summary>
    public enum AnalysisMethodEnum
    {
        [Description("DESCSTATS")]
        DescStats,
        [Description("KERSHAPIR")]
        KerShapir
    }

    public static class EnumExtensions
    {
        /// <summary>
        /// The member's Description attribute, else its name.
        /// </summary>
        public static string GetEnumDescription(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute attribute = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attribute == null ? value.ToString() : attribute.Description;
        }
    }

    /// <summary>
    /// Prefixes of the IDs of the IDB files.
    /// </summary>
    public static class IDBNames
    {
        public const string IDBBasename = "IDBAnalyzer";
        public const string IDBBasenameShort = "IDB";
        public const string IDBMergeBasenameShort = "MRG";
        public const string IDBTrendBasenameShort = "TRD";
        public const string IDBPiaacBasename = "PIAAC";
        public const string IDBPiaacBasenameShort = "PIA";
        public const string IdbPiaacBasenameShort = IDBPiaacBasenameShort;
    }

    /// <summary>
    /// IDB names handed to the R macros.
    /// </summary>
    public static class PopulationIds
    {
        public const string Idb = "IDB";
        public const string IdbPiaac = "PIAAC";
    }
}
