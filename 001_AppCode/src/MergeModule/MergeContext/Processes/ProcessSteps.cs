namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Processes
{
    using LANTENOR.IDBAnalyzer.Contracts.Model;
    using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
    using LANTENOR.IDBAnalyzer.MergeModule.Services;
    using LANTENOR.IDBAnalyzer.Shared.LogProvider;

    /// <summary>
    /// First step of every merge: the macro file the syntax includes
    /// </summary>
    public class InitProcessStep : ProcessStep
    {
        public InitProcessStep(string macrofile, string macro)
        {
            Macrofile = macrofile;
            Macro = macro;
        }

        public string Macrofile { get; private set; }
        public string Macro { get; private set; }

        public override string ToString()
        {
            return string.Format("{0} {1}", Macrofile, Macro);
        }
    }

    /// <summary>
    /// Step that writes an output file; the file is registered (FileRetriver), so that the rules that need it can fire
    /// </summary>
    public abstract class MergeProcessStep : ProcessStep
    {
        protected MergeProcessStep(string outfile, string macrofile, string macro, string dataSourceDir)
        {
            Macrofile = macrofile;
            Macro = macro;
            Outfile = outfile;
            DataSourceDir = dataSourceDir;
            SelectedStudy = ProjectManager.Instance.SelectedStudy;
            FilterCondition = string.Empty;
            FileRetriver.Instance.Add(outfile);
        }

        public string Macrofile { get; private set; }
        public string Macro { get; private set; }
        public string Outfile { get; private set; }
        public string DataSourceDir { get; private set; }
        public string SelectedStudy { get; private set; }
        public string OutputFileName { get; set; }
        public bool IncludeCountryLabelSection { get; set; }
        public string FilterCondition { get; set; }

        public override string ToString()
        {
            return string.Format("{0} {1} -> {2}", Macrofile, Macro, Outfile);
        }
    }

    /// <summary>
    /// Combines the files of one file type of all selected countries
    /// </summary>
    public class CombineProcessStep : MergeProcessStep
    {
        public CombineProcessStep(FileType f, string outfile, string macrofile, string macro, string dataSourceDir, MergeModuleService context)
            : base(outfile, macrofile, macro, dataSourceDir)
        {
            FileType = f;
        }

        public FileType FileType { get; private set; }
    }

    /// <summary>
    /// Merges two file types (or a file type and a produced output) by the first one's mapping variables
    /// </summary>
    public class AtttributeMergeProcessStep : MergeProcessStep
    {
        public AtttributeMergeProcessStep(FileType f1, FileType f2, string outfile, string macrofile, string macro, string dataSourceDir, MergeModuleService context)
            : this(f1, f2.ID, outfile, macrofile, macro, dataSourceDir, context)
        {
        }

        public AtttributeMergeProcessStep(FileType f1, string fileType2, string outfile, string macrofile, string macro, string dataSourceDir, MergeModuleService context)
            : base(outfile, macrofile, macro, dataSourceDir)
        {
            File1 = f1.ID;
            File2 = fileType2;
            MergeBy = f1.GetMappingVariableString(' ');
        }

        public string File1 { get; private set; }
        public string File2 { get; private set; }
        public string MergeBy { get; private set; }
    }

    /// <summary>
    /// Merges a child table into its parent file
    /// </summary>
    public class ParentChildMergeProcessStep : MergeProcessStep
    {
        public ParentChildMergeProcessStep(string parent, string child, string outfile, string mergeby, string macrofile, string macro, string dataSourceDir, MergeModuleService context)
            : base(outfile, macrofile, macro, dataSourceDir)
        {
            File = parent;
            Table = child;
            MergeBy = mergeby;
        }

        public string File { get; private set; }
        public string Table { get; private set; }
        public string MergeBy { get; private set; }
    }
}
