/*
 * Generates an SPSS syntax script that runs the jb_difP macro, which also takes a stem and an
 * index derived from the performance variable name. The constructor writes the comment header and
 * an INSERT FILE for JB_DifP.SPS into _Script, and BuildScript appends the call. The stem and
 * index are cut from the first space-separated token of _perfVar, using rules chosen by the prefix
 * of the merge file's IDBID. Most other keywords come from
 * ProjectManager.Instance.SelectedAnalysisType. Unlike the jb_dif script, rwgt, kfac, jkzone and
 * jkrep are all written on every call.
 */
using System;
using System.IO;
using System.Linq;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS;

using LANTENOR.IDBAnalyzer.Contracts;
using LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros;
using LANTENOR.IDBAnalyzer.Shared.Security;
using LANTENOR.IDBAnalyzer.Shared.Resources;
using LANTENOR.IDBAnalyzer.Shared.Model.DataAccess;
using LANTENOR.IDBAnalyzer.Shared.Properties;
using LANTENOR.IDBAnalyzer.Contracts.Model;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SPSSMacros
{
    public class JB_DifPMacro : JB_DifByPerformanceMacro
    {
        public JB_DifPMacro(IDBMergeFile mfile, bool exludMissings, bool isTwoGroupsChecked, bool isReportCasesWithMissingsChecked, bool showGraphs, string cutpoints, string outputFile, string workingDirectory, string nbrOfDecimals)
            : base(mfile, exludMissings, isTwoGroupsChecked, isReportCasesWithMissingsChecked, showGraphs, cutpoints, outputFile, workingDirectory, nbrOfDecimals)
        {
            _Script = new SpssScript();
            DateTime tDateTime = System.DateTime.Now;
            _Script.Append(String.Format(@"* MELSAREL IDB Analyzer Version {0}", Settings.Default.VersionNumber));
            _Script.Append(String.Format(@"* Date of creation {0} at {1}", tDateTime.ToShortDateString(), tDateTime.ToShortTimeString()));
            _Script.Append("* Produced by IDB Analyzer");
            _Script.Append(NEW_LINE);
            String scriptfile = "JB_DifP.SPS";
            String executionPath = System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory);
            // The configured macro directory is joined by plain concatenation, so it has to carry
            // its own leading and trailing separators.
            String macroName = executionPath + global::AnalysisModule.Properties.Settings.Default.SPSSMacroDirectory + scriptfile;
            this._Script.Append(String.Format(@"INSERT FILE='{0}'.", macroName));
            _Script.Append(NEW_LINE);
        }

        protected override void BuildScript()
        {
            _Script.Append(@"jb_difP");
            _Script.Append(String.Format(@"infile= '{0}'", _Infile));
            _Script.Append(String.Format(@"cvars = {0}", _cVar));
            _Script.Append(String.Format(@"xvar = {0}", _xVar));
            // Only tmp[0], the text before the first space, is used. An empty _perfVar gives an
            // empty tmp[0], and every branch below then throws ArgumentOutOfRangeException from
            // Substring.
            string[] tmp = _perfVar.Split(' ');
            string stem = string.Empty;
            // index stays empty unless the PISA, FP/FE or TIMSS branch sets it, and the index
            // keyword is still written with an empty value.
            string index = string.Empty;
            // The stem is the first two characters, and index is the rest minus its last five
            // characters, so the token needs at least seven characters. Example: AB1234567 gives
            // stem AB, rest 1234567, index 12.
            if (this._File.IDBID.StartsWith("PISA"))
            {
                stem = tmp[0].Substring(0, 2);
                index = tmp[0].Substring(2, tmp[0].Length - 2);
                index = index.Substring(0, index.Length - 5);
            }
            else if (this._File.IDBID.StartsWith("FP") || this._File.IDBID.StartsWith("FE"))
            {
                stem = tmp[0].Substring(0, 2);
                index = tmp[0].Substring(2, tmp[0].Length - 2);
                index = index.Substring(0, index.Length - 5);
            }
            else if (this._File.IDBID.StartsWith("TIMSS") && !this._File.IDBID.StartsWith("TIMSSA"))
            {
                stem = tmp[0].Substring(0, 4);
                index = tmp[0].Substring(4, 3);
            }
            else if (this._File.IDBID.StartsWith("PIRLS") && tmp[0].Contains("_"))
            {
                stem = tmp[0].Substring(0, tmp[0].Length - 3);
            }
            else if (this._File.IDBID.StartsWith("SITES") || this._File.IDBID.StartsWith("ICCS"))
            {
                // len is the position of the first '[', and the Substring length Length - (Length
                // - len) equals len. So stem is everything before that bracket, e.g. XYZ[1] gives
                // XYZ. Without a '[', len is -1 and Substring throws.
                int len = tmp[0].IndexOf('[');
                stem = tmp[0].Substring(0, tmp[0].Length - (tmp[0].Length - len));
            }
            else if (this._File.IDBID.StartsWith("TIMSSA"))
            {
                // TIMSSA drops the last five characters, e.g. ABCDE12345 gives ABCDE.
                stem = tmp[0].Substring(0, tmp[0].Length - 5);
            }
            else
                stem = tmp[0].Substring(0, tmp[0].Length - 4);
            _Script.Append(String.Format(@"cutpoints = {0}", SortCutPoints()));
            _Script.Append(String.Format(@"stem = {0}", stem));
            _Script.Append(String.Format(@"index = {0}", index));
            _Script.Append(String.Format(@"difgrps ={0} ", _difgrps));
            // Checkbox flags use the same encoding as jb_dif: " -100" when true, " 100" when
            // false.
            _Script.Append(String.Format(@"twogrps= {0}", (_isTwoGroupsChecked ? @" -100" : @" 100")));
            _Script.Append(String.Format(@"casereport={0}", (_isReportCasesWithMissingsChecked ? @" -100" : @" 100")));
            _Script.Append(String.Format(@"graphs= {0}", (_showGraphs ? @" -100" : @" 100")));
            // These keywords are read from the selected analysis type when BuildScript runs, not
            // at construction, so the current selection at that moment decides the values.
            _Script.Append(String.Format(@"npv={0}", ProjectManager.Instance.SelectedAnalysisType.Npv));
            _Script.Append(String.Format(@"wgts={0}", _weight));
            _Script.Append(String.Format(@"NRWGT='{0}'", ProjectManager.Instance.SelectedAnalysisType.Nrwgt));
            // rwgt, jkzone, jkrep and kfac are all written here regardless of _repWeights.
            _Script.Append(String.Format(@"rwgt='{0}'", ProjectManager.Instance.SelectedAnalysisType.Rwgt));
            _Script.Append(String.Format(@"jkzone={0}", ProjectManager.Instance.SelectedAnalysisType.Jkzone));
            _Script.Append(String.Format(@"jkrep={0}", ProjectManager.Instance.SelectedAnalysisType.JKrep));
            _Script.Append(String.Format(@"jktype =""{0}""", ProjectManager.Instance.SelectedAnalysisType.Jk2Type));
            _Script.Append(String.Format(@"fm={0}", (_ExcludMissing ? @" -100" : @" 100")));
            _Script.Append(String.Format(@"method='{0}'", ProjectManager.Instance.SelectedAnalysisType.Method));
            _Script.Append(String.Format(@"kfac={0}", ProjectManager.Instance.SelectedAnalysisType.Kfac));
            _Script.Append(String.Format(@"shrtcut ='{0}'", ProjectManager.Instance.SelectedAnalysisType.Shrtcut));
            _Script.Append(String.Format(@"viewcod='{0}'", ProjectManager.Instance.SelectedAnalysisType.Viewcod));
            _Script.Append(String.Format(@"dec={0}", _NbrOfDecimals));
            _Script.Append(String.Format(@"noclean={0}", ProjectManager.Instance.SelectedAnalysisType.Clean));
            _Script.Append(String.Format(@"Strct='{0}'", ProjectManager.Instance.SelectedAnalysisType.Strctry));
            // The same five fixed -100 switches as in the jb_dif call.
            _Script.Append(String.Format(@"par1orderzero ={0}", @" -100"));
            _Script.Append(String.Format(@"par2orderzero ={0}", @" -100"));
            _Script.Append(String.Format(@"difbyfrelbyitem ={0}", @" -100"));
            _Script.Append(String.Format(@"mh ={0}", @" -100"));
            _Script.Append(String.Format(@"lr ={0}", @" -100"));
            // The period closes the jb_difP command. The cd command then sets the directory before
            // the active dataset is saved to _OutputFile.
            _Script.Append(@"/graphgroup difgrps = 'Differential Item Functioning (DIF)'.");
            _Script.Append(NEW_LINE);
            _Script.Append(String.Format(@"cd '{0}'.", _WorkingDirectory));
            _Script.Append(String.Format(@"save outfile = '{0}'.", _OutputFile));
        }
        
    }
}
