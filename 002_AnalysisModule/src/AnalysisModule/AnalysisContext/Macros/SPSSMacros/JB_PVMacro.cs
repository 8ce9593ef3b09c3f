/*
 * Builds the text of an SPSS syntax script that runs the JB_PVExtraction macro. The constructor
 * writes version and run-time macro definitions and an insert of the macro file. BuildScript then
 * appends the data-loading lines. It also splits the space-separated _pvVar list and picks tokens
 * at a fixed stride chosen by the study prefix of _File.IDBID. Each picked token is cut into a
 * country code and, for some studies, a subject code. Most other settings are read from
 * ProjectManager.Instance.SelectedAnalysisType when BuildScript runs.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using LANTENOR.IDBAnalyzer.Contracts.Exceptions;
using LANTENOR.IDBAnalyzer.Shared.DPEngine;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS;
using LANTENOR.IDBAnalyzer.Shared.Properties;
using LANTENOR.IDBAnalyzer.Contracts.Helper;
using LANTENOR.IDBAnalyzer.Contracts.Model;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SPSSMacros
{
    public class JB_PVMacro : AnalyzeMacro
    {
        /// <summary>
        /// Set once in the constructor and read only when the method is not the normal one, to fill
        /// the curves line.
        /// </summary>
        private bool _ShowGraphs;

        public JB_PVMacro(IDBMergeFile mfile, bool exludMissings, string outputFile, string workingDirectory, string nbrOfDecimals, bool showGraphs)
            : base(mfile, exludMissings, outputFile, workingDirectory, nbrOfDecimals)
        {
            _Script = new SpssScript();

            var dtNow = DateTime.Now;

            _Script.Append("define !versionNumber() \"" + Settings.Default.VersionNumber + "\" !enddefine.");
            // The timestamp uses the current culture's short formats and is fixed when this object
            // is created.
            _Script.Append("define !dateAndTime() \"" + dtNow.ToShortDateString() + " " + dtNow.ToShortTimeString() + "\" !enddefine.");
            _Script.Append("!let !DATERUN = !dateAndTime");
            _Script.Append("");

            //Read in the macro.
            var macroFile = @"JB_PVExtraction.SPS";

            // GetDirectoryName drops the base directory's trailing separator, and the parts are
            // joined with nothing between them. The SPSSMacroDirectory setting must therefore
            // begin and end with a path separator.
            var macroPath = System.IO.Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.SPSSMacroDirectory + macroFile;
            _Script.Append(string.Format("insert file=\"{0}\".", macroPath));

            _Script.Append("");

            _ShowGraphs = showGraphs;
        }

        protected override void BuildScript()
        {
            _Script.Append("file handle infile . " + EMPTY_STR);

            _Script.Append(string.Format("get file=\"{0}\".", _Infile));

            _Script.Append(string.Format(@"AcadYr {0}", _cVar));
            _Script.Append(string.Format(@"Almanac1 {0}", _almanacVar));

            var analysisVars = _pvVar.Split(' ');

            StringCollection countryCodes;
            var pvParams = new StringCollection();
            countryCodes = new StringCollection();
            var descriptor = string.Empty;

            var codesWithSubjects = new StringCollection();

            // && binds tighter than ||. PIRLS and PIRLS_INITIAL IDs always take this branch, while
            // TIMSS and ICCS2009 IDs take it only when the first token contains
            // NATION_KNOWLEDGE_STR.
            if (_File.IDBID.StartsWith(IDBConstants.PIRLS) ||
                _File.IDBID.StartsWith(IDBConstants.PIRLS_INITIAL) ||
                _File.IDBID.StartsWith(IDBConstants.TIMSS) &&
                analysisVars[0].Contains(NATION_KNOWLEDGE_STR) ||
                _File.IDBID.StartsWith(IDBConstants.ICCS2009) &&
                analysisVars[0].Contains(NATION_KNOWLEDGE_STR))
            {
                // Picking starts at index 1. With 25 tokens, a stride of 10 gives 1, 11 and 21. A
                // stride of 20 gives 1 and 21, and a stride of 5 gives 1, 6, 11, 16 and 21.
                for (var j = 1; j < analysisVars.Length; j += 10)
                {
                    codesWithSubjects.Add(analysisVars[j]);
                }
            }
            else
                if (_File.IDBID.StartsWith(IDBConstants.TIMSS_INITIAL) ||
                    _File.IDBID.StartsWith(IDBConstants.ICCS_INITIAL))
            {
                for (var j = 1; j < analysisVars.Length; j += 20)
                {
                    codesWithSubjects.Add(analysisVars[j]);
                }
            }
            else
                for (var j = 1; j < analysisVars.Length; j += 5)
                {
                    codesWithSubjects.Add(analysisVars[j]);
                }
            // The country code is the first two characters, and the subject is the rest minus its
            // last five. A 12-character token gives code 0–1 and subject 2–6. Tokens under seven
            // characters make Substring throw.
            if (_File.IDBID.StartsWith(IDBConstants.ICCS2009))
            {
                foreach (var codesWithSubject in codesWithSubjects)
                {
                    countryCodes.Add(codesWithSubject.Substring(0, 2));

                    descriptor = codesWithSubject.Substring(2, codesWithSubject.Length - 2);

                    pvParams.Add(descriptor.Substring(0, descriptor.Length - 5));
                }
            }
            else if (_File.IDBID.StartsWith(IDBConstants.ICCS2016) || _File.IDBID.StartsWith(IDBConstants.ICCS2016_BOOSTER))
            {
                // Same two-character code and five-character trim as the ICCS2009 branch.
                foreach (var codesWithSubject in codesWithSubjects)
                {
                    countryCodes.Add(codesWithSubject.Substring(0, 2));

                    descriptor = codesWithSubject.Substring(2, codesWithSubject.Length - 2);

                    pvParams.Add(descriptor.Substring(0, descriptor.Length - 5));
                }
            }
            else
                if (_File.IDBID.StartsWith(IDBConstants.ICILS))
            {
                // The country code is the first four characters and the subject is exactly the
                // next three, so tokens need at least seven characters.
                foreach (var codesWithSubject in codesWithSubjects)
                {
                    countryCodes.Add(codesWithSubject.Substring(0, 4));

                    pvParams.Add(codesWithSubject.Substring(4, 3));
                }
            }
            else
                    foreach (var codesWithSubject in codesWithSubjects)
                    {
                        // Only country codes are taken here, so pvParams stays empty and the
                        // Subject line gets no values. The first matching check decides how many
                        // characters are cut.
                        if (_File.IDBID.StartsWith(IDBConstants.PIRLS) && analysisVars[0].Contains(NATION_KNOWLEDGE_STR))
                        {
                            countryCodes.Add(codesWithSubject.Substring(0, codesWithSubject.Length - 3));

                        }
                        else
                            if (_File.IDBID.StartsWith(IDBConstants.TIMSS_INITIAL) || _File.IDBID.StartsWith(IDBConstants.TIMSS))
                            {
                                // Length - (Length - index) equals index, so the code is
                                // everything before the first '['. A token without '[' gives -1
                                // and Substring throws.
                                var lastIndex = codesWithSubject.IndexOf('[');

                                countryCodes.Add(codesWithSubject.Substring(0, codesWithSubject.Length - (codesWithSubject.Length - lastIndex)));
                            }
                            else
                                if (_File.IDBID.StartsWith(IDBConstants.TIMSS) || _File.IDBID.StartsWith(IDBConstants.ICCS))
                                {
                                    // Remaining ICCS IDs drop five trailing characters; every
                                    // other study drops four.
                                    countryCodes.Add(codesWithSubject.Substring(0, codesWithSubject.Length - 5));
                                }
                                else
                                {
                                    countryCodes.Add(codesWithSubject.Substring(0, codesWithSubject.Length - 4));
                                }
                    }
            {
                // This bare block always runs and only scopes its locals. Every item gets
                // quote-comma-quote appended, so AB and CD become AB","CD"," with a trailing
                // separator.
                var strCntry = string.Empty;
                foreach (var item in countryCodes)
                {
                    strCntry = strCntry + item + "\",\"";
                }

                var subjects = string.Empty;
                foreach (var item in pvParams)
                {
                    subjects = subjects + item + "\",\"";
                }
                _Script.Append(string.Format(@"Cntry {0}", strCntry));

                _Script.Append(string.Format(@"Subject {0}", subjects));
                _Script.Append(string.Format(@"NPPV {0}.", ProjectManager.Instance.SelectedAnalysisType.Npv));
                _Script.Append(string.Format(@"Weight {0}", _weight));
                _Script.Append(string.Format(@"NRWGT {0}.", ProjectManager.Instance.SelectedAnalysisType.Nrwgt));
                _Script.Append(string.Format(@"RWGT {0}", ProjectManager.Instance.SelectedAnalysisType.Rwgt));
                _Script.Append(string.Format(@"JKZONE {0}", ProjectManager.Instance.SelectedAnalysisType.Jkzone));
                _Script.Append(string.Format(@"JKREP {0}", ProjectManager.Instance.SelectedAnalysisType.JKrep));
                _Script.Append(string.Format(@"JK2TYPE {0}.", ProjectManager.Instance.SelectedAnalysisType.Jk2Type));
                _Script.Append(string.Format(@"DEFINERANGE JKZONE[i] 1 {0} by 1.", ProjectManager.Instance.SelectedAnalysisType.Jkzone));
                // EXCLMISS gets COMPARIS_CASE when missing values are excluded, else EMPTY_STR.
                // FinalRep and curves below follow the same pattern.
                _Script.Append(string.Format(@"EXCLMISS {0}.", _ExcludMissing ? COMPARIS_CASE : EMPTY_STR));
                _Script.Append(string.Format(@"METHOD {0}.", ProjectManager.Instance.SelectedAnalysisType.Method));
                _Script.Append(string.Format(@"KFAC {0}.", ProjectManager.Instance.SelectedAnalysisType.Kfac));
                _Script.Append(string.Format(@"SHORTCUT {0}.", ProjectManager.Instance.SelectedAnalysisType.Shrtcut));
                _Script.Append(string.Format(@"VIEWCODEBOOK {0}.", ProjectManager.Instance.SelectedAnalysisType.Viewcod));
                _Script.Append(string.Format(@"NoOfDecimals {0}.", _NbrOfDecimals));
                _Script.Append(string.Format(@"CLEAN {0}.", ProjectManager.Instance.SelectedAnalysisType.Clean));
                _Script.Append(string.Format(@"hard {0}.", ProjectManager.Instance.SelectedAnalysisType.Strctry));
                // FinalRep is empty for the normal method or the TALIS study. The method is read
                // from _File here, not from ProjectManager.
                _Script.Append(string.Format(@"FinalRep {0}.", _File.SelectedAnalysisType.Method == NORMAL_METHOD_COMMENT || ProjectManager.Instance.SelectedStudy == IDBConstants.TALIS ? EMPTY_STR : COMPARIS_CASE));

                // The normal method gets two fixed lines instead of curves, so _ShowGraphs has no
                // effect for it.
                if (_File.SelectedAnalysisType.Method == NORMAL_METHOD_COMMENT)
                {
                    _Script.Append(@"fmt plus.");
                    _Script.Append(@"cab km.");
                }
                else
                {
                    _Script.Append(string.Format(@"curves ""{0}""  .", _ShowGraphs ? COMPARIS_CASE : EMPTY_STR));
                }

                _Script.Append("end repea .");
                _Script.Append("save outfile=* /drop weight jkz1.");

                // PL_OT.sav keeps only cntry, subject, pvmean1 and pvse1. The active dataset is
                // then exported to _OutputFile as Excel, replacing any existing file.
                _Script.Append(string.Format(@"write outfile=""{0}\PL_OT.sav"" /TABLE /keep cntry subject pvmean1 pvse1.", _WorkingDirectory));
                _Script.Append(string.Format(@"SAVE TRANSLATE OUTFILE=""{0}"" /TYPE=EXCEL /REPLACE /LIST /FIRSTCASE=1.", _OutputFile));
            }
        }
    }
}
