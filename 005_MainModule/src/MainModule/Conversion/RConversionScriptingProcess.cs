/*
 * Builds, as text, an R script that collects the .R files in the AppendicesApplications subfolder
 * of a source directory, drops the last two lines of each file, strips the empty lines and writes
 * the joined code to AppendicesApplications.R in a target directory. The constructor fixes both
 * directories, BuildScript appends every script line to the one Script object, and GetScript
 * returns that text. BuildScript must therefore run before GetScript, and each further call
 * appends the whole script again.
 */
using System;
using LANTENOR.IDBAnalyzer.Contracts.Configuration;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Properties;
using System.IO;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.R;
using LANTENOR.IDBAnalyzer.Shared.BaseClasses;

namespace LANTENOR.IDBAnalyzer.MainModule.Conversion
{
    /// <summary>
    /// RConversionScriptingProcess
    /// </summary>
    public class RConversionScriptingProcess
    {

        /// <summary>
        /// used to create the script
        /// </summary>
        private Script _script = new RScript();

        private String _sourceDir;

        private String _targetDir;

        /// <summary>
        /// No check is made here; a null directory fails only later, when BuildScript calls Replace
        /// on it.
        /// </summary>
        public RConversionScriptingProcess(String sourceDir, String targetDir)
        {
          
            this._sourceDir = sourceDir;
            this._targetDir = targetDir;
            

        }
        /// <summary>
        ///     This is the starting point for the creation of R code to be executed.
        ///     The method initiates the process through calling different functions which
        ///     will add script to the method.
        /// </summary>
        public void BuildScript()
        {
            // Read once, so the date and the time in the header both come from the same instant.
            DateTime now = DateTime.Now; 

            this._script.Append("#<<<Please do not alter anything here>>>");
            this._script.Append("#rcode");
            this._script.Append("#***************************************************************");
            this._script.Append("rm(list = setdiff(ls(), lsf.str()))"); //to remove all objects except functions
            // Backslashes become forward slashes because a backslash starts an escape inside an R
            // string literal; for example C:\data\in is written as C:/data/in.
            this._script.Append(String.Format("sourceDir = \"{0}\"", this._sourceDir.Replace('\\', '/')));
            this._script.Append(String.Format("destinationDir = \"{0}\"", this._targetDir.Replace('\\', '/')));
            this._script.Append("#***************************************************************");
            this._script.Append(string.Format("# IDB Analyzer Version: {0}", Shared.Properties.Settings.Default.VersionNumber));
            this._script.Append(string.Format("# This script was created on: {0} at {1}", now.ToShortDateString(), now.ToShortTimeString()));            
            this._script.Append("# MELSAREL IDB Analyzer");
            this._script.Append("#***************************************************************");
            this._script.Append("library(foreign)");
            this._script.Append("# AppendicesApplications");
            this._script.Append("subDir = \"AppendicesApplications\"");
            // R reads this pattern as a regular expression, not a wildcard, so it can also match
            // names that merely contain an R; the grep two lines below keeps only names that end
            // in .R.
            this._script.Append("files = list.files(path = paste(sourceDir, \"/\", subDir, sep=\"\"), pattern = \"*.R\")");
            this._script.Append("# AppendicesApplications");
            // In the emitted R code this pattern is the regex \.R$, which needs a literal dot
            // followed by R at the very end of the name.
            this._script.Append("files = files[grep(\"\\\\.R$\", files)]");
            this._script.Append("#***************************************************************");
            this._script.Append("additionalSyntax <- character(0)");
            // head with -2 drops the last two lines of each file before the rest is added to
            // additionalSyntax; files are read in the order list.files returned them.
            this._script.Append("for (i in seq_along(files)) additionalSyntax <- c(additionalSyntax, head(readLines(paste(sourceDir,\"/\", subDir, \"/\", files[i], sep=\"\")), -2))");
            this._script.Append("#***************************************************************");
            this._script.Append("finalCode <- c(additionalSyntax)");
            this._script.Append("#***************************************************************");
            // Keeps only what the later steps use: sourceDir and files are removed, while
            // finalCode, subDir and destinationDir stay for the write step.
            this._script.Append("rm(list = setdiff(ls(), c(lsf.str(), \"finalCode\", \"subDir\", \"destinationDir\")))");
            this._script.Append("#***************************************************************");
            this._script.Append("# Setting working directory to get the Syntax-Data-Files");
            this._script.Append("#***************************************************************");
            //set the working directory here - instead of file already exists exception during running the R script
            string pathR = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + Contracts.Properties.Settings.Default.TemplateDirectoryR;
            // The working directory changes only if the template directory exists; otherwise it
            // stays as it was.
            this._script.Append(String.Format("if (dir.exists(\"{0}\")) setwd(\"{0}\")", pathR.Replace('\\', '/')));
            this._script.Append("#***************************************************************");
            // Removes the empty strings from finalCode; the outer loops repeat the same filter,
            // which changes nothing after the first pass.
            this._script.Append("for (j in 1:(length(finalCode)/2)) for (k in 1:2) finalCode <- subset(finalCode, finalCode!=\"\")");
            this._script.Append("#***************************************************************");
            // The file name comes from subDir, so this writes
            // destinationDir/AppendicesApplications.R.
            this._script.Append("writeLines(finalCode, paste(destinationDir,\"/\", subDir, \".R\", sep=\"\"))");
            this._script.Append("#***************************************************************");
            this._script.Append("# Analyzer");
            this._script.Append("#***************************************************************");
            this._script.Append("subDir = \"Analyzer\"");
            this._script.Append("# delete remaining temp datebases");
            this._script.Append("subDir = \"remainingTempDatabase\"");
            this._script.Append("#***************************************************************");
            this._script.Append("# stop processing the SAS syntax files while an error occurs");
        }

        /// <summary>
        ///     Gets the script.
        /// </summary>
        /// <returns>The script</returns>
        public string GetScript()
        {
            // Only reads the text gathered so far and does not call BuildScript itself.
            return this._script.ToString();
        }
    }
}
