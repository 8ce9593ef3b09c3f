/*
 * Writes the opening block of the R merge script: a commented header with the version number and
 * the generation time, a setwd to the merge output directory, and a templateDir variable that
 * points at the application's R template folder. CreateScript ignores its step argument and uses
 * only the project settings. ReadTheFile is a helper that turns a text file into a single line of
 * quoted strings.
 */
using System;
using System.Text;
using System.IO;

using LANTENOR.IDBAnalyzer.Shared.BaseClasses;
using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Processes;
using LANTENOR.IDBAnalyzer.Contracts.Model;

namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.R
{
    /// <summary>
    /// Generates a R script for initialization
    /// <see cref="InitProcessStep"/>
    /// <see cref="Processes"/>
    /// </summary>
    public class RInitProcessVisitor : ScriptingProcessVisitor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RInitProcessVisitor()
            : base()
        {

        }

        /// <summary>
        /// Writes the script for R initialization
        /// </summary>
        /// <param name="ps">Process step (not used in this implementation) -  included
        /// because of interface</param>
        protected override void CreateScript(Processes.ProcessStep ps)
        {
            // The clock is read once, so the date and time in the header come from the same
            // moment.
            DateTime dt = DateTime.Now;

            this.Script.Append("# ----------------------------------------------------------\r\n# Data Management Macro for IDBAnalyzer ");
            this.Script.Append("");
            this.Script.Append("\r\n");
            this.Script.Append("# ---------------------------------------------------------");
            this.Script.Append("\r\n");
            // The version number comes from the shared application settings.
            this.Script.Append(string.Format("#  Version: {0}\r\n", Shared.Properties.Settings.Default.VersionNumber));
            this.Script.Append(string.Format("#Date: {0} - {1} \r\n", dt.ToShortDateString(), dt.ToShortTimeString()));
            this.Script.Append("# ---------------------------------------------------------");
            this.Script.Append("\r\n");
            this.Script.Append("#R notes:");
            this.Script.Append("\r\n#");
            this.Script.Append(" ");
            this.Script.Append("\r\n#---------------------------------------------------------");
            this.Script.Append("\r\n#");
            this.Script.Append("# ---------------------------------------------------------");
            this.Script.Append("\r\n");
            this.Script.Append("# Setting up directory structure ");
            this.Script.Append("\r\n");
            this.Script.Append("# ---------------------------------------------------------");
            this.Script.Append("\r\n");
            this.Script.Append("# ---------------------------------------------------------");
            this.Script.Append("\r\n");
            this.Script.Append("#");
            this.Script.Append("\r\n");

            string outputdir = ProjectManager.Instance.MergeOutputDirectory;

            // Backslashes become forward slashes so the Windows path is a valid R string without
            // escapes. For example, C:\out becomes C:/out.
            this.Script.Append(string.Format("setwd(\"{0}\")", outputdir.Replace('\\', '/')));
            this.Script.Append("\r\n");

            // BaseDirectory normally ends with a separator, so GetDirectoryName returns the
            // application folder itself. The template setting is appended directly, with no
            // separator added between the two.
            string templatedir = System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + Contracts.Properties.Settings.Default.TemplateDirectoryR;

            // Makes the template path available in the R session as the variable templateDir.
            this.Script.Append(string.Format(" templateDir<- \"{0}\" ", templatedir.Replace('\\', '/')));
            this.Script.Append("\r\n");

            this.Script.Append("#Read the contents of template sas code into a variable");
            this.Script.Append("\r\n");
            // These lines start with "#", so R reads them as comments and does not run them.
            this.Script.Append("#documentation <- scan(\"datadoc\", what='character', sep=\"\\n\")");
            this.Script.Append("\r\n");
            this.Script.Append("#cat(documentation, sep=\"\\n\")");
            this.Script.Append("\r\n");
            this.Script.Append("# ---------------------------------------------------------");
            this.Script.Append("\r\n#");
            this.Script.Append(" ");
            this.Script.Append("\r\n# ---------------------------------------------------------");
            this.Script.Append("\r\n");

       }

        /// <summary>
        /// Reads the file into a string
        /// </summary>
        /// <param name="fileName">Name of the file which is required to be read</param>
        /// <returns>String representation of the containing the contents of the input file</returns>
        private string ReadTheFile(string fileName)
        {
            // Stays empty unless the whole file is read, so any failure returns "".
            string finaleString = string.Empty;
            try
            {
                using (StreamReader reader = new StreamReader(fileName))
                {
                    string fileLine = null;
                    StringBuilder sb = new StringBuilder();
                    while ((fileLine = reader.ReadLine()) != null)
                    {
                        // Each line is wrapped in double quotes with nothing between entries. For
                        // example, lines a and b give "a""b", followed by one CRLF at the end.
                        sb.AppendFormat("\"{0}\"", fileLine);

                    }
                    sb.Append("\r\n");
                    finaleString = sb.ToString();
                }
               

            }
            catch (Exception e)
            {
                // Errors are written to the console and are not rethrown.
                Console.WriteLine("Error reading file");
                Console.WriteLine(e.Message);
            }
            return finaleString;
        }

        /// <summary>
        /// Factory method to create concrete product
        /// </summary>
        /// <returns>RScript</returns>
        protected override LANTENOR.IDBAnalyzer.Shared.BaseClasses.Script Factory()
        {
            return new Shared.DPEngine.Provider.R.RScript();
        }
    }
}
