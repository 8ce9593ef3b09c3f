/*
 * Turns an attribute merge step into SAS text appended to the shared script. The text lists the
 * work library's contents, counts the rows for the step's two input files, and sorts the output
 * dataset by the merge keys. Only the step flagged as final also gets the label macro calls that
 * attach country labels to the output file.
 */
namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Sas
{
    #region Using Directives

    using System;
    using System.IO;

    using Contracts.Model;
    using MergeContext.Processes;
    using Shared.DPEngine.Provider.SAS;
    using Shared.BaseClasses;

    #endregion // Using Directives

    #region Class Object

    public class SasAttributeMergeProcessVisitor : ScriptingProcessVisitor
    {
        #region Constructor

        public SasAttributeMergeProcessVisitor() { }

        #endregion

        #region Protected Methods

        protected override void CreateScript(ProcessStep ps)
        {
            // The step must be an AtttributeMergeProcessStep; any other type leaves atp null, and
            // the first property read throws.
            AtttributeMergeProcessStep atp = ps as AtttributeMergeProcessStep;
            Script.Append("proc contents data=");
            Script.Append("work._all_ out=contdat noprint memtype=data; quit;");
            // With end=flag, the symput runs on the last row read, so CNTU holds the number of
            // contdat rows whose memname equals either quoted file name.
            Script.Append(String.Format("data _null_;set contdat(where=(memname in ({0}))) end=flag;if flag then call symput('CNTU',strip(_N_));run;\n", String.Format("{0} {1}", String.Format("'{0}'", atp.File1), String.Format("'{0}'", atp.File2))));
            Script.Append("proc sort data=");
            Script.Append(String.Format("{0}", String.Format("'{0}'", atp.Outfile)));
            Script.Append(String.Format(";by {0};run;", atp.MergeBy));
            Script.Append("\n");
            if (atp.IncludeCountryLabelSection == true)
            {
                string appDataFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                String macroDir = (Contracts.Properties.Settings.Default.InstallationDirectory);

                // The IALS study labels by a variable named COUNTRY; every other study uses
                // CountryID.
                string countryLabelCode = ProjectManager.Instance.SelectedStudy == "IALS" ? "COUNTRY" : "CountryID";
                
                Script.Append("%IDBSUGI32IALS_2023\n");
                Script.Append("\n");
                // The first macro argument is the output file name without folder or extension, so
                // C:\out\merged.sas7bdat becomes merged. A filter argument is added only when the
                // step's study is ALL and a filter is set.
                Script.Append(String.Format("%IELOADLABEL({0}", Path.GetFileNameWithoutExtension(atp.OutputFileName)));
                Script.Append(String.Format(",{0}", String.Format("'{0}'", atp.Outfile)));
                Script.Append(String.Format(",{0}", countryLabelCode));
                if (atp.SelectedStudy == "ALL" && !string.IsNullOrEmpty(atp.FilterCondition))
                {
                    Script.Append(String.Format(",{0}", atp.FilterCondition));
                }
                Script.Append(")");

            }
        }

        protected override Script Factory()
        {
            return new SasScript();
        }

        #endregion
    }

    #endregion // Class Object
}
