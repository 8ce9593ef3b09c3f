namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext
{
    using System.Diagnostics;

    using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Rules;

    /// <summary>
    /// Rule types already applied in the current merge (kept in the RuleTypeRegistry)
    /// </summary>
    public class LogService
    {
        public static readonly LogService Instance = new LogService();

        public void Log(string type) { RuleTypeRegistry.GETINSTANCE().SetRuleType(type); }
        public bool Contains(string type) { return RuleTypeRegistry.GETINSTANCE().Contains(type); }
        public void Clear() { RuleTypeRegistry.GETINSTANCE().Clear(); }
    }

    /// <summary>
    /// Output files produced by the steps of the current merge (kept in the OutputFileTypeRegistry)
    /// </summary>
    public class FileRetriver
    {
        public static readonly FileRetriver Instance = new FileRetriver();

        public bool Contained(string fileType) { return OutputFileTypeRegistry.GETINSTANCE().Contains(fileType); }
        public void Clear() { OutputFileTypeRegistry.GETINSTANCE().Clear(); }
    }

    /// <summary>
    /// Merge state shared by the rules: a file type is processible once a step produces it
    /// </summary>
    public class Common
    {
        public static readonly Common Instance = new Common();

        public bool IsFileProcessible(string fileType) { return OutputFileTypeRegistry.GETINSTANCE().Contains(fileType); }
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
