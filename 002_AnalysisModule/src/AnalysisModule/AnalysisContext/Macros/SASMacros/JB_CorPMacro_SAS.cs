/*
 * Generates the text of a SAS program that defines libraries and macro variables and then calls
 * %mPrsByVarsJRR. The constructor writes the fixed header, the library definitions and the
 * %include of the shared macro file into _Script. BuildScript then appends log and HTML output
 * setup and one %let per setting, taken from base-class fields and from
 * ProjectManager.Instance.SelectedAnalysisType. Its only real computation turns the
 * space-separated _pvVar list into two name lists, _Shortname and _PVnames: it samples every
 * fifth, tenth or twentieth token and trims each one by rules chosen from the prefix of
 * _File.IDBID.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Specialized;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SAS;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SASMacros
{
    /// <summary>
    /// Builds the SAS script for a correlation analysis with proficiency variables.
    /// </summary>
    public class JB_CorPMacro_SAS : AnalyzeMacro
    {
        /// <summary>
        /// Missing-data choice from the constructor; BuildScript writes 0 into _incldMisVals when
        /// it is Listwise and 1 for any other value.
        /// </summary>
        MissingDataOptionsEnum miss;

        /// <summary>
        /// Creates the SAS script and writes its header.
        /// </summary>
        /// <param name="mfile">mfile the file containing analysis specifications</param>
        /// <param name="exludMissings">exludMissings true or false</param>
        /// <param name="missingDataOption">missingDataOption option to apply to missings</param>
        public JB_CorPMacro_SAS(IDBMergeFile mfile, bool exludMissings, string outputFile, string workingDirectory, string nbrOfDecimals, MissingDataOptionsEnum missingDataOption)
            : base(mfile, exludMissings, outputFile, workingDirectory, nbrOfDecimals)
        {
            miss = missingDataOption;
            // A fresh script is created here, so these header lines open the output and everything
            // BuildScript appends comes after them.
            _Script = new SasScript();

            DateTime RunTime = DateTime.Now;
            _Script.Append("/********************************************************************");
            _Script.Append("* Macros for analyzing IDB SAS files");
            _Script.Append("* IDB Analyzer 1.0 version " + LANTENOR.IDBAnalyzer.Shared.Properties.Settings.Default.VersionNumber);
            _Script.Append("* AIR April 2005 ");
            // The stamp uses the local clock and the current culture's short formats, so the
            // header text differs between runs and machines.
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
            // The folder is the application's base directory with the configured macro
            // subdirectory appended as plain text; the %include further down expands this
            // variable.
            _Script.Append("%let _analyzermacrofolder = " + defaultDirectory + ";");
            _Script.Append("");
            _Script.Append("/********************************************");
            _Script.Append("* SAS library with the data (in sd2 format) ");
            _Script.Append("********************************************/");
            // The input library is the folder that holds the input file, not the file itself.
            _Script.Append("libname infile '" + Path.GetDirectoryName(_Infile) + "';");
            _Script.Append("");
            _Script.Append("* SAS library for the analysis output ;");
            _Script.Append("libname analout '" + _WorkingDirectory + "';");
            _Script.Append("");
            _Script.Append("title;");
            _Script.Append("");

            // The %include resolves &_analyzermacrofolder, so it must stay after the %let that
            // defines that variable.
            _Script.Append("%include \"&_analyzermacrofolder\\ANALYZER_DPzones.SAS\";");
            _Script.Append("");
        }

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
            // NEW makes SAS replace any existing log content instead of appending to it.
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
            // The listing destination is closed and HTML results go to _OutputFile.
            _Script.Append("ODS HTML FILE = '" + _OutputFile + "';");
            //Analysis Data
            _Script.Append("%let Filename = " + _cVar + ";");
            _Script.Append("%let _excludmissing = " + (_ExcludMissing ? "1" : "0") + ";");
            _Script.Append("%let _Studytype = " + ProjectManager.Instance.SelectedAnalysisType.Strctry + "; ");
            _Script.Append("%let _ProfVar = " + _xVar + "; ");

            string prvarString = _pvVar;

            // The split is on single spaces only, so two adjacent spaces produce an empty token
            // that takes up an index and shifts which tokens the stepping loops below pick.
            string[] splitp1 = prvarString.Split(' ');

            StringCollection myVarNames;
            StringCollection myVarNames2 =  new StringCollection();
            myVarNames = new StringCollection();
            string stringtoReplace = String.Empty;
            StringCollection mySubSCollection = new StringCollection();

            // Chooses the sampling step, always starting at index 1 so token 0 is never taken.
            // SP2002 and LNG2002 take every tenth token (1, 11, 21, ...), as do ALL2003 and
            // ALM2013 when the first token contains IDMSLCT. Other ALL2003 files take every
            // twentieth, and the rest take every fifth, so 25 tokens give indices 1, 6, 11, 16 and
            // 21.
            if (_File.IDBID.StartsWith("SP2002") || _File.IDBID.StartsWith("LNG2002") ||
                ((_File.IDBID.StartsWith("ALL2003") && splitp1[0].Contains("IDMSLCT")) ||
                (_File.IDBID.StartsWith("ALM2013") && splitp1[0].Contains("IDMSLCT"))))
            {
                for (int i = 1; i < splitp1.Length; i = i + 10)
                {
                    mySubSCollection.Add(splitp1[i]);
                }
            }
            else
            {
                if (_File.IDBID.StartsWith("ALL2003"))
                {
                    for (int i = 1; i < splitp1.Length; i = i + 20)
                    {
                        mySubSCollection.Add(splitp1[i]);
                    }
                }
                else
                {
                    for (int i = 1; i < splitp1.Length; i = i + 5)
                    {
                        mySubSCollection.Add(splitp1[i]);
                    }
                }
            }

            // For ALL2003, ALM2013 and ALM2011, each sampled token gives its first two characters
            // to _Shortname and, after those, everything except its last five characters to
            // _PVnames. For example, ABCDEFGHIJ gives AB and CDE. Each token needs at least seven
            // characters for these Substring calls.
            if (_File.IDBID.StartsWith("ALL2003"))
            {
                foreach (string s in mySubSCollection)
                {
                    myVarNames.Add(s.Substring(0, 2));
                    stringtoReplace = s.Substring(2, s.Length - 2);
                    myVarNames2.Add(stringtoReplace.Substring(0, stringtoReplace.Length - 5));
                }
            }
            else if (_File.IDBID.StartsWith("ALM2013") || _File.IDBID.StartsWith("ALM2011"))
            {
                foreach (string s in mySubSCollection)
                {
                    myVarNames.Add(s.Substring(0, 2));
                    stringtoReplace = s.Substring(2, s.Length - 2);
                    myVarNames2.Add(stringtoReplace.Substring(0, stringtoReplace.Length - 5));
                }
            }
            else if (_File.IDBID.StartsWith("TIM2015M"))
            {
                foreach (string s in mySubSCollection)
                {
                    myVarNames.Add(s.Substring(0, 4));
                    myVarNames2.Add(s.Substring(4, 3));
                }
            }
            else
            {
                // In this branch only myVarNames is filled, so _PVnames is written out empty.
                foreach (string s in mySubSCollection)
                {
                    if (_File.IDBID.StartsWith("ALL2003") && splitp1[0].Contains("VALUE"))
                    {
                        myVarNames.Add(s.Substring(0, s.Length - 3));
                    }
                    else if (_File.IDBID.StartsWith("TIM2007") || _File.IDBID.StartsWith("TIM2015"))
                    {
                        // The length expression reduces to location, so the name is everything
                        // before the first '['. For example, ABC[1] gives ABC; every token here
                        // must contain a '['.
                        int location = s.IndexOf('[');
                        myVarNames.Add(s.Substring(0, s.Length - (s.Length - location)));
                    }
                    else if ((_File.IDBID.StartsWith("ICCS2009")))
                    {
                        // ICCS2009 drops the last five characters and every other study drops the
                        // last four, so ABCDEFGH gives ABC and ABCD respectively.
                        myVarNames.Add(s.Substring(0, s.Length - 5));
                    }
                    else
                    {
                        myVarNames.Add(s.Substring(0, s.Length - 4));
                    }
                }
            }

            // Names are joined with a space after each one; %let strips leading and trailing
            // blanks, so neither the trailing space nor the missing space after the equals sign
            // reaches the macro variable.
            string variableNames = String.Empty;
            foreach (string s in myVarNames)
            {
                variableNames = variableNames + s + " ";
            }

            string variablePVNames = String.Empty;
            foreach (string s in myVarNames2)
            {
                variablePVNames = variablePVNames + s + " ";
            }
            _Script.Append("%let _Shortname =" + variableNames + ";");
            _Script.Append("%let _PVnames =" + variablePVNames + ";");
            _Script.Append("%let _almanac = " + ProjectManager.Instance.SelectedAnalysisType.Shrtcut + "; ");
            // Analysis-type settings are inserted as text without checks; a null or empty property
            // leaves the macro variable empty.
            _Script.Append("%let _npv = " + ProjectManager.Instance.SelectedAnalysisType.Npv + "; ");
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
            _Script.Append("%let _incldMisVals = " + (miss == MissingDataOptionsEnum.Listwise ? "0" : "1") + ";");
            _Script.Append("%let _showvars=0;");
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
            // The macro call comes last so that every macro variable above is defined before it
            // runs.
            _Script.Append("%mPrsByVarsJRR();");
        }

    }
}
