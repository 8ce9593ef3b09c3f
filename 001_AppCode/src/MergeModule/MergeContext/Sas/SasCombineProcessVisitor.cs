/*
 * Writes the SAS code for one combine step. It rebuilds a work dataset named merge_tmp from the
 * datasets of every selected country, then sorts the step's output by the file type's selected
 * analysis variables followed by the joined study and survey identifiers. The two helpers turn the
 * file type's country and variable selections into SAS name lists. When the step is flagged as
 * final, it also receives the country label macro calls.
 */
namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Sas
{
    #region Using Directives

    using System;
    using System.IO;
    using System.Text;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using Shared.DPEngine.Provider.SAS;
    using Shared.BaseClasses;

    using Contracts.Model;
    using Contracts.Model.IDBContext;
    using Contracts.Model.StudyContext;

    using MergeContext.Processes;

    #endregion // Using Directives

    #region Class Object

    public class SasCombineProcessVisitor : ScriptingProcessVisitor
    {
        #region Constructor

        public SasCombineProcessVisitor() { }
        
        #endregion

        #region Protected Methods

        protected override void CreateScript(ProcessStep ps)
        {
            CombineProcessStep cps = ps as CombineProcessStep;
            // The study ID and survey ID are joined with no separator, so study AB and survey 1
            // give AB1. This name is placed after the merge variables in the BY list.
            string studyLowerCaseId = cps.FileType.Population.Survey.Study.ID + cps.FileType.Population.Survey.ID;
            // Trim drops the space left after the last country name.
            string countrySelection = getCountrySelection(cps.FileType).Trim();

            Script.Append("proc datasets lib=work nolist memtype=data; ");
            Script.Append("delete merge_tmp;run;quit;\n");
            Script.Append(String.Format("data merge_tmp;set {0};run;\n", countrySelection));
            Script.Append("proc sort data=");
            Script.Append(String.Format("{0}", String.Format("'{0}'", cps.Outfile)));
            Script.Append(String.Format(";by {0}", getMergeByVariable(cps.FileType)));
            Script.Append(String.Format(" {0};run;", studyLowerCaseId));
            Script.Append("\n");
            if (cps.IncludeCountryLabelSection == true)
            {
                string appDataFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                
                String macroDir = (Contracts.Properties.Settings.Default.InstallationDirectory); 

                string countryLabelCode = ProjectManager.Instance.SelectedStudy == "IALS" ? "COUNTRY" : "CountryID";

                Script.Append("%IDBSUGI32IALS_2023\n");
                Script.Append("\n");
                Script.Append(String.Format("%IELOADLABEL({0}", Path.GetFileNameWithoutExtension(cps.OutputFileName)));
                Script.Append(String.Format(",{0}", String.Format("'{0}'", cps.Outfile)));
                Script.Append(String.Format(",{0}", countryLabelCode));
                if (cps.SelectedStudy == "ALL" && !string.IsNullOrEmpty(cps.FilterCondition))
                {
                    Script.Append(String.Format(",{0}", cps.FilterCondition));
                }
                Script.Append(")");

            }
        }

        protected override Script Factory()
        {
            return new SasScript();
        }

        #endregion 

        #region Private Methods

        /// <summary>
        /// Unselected countries are skipped; when none are selected, the result is an empty string.
        /// </summary>
        private string getCountrySelection(FileType fileType)
        {
            StringBuilder sb = new StringBuilder();
            int cmdWidth = 0;

            foreach (Country country in fileType.Countries)
            {
                if (country.Selected)
                {
                    // A name starts a new line when the running width plus its length would reach
                    // 80. For example, with 10-character names each one adds 11, so after seven
                    // names the width is 77, and the eighth (77 + 10 = 87) goes on a new line.
                    if (cmdWidth + fileType.GetFilenameWithoutExtension(country.ID).Length >= 80)
                    {
                        // line already filled; start new line
                        sb.Append("\n");
                        cmdWidth = 0;
                    }
                    sb.Append(fileType.GetFilenameWithoutExtension(country.ID));
                    sb.Append(" ");
                    cmdWidth += fileType.GetFilenameWithoutExtension(country.ID).Length + 1;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Collects the names of selected analysis variables, one per line. A selected group
        /// contributes every member of its VariableGroup without checking each member's own flags.
        /// Example: plain variable A and group G holding B and C give A, B and C on separate lines.
        /// SAS reads the line breaks as spaces in the BY statement, and TrimEnd removes the
        /// trailing newline.
        /// </summary>
        private string getMergeByVariable(FileType fileType)
        {
            StringBuilder sb = new StringBuilder();
            ObservableCollection<IDBFileVariable> temp = fileType.GetVariables();
            int collectionCount = temp.Count;

            foreach (IDBFileVariable item in temp)
            {
                if (item.Selected && item.IsAnalysisVariable && (!(item is IDBFileVariableGroup)))
                {
                    sb.Append(item.Name + System.Environment.NewLine);
                }
                else if (item.Selected && item.IsAnalysisVariable && (item is IDBFileVariableGroup))
                {
                    foreach (IDBFileVariable variable in (item as IDBFileVariableGroup).VariableGroup)
                    {
                        sb.Append(variable.Name + System.Environment.NewLine);
                    }

                }
            }
            return sb.ToString().TrimEnd(',', '\r', '\n');
        }

        #endregion
    }

    #endregion // Class Object
}
