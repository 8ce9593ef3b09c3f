using System.Collections.ObjectModel;
using System.Linq;

using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Processes;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.MergeModule.Services;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;

namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Rules
{
    /// <summary>
    /// Combine merge rule
    /// </summary>
    public class CombineRule
    {
        private string Type = string.Empty;
        private string FileType = string.Empty;
        private string OutputFile = string.Empty;
        private string MacroFile = string.Empty;
        private string Macro = string.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">Merge type</param>
        /// <param name="filetype">File type</param>
        /// <param name="outfile">Output file name</param>
        /// <param name="macrofile">Macro file name</param>
        /// <param name="macro">Macro name</param>
        public CombineRule(string type, string filetype, string outfile, string macrofile, string macro)
        {
            Type = type;
            FileType = filetype;
            OutputFile = outfile;

            // The macro file name is fixed by the data provider selected when the rule is built.
            // Changing the provider later does not affect existing rules.
            if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == DataProviderType.SPSS)
            {
                MacroFile = macrofile;
            }
            else if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == DataProviderType.R)
            {
                // Drops the directory and the last extension. For example, "scripts/combine.R"
                // becomes "combine_merge_".
                string temp = System.IO.Path.GetFileNameWithoutExtension(macrofile);
                MacroFile = temp + "_merge_";
            }
            else 
            {
                // Any other provider gets an empty macro file name.
                MacroFile = string.Empty;
            }
            Macro = macro;
        }
        /// <summary>
        /// Gets the process step corresponding to the rule - this instance stands for
        /// </summary>
        /// <param name="filetypes">Available filetypes</param>
        /// <param name="context">Current IDBAnalyzer session's MergeModuleService context</param>
        /// <returns>Corresponding ProcessStep</returns>
        public CombineProcessStep GetProcessStep(ObservableCollection<Contracts.Model.StudyContext.FileType> filetypes, MergeModuleService context)
        {
            // Compared case-insensitively, unlike AttributeMergeRule. A file type with a null ID
            // throws NullReferenceException here.
            Contracts.Model.StudyContext.FileType f = filetypes.Where(i => i.ID.ToUpper() == FileType.ToUpper()).FirstOrDefault();
            if (f != null && f.Selected)
            {
                ApplicationLogger.Instance.LogInfo(Type);
                return new CombineProcessStep(f, OutputFile, MacroFile, Macro, context.DataSourceDirectory, context);
            }
            // Null when no file type matches or the match is not selected.
            return null;
        }
        /// <summary>
        /// Return initialization process step
        /// </summary>
        /// <returns>InitProcessStep</returns>
        public InitProcessStep GetProcessStep()
        {
            // Unlike the other overload, this does not check selection. It uses the
            // provider-adjusted MacroFile from the constructor.
            return new InitProcessStep(MacroFile, Macro);
        }
    }
}
