namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros
{
    /// <summary>
    /// Names the macros compare with (Constants.Names in the R macros).
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Only compile-time string constants live here, so changing one changes every comparison
        /// that uses it.
        /// </summary>
        internal static class Names
        {
            /// <summary>The study name of the PIAAC files.</summary>
            internal const string StudyPiaac = "PIAAC";
        }
    }
}
