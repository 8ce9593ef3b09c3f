/*
 * Produces the opening of a merge script: a header comment with the application version and the
 * creation time, library assignments for the merge macro templates, the raw data folder and the
 * merge output folder, and global SAS options. It handles the initial step only, and its output
 * becomes the script that later steps append to. A helper that reads a macro file into text is
 * also kept here.
 */
namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Sas
{
    #region Using Directives

    using System;
    using System.IO;
    using System.Text;

    using Contracts.Model;
    using Contracts.Configuration;

    using Shared.BaseClasses;
    using Shared.DPEngine.Provider.SAS;
    using MergeContext.Processes;

    #endregion // Using Directives

    #region Class Object

    public class SasInitProcessVisitor : ScriptingProcessVisitor
    {
        #region Constructor

        public SasInitProcessVisitor() { }

        #endregion

        #region Protected Methods

        protected override void CreateScript(ProcessStep ps)
        {
            // The header is written as SAS block comments, so it has no effect when the script
            // runs. The date and time use the current culture's short formats.
            Script.Append(String.Format("/* {0}\n */", IDBAnalyzer.Shared.Properties.Settings.Default.VersionNumber));
            DateTime creationDateTime = DateTime.Now;
            Script.Append(String.Format("/* {0} {1} */", creationDateTime.ToShortDateString(), creationDateTime.ToShortTimeString()));
            Script.Append(@"/******************************************************/");
            Script.Append("\n");

            InitProcessStep ips = ps as InitProcessStep;
            string iMacrofile = ips.Macrofile;
            // When the base directory ends with a separator, GetDirectoryName returns that folder
            // itself. The template setting is then appended as is, with no separator added.
            string templatedir = System.IO.Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + Contracts.Properties.Settings.Default.TemplateDirectorySAS;


            //Location of the Merge macros.
            Script.Append("/* Location of the Merge macros */");
            Script.Append(String.Format("libname MERGEMAC ('{0}');", templatedir));
            Script.Append(@"/******************************************************/");
            Script.Append(@"data _null_;");
            Script.Append(String.Format("LIBNAME RAW (\"{0}\");", ProjectManager.Instance.DataDirectory));
            Script.Append(@"/******************************************************/");
            Script.Append(@"data _null_;");
            Script.Append(String.Format("LIBNAME MERGEOUT (\"{0}\");", ProjectManager.Instance.MergeOutputDirectory));
            Script.Append("run;");
            Script.Append("\n");
            Script.Append(@"/******************************************************/");
            Script.Append(@"data _null_;");
            // COMPRESS=YES makes SAS compress datasets created later in the session.
            Script.Append(@"OPTIONS COMPRESS=YES;");
            Script.Append(@"/******************************************************/");
            Script.Append("%IDBSUGI32IALS_2023\n");
            Script.Append(@"data _null_;");
            Script.Append("run;");
            Script.Append("\n");
            Script.Append(@"/******************************************************/");
            // MERGENOBY=WARN makes SAS issue a warning when a MERGE runs without a BY statement.
            Script.Append(@"OPTIONS MERGENOBY = WARN;");
            Script.Append("run;");
        }

        /// <summary>
        /// Reads the file line by line, ends each line with CRLF and closes with run;. Any failure,
        /// such as a file that cannot be opened, is written to the console and gives an empty
        /// string, while an empty file gives just run;.
        /// </summary>
        private string GetMergeMacro(string filename)
        {
            string macroString = string.Empty;

            try
            {
                using (StreamReader reader = new StreamReader(filename))
                {
                    string line;
                    StringBuilder sb = new StringBuilder();

                    while ((line = reader.ReadLine()) != null)
                    {
                        sb.AppendFormat("{0}\r\n", line);
                    }
                    sb.Append("run;");

                    macroString = sb.ToString();
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Loading merge macro call! ");
                System.Console.WriteLine(e.Message);
            }

            return macroString;
        }

        protected override Script Factory()
        {
            return new SasScript();
        }

        #endregion // Protected Methods
    }

    #endregion // Class Object
}
