/*
 * Holds the format strings of the messages shown when too few or too many performance, replicate
 * weight or weight variables are selected.
 */
namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Parameter
{
    /// <summary>
    /// Messages of the parameter rules; {0} is the capacity.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// Filled with string.Format, e.g. a capacity of 2 gives "Please select at least 2
        /// performance variable(s)."
        /// </summary>
        internal const string MIN_ERROR_SCENARIOPARAMETER = "Please select at least {0} performance variable(s).";
        internal const string MAX_ERROR_SCENARIOPARAMETER = "Please select at most {0} performance variable(s).";
        internal const string MIN_ERROR_REPLICATEWEIGHTS = "Please select at least {0} replicate weight variable(s).";
        internal const string MAX_ERROR_REPLICATEWEIGHTS = "Please select at most {0} replicate weight variable(s).";
        internal const string MIN_ERROR_WEIGHTPARAMETER = "Please select at least {0} weight variable(s).";
        internal const string MAX_ERROR_WEIGHTPARAMETER = "Please select at most {0} weight variable(s).";
    }
}
