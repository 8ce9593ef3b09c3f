/*
 * Builds an SPSS syntax script that runs the JB_PctileGroup macro. The constructor replaces the
 * script with a fresh one holding version and run-time definitions and an insert of the macro
 * file. BuildScript then appends the data-loading line and the macro settings, taken from
 * inherited fields and ProjectManager.Instance.SelectedAnalysisType. Which weighting lines appear
 * depends on whether replicate weights are set. The script ends by writing PL_OT.sav and exporting
 * the active dataset to Excel.
 */
using System;
using System.IO;
using LANTENOR.IDBAnalyzer.Contracts.Exceptions;
using LANTENOR.IDBAnalyzer.Shared.DPEngine;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS;
using LANTENOR.IDBAnalyzer.Shared.Properties;

using LANTENOR.IDBAnalyzer.Contracts.Model;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SPSSMacros
{
    public class JB_PctilesGMacro : JB_PercentilesMacro
    {
        public JB_PctilesGMacro(IDBMergeFile mfile, bool exludMissings, string percentiles, string outputFile, string workingDirectory, string nbrOfDecimals, bool showGraphs)
            : base(mfile, exludMissings, percentiles, outputFile, workingDirectory, nbrOfDecimals, showGraphs)
        {
            // Assigning a new script discards whatever the JB_PercentilesMacro constructor put in
            // _Script, so only this header precedes BuildScript's lines.
            _Script = new SpssScript();

            DateTime dtNow = DateTime.Now;

            _Script.Append("define !versionNumber() \"" + Settings.Default.VersionNumber + "\" !enddefine.");
            _Script.Append("define !dateAndTime() \"" + dtNow.ToShortDateString() + " " + dtNow.ToShortTimeString() + "\" !enddefine.");
            _Script.Append("!let !DATERUN = !dateAndTime"); 
            _Script.Append("");

            //Read in the macro.
            var macroFile = @"JB_PctileGroup.SPS";

            // The directory setting must supply its own leading and trailing separators, since
            // nothing is inserted between the parts.
            var macroPath = System.IO.Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.SPSSMacroDirectory + macroFile;
            _Script.Append(string.Format("insert file=\"{0}\".", macroPath));

            _Script.Append("");
        }

        protected override void BuildScript()
        {
            _Script.Append("file handle infile . " + EMPTY_STR);

            _Script.Append(string.Format("get file=\"{0}\".", _Infile));
            _Script.Append(string.Format(@"AcadYr {0}", _cVar));
            _Script.Append(string.Format(@"sortvar {0}", SortPercentiles()));
            _Script.Append(string.Format(@"AL_Score {0}", _xVar));
            _Script.Append(string.Format(@"Weight {0}", _weight));

            // With replicate weights set, RWGT and KFAC are written; otherwise JKZONE and JKREP.
            // JK2TYPE and NRWGT follow either way.
            if (_repWeights != null && _repWeights != string.Empty)
            {
                _Script.Append(string.Format(@"RWGT {0}", ProjectManager.Instance.SelectedAnalysisType.Rwgt));
                _Script.Append(string.Format(@"KFAC {0}.", ProjectManager.Instance.SelectedAnalysisType.Kfac));
            }
            else
            {
                _Script.Append(string.Format(@"JKZONE {0}", ProjectManager.Instance.SelectedAnalysisType.Jkzone));
                _Script.Append(string.Format(@"JKREP {0}", ProjectManager.Instance.SelectedAnalysisType.JKrep));
            }

            _Script.Append(string.Format(@"JK2TYPE {0}.", ProjectManager.Instance.SelectedAnalysisType.Jk2Type));

            _Script.Append(string.Format(@"NRWGT {0}", ProjectManager.Instance.SelectedAnalysisType.Nrwgt));
            _Script.Append(string.Format(@"EXCLMISS {0}.", _ExcludMissing ? COMPARIS_CASE : EMPTY_STR));

            _Script.Append(string.Format(@"METHOD {0}.", ProjectManager.Instance.SelectedAnalysisType.Method));
            _Script.Append(string.Format(@"VIEWCODEBOOK {0}.", ProjectManager.Instance.SelectedAnalysisType.Viewcod));
            _Script.Append(string.Format(@"NoOfDecimals {0}.", _NbrOfDecimals));
            _Script.Append(string.Format(@"CLEAN {0}.", ProjectManager.Instance.SelectedAnalysisType.Clean));
            _Script.Append(string.Format(@"hard {0}.", ProjectManager.Instance.SelectedAnalysisType.Strctry));
            // Here FinalRep and curves come after the save line, and FinalRep depends only on
            // whether the study is TALIS.
            _Script.Append("end repea .");
            _Script.Append("save outfile=* /drop weight jkz1.");
            _Script.Append(string.Format(@"FinalRep {0}.", ProjectManager.Instance.SelectedStudy == IDBConstants.TALIS ? EMPTY_STR : COMPARIS_CASE));
            // curves gets COMPARIS_CASE only when graphs are on and the method is not the normal
            // one; otherwise EMPTY_STR.
            _Script.Append(string.Format(@"curves {0} .", !_showGraphs || _File.SelectedAnalysisType.Method == NORMAL_METHOD_COMMENT ? EMPTY_STR : COMPARIS_CASE));
            _Script.Append(string.Format(@"write outfile=""{0}\PL_OT.sav"" /TABLE /keep cntry subject pvmean1 pvse1.", _WorkingDirectory));
            _Script.Append(string.Format(@"SAVE TRANSLATE OUTFILE=""{0}"" /TYPE=EXCEL /REPLACE /LIST /FIRSTCASE=1.", _OutputFile));
        }
    }
}
