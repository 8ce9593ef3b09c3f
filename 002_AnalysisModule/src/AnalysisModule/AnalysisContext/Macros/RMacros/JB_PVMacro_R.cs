/*
 * Builds the text of an R program for the PV macro in an RScript held in the inherited _Script
 * field. The constructor writes the header, the package path, the library calls and the helper
 * sourcing, and defines myRMacroPV, which passes its arguments by name to myPVMacroJK2.
 * BuildScript then appends top-level R assignments for those inputs. Its distinctive work is
 * parsing the space-separated _pvVar list. Depending on the prefix of _File.IDBID, it picks every
 * 5th, 10th or 20th token and cuts each one by fixed character counts into a base name and, for
 * some prefixes, a second name; these become pvvar and pvstddevvar. BuildScript must run after the
 * constructor, because the constructor replaces _Script.
 */
using System;
using System.Collections.Specialized;
using LANTENOR.IDBAnalyzer.Contracts.Data;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.R;
using LANTENOR.IDBAnalyzer.Contracts.Exceptions;
using LANTENOR.IDBAnalyzer.Shared.Properties;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.RMacros
{
    using Model = LANTENOR.IDBAnalyzer.Contracts.Model;

    /// <summary>
    /// Holds one generated R script per instance; apart from the graph flag, all inputs come from
    /// AnalyzeMacro's fields and the project manager's selected analysis type.
    /// </summary>
    public class JB_PVMacro_R : AnalyzeMacro
    {

        #region Private Fields

        /// <summary>
        /// Set from the constructor argument and read only in BuildScript, where the method "BRR"
        /// still forces Graph to FALSE.
        /// </summary>
        private bool _showGraphs;

        #endregion

        #region Public Constructors

        public JB_PVMacro_R(IDBMergeFile mfile, bool exludMissings, string outputFile,
            string workingDirectory, string nbrOfDecimals, bool showGraphs)
            : base(mfile, exludMissings, outputFile, workingDirectory, nbrOfDecimals)
        {
            // Replacing _Script here discards anything appended to it before this line, so the
            // header is always the start of the script.
            _Script = new RScript();
            DateTime time = DateTime.Now;

            _Script.Append("#PV_Macro");
            _Script.Append("\r\n");

            _Script.Append("#---------------------------------------------");
            _Script.Append("\r\n");
            _Script.Append($"#  IDB ANALYZER Version {Settings.Default.VersionNumber}");
            _Script.Append($"#  Date - {time.ToShortDateString()}  Time - {time.ToShortTimeString()}");
            _Script.Append("\r\n");
            _Script.Append("#---------------------------------------------");
            _Script.Append("\r\n");

            _Script.Append("\r\n");
            _Script.Append(".libPaths(\"C:/R/Library\")");
            _Script.Append("\r\n");
            _Script.Append("library(\"rend\")\r\n");
            _Script.Append("library(\"partitions\")\r\n");
            _Script.Append("library(\"jackknife\")");
            _Script.Append("\r\n");

            // The RMacroDirectory setting is joined directly to the base directory name with no
            // separator added, so the setting must begin with its own separator; the next line
            // switches to forward slashes and adds a trailing / for paste.
            string appDir = String.Concat(System.IO.Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory),global::AnalysisModule.Properties.Settings.Default.RMacroDirectory);
            _Script.Append($"myRMacroDir <- \"{appDir.Replace('\\', '/')}/\"");
            _Script.Append("\r\n");
            _Script.Append("source(file=paste(myRMacroDir,\"3helpers.r\",sep=\"\"))");
            _Script.Append("\r\n");
            _Script.Append("source(file=paste(myRMacroDir,\"1pctile.r\",sep=\"\"))");
            _Script.Append("\r\n");
            _Script.Append("source(file=paste(myRMacroDir,\"0crr.r\",sep=\"\"))");
            _Script.Append("\r\n");
            _Script.Append("source(file=paste(myRMacroDir,\"0lm.r\",sep=\"\"))");
            _Script.Append("\r\n");
            _Script.Append("source(file=paste(myRMacroDir,\"2logistic.r\",sep=\"\"))");
            _Script.Append("\r\n");
            _Script.Append("source(file=paste(myRMacroDir,\"3logit.r\",sep=\"\"))");
            _Script.Append("\r\n");
            _Script.Append("source(file=paste(myRMacroDir,\"2olr.r\",sep=\"\"))");
            _Script.Append("\r\n");
            _Script.Append("source(file=paste(myRMacroDir,\"1corr.r\",sep=\"\"))");
            _Script.Append("\r\n");
            _Script.Append("source(file=paste(myRMacroDir,\"1cra.r\",sep=\"\"))");
            _Script.Append("\r\n");
            _Script.Append("source(file=paste(myRMacroDir,\"1linreg.r\",sep=\"\"))");
            _Script.Append("\r\n");
            _Script.Append("source(file=paste(myRMacroDir,\"2lgr.r\",sep=\"\"))");
            _Script.Append("\r\n");
            _Script.Append("source(file=paste(myRMacroDir,\"3logistic.r\",sep=\"\"))");
            _Script.Append("\r\n");
            _Script.Append("source(file=paste(myRMacroDir,\"1olr.r\",sep=\"\"))");
            _Script.Append("\r\n");
            _Script.Append("source(file=paste(myRMacroDir,\"4partition.r\",sep=\"\"))");
            _Script.Append("\r\n");
            _Script.Append("\r\n");
            _Script.Append("###########################################################");
            _Script.Append("\r\n");
            _Script.Append("#Definitng the PV Macro");
            _Script.Append("\r\n");
            // Unlike the PCT wrapper, this one also takes xyvars and shrtcut and forwards npv and
            // nvar to the callee; <<- at top level binds it in the global environment.
            _Script.Append("myRMacroPV <<- function(");
            _Script.Append("\r\n");
            _Script.Append("  datain,");
            _Script.Append("\r\n");
            _Script.Append("  xyvars,");
            _Script.Append("\r\n");
            _Script.Append("  weightvar,");
            _Script.Append("\r\n");
            _Script.Append("  usejkvar,");
            _Script.Append("\r\n");
            _Script.Append("  nrwgtVar,");
            _Script.Append("\r\n");
            _Script.Append("  rwgtVar,");
            _Script.Append("\r\n");
            _Script.Append("  jkrepvar,");
            _Script.Append("\r\n");
            _Script.Append("  jkzonevar,");
            _Script.Append("\r\n");
            _Script.Append("  missing,");
            _Script.Append("\r\n");
            _Script.Append("  methodVar,");
            _Script.Append("\r\n");
            _Script.Append("  jkfac,");
            _Script.Append("\r\n");
            _Script.Append("  shrtcut,");
            _Script.Append("\r\n");
            _Script.Append("  viewcod,");
            _Script.Append("\r\n");
            _Script.Append("  npv,");
            _Script.Append("\r\n");
            _Script.Append("  nvar,");
            _Script.Append("\r\n");
            _Script.Append("  clean,");
            _Script.Append("\r\n");
            _Script.Append("  PseudoMLE,");
            _Script.Append("\r\n");
            _Script.Append("  rho,");
            _Script.Append("\r\n");
            _Script.Append("  Graph,");
            _Script.Append("\r\n");
            _Script.Append("  Multiply,");
            _Script.Append("\r\n");
            _Script.Append("  jrrIND,");
            _Script.Append("\r\n");
            _Script.Append("  zonevar,");
            _Script.Append("\r\n");
            _Script.Append("  rhovar,");
            _Script.Append("\r\n");
            _Script.Append("  constant,");
            _Script.Append("\r\n");
            _Script.Append("  smeth,");
            _Script.Append("\r\n");
            _Script.Append("  wang.constant,");
            _Script.Append("\r\n");
            _Script.Append("  Bparam,");
            _Script.Append("\r\n");
            _Script.Append("  range,");
            _Script.Append("\r\n");
            _Script.Append("  cutpoint,");
            _Script.Append("\r\n");
            _Script.Append("  direction,");
            _Script.Append("\r\n");
            _Script.Append("  tol,");
            _Script.Append("\r\n");
            _Script.Append("  otheriter,");
            _Script.Append("\r\n");
            _Script.Append("  MLEstimate,");
            _Script.Append("\r\n");
            _Script.Append("  debug,");
            _Script.Append("\r\n");
            _Script.Append("  cvar, almvar, outxls, workingdir")
                .Append("){");

            _Script.Append("\r\n");
            _Script.Append("  macout <- myPVMacroJK2(");
            _Script.Append("\r\n");
            _Script.Append("    datain = datain,");
            _Script.Append("\r\n");
            _Script.Append("    xyvars = xyvars,");
            _Script.Append("\r\n");
            _Script.Append("    weightvar = weightvar,");
            _Script.Append("\r\n");
            _Script.Append("    usejkvar = usejkvar,");
            _Script.Append("\r\n");
            // The callee's parameters are spelled nrwgtvar and methodvar in lower case, and R
            // matches argument names case-sensitively, so these left-hand names must keep that
            // spelling.
            _Script.Append("    nrwgtvar = nrwgtVar,");
            _Script.Append("\r\n");
            _Script.Append("    rwgtVar = rwgtVar,");
            _Script.Append("\r\n");
            _Script.Append("    jkrepvar = jkrepvar,");
            _Script.Append("\r\n");
            _Script.Append("    jkzonevar = jkzonevar,");
            _Script.Append("\r\n");
            _Script.Append("    missing = missing,");
            _Script.Append("\r\n");
            _Script.Append("    methodvar = methodVar,");
            _Script.Append("\r\n");
            _Script.Append("    jkfac = jkfac,");
            _Script.Append("\r\n");
            // shrtcut is written by BuildScript from the Shrtcut setting, either as c(...) or as
            // NULL.
            _Script.Append("    shrtcut = shrtcut,");
            _Script.Append("\r\n");
            _Script.Append("    viewcod = viewcod,");
            _Script.Append("\r\n");
            _Script.Append("    cvar = cvar,");
            _Script.Append("\r\n");
            _Script.Append("    almvar = almvar,");
            _Script.Append("\r\n");
            _Script.Append("    npv = npv,");
            _Script.Append("\r\n");
            _Script.Append("    nvar = nvar,");
            _Script.Append("\r\n");
            _Script.Append("    clean = clean,");
            _Script.Append("\r\n");
            _Script.Append("    PseudoMLE = PseudoMLE,");
            _Script.Append("\r\n");
            _Script.Append("    rho = rho,");
            _Script.Append("\r\n");
            _Script.Append("    Graph = Graph,");
            _Script.Append("\r\n");
            _Script.Append("    Multiply = Multiply,");
            _Script.Append("\r\n");
            _Script.Append("    jrrIND = jrrIND,");
            _Script.Append("\r\n");
            _Script.Append("    zonevar = zonevar,");
            _Script.Append("\r\n");
            _Script.Append("    rhovar = rhovar,");
            _Script.Append("\r\n");
            _Script.Append("    constant = constant,");
            _Script.Append("\r\n");
            _Script.Append("    smeth = smeth,");
            _Script.Append("\r\n");
            _Script.Append("    wang.constant = wang.constant,");
            _Script.Append("\r\n");
            _Script.Append("    Bparam = Bparam,");
            _Script.Append("\r\n");
            _Script.Append("    range = range,");
            _Script.Append("\r\n");
            _Script.Append("    cutpoint = cutpoint,");
            _Script.Append("\r\n");
            _Script.Append("    direction = direction,");
            _Script.Append("\r\n");
            _Script.Append("    tol = tol,");
            _Script.Append("\r\n");
            _Script.Append("    otheriter = otheriter,");
            _Script.Append("\r\n");
            _Script.Append("    MLEstimate = MLEstimate,");
            _Script.Append("\r\n");
            _Script.Append("    debug = debug");
            _Script.Append("\r\n");
            _Script.Append("    );");
            _Script.Append("\r\n");

            _Script.Append("\r\n");
            // <<- assigns pctoutput in the wrapper's enclosing environment (the global one when
            // the wrapper is defined at top level), so the result stays available after the call
            // as well as being returned. rm(macout) removes only the local name.
            _Script.Append("  pctoutput <<- macout;");
            _Script.Append("\r\n");
            _Script.Append("  rm(macout); ");
            _Script.Append("\r\n");
            _Script.Append("  return(pctoutput);");
            _Script.Append("\r\n");
            _Script.Append("}");
            _Script.Append("\r\n");
            _Script.Append("########################################################### ");
            _Script.Append("\r\n");

            _showGraphs = showGraphs;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Appends the R assignments for the wrapper's inputs. First it converts the variable lists
        /// to comma form, then it derives pvvar and pvstddevvar from _pvVar, then it writes the
        /// analysis-type settings, flags and constants. A null _cVar, _almanacVar or _pvVar throws
        /// before or during the parsing.
        /// </summary>
        protected override void BuildScript()
        {
            // Only trailing blanks are trimmed, so "AGE GROUP " becomes "AGE,GROUP", while leading
            // or doubled spaces leave empty names in the R vector.
            _cVar = _cVar.TrimEnd().Replace(" ", ",");
            _almanacVar = _almanacVar.TrimEnd().Replace(" ", ",");

            _Script.Append("\r\n");


            _Script.Append($"datain <- \"{_Infile.Replace('\\', '/')}\"");
            _Script.Append("\r\n");

            _Script.Append($"cvar <- unlist(strsplit(\"{_cVar}\", \",\"))");
            _Script.Append("\r\n");

            _Script.Append(string.IsNullOrEmpty(_almanacVar) ? "almvar <- NULL" : $"almvar <- unlist(strsplit(\"{_almanacVar}\", \",\"))");
            _Script.Append("\r\n");

            // Splitting on single spaces means each index below assumes exactly one space between
            // names; a doubled space inserts an empty token and shifts every later position. Split
            // always returns at least one element, so OutString[0] exists even for empty text.
            string[] OutString = _pvVar.Split(' ');
            StringCollection Col1Arr;
            StringCollection Col0Arr = new StringCollection();
            Col1Arr = new StringCollection();
            string Col1SubValue;
            string Col1VarList = string.Empty;
            StringCollection Col2Arr = new StringCollection();
            Col1SubValue = string.Empty;

            // Because && binds tighter than ||, this branch takes PV1 and PV2 always, and PV3 or
            // PV4 only when the first token contains "PV_" (case-sensitive). PV3 and PV4 lists
            // without "PV_" fall through to the stride-5 branch.
            if (_File.IDBID.StartsWith("PV1") || _File.IDBID.StartsWith("PV2") ||
                (_File.IDBID.StartsWith("PV4") && OutString[0].Contains("PV_")) ||
                _File.IDBID.StartsWith("PV3") && OutString[0].Contains("PV_"))
            {
                // Picks positions 1, 11, 21 and so on; a list of 25 tokens yields three picked
                // tokens, and token 0 is never picked.
                for (int i = 1; i < OutString.Length; i = i + 10)
                {
                    Col2Arr.Add(OutString[i]);
                }
            }
            else if (_File.IDBID.StartsWith("PV7") || _File.IDBID.StartsWith("PV8"))
            {
                // PV7 and PV8 pick positions 1, 21, 41 and so on.
                for (int i = 1; i < OutString.Length; i = i + 20)
                {
                    Col2Arr.Add(OutString[i]);
                }
            }
            else
            {
                // Every other prefix picks positions 1, 6, 11 and so on: 12 tokens give three
                // picks. A list of a single token picks nothing, leaving both name lists empty and
                // pvvar NULL.
                for (int i = 1; i < OutString.Length; i = i + 5)
                {
                    Col2Arr.Add(OutString[i]);
                }
            }


            // For PV4, whichever stride chose the tokens, each token splits into its first two
            // characters and a middle part with the last five characters removed. "ABxyz12345"
            // gives "AB" and "xyz". A token shorter than 7 characters makes the second Substring
            // throw.
            if (_File.IDBID.StartsWith("PV4"))
            {
                foreach (string col1 in Col2Arr)
                {
                    Col0Arr.Add(col1.Substring(0, 2));
                    Col1SubValue = col1.Substring(2, col1.Length - 2);
                    Col1Arr.Add(Col1SubValue.Substring(0, Col1SubValue.Length - 5));
                }
            }
            else if (_File.IDBID.StartsWith("PV5") || _File.IDBID.StartsWith("PV6"))
            {
                // PV5 and PV6 use the same two-character split as PV4; their tokens were picked
                // with stride 5, since no earlier stride test matches these prefixes.
                foreach (string col1 in Col2Arr)
                {
                    Col0Arr.Add(col1.Substring(0, 2));
                    Col1SubValue = col1.Substring(2, col1.Length - 2);
                    Col1Arr.Add(Col1SubValue.Substring(0, Col1SubValue.Length - 5));
                }
            }
            else if (_File.IDBID.StartsWith("PV9"))
            {
                // PV9 takes the first four characters as the base name and the next three as the
                // second name, so "ABCDxyz99" gives "ABCD" and "xyz". Characters after the seventh
                // are dropped, and tokens shorter than 7 characters throw.
                foreach (string col1 in Col2Arr)
                {
                    Col0Arr.Add(col1.Substring(0, 4));
                    Col1Arr.Add(col1.Substring(4, 3));
                }
            }
            else
            {
                // All remaining prefixes fill only Col0Arr; Col1Arr stays empty, so pvstddevvar is
                // written as NULL for them.
                foreach (string col1 in Col2Arr)
                {
                    // This "pv" test is case-sensitive and separate from the "PV_" test that chose
                    // the stride. A PV3 list whose first token contains "PV_" but not "pv" skips
                    // this branch and gets the four-character cut at the bottom.
                    if (_File.IDBID.StartsWith("PV3") && OutString[0].Contains("pv"))
                    {
                        // Removes the last three characters, so "abcd123" gives "abcd".
                        Col0Arr.Add(col1.Substring(0, col1.Length - 3));
                    }
                    else if (_File.IDBID.StartsWith("PV7") || _File.IDBID.StartsWith("PV0"))
                    {
                        // Keeps the text before the first '['. Since Length - (Length - i) equals
                        // i, "ABC[1]" gives "ABC". A token with no '[' makes IndexOf return -1,
                        // and Substring then throws.
                        int SubValue = col1.IndexOf('[');
                        Col0Arr.Add(col1.Substring(0, (col1.Length - (col1.Length - SubValue))));
                    }
                    else if (_File.IDBID.StartsWith("PV8") || _File.IDBID.StartsWith("PVA"))
                    {
                        // PV8 and PVA remove the last five characters; any other prefix, in the
                        // final else, removes the last four, so "ABCD1234" gives "ABCD". Tokens
                        // shorter than the cut throw.
                        Col0Arr.Add(col1.Substring(0, col1.Length - 5));
                    }
                    else
                        Col0Arr.Add(col1.Substring(0, col1.Length - 4));
                }
            }

            // Both lists are joined with spaces and, after the trailing one is trimmed, spaces
            // become commas: base names "AB" and "CD" become "AB,CD".
            foreach (String col1 in Col0Arr)
            {
                Col1VarList += col1 + " ";
            }
            String Col1StdDevVarList = string.Empty;
            foreach (String col1 in Col1Arr)
            {
                Col1StdDevVarList += col1 + " ";
            }
            Col1VarList = Col1VarList.TrimEnd().Replace(" ", ",");
            Col1StdDevVarList = Col1StdDevVarList.TrimEnd().Replace(" ", ",");

            // The joined text goes inside a single pair of quotes, so pvvar <- c("AB,CD") is one R
            // string containing the commas, not a two-element vector the way strsplit makes cvar.
            // An empty list gives NULL.
            _Script.Append(string.IsNullOrEmpty(Col1VarList) ? "pvvar <- NULL" : $"pvvar <- c(\"{Col1VarList.TrimEnd()}\")");
            _Script.Append("\r\n");
            // pvstddevvar follows the same rule from Col1Arr, which only the PV4, PV5, PV6 and PV9
            // branches fill.
            _Script.Append(string.IsNullOrEmpty(Col1StdDevVarList) ? "pvstddevvar <- NULL" : $"pvstddevvar <- c(\"{Col1StdDevVarList.TrimEnd()}\")");
            _Script.Append("\r\n");

            // Npv is pasted unquoted, like jkfac, so a numeric setting becomes an R number and an
            // empty one becomes NULL.
            _Script.Append($"npv <- {(string.IsNullOrEmpty(Model.ProjectManager.Instance.SelectedAnalysisType.Npv) ? "NULL" : Model.ProjectManager.Instance.SelectedAnalysisType.Npv)}");
            _Script.Append("\r\n");


            _Script.Append($"weightvar <- \"{_weight}\"");
            _Script.Append("\r\n");
            _Script.Append($"nrwgtVar <- \"{Model.ProjectManager.Instance.SelectedAnalysisType.Nrwgt}\"");
            _Script.Append("\r\n");


            if (string.IsNullOrEmpty(Model.ProjectManager.Instance.SelectedAnalysisType.Rwgt))
                _Script.Append("rwgtVar <- NULL");
            else
                _Script.Append($"rwgtVar <- \"{Model.ProjectManager.Instance.SelectedAnalysisType.Rwgt}\"");
            _Script.Append("\r\n");

            if (string.IsNullOrEmpty(Model.ProjectManager.Instance.SelectedAnalysisType.Jkzone))
                _Script.Append("jkzonevar <- NULL");
            else
                _Script.Append($"jkzonevar <- \"{Model.ProjectManager.Instance.SelectedAnalysisType.Jkzone}\"");
            _Script.Append("\r\n");

            if (string.IsNullOrEmpty(Model.ProjectManager.Instance.SelectedAnalysisType.JKrep))
                _Script.Append("jkrepvar <- NULL");
            else
                _Script.Append($"jkrepvar <- \"{Model.ProjectManager.Instance.SelectedAnalysisType.JKrep}\"");
            _Script.Append("\r\n");

            if (string.IsNullOrEmpty(Model.ProjectManager.Instance.SelectedAnalysisType.Jk2Type))
                _Script.Append("usejkvar <- NULL");
            else
                _Script.Append($"usejkvar <- \"{Model.ProjectManager.Instance.SelectedAnalysisType.Jk2Type}\"");
            _Script.Append("\r\n");

            // zonevar reads the same Jkzone setting as jkzonevar, so the two always match.
            if (string.IsNullOrEmpty(Model.ProjectManager.Instance.SelectedAnalysisType.Jkzone))
                _Script.Append("zonevar <- NULL");
            else
                _Script.Append($"zonevar <- \"{Model.ProjectManager.Instance.SelectedAnalysisType.Jkzone}\"");
            _Script.Append("\r\n");

            //missing
            _Script.Append($"missing <- {(_ExcludMissing ? "TRUE" : "FALSE")}");
            _Script.Append("\r\n");

            _Script.Append($"methodVar <- \"{Model.ProjectManager.Instance.SelectedAnalysisType.Method}\"");
            _Script.Append("\r\n");

            _Script.Append($"jkfac <- {(string.IsNullOrEmpty(Model.ProjectManager.Instance.SelectedAnalysisType.Kfac) ? "NULL" : Model.ProjectManager.Instance.SelectedAnalysisType.Kfac)}");
            _Script.Append("\r\n");

            // Shrtcut goes unquoted inside c( ), so its text must already be valid R element
            // syntax: a setting of 1,2 yields shrtcut <- c(1,2).
            _Script.Append(string.IsNullOrEmpty(Model.ProjectManager.Instance.SelectedAnalysisType.Shrtcut) ? "shrtcut <- NULL" :
                $"shrtcut <- c({Model.ProjectManager.Instance.SelectedAnalysisType.Shrtcut})");
            _Script.Append("\r\n");

            _Script.Append($"viewcod <- \"{Model.ProjectManager.Instance.SelectedAnalysisType.Viewcod}\"");
            _Script.Append("\r\n");

            _Script.Append($"nvar <- {_NbrOfDecimals}");
            _Script.Append("\r\n");

            _Script.Append($"clean <- \"{Model.ProjectManager.Instance.SelectedAnalysisType.Clean}\"");
            _Script.Append("\r\n");

            // FALSE when the merge file's method is "BRR" or the selected study equals the literal
            // compared here, otherwise TRUE. The method is read from _File.SelectedAnalysisType,
            // not from the project manager's selection used for methodVar.
            _Script.Append($"PseudoMLE <- {(_File.SelectedAnalysisType.Method == "BRR" || Model.ProjectManager.Instance.SelectedStudy == "TALIS" ? "FALSE" : "TRUE")}");
            _Script.Append("\r\n");

            // TRUE only when graphs were requested and the method is not "BRR"; either condition
            // failing gives FALSE.
            _Script.Append($"Graph <- {(!_showGraphs || _File.SelectedAnalysisType.Method == "BRR" ? "FALSE" : "TRUE")}");
            _Script.Append("\r\n");

            // rho and npvInMacro are fixed here, independent of the Npv setting used for npv
            // above.
            _Script.Append("rho <- 5");
            _Script.Append("\r\n");
            _Script.Append("npvInMacro <- 5");
            _Script.Append("\r\n");

            // From here to debug the constants match the PCT macro's and never depend on user
            // input.
            _Script.Append("Multiply <- FALSE");
            _Script.Append("\r\n");
            _Script.Append("jrrIND <- FALSE");
            _Script.Append("\r\n");
            _Script.Append("rhovar<-NULL");
            _Script.Append("\r\n");
            _Script.Append("constant<-\"1\"");
            _Script.Append("\r\n");
            _Script.Append("smeth<-1");
            _Script.Append("\r\n");
            _Script.Append("wang.constant<-50");
            _Script.Append("\r\n");
            _Script.Append("Bparam <- 4.2");
            _Script.Append("\r\n");
            _Script.Append("range<-c(0,0)");
            _Script.Append("\r\n");
            _Script.Append("cutpoint<-3");
            _Script.Append("\r\n");
            _Script.Append("direction<-1");
            _Script.Append("\r\n");
            _Script.Append("tol<-0.00001");
            _Script.Append("\r\n");
            _Script.Append("otheriter<-1");
            _Script.Append("\r\n");
            _Script.Append("MLEstimate<-FALSE");
            _Script.Append("\r\n");
            _Script.Append("debug <- FALSE");

            _Script.Append("\r\n");
            // Both paths get forward slashes because a backslash starts an escape inside an R
            // string; outxls is the last assignment appended.
            _Script.Append($"workingdir <- \"{_WorkingDirectory.Replace('\\', '/')}\"");
            _Script.Append("\r\n");
            _Script.Append($"outxls <- \"{_OutputFile.Replace('\\', '/')}\"");
            _Script.Append("\r\n");
        }

        #endregion
    }
}
