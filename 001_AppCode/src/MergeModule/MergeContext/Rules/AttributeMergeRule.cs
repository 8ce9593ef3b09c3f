using System.Collections.ObjectModel;
using System.Linq;

using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Processes;
using LANTENOR.IDBAnalyzer.Shared.ExceptionHand;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.MergeModule.Services;

namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Rules
{
    /// <summary>
    /// Attribute merge rule
    /// </summary>
    public class AttributeMergeRule
    {
        private string Type = string.Empty;
        private string FileType1 = string.Empty;
        private string FileType2 = string.Empty;
        private string OutputFile = string.Empty;
        private string MacroFile = string.Empty;
        private string Macro = string.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">Merge type</param>
        /// <param name="filetype1">First file type</param>
        /// <param name="filetype2">Second file type</param>
        /// <param name="outfile">Name of the output file</param>
        /// <param name="macrofile">Name of the macro file</param>
        /// <param name="macro">Macro name</param>
        public AttributeMergeRule(string type, string filetype1, string filetype2, string outfile, string macrofile, string macro)
        {
            Type = type;
            FileType1 = filetype1;
            FileType2 = filetype2;
            OutputFile = outfile;
            MacroFile = macrofile;
            Macro = macro;
        }
        /// <summary>
        /// Gets the appropriate attribute merge process step
        /// </summary>
        /// <param name="filetypes">Filetypes eligible for merge</param>
        /// <param name="context">Current IDBAnalyzer sessions MergeModule service</param>
        /// <returns><seealso cref="Processes.AtttributeMergeProcessStep"/>, or null when the filetypes are not available</returns>
        public AtttributeMergeProcessStep GetProcessStep(ObservableCollection<FileType> filetypes, MergeModuleService context)
        {
            // Matching is exact and case-sensitive, and only the first file type with that ID is
            // used. A missing ID gives null here, which the selection checks below treat as not
            // selected.
            FileType f1 = filetypes.Where(i => i.ID == FileType1).FirstOrDefault();
            FileType f2 = filetypes.Where(i => i.ID == FileType2).FirstOrDefault();

            // if both the filetypes given by type  is selected
            if (IsFileTypeSelected(f1, f2))
            {
                // Type is logged only when both file types are present and selected.
                ApplicationLogger.Instance.LogInfo(Type);
                return new AtttributeMergeProcessStep(f1, f2, OutputFile, MacroFile, Macro, context.DataSourceDirectory, context);
            }
            else if (IsFileTypeSelected(f1) && IsFileTypeSelected(FileType2))
            {
                // This branch is reached only when the second file type is missing or not
                // selected. It is then passed by its ID string, provided Common reports that ID as
                // processible.
                return new AtttributeMergeProcessStep(f1, FileType2, OutputFile, MacroFile, Macro, context.DataSourceDirectory, context);
            }

            // Null when the first file type is missing or unselected, or when neither condition
            // for the second holds. Callers must handle null.
            return null;
        }
        /// <summary>
        /// Checks if the filetype is selected
        /// </summary>
        /// <param name="filetype">FileType</param>
        /// <returns>True if selected else false</returns>
        private bool IsFileTypeSelected(FileType filetype)
        {
            if (filetype != null && filetype.Selected)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Checks if both filetypes are selected
        /// </summary>
        /// <param name="filetype1">FileType</param>
        /// <param name="filetype2">FileType</param>
        /// <returns>True if both are available and selected else false</returns>
        private bool IsFileTypeSelected(FileType filetype1, FileType filetype2)
        {
            // Each null check comes before the Selected read, so a missing file type gives false
            // instead of throwing.
            if (filetype1 != null && filetype1.Selected && filetype2 != null && filetype2.Selected)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Checks if given filetype is identified requiring processing for merge
        /// </summary>
        /// <param name="filename">Filename - filetype identifier</param>
        /// <returns>True if given file type is processible else false</returns>
        private bool IsFileTypeSelected(string filename)
        {
            // Unlike the other overloads, this one ignores the Selected flag and relies only on
            // Common.Instance.IsFileProcessible.
            if (Common.Instance.IsFileProcessible(filename))
            {
                return true;
            }
            return false;
        }
    }
}
