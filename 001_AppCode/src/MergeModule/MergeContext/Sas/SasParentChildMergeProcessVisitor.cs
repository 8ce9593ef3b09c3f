/*
 * Writes the SAS code for one parent-child merge step into the shared script. The code counts the
 * step's file rows from the work library contents, runs a data step that only reads the structure
 * of the step's table, and sorts the output by the merge keys. When the step is flagged as final,
 * it also gets the country label macro calls.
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

    public class SasParentChildMergeProcessVisitor : ScriptingProcessVisitor
    {
        #region Constructor

        public SasParentChildMergeProcessVisitor() { }

        #endregion

        #region Protected Methods

        protected override void CreateScript(ProcessStep ps)
        {
            // ps must be a ParentChildMergeProcessStep; otherwise cps is null and the next
            // property access throws.
            ParentChildMergeProcessStep cps = ps as ParentChildMergeProcessStep;
            Script.Append("proc contents data=");
            Script.Append("work._all_ out=contdat noprint memtype=data; quit;");
            Script.Append(String.Format("data _null_;set contdat(where=(memname in ({0}))) end=flag;if flag then call symput('CNTU',strip(_N_));run;\n", String.Format("'{0}'", cps.File)));
            // The condition in if 0 then set is never true at run time, so no rows are read, but
            // SAS still compiles the table's variables into the step. The proc statement that
            // follows ends this data step.
            Script.Append("data _null_;if 0 then set ");
            Script.Append(String.Format("{0};", String.Format("'{0}'", cps.Table)));
            Script.Append("proc sort data=");
            Script.Append(String.Format("{0}", String.Format("'{0}'", cps.Outfile)));
            Script.Append(String.Format(";by {0};run;", cps.MergeBy));
            Script.Append("\n");
            if (cps.IncludeCountryLabelSection == true)
            {
                string appDataFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                
                String macroDir = (Contracts.Properties.Settings.Default.InstallationDirectory);
                
                // COUNTRY is the label variable only for the IALS study; all other studies use
                // CountryID.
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
    }

    #endregion // Class Object
}
