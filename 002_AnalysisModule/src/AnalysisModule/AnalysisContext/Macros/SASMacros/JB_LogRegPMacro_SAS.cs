/*
 * Generates, in a SasScript, the SAS setup for a logistic regression over one set of plausible
 * values with a chosen event level. The constructor writes the header (generation stamp, macro
 * library and options, input and result paths) and stores the regression settings. BuildScript
 * then appends a data step that reads alvl and event from the data, a %let for each setting, one
 * plausible-value list built from _pvVar, and the replication design from
 * ProjectManager.Instance.SelectedAnalysisType. Statements land in the order they are appended,
 * and later %let lines override earlier ones.
 */
using AnalysisModule.Properties;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SAS;
using System;
using System.Collections.Specialized;
using System.IO;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SASMacros
{


    /// <summary>
    /// The six string parameters reach SAS without escaping, wrapped in %str(), so each must keep
    /// its parentheses and quotes balanced.
    /// </summary>
    public class JB_LogRegPMacro_SAS : AnalyzeMacro
    {
        #region macro params
        /// <summary>
        /// All six are set in the constructor and read in BuildScript. _logRegEvent becomes event,
        /// and the others become contrast, ref_category, indcat, cPar and logRegLink.
        /// </summary>
        private string _contrast;
        private string _referenceCategories;
        private string _interactions;
        private string _interactionsPV;
        private string _logRegLink;
        private string _logRegEvent;
        #endregion


        #region constructor
        public JB_LogRegPMacro_SAS(IDBMergeFile mfile, bool exludMissings, string outputFile, string workingDirectory, string nbrOfDecimals, string contrast, string refCats, 
            string interactions, string interactionsPV, string logRegLink, string logRegEvent)
            : base(mfile, exludMissings, outputFile, workingDirectory, nbrOfDecimals)
        {
            // The script belongs to this instance. The header is appended here, before BuildScript
            // can add anything.
            _Script = new SasScript();

            DateTime myDateTime = DateTime.Now;
            _Script.Append(string.Format(SharedResource.Projekt_Generated, Shared.Properties.Settings.Default.VersionNumber));
            _Script.Append(string.Format(SharedResource.Date_Generated, myDateTime.ToShortDateString(), myDateTime.ToShortTimeString()));

            // These are blanked so that a data step with no rows leaves them empty; event is
            // blanked once more before the header ends.
            _Script.Append("%let alvl=;");
            _Script.Append("%let event=;");

            // GetDirectoryName turns C:\app\ into C:\app, and the setting is concatenated
            // directly, so it needs its own leading separator.
            string assemblyFolder = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);
            string macrosFolder = assemblyFolder + global::AnalysisModule.Properties.Settings.Default.SASMacroDirectory;

            _Script.Append("%let MACRODIR=" + macrosFolder + ";");
            // rdir is the macro folder. The options take stored compiled macros and autocall
            // macros from it, and user='rdir' makes one-level dataset names refer to it.
            _Script.Append(string.Concat("libname ", "rdir ", "\"", macrosFolder, "\"", ";"));
            _Script.Append("*cwd;");
            _Script.Append("options user = 'rdir' source mautosource mautolocdisplay mrecall mstored sasmstore=rdir sasautos=(sasautos rdir) fmtsearch=(work);");

            _Script.Append(string.Concat("%let path = ", Path.GetDirectoryName(_Infile), ";"));
            _Script.Append("*cwd;");
            // The extension of _Infile is always replaced, so both C:\d\abc.csv and C:\d\abc.sav
            // give &path/abc.sas7bdat.
            _Script.Append("%let file= &path/" + Path.GetFileNameWithoutExtension(_Infile) + ".sas7bdat;");

            _Script.Append(string.Concat("%let ResDir = ", _WorkingDirectory, ";"));
            _Script.Append("*cwd;");
            _Script.Append("*rstrt;");
            _Script.Append("*cwd;");
            _Script.Append("*sysmstoreclear;");
            _Script.Append("%let event=;");

            // parameters
            _contrast = contrast;
            _referenceCategories = refCats;
            _interactions = interactions;
            _interactionsPV = interactionsPV;
            _logRegEvent = logRegEvent;
            _logRegLink = logRegLink;

        }
        #endregion

        #region build script
        protected override void BuildScript()
        {

            _Script.Append("*---;");
            _Script.Append("*step5;");
            // The data step opens the input under its bare name, which user= resolves to rdir.
            // Because call symput runs per row, the last row's _alvl and event win.
            _Script.Append(string.Concat("data val; ", "set ", Path.GetFileNameWithoutExtension(_Infile), "; "));
            _Script.Append("call symput ('alvl',_alvl);");
            _Script.Append("call symput ('event',event);");
            _Script.Append("run;");

            // Unlike the %str-wrapped values, out and cvar are written bare, so a semicolon inside
            // them would split the statement.
            _Script.Append(string.Concat("%let out = ", _OutputFile, ";")); // outputfile
            _Script.Append(String.Format("%let cvar = {0};", _cVar)); // clustervariable
            _Script.Append(String.Format("%let missing = {0};", (_ExcludMissing ? "y" : "n"))); // drop missings ("y")
            _Script.Append(String.Format("%let strctry = {0};", ProjectManager.Instance.SelectedAnalysisType.Strctry));  
            
            // The non-PV variable list comes from a base-class field and is written without %str.
            _Script.Append(String.Format("%let nondepVar = {0};", _dNonPVVar));
            
            // This follows the value that step5 read from the data, so the event passed to the
            // constructor is the one in effect afterwards.
            _Script.Append(String.Format("%let event = %str({0});", _logRegEvent));
            _Script.Append(String.Format("%let logRegLink = %str({0});", _logRegLink));
            _Script.Append(String.Format("%let DEP = %str({0});", _catVar)); // Dependent Variable 
            _Script.Append(String.Format("%let contrast = %str({0});", _contrast));
            _Script.Append(String.Format("%let ref_category = %str({0});", _referenceCategories));
            _Script.Append(String.Format("%let indVar = %str({0});", _conVar)); // Independent Variable 
            _Script.Append(String.Format("%let indcat = %str({0});", _interactions)); // Independent Variable Category
            // cPar keeps the interactions-PV parameter here, because only one plausible-value pass
            // follows.
            _Script.Append(String.Format("%let cPar = %str({0});", _interactionsPV)); // Independent Variable PV



            // Only _pvVar is split, on single spaces. An empty value gives a single empty token,
            // and the lists below stay empty.
            string[] splitString = _pvVar.Split(' ');

            StringCollection plausibleValueColNamesCleaned = new StringCollection();
            StringCollection cutIndeces = new StringCollection();

            string pvIndex = string.Empty;

            StringCollection plausibleValueColIndices = new StringCollection();


            // The stride is taken from token 1. In the alternating number-name layout shown for
            // TALIS, stride 10 keeps every fifth name and stride 20 every tenth, while stride 5
            // keeps tokens 1, 6, 11. CASEQ is checked in the first token only.
            if ((_File.IDBID).StartsWith("PDMS") || (_File.IDBID).StartsWith("PISA") || ((_File.IDBID).StartsWith("PIRLS") && splitString[0].Contains("CASEQ")) || ((_File.IDBID).StartsWith("TIMSS") && splitString[0].Contains("CASEQ")))
            {
                for (int j = 1; j < splitString.Length; j = j + 10)
                {
                    plausibleValueColNamesCleaned.Add(splitString[j]);
                }
            }
            else if ((_File.IDBID).StartsWith("TALIS"))
            { // check for TALIS: plausible value name pattern is: 1 PV21MAT 2 PV22MATC 3 PV23MAT 4 PV24MATC 5 PV25MAT

                for (int j = 1; j < splitString.Length; j = j + 20)
                {
                    plausibleValueColNamesCleaned.Add(splitString[j]);
                }
            }
            else
            {
                for (int j = 1; j < splitString.Length; j = j + 5)
                {
                    plausibleValueColNamesCleaned.Add(splitString[j]);
                }

            }

            // The first two characters are the prefix, and the index is what remains after
            // dropping five more from the end. PV12ABCDE gives PV and 12. Names under seven
            // characters throw ArgumentOutOfRangeException.
            if ((_File.IDBID).StartsWith("PDMS"))
            {
                foreach (string pv in plausibleValueColNamesCleaned)
                {
                    plausibleValueColIndices.Add(pv.Substring(0, 2));
                    pvIndex = pv.Substring(2, pv.Length - 2);
                    cutIndeces.Add(pvIndex.Substring(0, pvIndex.Length - 5));
                }
            }
            else if ((_File.IDBID).StartsWith("PISA") || (_File.IDBID).StartsWith("PIAAC"))
            {
                foreach (string pv in plausibleValueColNamesCleaned)
                {
                    plausibleValueColIndices.Add(pv.Substring(0, 2));
                    pvIndex = pv.Substring(2, pv.Length - 2);
                    cutIndeces.Add(pvIndex.Substring(0, pvIndex.Length - 5));
                }
            }
            else if ((_File.IDBID).StartsWith("TIMSS") && !((_File.IDBID).StartsWith("TIMSSExplorer") && splitString[0].Contains("CASEQ")))
            {
                foreach (string pv in plausibleValueColNamesCleaned)
                {
                    plausibleValueColIndices.Add(pv.Substring(0, 4));
                    cutIndeces.Add(pv.Substring(4, 3));
                }
            }
            else
            {
                foreach (string pv in plausibleValueColNamesCleaned)
                {
                    if ((_File.IDBID).StartsWith("TIMSSExplorer") && splitString[0].Contains("CASEQ"))
                    { // special grey island handling, this dataset has old plausibles     
                        plausibleValueColIndices.Add(pv.Substring(0, pv.Length - 3));
                        continue;
                    }
                    else if ((_File.IDBID).StartsWith("TIMSS") || (_File.IDBID).StartsWith("PIAAC"))
                    {
                        int breakIndex = pv.IndexOf('[');
                        plausibleValueColIndices.Add(pv.Substring(0, pv.Length - (pv.Length - breakIndex)));
                        continue;
                    }
                    else if ((_File.IDBID).StartsWith("PDMS"))
                    {
                        plausibleValueColIndices.Add(pv.Substring(0, pv.Length - 5));
                        continue;
                    }
                    else
                    {
                        plausibleValueColIndices.Add(pv.Substring(0, pv.Length - 4));
                        continue;
                    }
                }
            }

            // Each entry is followed by ", ", so the last one also ends with a comma: A and B give
            // "A, B, ".
            string alllevels = string.Empty;
            foreach (string l in plausibleValueColIndices)
            {
                alllevels = alllevels + l + ", ";
            }

            string allindices = string.Empty;
            foreach (string l in cutIndeces)
            {
                allindices = allindices + l + ", ";
            }

            // PVAR lists &indVar, then the prefixes. nPV lists the indices.
            _Script.Append(String.Format("%let PVAR = %str(&indVar {0}) ;", alllevels));  // Plausible Values
            _Script.Append(String.Format("%let nPV = %str({0}) ;", allindices)); // Number PV

            // This must come after nPV is set, because &nPV is resolved while this %let runs.
            _Script.Append(String.Format("%let _nPV  = %str(&nPV);", ProjectManager.Instance.SelectedAnalysisType.Shrtcut));
            _Script.Append(String.Format("%let _vars = {0};", ProjectManager.Instance.SelectedAnalysisType.Npv));
            _Script.Append(String.Format("%let _method = {0};", ProjectManager.Instance.SelectedAnalysisType.Method)); // method ("BRR","JK1","JK2")
            _Script.Append(String.Format("%let _brrKfac = %str({0});", ProjectManager.Instance.SelectedAnalysisType.Kfac)); // 0.2222222 #### brrKfac
            _Script.Append(String.Format("%let wgt = {0};", _weight)); // weight variable
            // The period closes &wgt, so wgt W plus an Rwgt value R produces W_R.
            _Script.Append(String.Format("%let _repwgt = &wgt._{0};", ProjectManager.Instance.SelectedAnalysisType.Rwgt)); // we need the repWgts here (not the rewWgtNames)
            _Script.Append(String.Format("%let _nreps = {0};", ProjectManager.Instance.SelectedAnalysisType.Nrwgt)); //80; #### nReplicates
            _Script.Append(String.Format("%let _strVar = {0};", ProjectManager.Instance.SelectedAnalysisType.Jkzone)); // jkZone/stratVar
            _Script.Append(String.Format("%let _repVar = {0};", ProjectManager.Instance.SelectedAnalysisType.JKrep)); // jkRep
            _Script.Append(String.Format("%let _repType = {0};", ProjectManager.Instance.SelectedAnalysisType.Jk2Type)); // JK2
            _Script.Append(String.Format("%let _onewayStrCI = {0};", ProjectManager.Instance.SelectedAnalysisType.Jkzone)); // jkZone/stratVar
            _Script.Append(String.Format("%let _crWgt1=;")); // crWgt
            _Script.Append(String.Format("%let _crWgt2=;")); // crWgt
            _Script.Append(String.Format("%let _crWgt3=;")); // crWgt
            // Only the exact study name TIMSS turns this off.
            _Script.Append(String.Format("%let _study = {0};", ProjectManager.Instance.SelectedStudy == "TIMSS" ? "false" : "true"));  //2006 does not require weights;
            // The fixed 3 is separate from nbrOfDec, which holds the decimals passed to the
            // constructor.
            _Script.Append(String.Format("%let _decimals = {0};", "3"));
            _Script.Append(String.Format("%let nbrOfDec = %str({0});", _NbrOfDecimals));
            _Script.Append(String.Format("%let viewcod = {0};", ProjectManager.Instance.SelectedAnalysisType.Viewcod));
            _Script.Append(String.Format("%let debug = false;"));
            _Script.Append(String.Format("%let clean = {0};", ProjectManager.Instance.SelectedAnalysisType.Clean));

        }
        #endregion
    }
}
