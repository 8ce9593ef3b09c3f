/*
 * Generates a script that runs a regression whose variables include lists of related variable
 * names, using the JRegGP.sps macro. The constructor writes the same kind of header and INSERT
 * FILE line as the other regression macros. BuildScript then emits the call. Its main work is a
 * two-pass loop over _pvVar and _dPVVar. Each pass picks every fifth, tenth or twentieth name,
 * depending on the IDBID prefix, and cuts each picked name into a left part and an optional right
 * part. These parts become the PV/PVWGT and PVDISCRVARS/PVDISCRVARSWGT arguments. Everything else
 * comes from the base class fields and the selected analysis type.
 */
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS;
using System;
using System.Collections.Specialized;
using System.IO;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SPSSMacros
{
    public class JB_RegGPMacro : AnalyzeMacro
    {
        /// <summary>
        /// Missing-data treatment; mapped to the LDMETHOD code in BuildScript.
        /// </summary>
        private MissingDataOptionsEnum _MissingDataOption;
        /// <summary>
        /// Passed verbatim into CONTRAST, REFCAT and CATEGORIES without validation.
        /// </summary>
        private string _Contrast;
        private string _ReferenceCat;
        private string _Categories;

        //constructor for the users
        public JB_RegGPMacro(IDBMergeFile mfile, bool exludMissings, string outputFile, string workingDirectory, string nbrOfDecimals, string contrast, string refCats, string numOfCats, MissingDataOptionsEnum missingDataOption)
            : base (mfile, exludMissings, outputFile, workingDirectory, nbrOfDecimals)
        {
            _MissingDataOption = missingDataOption;
            _Contrast = contrast;
            _ReferenceCat = refCats;
            _Categories = numOfCats;
            //build the macro script header section
            _Script = new SpssScript();
            DateTime dt = DateTime.Now;
            _Script.Append(string.Format("* {0:s}.", IDBAnalyzer.Shared.Properties.Settings.Default.VersionNumber));
            _Script.Append(string.Format("* Created on {0} at {1}.", dt.ToShortDateString(), dt.ToShortTimeString()));
            _Script.Append("* Do not change anything below this comment or above the BEGIN DATA command.");
            _Script.Append("");
            string macroFile = "JRegGP.sps";
            // The path parts are concatenated with no separator added, so the SPSSMacroDirectory
            // setting has to carry its own separators.
            string sMacroLocation = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.SPSSMacroDirectory + macroFile;
            _Script.Append(string.Format("INSERT FILE=\"{0}\".", sMacroLocation));
            _Script.Append("");
        }

        protected override void BuildScript()
        {
            _Script.Append("JRegGP");
            _Script.Append(string.Format("DATAFILE=\"{0}\" /", _Infile));
            _Script.Append(string.Format("OUTCOME={0} /", _cVar));
            _Script.Append(string.Format("CONTINUOUS={0} /", _conVar));
            _Script.Append(string.Format("CATEGORICAL={0} /", _catVar));
            _Script.Append(string.Format("CONTRAST={0} /", _Contrast));
            _Script.Append(string.Format("REFCAT={0} /", _ReferenceCat));
            _Script.Append(string.Format("CATEGORIES={0} /", _Categories));

            // The two passes share one body. Pass 0 reads _pvVar and writes PV, PVWGT and
            // DISCRVARS. Pass 1 reads _dPVVar and writes PVDISCRVARS and PVDISCRVARSWGT. The
            // collections are recreated on each pass, so nothing carries over between them.
            for (int i = 0; i < 2; i++)
            {
                string[] lines = null;
                switch (i)
                {
                    case 0:
                        // Splitting on a single space means a null list throws, and an empty list
                        // gives one empty token and so no picked names. Doubled spaces create
                        // empty tokens that shift which positions are picked.
                        lines = _pvVar.Split(' ');
                        break;
                    case 1:
                        lines = _dPVVar.Split(' ');
                        break;
                }

                StringCollection AV_vars = new StringCollection();
                StringCollection AV_leftvars = new StringCollection();
                StringCollection AV_rightvars = new StringCollection();
                string rightvar = string.Empty;

                // The stride is chosen by IDBID prefix. For ESCT it also depends on the analysis
                // type's Npv being "42", and for ET on the first token of the current list
                // containing "42". Picking starts at index 1, not 0.
                if (_File.IDBID.StartsWith("N15M04")
                    || _File.IDBID.StartsWith("N06B60")
                    || (_File.IDBID.StartsWith("ESCT")
                    && LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Npv == "42")
                    || (_File.IDBID.StartsWith("ET")
                    && lines[0].Contains("42")))
                {
                    // Stride 10: with 20 tokens, indices 1 and 11 are taken, giving two names.
                    for (int j = 1; j < lines.Length; j += 10)
                    {
                        AV_vars.Add(lines[j]);
                    }
                }
                else if (_File.IDBID.StartsWith("TA")
                    || _File.IDBID.StartsWith("GE"))
                {
                    // Stride 20: with 40 tokens, indices 1 and 21 are taken.
                    for (int j = 1; j < lines.Length; j += 20)
                    {
                        AV_vars.Add(lines[j]);
                    }
                }
                else
                {
                    // Default stride 5: with 10 tokens, indices 1 and 6 are taken; with 5 tokens
                    // only index 1 is taken.
                    for (int j = 1; j < lines.Length; j += 5)
                    {
                        AV_vars.Add(lines[j]);
                    }
                }

                // For ESCT, the first two characters form the left part. The right part is the
                // rest with the last five characters removed, so "ABCDEFG12345" gives left "AB"
                // and right "CDEFG". Names shorter than seven characters make Substring throw.
                if (_File.IDBID.StartsWith("ESCT"))
                {
                    foreach (string m_sTemp in AV_vars)
                    {
                        AV_leftvars.Add(m_sTemp.Substring(0, 2));
                        rightvar = m_sTemp.Substring(2, m_sTemp.Length - 2);
                        AV_rightvars.Add(rightvar.Substring(0, rightvar.Length - 5));
                    }
                }
                else if (_File.IDBID.StartsWith("PIRLS") || _File.IDBID.StartsWith("PI"))
                {
                    // Any IDBID starting with "PI" lands here and is split the same way as ESCT.
                    foreach (string m_sTemp in AV_vars)
                    {
                        AV_leftvars.Add(m_sTemp.Substring(0, 2));
                        rightvar = m_sTemp.Substring(2, m_sTemp.Length - 2);
                        AV_rightvars.Add(rightvar.Substring(0, rightvar.Length - 5));
                    }
                }
                else if (_File.IDBID.StartsWith("ICC"))
                {
                    // For ICC prefixes, the left part is the first four characters and the right
                    // part is the next three. Characters after the seventh are dropped, and names
                    // shorter than seven characters throw.
                    foreach (string m_sTemp in AV_vars)
                    {
                        AV_leftvars.Add(m_sTemp.Substring(0, 4));
                        AV_rightvars.Add(m_sTemp.Substring(4, 3));
                    }
                }
                else
                {
                    // Every other prefix fills only the left list, so AV_rightvars stays empty and
                    // the matching weight argument is written with no value.
                    foreach (string m_sTemp in AV_vars)
                    {
                        if (_File.IDBID.StartsWith("ET") && lines[0].Contains("CM"))
                        {
                            // For ET lists whose first token contains "CM", three trailing
                            // characters are removed.
                            AV_leftvars.Add(m_sTemp.Substring(0, m_sTemp.Length - 3));
                        }
                        else if (_File.IDBID.StartsWith("ICC") || _File.IDBID.StartsWith("ICCS"))
                        {
                            int splitAt = m_sTemp.IndexOf('[');
                            AV_leftvars.Add(m_sTemp.Substring(0, m_sTemp.Length - (m_sTemp.Length - splitAt)));
                        }
                        else if (_File.IDBID.StartsWith("ESCS") || _File.IDBID.StartsWith("ESCA"))
                        {
                            // ESCS and ESCA names lose their last five characters.
                            AV_leftvars.Add(m_sTemp.Substring(0, m_sTemp.Length - 5));
                        }
                        else
                        {
                            // All remaining prefixes lose four trailing characters, so "ABCDE0102"
                            // becomes "ABCDE". Names shorter than four characters throw.
                            AV_leftvars.Add(m_sTemp.Substring(0, m_sTemp.Length - 4));

                        }
                    }
                }

                // Each part is followed by a space. Two names give "AB CD ", so the argument reads
                // "PV=AB CD  /", and an empty collection gives "PV= /".
                string strLeftAV = string.Empty, strRightAV = string.Empty;
                foreach (string o_sTemp1 in AV_leftvars)
                {
                    strLeftAV = strLeftAV + o_sTemp1 + " ";
                }
                foreach (string o_sTemp1 in AV_rightvars)
                {
                    strRightAV = strRightAV + o_sTemp1 + " ";
                }

                switch (i)
                {
                    case 0:
                        _Script.Append(string.Format("PV={0} /", strLeftAV));
                        _Script.Append(string.Format("PVWGT={0} /", strRightAV));
                        // DISCRVARS takes _dNonPVVar unchanged and is emitted only once, during
                        // pass 0.
                        _Script.Append(string.Format("DISCRVARS={0} /", _dNonPVVar));
                        break;
                    case 1:
                        _Script.Append(string.Format("PVDISCRVARS={0} /", strLeftAV));
                        _Script.Append(string.Format("PVDISCRVARSWGT={0} /", strRightAV));
                        break;
                }
            }

            // Unlike the single-value regression, RWGT, JKZONE, JKREP and KFAC are all written
            // whatever _repWeights holds.
            _Script.Append(string.Format("NPV={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Npv));

            _Script.Append(string.Format("WGVAR={0} /", _weight));
            _Script.Append(string.Format("NRWGT={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Nrwgt));

            _Script.Append(string.Format("RWGT={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Rwgt));
            _Script.Append(string.Format("JKZONE={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Jkzone));
            _Script.Append(string.Format("JKREP={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.JKrep));
            _Script.Append(string.Format("JK2TYPE={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Jk2Type));
            _Script.Append(string.Format("ALLOWNULLJK1={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Jkzone));

            _Script.Append(string.Format("EXCLUMIT={0} /", _ExcludMissing ? ("") : ("*/")));
            _Script.Append(string.Format("METHOD={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Method));

            string method = string.Empty;
            // Listwise, Pairwise and MeanSubstitution each get a code; any other enum value leaves
            // LDMETHOD empty.
            switch (_MissingDataOption)
            {
                case MissingDataOptionsEnum.Listwise:
                    method = "CR";
                    break;
                case MissingDataOptionsEnum.Pairwise:
                    method = "PW";
                    break;
                case MissingDataOptionsEnum.MeanSubstitution:
                    method = "RG";
                    break;
            }
            _Script.Append(string.Format("LDMETHOD={0} /", method));

            _Script.Append(string.Format("KFAC={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Kfac));
            // SHRTCUT is taken from the analysis type's Shrtcut and SHOWVL from its Viewcod.
            _Script.Append(string.Format("SHRTCUT={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Shrtcut));
            _Script.Append(string.Format("SHOWVL={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Viewcod));
            _Script.Append(string.Format("DIGITS={0} /", _NbrOfDecimals));
            _Script.Append(string.Format("CLEAN={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Clean));
            _Script.Append(string.Format("STRCTRY={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Strctry));

            _Script.Append(string.Format("PRTNLS={0} /", ("")));
            _Script.Append(string.Format("PRTSSCP={0} /", ("")));
            _Script.Append(string.Format("PRTK1RW={0} /", ("")));
            _Script.Append(string.Format("PRTK1Y={0} /", ("")));
            // PRTDESCSTAT receives an asterisk only when SelectedStudy equals one specific study
            // name, and an empty value for every other study.
            _Script.Append(string.Format("PRTDESCSTAT={0} /", (LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedStudy == "NAEP" ? "*" : "")));
            // The period closes the macro call begun with the JRegGP line.
            _Script.Append(".");
            _Script.Append("");

            _Script.Append(string.Format("CD \"{0}\".", _WorkingDirectory));
            _Script.Append(string.Format("OUTPUT EXPORT /CONTENTS EXPORT=VISIBLE MODELVIEWS=VISIBLE OUTFILE=\"{0}\".", _OutputFile));
        }
    }
}
