/*
 * Generates a script that runs a single-outcome regression on the independent variables held in
 * _iVar, using the JReg.sps macro. The constructor writes an asterisk comment header and an INSERT
 * FILE line for the macro. BuildScript appends the call, filled from base class fields and the
 * analysis type selected on the ProjectManager singleton, followed by a directory change and an
 * output export.
 */
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS;
using System;
using System.IO;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SPSSMacros
{
    public class JB_RegMacro : AnalyzeMacro
    {
        /// <summary>
        /// Only Listwise is distinguished in BuildScript; every other value is treated alike.
        /// </summary>
        private MissingDataOptionsEnum _MissingDataOption;

        public JB_RegMacro(IDBMergeFile mfile, bool exludMissings, string outputFile, string workingDirectory, string nbrOfDecimals, MissingDataOptionsEnum missingDataOption)
            : base (mfile, exludMissings, outputFile, workingDirectory, nbrOfDecimals)
        {
            _MissingDataOption = missingDataOption;
            //build the macro script header section
            _Script = new SpssScript();
            DateTime dt = DateTime.Now;
            _Script.Append(string.Format("* {0:s}.", IDBAnalyzer.Shared.Properties.Settings.Default.VersionNumber));
            _Script.Append(string.Format("* Created on {0} at {1}.", dt.ToShortDateString(), dt.ToShortTimeString()));
            _Script.Append("* Do not change anything below this comment or above the BEGIN DATA command.");
            _Script.Append("");
            string macroFile = "JReg.sps";
            // No separator is inserted between the parts, so the SPSSMacroDirectory setting must
            // provide it.
            string sMacroLocation = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.SPSSMacroDirectory + macroFile;
            _Script.Append(string.Format("INSERT FILE=\"{0}\".", sMacroLocation));
            _Script.Append("");
        }

        protected override void BuildScript()
        {
            // The macro name goes on its own line and is followed by NAME=value / arguments; only
            // DATAFILE is quoted.
            _Script.Append("JREG");
            _Script.Append(string.Format("DATAFILE=\"{0}\" /", _Infile));
            _Script.Append(string.Format("OUTCOME={0} /", _cVar));
            _Script.Append(string.Format("INDEPVARS={0} /", _iVar));
            _Script.Append(string.Format("WEVAR={0} /", _dVar));
            _Script.Append(string.Format("WGVAR={0} /", _weight));
            
            // A non-empty _repWeights selects RWGT and KFAC; a null or empty one selects JKZONE
            // and JKREP. Exactly one pair is written.
            if (_repWeights != null && _repWeights != string.Empty)
            {
                _Script.Append(string.Format("RWGT={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Rwgt));
                _Script.Append(string.Format("KFAC={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Kfac));
            }
            else
            {
                _Script.Append(string.Format("JKZONE={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Jkzone));
                _Script.Append(string.Format("JKREP={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.JKrep));
            }
            

            _Script.Append(string.Format("NRWGT={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Nrwgt));
            _Script.Append(string.Format("EXCLUSTAT={0} /", _ExcludMissing ? ("") : ("*/")));
            _Script.Append(string.Format("METHOD={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Method));
            // Listwise gives "CR". Pairwise, MeanSubstitution and any other value all give "RG".
            _Script.Append(string.Format("LDMETHOD={0} /", _MissingDataOption == MissingDataOptionsEnum.Listwise ? ("CR") : ("RG")));
            _Script.Append(string.Format("SHOWVL={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Viewcod));
            _Script.Append(string.Format("DIGITS={0} /", _NbrOfDecimals));
            _Script.Append(string.Format("CLEAN={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Clean));

            // The period ends the macro call; unlike the other regression macros, no blank line
            // follows before CD.
            _Script.Append(".");
            _Script.Append(string.Format("CD \"{0}\".", _WorkingDirectory));
            _Script.Append(string.Format("OUTPUT EXPORT /CONTENTS EXPORT=VISIBLE MODELVIEWS=VISIBLE OUTFILE=\"{0}\".", _OutputFile));
        }
    }
}
