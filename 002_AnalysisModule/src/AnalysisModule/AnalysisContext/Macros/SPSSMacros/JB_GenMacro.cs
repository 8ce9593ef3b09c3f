/*
 * Generates an SPSS syntax script that runs the jb_gen macro for a generalized statistics
 * analysis. The constructor writes the comment header and an INSERT FILE for JB_Gen.sps into
 * _Script, and it stores the graphs choice. BuildScript then appends one jb_gen call, built from
 * inherited fields such as _Infile, _cVar, _almanacVar and _xVar plus the analysis type in
 * ProjectManager.Instance. It follows the call with cd and save outfile. A GPDEMO method changes
 * which sampling and graph keywords are written.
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
    public class JB_GenMacro : AnalyzeMacro
    {
        /// <summary>
        /// Set at the end of the constructor and read only by BuildScript.
        /// </summary>
        private bool _showGraphs;
        public JB_GenMacro(IDBMergeFile mfile, bool exludMissings, string outputFile, string workingDirectory, string nbrOfDecimals, bool showGraphs)
            : base(mfile,exludMissings, outputFile, workingDirectory, nbrOfDecimals)
        {
            _Script = new SpssScript();
            DateTime tDateTime = System.DateTime.Now;
            _Script.Append(String.Format(@"* MELSAREL IDB Analyzer Version {0}", Settings.Default.VersionNumber));
            _Script.Append(String.Format(@"* Date of creation {0} at {1}", tDateTime.ToShortDateString(), tDateTime.ToShortTimeString()));
            _Script.Append("* Produced by IDB Analyzer");
            _Script.Append(NEW_LINE);
            String scriptfile = "JB_Gen.sps";
            String executionPath = System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory);
            // The configured macro directory is joined by plain concatenation, so it must begin
            // and end with a path separator.
            String macroName = executionPath + global::AnalysisModule.Properties.Settings.Default.SPSSMacroDirectory + scriptfile;
            this._Script.Append(String.Format(@"INSERT FILE='{0}'.", macroName));
            _Script.Append(NEW_LINE);
            this._showGraphs = showGraphs;
        }

        protected override void BuildScript()
        {
            _Script.Append(@"jb_gen");
            _Script.Append(String.Format(@"infile= '{0}'", _Infile));
            _Script.Append(String.Format(@"cvars = {0}", _cVar));
            _Script.Append(String.Format(@"almanacvars = {0}", _almanacVar));
            _Script.Append(String.Format(@"xvar = {0}", _xVar));
            _Script.Append(String.Format(@"wgts={0}", _weight));
            // Non-empty _repWeights selects rwgt and kfac, and otherwise jkzone and jkrep are
            // written.
            if (_repWeights != null && _repWeights != String.Empty)
            {
                _Script.Append(String.Format(@"rwgt='{0}'", ProjectManager.Instance.SelectedAnalysisType.Rwgt));
                _Script.Append(String.Format(@"kfac={0}", ProjectManager.Instance.SelectedAnalysisType.Kfac));
            }
            else
            {
                _Script.Append(String.Format(@"jkzone={0}", ProjectManager.Instance.SelectedAnalysisType.Jkzone));
                _Script.Append(String.Format(@"jkrep={0}", ProjectManager.Instance.SelectedAnalysisType.JKrep));
            }
            _Script.Append(String.Format(@"jktype =""{0}""", ProjectManager.Instance.SelectedAnalysisType.Jk2Type));
            // jkzones is written on every call from the same Jkzone value, so that value reaches
            // the macro even when the replicate-weight branch skipped jkzone.
            _Script.Append(String.Format(@"jkzones={0}", ProjectManager.Instance.SelectedAnalysisType.Jkzone));
            _Script.Append(String.Format(@"NRWGT='{0}'", ProjectManager.Instance.SelectedAnalysisType.Nrwgt));
            _Script.Append(String.Format(@"fm={0}", (_ExcludMissing ? @" -100" : @" 100")));
            _Script.Append(String.Format(@"method='{0}'", ProjectManager.Instance.SelectedAnalysisType.Method));
            _Script.Append(String.Format(@"viewcod='{0}'", ProjectManager.Instance.SelectedAnalysisType.Viewcod));
            _Script.Append(String.Format(@"dec={0}", _NbrOfDecimals));
            _Script.Append(String.Format(@"noclean={0}", ProjectManager.Instance.SelectedAnalysisType.Clean));
            _Script.Append(String.Format(@"Strct='{0}'", ProjectManager.Instance.SelectedAnalysisType.Strctry));
            // jksamp is " 100" when the file's analysis type uses method GPDEMO or the selected
            // study is PISA, and " -100" otherwise. The method here is read from
            // _File.SelectedAnalysisType, while most other keywords come from
            // ProjectManager.Instance.
            _Script.Append(String.Format(@"jksamp={0}", (_File.SelectedAnalysisType.Method == "GPDEMO" || ProjectManager.Instance.SelectedStudy == "PISA" ? @" 100" : @" -100")));
            // For GPDEMO, presamp and postsamp are forced to -100 and no graphs keyword is
            // written, so showGraphs has no effect. Any other method writes graphs as " -100" when
            // showGraphs is true and " 100" when false.
            if (_File.SelectedAnalysisType.Method == "GPDEMO")
            {
                _Script.Append(@"presamp= -100");
                _Script.Append(@"postsamp= -100");
            }
            else
            {
                _Script.Append(String.Format(@"graphs= {0}", (_showGraphs ? @" -100" : @" 100")));
            }
            // The period ends the jb_gen command. The cd and save outfile commands that follow
            // write the active dataset to _OutputFile, resolved against _WorkingDirectory if the
            // path is relative.
            _Script.Append(@"/graphgroup groups = 'Generalized Statistics Analysis'.");
            _Script.Append(NEW_LINE);
            _Script.Append(String.Format(@"cd '{0}'.", _WorkingDirectory));
            _Script.Append(String.Format(@"save outfile = '{0}'.", _OutputFile));
        }
    }
}
