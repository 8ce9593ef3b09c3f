/*
 * Builds SPSS syntax that runs the R function JB_PCT inside a BEGIN PROGRAM R block. The
 * constructor writes a header, SET commands and an INCLUDE of PC_PREP_PCT.sps and keeps the
 * showGraphs flag, and BuildScript appends the call to the same script. The replicate arguments
 * depend on whether _repWeights holds text, and the call is closed differently when the merge
 * file's method is HYBRID. The script ends by saving the output in the working directory.
 */
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.ServiceInterfaces;
using LANTENOR.IDBAnalyzer.Shared.DPEngine;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Enum;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS.Commands;
using LANTENOR.IDBAnalyzer.Shared.Factory;
using LANTENOR.IDBAnalyzer.Shared.Manager;
using System;
using System.IO;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SPSSMacros
{
    /// <summary>
    /// Description of JB_PCTMacro.
    /// </summary>
    public class JB_PCTMacro : AnalyzeMacro
    {
        /// <summary>
        /// Feeds only the alone argument; the showGraphs argument is decided by method and study
        /// instead.
        /// </summary>
        private bool _ShowGraphs;
        
        // constructor
        public JB_PCTMacro(IDBMergeFile mfile, bool exludMissings, string outputFile, string workingDirectory, string nbrOfDecimals, bool showGraphs) : base(mfile, exludMissings, outputFile, workingDirectory, nbrOfDecimals)
        {
            this._Script = new SpssScript();

            //Header
            DateTime tnow = System.DateTime.Now;
            _Script.Append(String.Format("*{0}.",Shared.Properties.Settings.Default.VersionNumber));
            _Script.Append(String.Format("*Run on {0} at {1}",tnow.ToShortDateString(),tnow.ToShortTimeString()));
            _Script.Append("SET PRINTBACK OFF.");
            _Script.Append("SET LENGTH NONE.");

            
            // data preparation
            string dataPrepFile = "PC_PREP_PCT.sps";
            // The macro-directory setting is appended to a directory path without a trailing
            // separator, so the setting must begin and end with one.
            string dataPreparationScriptPath = System.IO.Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.SPSSMacroDirectory + dataPrepFile;
        	_Script.Append( String.Format("INCLUDE '{0}'.",dataPreparationScriptPath) );

            // Output settings
            _Script.Append("SET LENGTH 120.");

            this._ShowGraphs = showGraphs;
        }

        /// <summary>
        /// Builds the SPSS Syntax
        /// </summary>
        protected override void BuildScript()
        {
            _Script.Append("BEGIN PROGRAM R.");

            _Script.Append(string.Format("JB_PCT(infile= '{0}', ", this._Infile.Replace('\\', '/')));
            _Script.Append(string.Format("catvar = '{0}', ", this._cVar));
            _Script.Append(string.Format("dataSource = '{0}', ", this._almanacVar));
            _Script.Append(string.Format("wt ='{0}',", _weight));
            // Text in _repWeights gives rwgt plus kfac, and null or empty gives rwgt plus jkrep.
            // In both cases rwgt is the selected analysis type's Rwgt, not _repWeights itself.
            if (_repWeights != null && _repWeights != string.Empty)
            {
                _Script.Append(string.Format("rwgt ='{0}',", ProjectManager.Instance.SelectedAnalysisType.Rwgt));
                _Script.Append(string.Format("kfac = '{0}',", ProjectManager.Instance.SelectedAnalysisType.Kfac));
            }
            else
            {
                _Script.Append(string.Format("rwgt = '{0}',", ProjectManager.Instance.SelectedAnalysisType.Rwgt));
                _Script.Append(string.Format("jkrep = '{0}',", ProjectManager.Instance.SelectedAnalysisType.JKrep));

            }

            // These arguments are written whichever replicate branch ran.
            _Script.Append(string.Format("jktyp = '{0}',", ProjectManager.Instance.SelectedAnalysisType.Jk2Type));
            _Script.Append(string.Format("jkzone = '{0}',", ProjectManager.Instance.SelectedAnalysisType.Jkzone));
            _Script.Append(string.Format("npv = '{0}',", ProjectManager.Instance.SelectedAnalysisType.Npv));
            _Script.Append(string.Format("clean = '{0}',", _ExcludMissing ? "T": "F"));
            _Script.Append(string.Format("m = '{0}',", ProjectManager.Instance.SelectedAnalysisType.Method));  // m
            _Script.Append(string.Format("viewcod = '{0}',", ProjectManager.Instance.SelectedAnalysisType.Viewcod));
            _Script.Append(string.Format("dec = '{0}',", _NbrOfDecimals));
            _Script.Append(string.Format("detailed = '{0}',", ProjectManager.Instance.SelectedAnalysisType.Clean)); // details
            _Script.Append(string.Format("strictly = '{0}',", ProjectManager.Instance.SelectedAnalysisType.Strctry)); // restrictions
            // 'F' when the merge file's method is HYBRID or the study is TIMSS, otherwise 'T'.
            // This line has no trailing comma, because the closing text below supplies what
            // follows.
            _Script.Append(string.Format("showGraphs = '{0}'", (_File.SelectedAnalysisType.Method == "HYBRID" || ProjectManager.Instance.SelectedStudy == "TIMSS") ? "F" : "T")); // histograms

            // For HYBRID the call closes right after showGraphs. Otherwise ", alone=..." brings
            // its own leading comma, giving for example showGraphs = 'T', alone='F').
            if (_File.SelectedAnalysisType.Method == "HYBRID")
            {
                _Script.Append( ")");   // not existent for HYBRID method
            }
            else
            {
                _Script.Append(string.Format(", alone='{0}')", _ShowGraphs ? "T" : "F")); // histograms
            }

            _Script.Append("END PROGRAM.");

            _Script.Append("EXECUTE.");

            // CD sets the working directory first, so a relative output file path is saved there.
            _Script.Append(string.Format("CD '{0}'.", this._WorkingDirectory));
            _Script.Append(string.Format("OUTPUT SAVE OUTFILE = '{0}'.", this._OutputFile));

        }
    }
}
