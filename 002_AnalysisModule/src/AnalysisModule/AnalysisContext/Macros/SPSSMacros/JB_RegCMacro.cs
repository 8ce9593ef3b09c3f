/*
 * Builds an SPSS syntax script that runs the JB_PVRegression macro with the independent and
 * dependent variables, weights and coding options. The constructor stores the missing-data option,
 * contrast type and category list, then writes version and run-time definitions and an insert of
 * the macro file. BuildScript appends the data-loading line and one argument line per setting,
 * reading most values from ProjectManager.Instance.SelectedAnalysisType. The replicate-weight
 * lines depend on _repWeights.
 */
using LANTENOR.IDBAnalyzer.Contracts.Exceptions;
using LANTENOR.IDBAnalyzer.Shared.DPEngine;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS;
using LANTENOR.IDBAnalyzer.Shared.Properties;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using System;

using LANTENOR.IDBAnalyzer.Contracts.Model;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SPSSMacros
{
    public class JB_RegCMacro : AnalyzeMacro
    {
        /// <summary>
        /// Captured in the constructor and read only in BuildScript to fill the student, contrast
        /// and category lines.
        /// </summary>
        private MissingDataOptionsEnum _MissingDataOption;
        private ContrastTypeOptionsEnum _ContrastType;
        private string _HiCats;

        public JB_RegCMacro(IDBMergeFile mfile, bool exludMissings, string outputFile, string workingDirectory, string nbrOfDecimals, MissingDataOptionsEnum missingDataOption, ContrastTypeOptionsEnum contrastType, string hicat)
            : base(mfile, exludMissings, outputFile, workingDirectory, nbrOfDecimals)
        {
            _MissingDataOption = missingDataOption;
            _ContrastType = contrastType;
            _HiCats = hicat;
            _Script = new SpssScript();

            var dtNow = DateTime.Now;

            _Script.Append("define !versionNumber() \"" + Settings.Default.VersionNumber + "\" !enddefine.");
            _Script.Append("define !dateAndTime() \"" + dtNow.ToShortDateString() + " " + dtNow.ToShortTimeString() + "\" !enddefine.");
            _Script.Append("!let !DATERUN = !dateAndTime");
            _Script.Append("");

            //Read in the macro.
            var macroFile = @"JB_PVRegression.SPS";

            var macroPath = System.IO.Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.SPSSMacroDirectory + macroFile;
            _Script.Append(string.Format("insert file=\"{0}\".", macroPath));

            _Script.Append("");
        }

        protected override void BuildScript()
        {
            _Script.Append("file handle infile . " + EMPTY_STR);
            _Script.Append(string.Format("get file=\"{0}\".", _Infile));
            _Script.Append(string.Format(@"AcadYr {0}", _cVar));
            // Indep and DEP are wrapped in double quotes, unlike AcadYr and Weight.
            _Script.Append(string.Format(@"Indep ""{0}""", _iVar));
            _Script.Append(string.Format(@"DEP ""{0}""", _dVar));
            _Script.Append(string.Format(@"Weight {0}", _weight));

            // Non-empty _repWeights selects RWGT and KFAC; null or empty selects JKZONE and JKREP.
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

            // DummyCoding writes U and every other contrast type writes effect. _HiCats follows on
            // its own line, quoted and ended with a period.
            _Script.Append(string.Format(@"contrast {0}", _ContrastType == ContrastTypeOptionsEnum.DummyCoding ? "U" : "effect"));
            _Script.Append(string.Format(@"""{0}"" .", _HiCats));
            _Script.Append(string.Format(@"NRWGT {0}", ProjectManager.Instance.SelectedAnalysisType.Nrwgt));
            _Script.Append(string.Format(@"EXCLMISS {0}.", _ExcludMissing ? COMPARIS_CASE : EMPTY_STR));
            _Script.Append(string.Format(@"METHOD {0}.", ProjectManager.Instance.SelectedAnalysisType.Method));
            // student gets COMPARIS_CASE only when the missing-data option is the enum's zero
            // value; anything else gives EMPTY_STR.
            _Script.Append(string.Format(@"student {0}.", (_MissingDataOption == 0 ? COMPARIS_CASE : EMPTY_STR)));
            _Script.Append(string.Format(@"VIEWCODEBOOK {0}.", ProjectManager.Instance.SelectedAnalysisType.Viewcod));
            _Script.Append(string.Format(@"NoOfDecimals {0}.", _NbrOfDecimals));
            _Script.Append(string.Format(@"CLEAN {0}.", ProjectManager.Instance.SelectedAnalysisType.Clean));
            // PL_OT.sav keeps cntry, subject, pvmean1 and pvse1. The active dataset is then
            // exported to _OutputFile, replacing any existing file.
            _Script.Append(string.Format(@"write outfile=""{0}\PL_OT.sav"" /TABLE /keep cntry subject pvmean1 pvse1.", _WorkingDirectory));
            _Script.Append(string.Format(@"SAVE TRANSLATE OUTFILE=""{0}"" /TYPE=EXCEL /REPLACE /LIST /FIRSTCASE=1.", _OutputFile));
        }
    }
}
