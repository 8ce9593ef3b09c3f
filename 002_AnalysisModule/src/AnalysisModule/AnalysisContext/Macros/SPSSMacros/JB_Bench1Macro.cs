/*
 * Builds an SPSS syntax script for a benchmark request. The constructor writes a header and
 * changes to one of two script folders. BuildScript then inserts the matching syntax file,
 * activates the input dataset, defines !let macro values, and finally opens the output file from
 * the working directory. _isComputeWithinBenchmarksChecked picks both the folder and the inserted
 * file, so the two stay paired. Only the first name in _pvVar is used, split into !pvvar and
 * !pvvarA by rules chosen from the file's IDBID prefix.
 */
#region Using Directives
using System;
using System.IO;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS;
using LANTENOR.IDBAnalyzer.Shared.Properties;
#endregion

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SPSSMacros
{
    public class JB_Bench1Macro : JB_BenchmarksMacro
    {
        public JB_Bench1Macro(IDBMergeFile mfile, bool exludMissings, bool notClassifiedCases, string benchmarks, string outputFile, string workingDirectory, string nbrOfDecimals, bool showGraphs, bool isComputeWithinBenchmarksChecked)
            : base(mfile, exludMissings, notClassifiedCases, benchmarks, outputFile, workingDirectory, nbrOfDecimals, showGraphs, isComputeWithinBenchmarksChecked)
        {
            // Header
            this._Script = new SpssScript();
            DateTime dt = DateTime.Now;
            _Script.Append(String.Format("/*IEA DPC DATA ANALYZER Macro for SPSS, Version {0}*/",
                        Settings.Default.VersionNumber));
            _Script.Append(String.Format("/* Created date: {0} {1} */", dt.ToShortDateString(),
                        dt.ToShortTimeString()));
            _Script.Append("/*This macro is JB1 Harmonized Programs*/");
            _Script.Append(string.Empty);

            #region appDir
            // The same flag picks this folder and the file inserted in BuildScript: bench1ND29
            // when set, bench1NEW otherwise.
            string appDir = _isComputeWithinBenchmarksChecked ? @"SPSS macros\bench1ND29\scripts" : @"SPSS macros\bench1NEW\scripts";
            string appDirA = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.SPSSMacroDirectory + appDir;
            // The cd lets the bare file name in the later insert command resolve inside that
            // folder.
            _Script.Append("cd \"" + appDirA + "\" .");
            #endregion

            _Script.Append(string.Empty);
        }

        protected override void BuildScript()
        {
            #region "head"

            if (_isComputeWithinBenchmarksChecked)
            {
                _Script.Append(@"insert file=""bench1ND29.sps"".");
            }
            else
            {
                _Script.Append("insert file=\"bench1NEW.sps\".");
            }
            _Script.Append("dataset activate \"" + _Infile + "\" .");

            #endregion

            _Script.Append("!let !cvar=" + _cVar + " .");

            #region Variables handling for name, year, description and version


            // Only vars[0] is read below; a blank _pvVar gives one empty entry, and the Substring
            // calls then throw.
            var vars = _pvVar.Split(' ');
            string name = string.Empty;
            string nameA = string.Empty;
            
            // && binds tighter than ||, so SP files land here only when the first name starts with
            // "p" in either case; "ABcde12345" gives !pvvar "AB" and !pvvarA "cde".
            if (_File.IDBID.StartsWith("SU") || _File.IDBID.StartsWith("ST") || _File.IDBID.StartsWith("SE") || 
                _File.IDBID.StartsWith("SP") && vars[0].ToLower().StartsWith("p"))
            {
                name = vars[0].Substring(0, 2);
                nameA = vars[0].Substring(2, vars[0].Length - 2);
                nameA = nameA.Substring(0, nameA.Length - 5);
            }
            else if (_File.IDBID.StartsWith("SI"))
            {
                // SI names give a four-character head and the next three characters, needing at
                // least seven characters.
                name = vars[0].Substring(0, 4);
                nameA = vars[0].Substring(4, 3);
            }
            else if (_File.IDBID.StartsWith("SP") && vars[0].Contains("P"))
            {
                // Reached for SP only when the first name contains "P" without starting with p or
                // P; drops three trailing characters.
                name = vars[0].Substring(0, vars[0].Length - 3);
            }
            else if (_File.IDBID.StartsWith("SI") || _File.IDBID.StartsWith("YES"))
            {
                int startLocBracket = vars[0].IndexOf('[');
                // The arithmetic reduces to the index of "[", keeping the text before it; "ABC[1]"
                // gives "ABC".
                name = vars[0].Substring(0, vars[0].Length - (vars[0].Length - startLocBracket));
            }
            else if (_File.IDBID.StartsWith("SQ") || _File.IDBID.StartsWith("SD"))
            {
                // SQ and SD drop five trailing characters, every other prefix four.
                name = vars[0].Substring(0, vars[0].Length - 5);
            }
            else
            {
                name = vars[0].Substring(0, vars[0].Length - 4);
            }

            #endregion

            _Script.Append("!let !pvvar=" + name + " .");
            // Outside the first two branches nameA stays empty, so !pvvarA is written with no
            // value.
            _Script.Append("!let !pvvarA=" + nameA + " .");
            _Script.Append("!let !npv = " + ProjectManager.Instance.SelectedAnalysisType.Npv + " .");
            // The benchmark list comes from SortBenchmarks.
            _Script.Append(string.Format("!let !bnvars=" + SortBenchmarks() + " ."));
            _Script.Append("!let !nonclass = " + (_notClassifiedCases ? "YES" : "NO") + " .");
            _Script.Append(string.Format("!let !weight=" + _weight + " ."));
            _Script.Append(string.Format("!let !nrwgt=" + ProjectManager.Instance.SelectedAnalysisType.Nrwgt + " ."));
            _Script.Append(string.Format("!let !rwgt=" + ProjectManager.Instance.SelectedAnalysisType.Rwgt + " ."));
            _Script.Append(string.Format("!let !jkzone=" + ProjectManager.Instance.SelectedAnalysisType.Jkzone + " ."));
            _Script.Append(string.Format("!let !jkrep=" + ProjectManager.Instance.SelectedAnalysisType.JKrep + " ."));
            _Script.Append(string.Format("!let !jk2type=" + ProjectManager.Instance.SelectedAnalysisType.Jk2Type + " ."));
            _Script.Append("!let !rounding = " + (_ExcludMissing ? "YES" : "NO") + " .");
            _Script.Append("!let !decimal=" + ProjectManager.Instance.SelectedAnalysisType.Method + " .");
            _Script.Append("!let !release=" + ProjectManager.Instance.SelectedAnalysisType.Kfac + " .");
            _Script.Append("!let !shortcut=" + ProjectManager.Instance.SelectedAnalysisType.Shrtcut + " .");
            _Script.Append("!let !viewcode=" + ProjectManager.Instance.SelectedAnalysisType.Viewcod + " .");
            _Script.Append("!let !ndecim=" + _NbrOfDecimals + " .");
            _Script.Append("!let !residprv=" + ProjectManager.Instance.SelectedAnalysisType.Clean + " .");
            _Script.Append("!let !study =" + ProjectManager.Instance.SelectedAnalysisType.Strctry + " .");
            // view_r2 is NO when the file's own analysis type has Method "UL" or the selected
            // study is "DPC"; the other settings here come from
            // ProjectManager.Instance.SelectedAnalysisType.
            _Script.Append("!let !view_r2 = " + (_File.SelectedAnalysisType.Method == "UL" || ProjectManager.Instance.SelectedStudy == "DPC" ? "NO" : "YES") + " .");

            // For UL both graph and description output are turned off; otherwise only !viewgraph
            // is written, following _showGraphs.
            if (_File.SelectedAnalysisType.Method == "UL")
            {
                _Script.Append("!let !viewgraph=NO .");
                _Script.Append("!let !viewdesc=NO .");
            }
            else
            {
                _Script.Append("!let !viewgraph = " + (_showGraphs ? "YES" : "NO") + " .");
            }

            _Script.Append("!let !view_code = YES .");
            // Closes all datasets, moves to the working directory and opens _OutputFile, so the
            // output becomes the active data at the end of the run.
            _Script.Append("dataset close all. ");
            _Script.Append("cd \"" + _WorkingDirectory + "\" .");
            _Script.Append("GET FILE= \"" + _OutputFile + "\" .");

        }
    }
}
