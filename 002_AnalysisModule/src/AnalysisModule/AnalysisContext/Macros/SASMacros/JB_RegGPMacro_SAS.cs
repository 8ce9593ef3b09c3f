/*
 * Assembles a SAS program as text. The constructor writes a header comment and session options,
 * pointing library DPC at the input file's folder and WORK at the working directory. BuildScript
 * then appends a data step that copies the input into MDWNW, followed by %LET statements. These
 * carry the request's own values, such as variables, contrast, reference categories and the
 * missing-data choice, plus settings read from ProjectManager.Instance.SelectedAnalysisType.
 * Plausible-value lists are cut into name parts by rules chosen from the file's IDBID prefix. The
 * final statement includes JKReg_BNoJK2GP.sas, so every macro variable has to be defined before
 * it.
 */
#region Using Directives
using System;
using System.Collections.Specialized;
using System.IO;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SAS;
using LANTENOR.IDBAnalyzer.Shared.Properties;
#endregion

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SASMacros
{
    public class JB_RegGPMacro_SAS : AnalyzeMacro
    {
        /// <summary>
        /// Missing-data choice of the request; BuildScript maps it to the Viewmissing value YES, NO
        /// or OMIT.
        /// </summary>
        private MissingDataOptionsEnum _missingDataOption;

        /// <summary>
        /// regression
        /// </summary>
        private string _contrast;

        /// <summary>
        /// Written unchanged as the value of %LET refCats.
        /// </summary>
        private string _refCats;

        /// <summary>
        /// Written unchanged as the value of %LET outputVars rather than under a name of its own.
        /// </summary>
        private string _numOfCats;

        public JB_RegGPMacro_SAS(IDBMergeFile mfile, bool exludMissings, string outputFile, string workingDirectory, string nbrOfDecimals, string contrast,
                               string refCats, string numOfCats, MissingDataOptionsEnum missingDataOption)
            : base(mfile, exludMissings, outputFile, workingDirectory, nbrOfDecimals)
        {
            this._missingDataOption = missingDataOption;
            //regression
            this._contrast = contrast;
            this._refCats = refCats;
            this._numOfCats = numOfCats;

            // Header
            this._Script = new SasScript();
            // Read once so the date and the time in the header come from the same moment.
            DateTime dt = DateTime.Now;
            _Script.Append(String.Format("/*IEA DPC DATA ANALYZER Macro for SAS, Version {0}*/",
                        Settings.Default.VersionNumber));
            _Script.Append(String.Format("/* Created date: {0} {1} */", dt.ToShortDateString(),
                        dt.ToShortTimeString()));
            _Script.Append("/*This macro is JB Harmonized Programs*/");
            _Script.Append(string.Empty);

            // Macro folder: GetDirectoryName strips the trailing separator from the base
            // directory, and the configured SASMacroDirectory is appended directly, so that
            // setting has to begin with a separator.
            string appDirA = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.SASMacroDirectory;
            _Script.Append("options nostimer nodate nonumber ;");
            // The one folder serves as autocall macro path, map location and the JKZ library, so
            // stored macros and formats are looked up there.
            _Script.Append(String.Format("OPTIONS FMTSEARCH=(FORMATS JKZ) SASAUTOS=(\"{0}\" SASAUTOS ) MAPSGFK=\"{0}\" MAPS =    MAPS.MAPS ; LIBNAME JKZ \"{0}\" ;", appDirA));
            _Script.Append("ODS LISTING CLOSE;");
            _Script.Append("OPTIONS MSTORED SASMSTORE=JKZ FMTSEARCH=(FORMATS JKZ) ; OPTIONS NOFMTERR NONOTES ; OPTIONS VALIDMEMNAME = EXTEND; OPTIONS VALIDVARNAME = ANY; OPTIONS NOSYNTAXCHECK;");
            // DPC points at the folder of the input file; the data step in BuildScript reads the
            // member named after that file.
            _Script.Append(String.Format("LIBNAME DPC \"{0}\" ;", Path.GetDirectoryName(_Infile)));
            _Script.Append("ODS LISTING CLOSE;");
            _Script.Append("GOPTIONS RESET = ALL XPIXELS = 1340 YPIXELS = 1040; GOPTIONS DEVICE = JKZ ; ods graphics on / width=6.5in height=6.5in ; options orientation=portrait ;");
            _Script.Append(String.Format("LIBNAME DIRPW \"{0}\" ;", _WorkingDirectory));
            _Script.Append("ODS LISTING CLOSE;");
            // Work datasets go to the working directory through DIRPW, declared just above,
            // instead of the session default.
            _Script.Append("OPTIONS WORK = DIRPW ; OPTIONS NODATE NONUMBER NOSCRLBAR ;");
            _Script.Append("ODS LISTING CLOSE;");
            _Script.Append("OPTIONS ORIENTATION = LANDSCAPE ; OPTIONS LEFTMARGIN =0.25in RIGHTMARGIN =0.25in TOPMARGIN = .5in BOTTOMMARGIN = .75in ;");
            _Script.Append(string.Empty);
        }

        protected override void BuildScript()
        {
            #region "Work Folder"

            // Copies the input member into MDWNW, whose name is then passed on as infile; with
            // _Infile "C:\data\abc.sas7bdat" the step reads DPC.abc.
            _Script.Append("data _new_ ;run;");
            _Script.Append("DATA MDWNW ;");
            _Script.Append(String.Format("SET DPC.{0} ;", Path.GetFileNameWithoutExtension(_Infile)));
            _Script.Append("RUN ;");
            _Script.Append("%LET infile = MDWNW ;");
            _Script.Append("%LET outlib = DIRPW ;");
            _Script.Append(String.Format("%LET outfile = {0} ;", _OutputFile));

            #endregion

            #region "Macros string"
            _Script.Append("%LET cVar = " + _cVar + " ;");
            _Script.Append("%LET excludeMissing = " + (_ExcludMissing ? "YES" : "NO") + "; ");
            _Script.Append("%LET study = " + ProjectManager.Instance.SelectedAnalysisType.Strctry + " ;");
            _Script.Append("%LET predvrs = " + _dNonPVVar + " ;");
            _Script.Append("%LET catVar = " + _catVar+ " ;");
            _Script.Append("%LET xVar = " + _contrast + " ;");
            _Script.Append("%LET outputVars = " + _numOfCats + " ;");
            _Script.Append("%LET refCats = " + _refCats + " ;");
            _Script.Append("%LET conditions = " + _conVar + " ;");

            // Two passes build the same kind of statement: pass 0 reads _pvVar into pvconditions,
            // pass 1 reads _dPVVar into dconditions.
            for (int type = 0; type < 2; type++)
            {
                string[] vars = null;
                switch (type)
                {
                    case 0:
                        vars = _pvVar.Split(' ');
                        break;
                    case 1:
                        vars = _dPVVar.Split(' ');
                        break;
                    default:
                        break;
                }

                // Per pass, columnsCol holds the sampled full names, valuesCol their leading
                // parts, and newValuesCol the middle parts some prefixes produce.
                StringCollection columnsCol = new StringCollection();
                StringCollection valuesCol = new StringCollection();
                StringCollection newValuesCol = new StringCollection();
                string str = string.Empty;

                #region Merge variables

                #region Choosing what style of variable belongs to file
                // && binds tighter than ||, so stride 10 applies to SE or NO files, to SU files
                // when Npv is "P", and to SP files whose first name contains an uppercase P; SI
                // files use 20 and all others 5.
                if (_File.IDBID.StartsWith("SE") || _File.IDBID.StartsWith("NO") ||
                    (_File.IDBID.StartsWith("SU") && ProjectManager.Instance.SelectedAnalysisType.Npv == "P" ||
                     _File.IDBID.StartsWith("SP") && vars[0].Contains("P")))
                {
                    // Sampling starts at index 1 and jumps by the stride: with 20 names and stride
                    // 10 it keeps indices 1 and 11. A blank list splits into one empty entry, so
                    // nothing is kept and the later %LET gets no names.
                    for (int i = 1; i < vars.Length; i += 10)
                    {
                        columnsCol.Add(vars[i]);
                    }
                }
                else if (_File.IDBID.StartsWith("SI"))
                {
                    for (int i = 1; i < vars.Length; i += 20)
                    {
                        columnsCol.Add(vars[i]);
                    }
                }
                else
                {
                    for (int i = 1; i < vars.Length; i += 5)
                    {
                        columnsCol.Add(vars[i]);
                    }
                }
                #endregion

                #region Variables handling for name, year, description and version

                // For SU, ST and SE, a name is cut into a two-character head and the rest minus
                // its last five characters; "ABcde12345" gives "AB" and "cde". Names shorter than
                // seven characters make Substring throw ArgumentOutOfRangeException.
                if (_File.IDBID.StartsWith("SU"))
                {
                    foreach (string variable in columnsCol)
                    {
                        valuesCol.Add(variable.Substring(0, 2));
                        str = variable.Substring(2, variable.Length - 2);
                        newValuesCol.Add(str.Substring(0, str.Length - 5));
                    }
                }
                else if (_File.IDBID.StartsWith("ST") || _File.IDBID.StartsWith("SE"))
                {
                    foreach (string variable in columnsCol)
                    {
                        valuesCol.Add(variable.Substring(0, 2));
                        str = variable.Substring(2, variable.Length - 2);
                        newValuesCol.Add(str.Substring(0, str.Length - 5));
                    }
                }
                else if (_File.IDBID.StartsWith("SI"))
                {
                    foreach (string variable in columnsCol)
                    {
                        // SI names give a four-character head and the next three characters, so
                        // each name needs at least seven characters.
                        valuesCol.Add(variable.Substring(0, 4));
                        newValuesCol.Add(variable.Substring(4, 3));
                    }
                }
                else
                {
                    foreach (string variable in columnsCol)
                    {
                        // This branch fills only valuesCol, so newCols stays empty and nothing
                        // follows the "=" in the emitted statement.
                        if (_File.IDBID.StartsWith("SP") && vars[0].Contains("P"))
                        {
                            // Drops the last three characters.
                            valuesCol.Add(variable.Substring(0, variable.Length - 3));
                        }
                        else if (_File.IDBID.StartsWith("SI") || _File.IDBID.StartsWith("YES"))
                        {
                            // The length arithmetic reduces to startLocBracket, keeping the text
                            // before the first "["; "ABC[1]" gives "ABC". A name without "["
                            // yields -1 and Substring throws.
                            int startLocBracket = variable.IndexOf('[');
                            valuesCol.Add(variable.Substring(0, variable.Length - (variable.Length - startLocBracket)));
                        }
                        else if (_File.IDBID.StartsWith("SQ"))
                        {
                            // SQ drops five trailing characters; the final else drops four.
                            valuesCol.Add(variable.Substring(0, variable.Length - 5));
                        }
                        else
                        {
                            valuesCol.Add(variable.Substring(0, variable.Length - 4));
                        }
                    }
                }
                #endregion

                // Both lists are space-separated with a trailing space, e.g. "AB CD ".
                string cols = string.Empty;
                foreach (var value in valuesCol)
                {
                    cols += value + " ";
                }

                string newCols = string.Empty;
                foreach (var value in newValuesCol)
                {
                    newCols += value + " ";
                }

                switch (type)
                {
                    case 0: //_pvVar
                        // The two Append calls form one %LET: the heads, then "=", then the middle
                        // parts. It ends only at the ";" of the second call, so the SAS value of
                        // pvconditions holds the "=" and both lists.
                        _Script.Append(String.Format("%LET pvconditions = {0}", cols));
                        _Script.Append(String.Format("= {0};", newCols));
                        break;
                    case 1: //_dPVVar
                        _Script.Append(String.Format("%LET dconditions = {0}", cols));
                        _Script.Append(String.Format("= {0};", newCols));
                        break;
                    default:
                        break;
                }
                #endregion

            }
            #endregion
            #region Other variables

            // From here the values come straight from
            // ProjectManager.Instance.SelectedAnalysisType, apart from _weight and _NbrOfDecimals.
            _Script.Append("%LET weightvars = " + ProjectManager.Instance.SelectedAnalysisType.Shrtcut + " ;");
            _Script.Append("%LET npv = " + ProjectManager.Instance.SelectedAnalysisType.Npv + " ;");
            _Script.Append("%LET method = " + ProjectManager.Instance.SelectedAnalysisType.Method + " ;");
            _Script.Append("%LET kfac = " + ProjectManager.Instance.SelectedAnalysisType.Kfac + " ;");
            _Script.Append("%LET weight = " + _weight + " ;");
            _Script.Append("%LET rwgt = " + ProjectManager.Instance.SelectedAnalysisType.Rwgt + " ;");
            _Script.Append("%LET NRWGT = " + ProjectManager.Instance.SelectedAnalysisType.Nrwgt + " ;");
            _Script.Append("%LET jkzone = " + ProjectManager.Instance.SelectedAnalysisType.Jkzone + " ;");
            _Script.Append("%LET JKrep = " + ProjectManager.Instance.SelectedAnalysisType.JKrep + " ;");
            _Script.Append("%LET jk2type = " + ProjectManager.Instance.SelectedAnalysisType.Jk2Type + " ;");
            _Script.Append("%LET jkzone = " + ProjectManager.Instance.SelectedAnalysisType.Jkzone + " ;");

            #region MissingDataOptionsEnum

            string missingDataOptions = string.Empty;
            // Pairwise maps to YES, MeanSubstitution to NO and Listwise to OMIT; any other enum
            // value leaves Viewmissing empty.
            switch (_missingDataOption)
            {
                case MissingDataOptionsEnum.Pairwise:
                    missingDataOptions = "YES";
                    break;
                case MissingDataOptionsEnum.MeanSubstitution:
                    missingDataOptions = "NO";
                    break;
                case MissingDataOptionsEnum.Listwise:
                    missingDataOptions = "OMIT";
                    break;
            }

            _Script.Append("%LET Viewmissing = " + missingDataOptions + " ;");

            #endregion

            _Script.Append(String.Format("%LET ViewN = {0} ;", "YES"));
            _Script.Append(String.Format("%LET ViewBeta = {0} ;", "YES"));
            _Script.Append(String.Format("%LET ViewPcntBeta = {0} ;", "YES"));
            // R2 output is switched off only when the selected study is "DPC".
            _Script.Append("%LET ViewR2 = " + (ProjectManager.Instance.SelectedStudy == "DPC" ? "NO" : "YES") + " ;");
            _Script.Append(String.Format("%LET ViewColPcnts = {0} ;", "YES"));
            _Script.Append("%LET decimal = " + _NbrOfDecimals + " ;");
            _Script.Append("%LET viewcode = " + ProjectManager.Instance.SelectedAnalysisType.Viewcod + " ;");
            _Script.Append(String.Format("%LET reporting = {0} ;", "YES"));
            // Has to stay last: the %include runs JKReg_BNoJK2GP.sas from the macro folder once
            // every %LET above is set, with generate_output_data_file taken from the Clean
            // setting.
            _Script.Append(String.Format("%LET generate_output_data_file = {0} ; %include \"{1}\\JKReg_BNoJK2GP.sas\";", ProjectManager.Instance.SelectedAnalysisType.Clean, Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.SASMacroDirectory));

            #endregion
        }
    }
}
