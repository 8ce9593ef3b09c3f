/*
 * Writes the opening of the merge script. It adds a header with the version setting and the
 * creation time, then an INCLUDE of the step's macro file from the SPSS template directory beside
 * the application. Last comes a CD into the MergedData folder of the merge output directory, so
 * later relative file names resolve there.
 */
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using System;
using System.Text;
using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Processes;
using LANTENOR.IDBAnalyzer.Shared.BaseClasses;
using LANTENOR.IDBAnalyzer.Shared.Properties;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS;
using System.IO;

namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Spss
{
    public class SpssInitProcessVisitor : ScriptingProcessVisitor
    {
        public SpssInitProcessVisitor()
        { }

        protected override void CreateScript(ProcessStep ps)
        {
            Script.Append(
                string.Format("**Merge module generated at (yyyy-MM-dd HH::mm) for WB Merge version {0}**",
                    Settings.Default.VersionNumber));

            DateTime time = DateTime.Now;
            // Date and time use the current culture's short formats.
            Script.Append(String.Format(" Created:  {0}, {1}", time.ToShortDateString(), time.ToShortTimeString()));

            Script.Append(" **/");
            Script.Append(" ");

            // ps must be an InitProcessStep, or this line dereferences null.
            var macrofile = (ps as InitProcessStep).Macrofile;
            // GetDirectoryName on a base directory ending in a separator returns that directory
            // without it, e.g. "C:\App\" becomes "C:\App". The template setting is appended to it
            // unchanged.
            string f1 = System.IO.Path.GetDirectoryName(
                System.AppDomain.CurrentDomain.BaseDirectory) +
                Contracts.Properties.Settings.Default.TemplateDirectorySPSS;


           string sp = f1 + Path.DirectorySeparatorChar + macrofile;
            Script.Append(string.Format("INCLUDE FILE = '{0}'.",sp));

            string appDataDirPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string outputDirectoryPath;
            // Either study kind gets MergeOutputDirectory followed by "\MergedData".
            if (ProjectManager.Instance.SelectedStudy == Constants.DHS)
            {
                outputDirectoryPath = ProjectManager.Instance.MergeOutputDirectory +
                    "\\MergedData";
            }
            else
            {
                outputDirectoryPath = ProjectManager.Instance.MergeOutputDirectory +
                    "\\MergedData";
            }
            Script.Append(string.Format("CD '{0}'.", outputDirectoryPath));
            Script.Append(" ");
        }

        /// <summary>
        /// Reads the whole file and joins its lines with no separator, adding one space at the end.
        /// If reading fails, it prints the error message to the console and returns an empty
        /// string.
        /// </summary>
        private string GetfileContent(string headfile)
        {
            string filecontent = string.Empty;

            try
            {
                using (StreamReader sr = new StreamReader(headfile))
                {
                    String line;                    
                    StringBuilder sb = new StringBuilder();
                    while ((line = sr.ReadLine()) != null)
                    {
                        sb.AppendFormat("{0}", line);
                    }
                    sb.Append(" ");
                    filecontent = sb.ToString();
                   
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("The file could not be read:");
                Console.WriteLine(e.Message);
            }
            return filecontent;
        
        }


        protected override Script Factory()
        {
            var script = new SpssScript();
            return script;
        }
    }
}
