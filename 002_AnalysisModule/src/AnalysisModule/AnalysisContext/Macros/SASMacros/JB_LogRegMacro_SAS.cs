/*
 * Generates the text of a SAS program for a logistic regression that ends by calling %mlogregData.
 * The constructor writes the header, the libraries and the %include into _Script and stores five
 * model options passed in as strings. BuildScript appends log and HTML output setup, then %let
 * lines for the outcome, category, contrast, class, interaction, event and link settings. It also
 * writes the settings of ProjectManager.Instance.SelectedAnalysisType. The option strings enter
 * the script verbatim, with no validation.
 */
using System;
using System.Linq;
using System.IO;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SAS;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SASMacros
{
    /// <summary>
    /// Builds the SAS script for a logistic regression.
    /// </summary>
    public class JB_LogRegMacro_SAS : AnalyzeMacro
    {
        /// <summary>
        /// Model options kept from the constructor and written unchanged into %let lines by
        /// BuildScript; a null or empty string yields an empty macro variable.
        /// </summary>
        private string _contrast;
        private string _refCats;
        private string _interactions;
        private string _logRegLink;
        private string _logRegEvent;

        /// <summary>
        /// Creates the SAS script and writes its header.
        /// </summary>
        /// <param name="mfile">mfile the file containing analysis specifications</param>
        /// <param name="exludMissings">exludMissings true or false</param>
        public JB_LogRegMacro_SAS(IDBMergeFile mfile, bool exludMissings, string outputFile, string workingDirectory, string nbrOfDecimals, string contrast, string refCats, string interactions, string logRegLink, string logRegEvent)
            : base(mfile, exludMissings, outputFile, workingDirectory, nbrOfDecimals)
        {
            // A fresh script is created, so these header lines come before everything BuildScript
            // appends.
            _Script = new SasScript();

            DateTime RunTime = DateTime.Now;
            _Script.Append("/********************************************************************");
            _Script.Append("* Macros for analyzing IDB SAS files");
            _Script.Append("* IDB Analyzer 1.0 version " + LANTENOR.IDBAnalyzer.Shared.Properties.Settings.Default.VersionNumber);
            _Script.Append("* AIR April 2005 ");
            _Script.Append("* " + RunTime.ToShortDateString() + " " + RunTime.ToShortTimeString());
            _Script.Append("*******************************************");
            _Script.Append("* Options");
            _Script.Append("*******************************************/");
            _Script.Append("Options nocenter ps=250;");
            _Script.Append("");

            //macro location
            string defaultDirectory = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.SASMacroDirectory;
            _Script.Append("/*******************************************");
            _Script.Append("* Macro location");
            _Script.Append("*******************************************/");
            // The %include below resolves &_analyzermacrofolder, so this %let must come before it.
            _Script.Append("%let _analyzermacrofolder = " + defaultDirectory + ";");
            _Script.Append("");

            _Script.Append("/********************************************");
            _Script.Append("* SAS library with the data (in sd2 format) ");
            _Script.Append("********************************************/");
            // The input library points at the folder that holds the input file.
            _Script.Append("libname infile '" + Path.GetDirectoryName(_Infile) + "';");
            _Script.Append("");
            _Script.Append("* SAS library for the analysis output ;");
            _Script.Append("libname analout '" + _WorkingDirectory + "';");
            _Script.Append("");
            _Script.Append("title;");
            _Script.Append("");

            _Script.Append("%include \"&_analyzermacrofolder\\ANALYZER_DPzones.SAS\";");
            _Script.Append("");

            // The options are stored after the header is written; the header does not use them,
            // and only BuildScript reads them.
            _contrast = contrast;
            _refCats = refCats;
            _interactions = interactions;
            _logRegEvent = logRegEvent;
            _logRegLink = logRegLink;
        }

        /// <summary>
        /// Build the appropriate script for the type of file this is.
        /// </summary>
        protected override void BuildScript()
        {
            //Start Macro
            _Script.Append("");

            //Logging
            _Script.Append("*******************************************");
            _Script.Append("* Create log file");
            _Script.Append("*******************************************;");
            string logFileName = Path.GetFileNameWithoutExtension(_Infile);
            // The log name is the input file name without extension plus .log, with no directory;
            // NEW replaces any existing log content.
            _Script.Append("PROC PRINTTO LOG='" + logFileName + ".log' new;");
            _Script.Append("run;");
            _Script.Append("FILENAME DELLOG 'DELETE.THIS';");
            _Script.Append("run;");
            _Script.Append("*** Uncomment the DELETE Command to recreate the log file ***;");
            _Script.Append("*DELETE DELLOG; run;;");
            _Script.Append("");
            _Script.Append("DELETE LOGFILE; run;");
            _Script.Append("SYMBOLGEN;");
            _Script.Append("ODS LISTING CLOSE;");
            // The listing destination is closed, so results go only to the HTML file at
            // _OutputFile.
            _Script.Append("ODS HTML FILE = '" + _OutputFile + "';");

            //Analysis Data
            _Script.Append("%let Filename = " + _cVar + ";");
            _Script.Append("%let _excludmissing = " + (_ExcludMissing ? "1" : "0") + ";");
            _Script.Append("%let _Studytype = " + ProjectManager.Instance.SelectedAnalysisType.Strctry + "; ");
            // Base-class fields map to macro variables as follows: _dVar to _outcomevar, _catVar
            // to _ecat and _conVar to _partVars.
            _Script.Append("%let _outcomevar = " + _dVar + "; ");
            _Script.Append("%let _ecat = " + _catVar + "; ");
            // Each option string is inserted as-is; a semicolon inside a value would end the %let
            // statement early and leave the rest as separate SAS code.
            _Script.Append("%let _Contrast = " + _contrast + "; ");
            _Script.Append("%let _class = " + _refCats + "; ");
            _Script.Append("%let _partVars = " + _conVar + "; ");
            _Script.Append("%let _logreginteraction = " + _interactions + "; ");
            _Script.Append("%let _event = " + _logRegEvent + "; ");
            _Script.Append("%let _logreglink = " + _logRegLink + "; ");
            _Script.Append("%let _Method = " + ProjectManager.Instance.SelectedAnalysisType.Method + "; ");
            _Script.Append("%let _Kfac = " + ProjectManager.Instance.SelectedAnalysisType.Kfac + "; ");
            _Script.Append("%let _weight = " + _weight + "; ");
            _Script.Append("%let _rWgt = " + ProjectManager.Instance.SelectedAnalysisType.Rwgt + "; ");
            _Script.Append("%let _nRwgt = " + ProjectManager.Instance.SelectedAnalysisType.Nrwgt + "; ");
            _Script.Append("%let _jkzone = " + ProjectManager.Instance.SelectedAnalysisType.Jkzone + "; ");
            _Script.Append("%let _jkrep = " + ProjectManager.Instance.SelectedAnalysisType.JKrep + "; ");
            _Script.Append("%let _jktype = " + ProjectManager.Instance.SelectedAnalysisType.Jk2Type + "; ");
            // _NbrJKz gets the same Jkzone value already written to _jkzone.
            _Script.Append("%let _NbrJKz = " + ProjectManager.Instance.SelectedAnalysisType.Jkzone + "; ");
            _Script.Append("%let _showvars = 0;");
            _Script.Append("%let _deleteintermfiles = 0;");
            _Script.Append("%let _logincldMisVals = 0;");
            // The comparison is ordinal and case-sensitive, so only the exact study name daf106
            // gives 1.
            _Script.Append("%let _individualRws = " + (ProjectManager.Instance.SelectedStudy == "daf106" ? "1" : "0") + ";");
            _Script.Append("%let _writejkrepsresults = 0;");
            _Script.Append("%let _decplval = " + _NbrOfDecimals + ";");
            _Script.Append("%let _viewcod = " + ProjectManager.Instance.SelectedAnalysisType.Viewcod + "; ");
            _Script.Append("%let _Debug =0;");
            _Script.Append("%let _clean = " + ProjectManager.Instance.SelectedAnalysisType.Clean + "; ");
            // The macro call comes last so that every macro variable above is defined when it
            // runs.
            _Script.Append("%mlogregData();");
        }

    }
}
