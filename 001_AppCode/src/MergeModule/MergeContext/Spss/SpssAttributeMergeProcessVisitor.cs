/*
 * Turns an attribute-merge step into SPSS syntax: it opens the step's Outfile from the merge
 * output directory and sorts its cases by the step's MergeBy key. Only a step flagged for the
 * final output also filters cases and saves a labeled merged file.
 */
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Processes;
using LANTENOR.IDBAnalyzer.Shared.BaseClasses;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS;

namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Spss
{
    public class SpssAttributeMergeProcessVisitor : ScriptingProcessVisitor
    {
        public SpssAttributeMergeProcessVisitor()
        { }

        protected override void CreateScript(ProcessStep ps)
        {
            // The cast gives null for any other step type, so ps must be an
            // AtttributeMergeProcessStep.
            AtttributeMergeProcessStep _ps = ps as AtttributeMergeProcessStep;
            Script.Append("/*************************************************************");
            Script.Append(string.Format(" sort data file(s) in directory {0}",
                ProjectManager.Instance.MergeOutputDirectory));
            Script.Append(string.Format(" {0} for merging*/",
                string.Format("{0} {1}", _ps.File1, _ps.File2)));

            Script.Append(string.Format("GET DATA/TYPE=PSAV/FILE=\"{0}\\{1}\".", ProjectManager.Instance.MergeOutputDirectory, _ps.Outfile));
            Script.Append(string.Format("SORT CASES BY {0}.", _ps.MergeBy));

            Script.Append("EXECUTE .");
            // The flag marks the step that writes the final merged file; when it is false the
            // script ends after sorting.
            if (_ps.IncludeCountryLabelSection)
            {
                if (_ps.SelectedStudy == Constants.DHS)
                {
                    // For DHS studies with a filter, cases whose condition is false or missing are
                    // dropped before saving.
                    if (!string.IsNullOrEmpty(_ps.FilterCondition))
                    {
                        Script.Append(string.Format("COMPUTE _keepcase_=({0}).", _ps.FilterCondition));
                        Script.Append("SELECT IF (_keepcase_).");
                    }
                }
                Script.Append("USE ALL.");
                Script.Append(string.Format("SAVE OUTFILE='{0}'", _ps.OutputFileName));
                Script.Append("/COMPRESSED.");
                // The label uses the output path's directory without its first character, e.g.
                // "\Merged\out.sav" gives "Merged".
                Script.Append(string.Format("FILE LABEL The merged {0} file from MergeModule.", System.IO.Path.GetDirectoryName(_ps.OutputFileName).Substring(1)));
            }
        }

        /// <summary>
        /// Returns a new SpssScript on each call.
        /// </summary>
        protected override Script Factory()
        {
            var script = new SpssScript();
            return script;
        }
    }
}
