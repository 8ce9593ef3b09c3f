/*
 * Builds the SPSS syntax for the jb_correlationP macro. The constructor stores the missing-data
 * option and writes a header plus an insert of the macro file. BuildScript samples tokens of
 * _pvVar at a fixed stride chosen by the IDBID prefix. It cuts each sampled token into a prefix,
 * and for some studies into subject letters, using IDBID-specific substring rules. Each list is
 * joined into one quoted argument with "',value '" between items, and the remaining arguments come
 * from the selected analysis type.
 */
using System;
using System.Collections.Specialized;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS;
using LANTENOR.IDBAnalyzer.Contracts.Enums;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SPSSMacros
{
	public class JB_CorPMacro : AnalyzeMacro
	{
        /// <summary>
        /// The macro receives /missing = 'Y' only when this option is Pairwise.
        /// </summary>
        private MissingDataOptionsEnum _missingDataOption;
        public JB_CorPMacro(IDBMergeFile mfile, bool exludMissings, string outputFile, string workingDirectory, string nbrOfDecimals, MissingDataOptionsEnum missingDataOption)
            : base(mfile, exludMissings, outputFile, workingDirectory, nbrOfDecimals)
		{
            _missingDataOption = missingDataOption;
			_Script = new SpssScript();
			DateTime dt = DateTime.Now;
			_Script.Append("* IEA BTA Version " + Shared.Properties.Settings.Default.VersionNumber + ".");
			_Script.Append("* " + dt.ToShortDateString() + " time: " + dt.ToShortTimeString());
			_Script.Append("");
            _Script.Append("");
            string macroFileName = "JB_correlationP.macro.sps";
            string macroPath = System.IO.Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.SPSSMacroDirectory + macroFileName;

            _Script.Append(string.Format("insert file=\"{0}\".", macroPath));
            _Script.Append("");

			
		}

        /// <summary>
        /// Appends the jb_correlationP call to the script begun in the constructor. The lone "."
        /// line near the end closes the command.
        /// </summary>
        protected override void BuildScript()
		{
			_Script.Append("* run P correlation macro.");

			_Script.Append(string.Format("jb_correlationP datafile = '{0}'", _Infile));
			_Script.Append(string.Format("/pvVar = '{0}'", _cVar));
			_Script.Append(string.Format("/xVar = '{0}'", _xVar));
			// Tokens of _pvVar split on single spaces. Consecutive spaces produce empty tokens,
			// and those shift the sampled positions below.
			string[] arrsplitted = _pvVar.Split(' ');

			StringCollection achsPrefix;
			StringCollection achsArrs = new StringCollection();
			achsPrefix = new StringCollection();
            StringCollection achsLettersOfSubject = new StringCollection();
            string achsEndingCharacter = string.Empty;

				// The stride is 10 for these IDBIDs, 20 for CIVIC/CL and 5 otherwise, always
				// starting at index 1. For example, 25 tokens with stride 5 give indices 1, 6, 11,
				// 16 and 21. A _pvVar with one token samples nothing.
				if (_File.IDBID.StartsWith("LANGUAGE")
				    || _File.IDBID.StartsWith("PISA")
				    || ((_File.IDBID.StartsWith("PRLSTLM")) && (arrsplitted[0].Contains("EOD")))
				    || ((_File.IDBID.StartsWith("PIRLS")) && (arrsplitted[0].Contains("EOD"))))
				{
				    for (int ix = 1; ix < arrsplitted.Length; ix += 10)
				    {
				        achsArrs.Add(arrsplitted[ix]);
				    }
				}
				else if (_File.IDBID.StartsWith("CIVIC") || _File.IDBID.StartsWith("CL"))
				{
				    for (int ix = 1; ix < arrsplitted.Length; ix += 20)
				    {
				        achsArrs.Add(arrsplitted[ix]);
				    }
				}
				else
				{
				    for (int ix = 1; ix < arrsplitted.Length; ix += 5)
				    {
				        achsArrs.Add(arrsplitted[ix]);
				    }
				}

			string achvPrefix1;
			string achvPrefix2;
			// Only the TEDS, MATH200/MATH300 and SCIENCE branches fill achsLettersOfSubject. For
			// all other IDBIDs /prefix2 is written as ''.
			if (_File.IDBID.StartsWith("TEDS"))
			{
				foreach (string s in achsArrs)
				{
				    // The prefix is the first two characters, and the subject letters are the rest
				    // minus their last five characters. For example, a 10-character token gives
				    // the letters at positions 2 to 4. Tokens shorter than 7 characters throw.
				    achsPrefix.Add(s.Substring(0, 2));
				    achsEndingCharacter = s.Substring(2, s.Length - 2);
				    achsLettersOfSubject.Add(achsEndingCharacter.Substring(0, achsEndingCharacter.Length - 5));
				}
			}
			else if (_File.IDBID.StartsWith("MATH200") || _File.IDBID.StartsWith("MATH300"))
			{
				foreach (string s in achsArrs)
				{
				    achsPrefix.Add(s.Substring(0, 2));
				    achsEndingCharacter = s.Substring(2, s.Length - 2);
				    achsLettersOfSubject.Add(achsEndingCharacter.Substring(0, achsEndingCharacter.Length - 5));
				}
			}
			else if (_File.IDBID.StartsWith("SCIENCE"))
			{
				foreach (string s in achsArrs)
				{
				    // Fixed positions: the prefix is characters 0–3 and the letters are characters
				    // 4–6, so every sampled token needs at least 7 characters.
				    achsPrefix.Add(s.Substring(0, 4));
				    achsLettersOfSubject.Add(s.Substring(4, 3));
				}
			}					
			else
			{
				foreach (string achs in achsArrs)
				{
					// The "_M" test looks at the first token of _pvVar, not at the sampled token,
					// so it selects the same rule for every element.
					if (_File.IDBID.StartsWith("PRLSTLM") && (arrsplitted[0].Contains("_M")))
					{
					    achsPrefix.Add(achs.Substring(0, achs.Length - 3));
					}
						
					else if (_File.IDBID.StartsWith("CIVIC") || _File.IDBID.StartsWith("CL"))
					{	
						int aint = achs.IndexOf('[');
						// Length - (Length - aint) reduces to aint, keeping the text before the
						// first '['. A token with no '[' gives -1, and Substring throws.
						achsPrefix.Add(achs.Substring(0, achs.Length - (achs.Length - aint)));
					}
					else if (_File.IDBID.StartsWith("PIRLS") || _File.IDBID.StartsWith("TEDS"))
					{
					    // Drops five trailing characters; the default branch below drops four.
					    achsPrefix.Add(achs.Substring(0, achs.Length - 5));
					}
					else
					{
					    achsPrefix.Add(achs.Substring(0, achs.Length - 4));
					}
				}
			}
				
			achvPrefix1 = string.Empty;
			foreach (string s in achsPrefix)
			{
			    // Each item is followed by the separator, so for prefixes "A" and "B" this builds
			    // "A',value 'B',value '". Wrapped by the format below, that becomes /prefix1 =
			    // 'A',value 'B',value ''.
			    achvPrefix1 += s + "',value '";
			}
				
			achvPrefix2 = string.Empty;
			foreach (string s in achsLettersOfSubject)
			{
			    achvPrefix2 += s + "',value '";
			}

			// An empty list leaves the string empty, which produces /prefix1 = ''.
			_Script.Append(string.Format("/prefix1 = '{0}'", achvPrefix1));
			_Script.Append(string.Format("/prefix2 = '{0}'", achvPrefix2));

			_Script.Append(string.Format("/npv = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Npv));
			_Script.Append(string.Format("/studyweight = '{0}'", _weight));
            _Script.Append(string.Format("/nrwgt = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Nrwgt));
            _Script.Append(string.Format("/rwgt = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Rwgt));
            _Script.Append(string.Format("/jkzone = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Jkzone));
            _Script.Append(string.Format("/jkrep = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.JKrep));
            _Script.Append(string.Format("/jktype = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Jk2Type));
            _Script.Append(string.Format("/jkzones = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Jkzone));
            _Script.Append(string.Format("/excludemiss = '{0}'", (_ExcludMissing ? "Y" : "N")));
            _Script.Append(string.Format("/strctry = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Strctry));
            _Script.Append(string.Format("/method = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Method));
            _Script.Append(string.Format("/missing = '{0}'", (_missingDataOption == MissingDataOptionsEnum.Pairwise ? "Y" : "N")));
            _Script.Append(string.Format("/kfac = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Kfac));
            _Script.Append(string.Format("/shrtcut = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Shrtcut));
            _Script.Append(string.Format("/viewcode = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Viewcod));
            _Script.Append(string.Format("/nbrOfDecimals = '{0}'", _NbrOfDecimals));
            _Script.Append(string.Format("/clean = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Clean));
            // 'N' only when the selected study is "ICCS".
            _Script.Append(string.Format("/iea = '{0}'", (IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedStudy == "ICCS" ? "N" : "Y")));
            _Script.Append(".");
            // restore, then cd into _WorkingDirectory, then save the output to _OutputFile.
            _Script.Append("restore.");
            _Script.Append(string.Format("cd '{0}'.", _WorkingDirectory));
            _Script.Append(string.Format("output save outfile='{0}'.", _OutputFile));
        }
    }
}
