/*
 * Generates an SPSS syntax script that loads the JRegPC macro file and calls it for a regression
 * with a grouping variable compared by dummy or contrast coding. The constructor records the
 * missing-data option, the contrast type and the _HiCat string, then writes the comment header and
 * INSERT FILE line to a new SpssScript. BuildScript appends the macro call. It derives GROUPVAR
 * and GROUPVAR2 from the first space-separated token of _dVar, using a rule chosen by the prefix
 * of the merged file's IDBID. The remaining arguments come from base-class fields and
 * ProjectManager.Instance.SelectedAnalysisType. The script ends by changing directory and
 * exporting the output.
 */
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS;
using System;
using System.IO;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SPSSMacros
{
    public class JB_RegPCMacro : AnalyzeMacro
    {
        /// <summary>
        /// Drives LDMETHOD: listwise becomes CR, and every other option becomes RG.
        /// </summary>
        private MissingDataOptionsEnum _MissingDataOption;
        /// <summary>
        /// DummyCoding writes GVARREF=PW; any other contrast type writes PC.
        /// </summary>
        private ContrastTypeOptionsEnum _ContrastType;
        /// <summary>
        /// Written verbatim as GVARCAT.
        /// </summary>
        private string _HiCat;

        public JB_RegPCMacro(IDBMergeFile mfile, bool exludMissings, string outputFile, string workingDirectory, string nbrOfDecimals, MissingDataOptionsEnum missingDataOption, ContrastTypeOptionsEnum contrastType, string hicat)
            : base (mfile, exludMissings, outputFile, workingDirectory, nbrOfDecimals)
        {
            _MissingDataOption = missingDataOption;
            _ContrastType = contrastType;
            _HiCat = hicat;

            //build the macro script header section
            _Script = new SpssScript();
            DateTime dt = DateTime.Now;
            _Script.Append(string.Format("* {0:s}.", IDBAnalyzer.Shared.Properties.Settings.Default.VersionNumber));
            _Script.Append(string.Format("* Created on {0} at {1}.", dt.ToShortDateString(), dt.ToShortTimeString()));
            _Script.Append("* Do not change anything below this comment or above the BEGIN DATA command.");
            _Script.Append("");
            string macroFile = "JRegPC.sps";
            // Built as in the RegG macro: the folder of BaseDirectory, then the setting, then the
            // file name, joined with no added separator.
            string sMacroLocation = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.SPSSMacroDirectory + macroFile;
            _Script.Append(string.Format("INSERT FILE=\"{0}\".", sMacroLocation));
            _Script.Append("");
        }

        protected override void BuildScript()
        {
            _Script.Append("JREGPC");
            _Script.Append(string.Format("DATAFILE=\"{0}\" /", _Infile));
            _Script.Append(string.Format("OUTCOME={0} /", _cVar));
            _Script.Append(string.Format("INDEPVARS={0} /", _iVar));

            //Alter grouping variable if studies in ESCS/PIRLS/ET/ICCS
            string[] groupVariable = _dVar.Split(' ');
            // Only the first token of _dVar is used. A null _dVar throws at Split. An empty value,
            // or a token shorter than the chosen branch needs, makes Substring throw
            // ArgumentOutOfRangeException.
            string optionRight = string.Empty, optionLeft = string.Empty;
            // ESCS and PIRLS share one rule: the first two characters become GROUPVAR, and the
            // rest minus its last five characters becomes GROUPVAR2. Example: the ten-character
            // token ABCDEFGHIJ gives AB and CDE. Tokens under seven characters throw.
            if (_File.IDBID.StartsWith("ESCS"))
            {
                optionRight = groupVariable[0].Substring(0, 2);
                optionLeft = groupVariable[0].Substring(2, groupVariable[0].Length - 2);
                optionLeft = optionLeft.Substring(0, optionLeft.Length - 5);
            }
            else if (_File.IDBID.StartsWith("PIRLS") || _File.IDBID.StartsWith("PI"))
            {
                optionRight = groupVariable[0].Substring(0, 2);
                optionLeft = groupVariable[0].Substring(2, groupVariable[0].Length - 2);
                optionLeft = optionLeft.Substring(0, optionLeft.Length - 5);
            }
            else if (_File.IDBID.StartsWith("ICCS"))
            {
                optionRight = groupVariable[0].Substring(0, 4);
                optionLeft = groupVariable[0].Substring(4, 3);
            }
            else if (_File.IDBID.StartsWith("ET") && groupVariable[0].Contains("CM"))
            {
                optionRight = groupVariable[0].Substring (0, groupVariable[0].Length - 3);
            }
            else
            {
                // Default rule: drop the last four characters, so ABCDEFGHIJ gives ABCDEF, and
                // leave GROUPVAR2 empty. Tokens shorter than four characters throw.
                optionRight = groupVariable[0].Substring(0, groupVariable[0].Length - 4);
            }
            _Script.Append(string.Format("GROUPVAR={0} /", optionRight));
            // GROUPVAR2 is written even when empty, as "GROUPVAR2= /".
            _Script.Append(string.Format("GROUPVAR2={0} /", optionLeft));

            //Pairwise/contrast option
            _Script.Append(string.Format("GVARREF={0} /", _ContrastType == ContrastTypeOptionsEnum.DummyCoding ? ("PW") : ("PC")));

            //Contrast category
            _Script.Append(string.Format("GVARCAT={0} /", _HiCat));

            _Script.Append(string.Format("NPV={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Npv));
            _Script.Append(string.Format("WGVAR={0} /", _weight));
            _Script.Append(string.Format("NRWGT={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Nrwgt));

            // Unlike the RegG macro, RWGT, JKZONE, JKREP and KFAC are all written whether or not
            // replicate weights are set.
            _Script.Append(string.Format("RWGT={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Rwgt));
            _Script.Append(string.Format("JKZONE={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Jkzone));
            _Script.Append(string.Format("JKREP={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.JKrep));
            _Script.Append(string.Format("EXCLUSTAT={0} /", _ExcludMissing ? ("") : ("*/")));
            _Script.Append(string.Format("METHOD={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Method));
            _Script.Append(string.Format("LDMETHOD={0} /", _MissingDataOption == MissingDataOptionsEnum.Listwise ? ("CR") : ("RG")));

            _Script.Append(string.Format("KFAC={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Kfac));
            _Script.Append(string.Format("SHRTCUT={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Shrtcut));
            _Script.Append(string.Format("SHOWVL={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Viewcod));
            _Script.Append(string.Format("DIGITS={0} /", _NbrOfDecimals));
            _Script.Append(string.Format("CLEAN={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Clean));

            // The period ends the macro call. CD and OUTPUT EXPORT then run as ordinary commands,
            // writing the visible output to _OutputFile.
            _Script.Append(".");
            _Script.Append(string.Format("CD \"{0}\".", _WorkingDirectory));
            _Script.Append(string.Format("OUTPUT EXPORT /CONTENTS EXPORT=VISIBLE MODELVIEWS=VISIBLE OUTFILE=\"{0}\".", _OutputFile));
        }
    }
}
