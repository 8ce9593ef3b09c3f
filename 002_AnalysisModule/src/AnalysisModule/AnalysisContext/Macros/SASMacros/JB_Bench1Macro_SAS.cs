/*
 * Generates the text of a SAS program in _Script for a benchmarks analysis over plausible values.
 * The constructor writes a header and registers the application's SAS macro folder as an autocall
 * library. It also defines path macro variables from the input file's folder and the working
 * directory. BuildScript adds FILENAME statements and %let settings taken from the macro's fields
 * and ProjectManager.Instance.SelectedAnalysisType, including a prefix and name part parsed from
 * the first plausible-value token. It ends by calling one of two SAS macros chosen by the
 * compute-within-benchmarks flag.
 */
using System;
using System.Linq;

using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SAS;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model.Analysis;
using AnalysisModule.Properties;
using System.IO;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SASMacros
{
    /// <summary>
    /// Benchmarks Macro for SAS Script
    /// </summary>
    public class JB_Bench1Macro_SAS : JB_BenchmarksMacro
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mfile">the input file for analysis</param>
        /// <param name="exludMissings">exlude missing values yes/no</param>
        /// <param name="notClassifiedCases">include cases that are not classified into one of the selected benchmarks</param>
        /// <param name="benchmarks">selected benchmarks</param>
        /// <param name="outputFile">the name of the output file</param>
        /// <param name="workingDirectory">the output folder</param>
        public JB_Bench1Macro_SAS(IDBMergeFile mfile, bool exludMissings, bool notClassifiedCases, string benchmarks, string outputFile,
           string workingDirectory, string nbrOfDecimals, bool showGraphs, bool isComputeWithinBenchmarksChecked)
            : base(mfile, exludMissings, notClassifiedCases, benchmarks, outputFile, workingDirectory, nbrOfDecimals, showGraphs, isComputeWithinBenchmarksChecked)
        {
            // A fresh SasScript per instance, so this header always precedes the lines added by
            // BuildScript.
            _Script = new SasScript();
            DateTime timestamp = DateTime.Now;
            _Script.Append(string.Format("*This macro was developed by MELSAREL based on the Database Management Tool version {0}*;\n", LANTENOR.IDBAnalyzer.Shared.Properties.Settings.Default.VersionNumber));
             _Script.Append(string.Format("*Date and time: {0} {1}*; \n", timestamp.ToShortDateString(),timestamp.ToShortTimeString()));
            _Script.Append("************************************************;\n");
            _Script.Append("\n");

            // The OPTIONS statement is left open here and closed at the folder append below;
            // SASAUTOS keeps the default library and adds the macro folder.
            _Script.Append("OPTIONS MAUTOSOURCE SASAUTOS=(SASAUTOS \n");

            //Get the application directory
            string macrofolder = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + Settings.Default.SASMacroDirectory;

            // Unlike the R macros, this path keeps its backslashes.
            _Script.Append(string.Format("\"{0}\");", macrofolder));
            _Script.Append("\n");
            _Script.Append("\n");
            // Reverses the input file's directory path, and the next statement removes the
            // separator characters from the reversed text.
            _Script.Append(string.Format("%let string = %sysfunc(reverse({0}));\n", Path.GetDirectoryName(_Infile)));
            _Script.Append("\n");
            _Script.Append("%let string = %sysfunc(compress(&string, '"+Path.DirectorySeparatorChar +"'));\n");
            _Script.Append(string.Format("%let file_path = {0};\n",_WorkingDirectory));
            _Script.Append("\n");
            // data_path and procedure_path both resolve to the working directory, so the two
            // OK.sas7bdat references in BuildScript name the same file.
            _Script.Append("%let data_path=&file_path;\n");
            _Script.Append("\n");
            _Script.Append("%let procedure_path=&file_path;\n");
            _Script.Append("\n");
        }

        /// <summary>
        /// Build the script
        /// </summary>
        protected override void BuildScript()
        {
            _Script.Append("\n");
            // Only the base name of the input file, without its folder, is given, with .sas7bdat
            // appended.
            _Script.Append(string.Format("FILENAME INPUTS \"{0}.sas7bdat\";\n", System.IO.Path.GetFileNameWithoutExtension(_Infile)));
            _Script.Append("\n");
            _Script.Append("FILENAME CONDITIN \"&data_path.\\OK.sas7bdat\";\n");
            _Script.Append("FILENAME REPGROUP \"&procedure_path.\\OK.sas7bdat\";\n");
            _Script.Append(string.Format("FILENAME REPTEXTO \"{0}\";\n", _OutputFile));
            _Script.Append(string.Format("%let c1 = {0};\n", _cVar));
            // sorted is YES exactly when missing values are excluded.
            _Script.Append(string.Format("%let sorted={0};\n", _ExcludMissing ? "YES" : "NO"));
            _Script.Append(string.Format("%let ANALISE={0};\n", ProjectManager.Instance.SelectedAnalysisType.Strctry));
            // Only the first token is parsed below, and an empty _pvVar leaves it as "", which
            // makes the length-based branches throw.
            string[] pvVariables = _pvVar.Split(' ');
            string pv1Pre = string.Empty;
            string pv1Var = string.Empty;

            // The prefix is the first 2 characters and the name part is the remainder minus its
            // last 5. For a 12-character token this gives chars 0–1 and 2–6. pv1Var is set only
            // here and in the TIMSS branch, so the other branches emit an empty pv1Var.
            if (_File.IDBID.StartsWith(IDBTypeConst.PIRLS) || _File.IDBID.StartsWith(IDBTypeConst.TERCE) || _File.IDBID.StartsWith(IDBTypeConst.MELSAREL) || (_File.IDBID.StartsWith(IDBTypeConst.TIMSS)  && pvVariables[0].ToLower().StartsWith(ICCSIdentifierConst._ictMAP)))
            {

                pv1Pre = pvVariables[0].Substring(0, 2);
                pv1Var = pvVariables[0].Substring(2, pvVariables[0].Length - 2);
                pv1Var = pv1Var.Substring(0, pv1Var.Length - 5);

            }
            else if (_File.IDBID.StartsWith(IDBTypeConst.TIMSS))
            {
                // A 4-character prefix and the next 3 characters; the token needs at least 7
                // characters.
                pv1Pre = pvVariables[0].Substring(0, 4);
                pv1Var = pvVariables[0].Substring(4, 3);
            }
            else if (_File.IDBID.StartsWith(IDBTypeConst.ICCS) && pvVariables[0].Contains(ICCSIdentifierConst._ictPL1))
            {
                // Drops the last 3 characters of the first token.
                pv1Pre = pvVariables[0].Substring(0, pvVariables[0].Length - 3);
            }
            else if (_File.IDBID.StartsWith(IDBTypeConst.CivED) || _File.IDBID.StartsWith(ICCSIdentifierConst.ICCSIdentifier))
            {
                int index = pvVariables[0].IndexOf('[');
                // Keeps everything before the first '[', which is Substring(0, index); a token
                // without '[' makes Substring throw.
                pv1Pre = pvVariables[0].Substring(0, pvVariables[0].Length - (pvVariables[0].Length - index));
            }
            else if (_File.IDBID.StartsWith(IDBTypeConst.PISA))
            {

                pv1Pre = pvVariables[0].Substring(0, pvVariables[0].Length - 5);
            }
            else
            {
                // Drops the last 4 characters of the first token.
                pv1Pre = pvVariables[0].Substring(0, pvVariables[0].Length - 4);
            }

            _Script.Append(string.Format("%let pv1Pre={0};\n", pv1Pre));
            _Script.Append(string.Format("%let pv1Var={0};\n", pv1Var));
            _Script.Append(string.Format("%let RESTR={0};\n", _notClassifiedCases ? "YES" : "NO"));
            _Script.Append(string.Format("%let BY_CNTRY={0};\n", ProjectManager.Instance.SelectedAnalysisType.Shrtcut));
            _Script.Append(string.Format("%let BY={0};\n",ProjectManager.Instance.SelectedAnalysisType.Npv));
            // The strata value is whatever SortBenchmarks returns for the selected benchmarks.
            _Script.Append(string.Format("%let STRATA={0};\n", SortBenchmarks()));
            _Script.Append(string.Format("%let METHOD={0};\n", ProjectManager.Instance.SelectedAnalysisType.Method));
            _Script.Append(string.Format("%let KF={0};\n", ProjectManager.Instance.SelectedAnalysisType.Kfac));
            _Script.Append(string.Format("%let PESO={0};\n",_weight));

            _Script.Append(string.Format("%let CONDGROUP={0};\n", ProjectManager.Instance.SelectedAnalysisType.Rwgt));
            _Script.Append(string.Format("%let CONDITION={0};\n", ProjectManager.Instance.SelectedAnalysisType.Nrwgt));
            _Script.Append(string.Format("%let CONDZONE={0};\n", ProjectManager.Instance.SelectedAnalysisType.Jkzone));
            _Script.Append(string.Format("%let CONDGRPCD={0};\n", ProjectManager.Instance.SelectedAnalysisType.JKrep));
            _Script.Append(string.Format("%let CONDREPL={0};\n", ProjectManager.Instance.SelectedAnalysisType.Jk2Type));
            _Script.Append(string.Format("%let OLD={0};\n", "YES"));


            // CREATESAS is NO only for the Taylor series method.
            _Script.Append(string.Format("%let CREATESAS={0};\n",_File.SelectedAnalysisType.Method == IDBAnalysisMethodConst.TaylorSeriesMethod ? "NO":"YES"));
            _Script.Append(string.Format("%let CREATEREC={0};\n", "YES"));
            // GRAPHICS is YES only when graphs are requested and the method is not Taylor series.
            _Script.Append(string.Format("%let GRAPHICS={0};\n",!_showGraphs || _File.SelectedAnalysisType.Method == IDBAnalysisMethodConst.TaylorSeriesMethod ? "NO":"YES"));
            // insvlbl is NO for the Taylor series method or when the selected study is the ICCS
            // identifier.
            _Script.Append(string.Format("%let insvlbl={0};\n",_File.SelectedAnalysisType.Method == IDBAnalysisMethodConst.TaylorSeriesMethod || LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedStudy == ICCSIdentifierConst.ICCSIdentifier ? "NO":"YES"));

            
            _Script.Append(string.Format("%let PEQUETE={0};\n", "YES"));
            _Script.Append(string.Format("%let NDIGITS={0};\n", _NbrOfDecimals));
            _Script.Append(string.Format("%let SHOWCODE={0};\n", ProjectManager.Instance.SelectedAnalysisType.Viewcod));
            _Script.Append(string.Format("%let recodevalues={0};\n", ProjectManager.Instance.SelectedAnalysisType.Clean));
            // This final call decides the computation: the checked flag emits %NotComputeWithin1
            // and the unchecked flag emits %NotComputeWithin2, after all %let settings above.
            if (_isComputeWithinBenchmarksChecked)
            {
                _Script.Append("\n%NotComputeWithin1;\n");
            }
            else
            {
                _Script.Append("\n%NotComputeWithin2;\n");
            }
        }
    }
}
