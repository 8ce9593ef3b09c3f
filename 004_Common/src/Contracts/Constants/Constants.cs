namespace LANTENOR.IDBAnalyzer.Contracts.Constants
{
    public static class ErrorConstants
    {
        /// <summary>Part of the names of the plausible values that hold imputed (missing) scores.</summary>
        public const string MI = "MI";
    }

    /// <summary>
    /// Missing data options of the R regression macros.
    /// </summary>
    public static class MacroParameters
    {
        public const string Direct = "direct";
        public const string Listwise = "listwise";
        public const string Pairwise = "pairwise";
    }
}
