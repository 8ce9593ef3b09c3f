namespace LANTENOR.IDBAnalyzer.Contracts.Model.Analysis
{
    /// <summary>
    /// Prefixes of the IDs of the IDB files by study.
    /// </summary>
    public static class IDBTypeConst
    {
        public const string CivED = "CIVED";
        public const string ICCS = "ICCS";
        public const string IDB = "IDB";
        public const string MELSAREL = "MELSAREL";
        public const string PIRLS = "PIRLS";
        public const string PISA = "PISA";
        public const string TERCE = "TERCE";
        public const string TIMSS = "TIMSS";
    }

    public static class ICCSIdentifierConst
    {
        public const string ICCSIdentifier = "ICCS";
        public const string _ictMAP = "pv1civ";
        public const string _ictPL1 = "PL1";
    }

    /// <summary>
    /// Methods of the analysis types (AnalysisType.Method).
    /// </summary>
    public static class IDBAnalysisMethodConst
    {
        public const string JackknifeTwoReweighting = "JK2";
        public const string TaylorSeriesMethod = "TAYLOR";
    }
}
