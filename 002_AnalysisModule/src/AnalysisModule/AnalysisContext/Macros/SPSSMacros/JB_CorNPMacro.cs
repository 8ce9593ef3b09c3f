/*
 * Builds the SPSS syntax for the jb_correlationNP macro. The constructor keeps the missing-data
 * option and writes a header with version and time, followed by an insert of the macro definition
 * file. BuildScript appends the macro call with _Infile, _cVar and _xVar. It chooses between
 * replication-weight and jackknife-zone arguments by whether _repWeights is set, and fills the
 * rest from the selected analysis type. The script ends with a restore, a cd and an output save.
 */
using System;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS;
using LANTENOR.IDBAnalyzer.Contracts.Enums;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SPSSMacros
{
	public class JB_CorNPMacro : AnalyzeMacro
	{
        /// <summary>
        /// Only Pairwise turns into /missing = 'Y'; every other option gives 'N'.
        /// </summary>
        private MissingDataOptionsEnum _missingDataOption;
        public JB_CorNPMacro(IDBMergeFile mfile, bool exludMissings, string outputFile, string workingDirectory, string nbrOfDecimals, MissingDataOptionsEnum missingDataOption)
            : base(mfile, exludMissings, outputFile, workingDirectory, nbrOfDecimals)
		{
            _missingDataOption = missingDataOption;
		
			_Script = new SpssScript();
			DateTime dt = DateTime.Now;
			_Script.Append("* IEA BTA Version " + Shared.Properties.Settings.Default.VersionNumber + ".");
			_Script.Append("* " + dt.ToShortDateString() + " time: " + dt.ToShortTimeString());
			_Script.Append("");
            _Script.Append("");
            string macroFileName = "JB_correlationNP.macro.sps";
            // The SPSSMacroDirectory setting is appended directly to the directory returned by
            // GetDirectoryName. It therefore needs a leading and a trailing path separator.
            string macroPath = System.IO.Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.SPSSMacroDirectory + macroFileName;

            _Script.Append(string.Format("insert file=\"{0}\".", macroPath));
            _Script.Append("");
		}

		/// <summary>
		/// Appends to the script started in the constructor. The multi-line jb_correlationNP
		/// command ends only at the "." line.
		/// </summary>
		protected override void BuildScript()
		{
			_Script.Append("* run correlation macro.");
            _Script.Append(string.Format("jb_correlationNP datafile = '{0}'", _Infile));
			_Script.Append(string.Format("/pvVar = '{0}'", _cVar));
			_Script.Append(string.Format("/xVar = '{0}'", _xVar));
            _Script.Append(string.Format("/studyweight = '{0}'", _weight));
            // When _repWeights holds text, /rwgt and /kfac are written. For null or an empty
            // string, /jkzone and /jkrep are written instead.
            if ((_repWeights != null) && (_repWeights != string.Empty))
            {
                _Script.Append(string.Format("/rwgt = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Rwgt));
                _Script.Append(string.Format("/kfac = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Kfac));
            }
            else
            {
                _Script.Append(string.Format("/jkzone = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Jkzone));
                _Script.Append(string.Format("/jkrep = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.JKrep));
            }
            _Script.Append(string.Format("/jktype = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Jk2Type));
			// /jkzones carries the same Jkzone value on every path, including when the /jkzone
			// argument was not written.
			_Script.Append(string.Format("/jkzones = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Jkzone));
			_Script.Append(string.Format("/nrwgt = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Nrwgt));
			_Script.Append(string.Format("/excludemiss = '{0}'", (_ExcludMissing ? "Y" : "N")));
			_Script.Append(string.Format("/strctry = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Strctry));
			_Script.Append(string.Format("/method = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Method));
			_Script.Append(string.Format("/missing = '{0}'", (_missingDataOption == MissingDataOptionsEnum.Pairwise ? "Y" : "N")));
			_Script.Append(string.Format("/viewcode = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Viewcod));
			_Script.Append(string.Format("/nbrOfDecimals = '{0}'", _NbrOfDecimals));
			_Script.Append(string.Format("/clean = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Clean));
		    // The /iea flag is 'N' only for the study "ICCS"; any other study, empty included,
		    // gives 'Y'.
		    _Script.Append(string.Format("/iea = '{0}'", (IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedStudy == "ICCS" ? "N" : "Y")));
			_Script.Append(".");
		    // The closing steps are restore, a cd into _WorkingDirectory, and saving the output
		    // viewer to _OutputFile, in that order.
		    _Script.Append("restore.");
			_Script.Append(string.Format("cd '{0}'.", _WorkingDirectory));
			_Script.Append(string.Format("output save outfile='{0}'.", _OutputFile));
		}
	}
}
