namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext
{
    using System.Diagnostics;

    using LANTENOR.IDBAnalyzer.Shared.LogProvider;

    /// <summary>
    /// Merge state shared by the rules: a file is processible once a step of the current merge produces it (FileRetriver)
    /// </summary>
    public class Common
    {
        public static readonly Common Instance = new Common();

        public bool IsFileProcessible(string fileType) { return FileRetriver.Instance.Contained(fileType); }
        public void ReportProgress() { Trace.WriteLine("Merge process model built"); }
    }

    /// <summary>
    /// Diagnostic trace of the rules applied
    /// </summary>
    public class ApplicationLogger
    {
        public static readonly ApplicationLogger Instance = new ApplicationLogger();

        public void LogInfo(string type) { Trace.WriteLine("Merge rule: " + type); }
        public void LogScriptCombine() { Trace.WriteLine("Merge script combined"); }
    }
}
