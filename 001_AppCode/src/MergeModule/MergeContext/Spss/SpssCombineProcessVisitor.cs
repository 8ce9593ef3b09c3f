/*
 * Turns a combine step into SPSS syntax for one file type. It writes a comment block with the
 * source directory and the names of the selected country files. It then opens the step's Outfile
 * with GET DATA and runs ADD FILES on it, with /DROP subcommands for the chosen analysis variables
 * and a BY key made from the study and survey IDs. Only the step flagged for the final output also
 * filters DHS cases and saves the compressed result.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using System.IO;
using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Processes;
using LANTENOR.IDBAnalyzer.Shared.BaseClasses;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS;

namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Spss
{
    public class SpssCombineProcessVisitor : ScriptingProcessVisitor
    {
        public SpssCombineProcessVisitor()
        { }

        protected override void CreateScript(ProcessStep ps)
        {
            CombineProcessStep _ps = ps as CombineProcessStep;
            string dataSourcepath = _ps.DataSourceDir;
            // The BY key is the study ID directly followed by the survey ID, e.g. study "X" and
            // survey "12" give "BY X12.".
            string mergeTag = _ps.FileType.Population.Survey.Study.ID + _ps.FileType.Population.Survey.ID;
            string nameCommandStr = GetFilesNameCommand(_ps.FileType).Trim();

            Script.Append("/*************************************************************");
            Script.Append(string.Format(" Source Data Directory Path: {0}", dataSourcepath));
            Script.Append(string.Format(" Data Source File Name(s) : {0}*/", nameCommandStr));
            Script.Append(string.Format("GET DATA/TYPE=PSAV/FILE=\"{0}\\{1}\".", ProjectManager.Instance.MergeOutputDirectory, _ps.Outfile));
            // The closing "/" sits right after the last /DROP name because GetFilesPathCommand
            // trims its final space and line break; with nothing to drop, the line is "ADD
            // FILES/FILE * /".
            Script.Append(string.Format("ADD FILES/FILE * {0}/", GetFilesPathCommand(_ps.FileType)));
            Script.Append(string.Format("BY {0}.",mergeTag));
            Script.Append("EXECUTE .");
            // Only the step flagged for the final output filters DHS cases and saves the result.
            if (_ps.IncludeCountryLabelSection)
            {
                if (_ps.SelectedStudy == Constants.DHS)
                {
                    if (!string.IsNullOrEmpty(_ps.FilterCondition))
                    {
                        Script.Append(string.Format("COMPUTE _keepcase_=({0}).", _ps.FilterCondition));
                        Script.Append("SELECT IF (_keepcase_).");
                    }
                }

                Script.Append("USE ALL.");
                Script.Append(string.Format("SAVE OUTFILE='{0}'", _ps.OutputFileName));
                Script.Append("/COMPRESSED.");
                // Substring(1) drops the leading character of the directory, e.g. "\Out\a.sav"
                // labels the file "Out".
                Script.Append(string.Format("FILE LABEL The merged {0} file from MergeModule.", Path.GetDirectoryName(_ps.OutputFileName).Substring(1)));
            }
        }

        protected override Script Factory()
        {
            var script = new SpssScript();
            return script;
        }

        /// <summary>
        /// Joins the file names, without extension, of every selected country of the file type,
        /// each followed by a space; the caller trims the last one.
        /// </summary>
        private string GetFilesNameCommand(FileType fileType)
        {
            var sb = new StringBuilder();
            foreach (var item in fileType.Countries)
            {
                if (item.Selected)
                {
                    sb.Append(fileType.GetFilenameWithoutExtension(item.ID));
                    sb.Append(' ');
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds one "/DROP=name" line per selected analysis variable. A selected analysis
        /// variable group adds a line for each member instead of its own name, and unselected or
        /// non-analysis variables are skipped. E.g. variable a and group G of g1 and g2 give three
        /// lines, ending in "/DROP=g2".
        /// </summary>
        private string GetFilesPathCommand(FileType fileType)
        {
            var sb = new StringBuilder();
            ObservableCollection<IDBFileVariable> vaiables = fileType.GetVariables();
            int count = vaiables.Count;
            foreach (var item in vaiables)
            {
                if (item.Selected && item.IsAnalysisVariable && !(item is IDBFileVariableGroup))
                {
                    sb.Append("/DROP=" + item.Name + " " + System.Environment.NewLine);
                }
                else if (item.Selected && item.IsAnalysisVariable && (item is IDBFileVariableGroup))
                {
                    foreach (var gv in (item as IDBFileVariableGroup).VariableGroup)
                    {
                        sb.Append("/DROP=" + gv.Name + " " + System.Environment.NewLine);
                    }
                }
            }
            return sb.ToString().TrimEnd(' ', '\r', '\n');
        }
    }
}
