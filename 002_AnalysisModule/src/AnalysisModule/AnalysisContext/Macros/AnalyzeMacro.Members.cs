namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros
{
    /// <summary>
    /// Second part of AnalyzeMacro: the constants and members the macros share.
    /// </summary>
    public abstract partial class AnalyzeMacro
    {
        /// <summary>An empty line of the script (Append ends every line).</summary>
        protected const string NEW_LINE = "";

        /// <summary>The "no" value of the macro options (EXCLMISS, FinalRep, curves, student).</summary>
        protected const string EMPTY_STR = "";

        /// <summary>The "yes" value of the same options.</summary>
        protected const string COMPARIS_CASE = "Y";

        /// <summary>Part of the name of the civic knowledge plausible values (ten per subject).</summary>
        protected const string NATION_KNOWLEDGE_STR = "CIV";

        /// <summary>The analysis method without replication curves.</summary>
        protected const string NORMAL_METHOD_COMMENT = "NORMAL";

        /// <summary>Show the graphs of the analysis.</summary>
        protected bool ShowGraphs { get; set; }

        // parts of the value label script (GetValLabelScript)
        protected string NumericNANValues = string.Empty;
        /// <summary>
        /// GetValLabelScript appends NumericNANValues and then these five strings, in this order.
        /// All of them start empty, so the value label script stays empty until a derived macro
        /// fills them. Reordering the appends there reorders the statements in the script.
        /// </summary>
        protected string NewExpExpression = string.Empty;
        protected string BuildCVarExpression = string.Empty;
        protected string BuildIVarExpression = string.Empty;
        protected string BuildXVarExpression = string.Empty;
        protected string BuildPVarExpression = string.Empty;
    }
}
