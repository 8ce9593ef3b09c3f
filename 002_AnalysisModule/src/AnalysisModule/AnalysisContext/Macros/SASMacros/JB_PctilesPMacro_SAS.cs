/*
 * Builds, as text, a SAS program whose banner names percentiles of non-multi categorical group
 * orders. The constructor starts a new SasScript with the shared header. BuildScript then appends
 * %LET settings, and among them are two lists derived from _pvVar. The first list comes from
 * taking every 5th, 10th or 20th space-separated token, chosen by the _File.IDBID prefix. That
 * list is cut per prefix into short names (pvSimple) and level parts (pvlevels). The percentile
 * list comes from SortPercentiles in JB_PercentilesMacro.
 */
#region Using Directives

using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SAS;
using LANTENOR.IDBAnalyzer.Shared.Properties;

using System;
using System.Collections.Specialized;
using System.IO;

#endregion  Using Directives

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SASMacros
{
	public  class JB_PctilesPMacro_SAS:JB_PercentilesMacro
	{
		#region Constructors
		/// <summary>
		/// After the base constructor stores the percentiles and graph flag, _Script is replaced,
		/// which discards anything it held before.
		/// </summary>
		public  JB_PctilesPMacro_SAS(IDBMergeFile mfile, bool exludMissings, string percentiles, string outputFile, string workingDirectory, string nbrOfDecimals, bool showGraphs):base(mfile, exludMissings, percentiles, outputFile, workingDirectory, nbrOfDecimals, showGraphs)
		{
			_Script = new SasScript();
			var start  = System.DateTime.Now ;
			_Script.Append($@"*VERSION   {Settings.Default.VersionNumber};");
			_Script.Append($@"*CREATED   {start.ToShortDateString()} {start.ToShortTimeString()};");
			_Script.Append(@"* REFERENCES TO MACRO FILES            ;");
			_Script.Append(@"* ------------------------------------;");
			// The macro folder path joins the base folder, without its trailing separator, to
			// SASMacroDirectory exactly as configured.
			string macroDirectory          = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.SASMacroDirectory;
			_Script.Append(@"LIBNAME    STRCMAC   (");
			_Script.Append($@"         ""{macroDirectory}"");"   );
			_Script.Append(@"*******************************;"   );
			_Script.Append(@"OPTIONS NOSOURCE NODATE NONUMBER PAGENO=MIN;"  );
			_Script.Append($@"%global gInputDir; %let gInputDir = {Path.GetDirectoryName(_Infile)};"   );
			_Script.Append(@"*******************************;"   );
			_Script.Append(@"%global gOutputDir;"   );
			_Script.Append($@"%let gOutputDir = {_WorkingDirectory};"   );
			_Script.Append(@"*******************************;"   );
			_Script.Append(@"OPTIONS SORTSIZE=MAX;"  );
			_Script.Append(@"*******************************;"   );
			_Script.Append(@"ODS _ALL_CLOSE;"   );
			_Script.Append(@"* ------------------------------------;");
		}

		#endregion  Constructors

		#region Methods

		protected override void BuildScript()
		{
			// Appends to the script the constructor opened, so call it only after construction.
			// The per-prefix token handling here matches the proportions macro step for step.
			_Script.Append(@"/* Percentiles of non-multi categorical group (sub-population) Orders with SAE */;");
			_Script.Append(@"*******************************;"   );
			_Script.Append($@"%LET indFile = {Path.GetFileNameWithoutExtension(_Infile)};"   );
			_Script.Append($@"%LET caseVar = IDBID;"   );
			_Script.Append($@"%LET par1    = PF3;"   );
			_Script.Append(@"*;"   );
			_Script.Append($@"%LET outFile = {_OutputFile};"   );
			
 // Splitting on single spaces keeps empty tokens, and those still count toward the stride.
 // pvVar[0] is read below, and with an empty _pvVar it is an empty string.
 _Script.Append(string.Format($@"%LET fvVar   = {_cVar};")); _Script.Append(string.Format($@"%LET realmVar = {(_ExcludMissing ? true : false)};")); _Script.Append(string.Format($@"%let _strct = {ProjectManager.Instance.SelectedAnalysisType.Strctry};")); var pvVar = _pvVar.Split(' ');
			StringCollection pvSplit = new StringCollection();

			string sName = Convert.ToString(string.Empty);

			// The stride is 10 for NVS1 and ALL_, and also for PIA3 or AAL0 when the first token
			// contains V11. It is 20 for IEA1 and 5 otherwise. Starting at index 1 with stride 5
			// over 12 tokens picks indexes 1, 6 and 11.
			if (_File.IDBID.StartsWith("NVS1") || (_File.IDBID.StartsWith("ALL_") ||
				(_File.IDBID.StartsWith("PIA3") && pvVar[0].Contains("V11")) ||
				(_File.IDBID.StartsWith("AAL0") && pvVar[0].Contains("V11")) ))
			{
				for (int i = 1; i < pvVar.Length; i = i + 10)
				{
					pvSplit.Add(pvVar[i]);
				}
			}
			else if (_File.IDBID.StartsWith("IEA1"))
			{
				for (int i = 1; i < pvVar.Length; i = i + 20)
				{
					pvSplit.Add(pvVar[i]);
				}
			}
			else
			{
				for (int i = 1; i < pvVar.Length; i = i + 5)
				{
					pvSplit.Add(pvVar[i]);
				}

			}
			StringCollection pvNoCnt = new StringCollection();
			StringCollection levelVar = new StringCollection();


			// For PIA3, AAL0 and AAL1, the first 2 characters form the short name. The rest, minus
			// its last 5 characters, forms the level. For example, xy1234567 gives xy and 12.
			// Tokens need at least 7 characters.
			if (_File.IDBID.StartsWith("PIA3"))
			{
				foreach (var v in pvSplit)
				{
					pvNoCnt.Add(v.Substring(0, 2));
					sName = v.Substring(2, v.Length - 2);
					levelVar.Add(sName.Substring(0, sName.Length - 5));

				}
			}
			else if (_File.IDBID.StartsWith("AAL0") || _File.IDBID.StartsWith("AAL1"))
			{
				foreach (var v in pvSplit)
				{
					pvNoCnt.Add(v.Substring(0, 2));
					sName = v.Substring(2, v.Length - 2);
					levelVar.Add(sName.Substring(0, sName.Length - 5));

				}
			}
			else if (_File.IDBID.StartsWith("NCE3"))
			{
				// NCE3 uses fixed positions: characters 0 to 3 form the name and characters 4 to 6
				// the level.
				foreach (var v in pvSplit)
				{
					pvNoCnt.Add(v.Substring(0, 4));
					levelVar.Add(v.Substring(4, 3));

				}
			}
			else
			{
				// Only pvNoCnt grows here, so pvlevels is empty. ALL_ with V_NATIONALITY in the
				// first token cuts 3 characters, PIV1 cuts 5, and the remaining prefixes cut 4.
				foreach (var v in pvSplit)
				{
					if (_File.IDBID.StartsWith("ALL_") && pvVar[0].Contains("V_NATIONALITY"))
					{
						pvNoCnt.Add(v.Substring(0, v.Length - 3));

					}
					else if (_File.IDBID.StartsWith("NVS1") || _File.IDBID.StartsWith("NVT1"))
					{
						int sNamePos = v.IndexOf('[');
						// This keeps the characters before the first '[', because v.Length -
						// (v.Length - sNamePos) equals sNamePos.
						pvNoCnt.Add(v.Substring(0, v.Length - (v.Length - sNamePos)));
					}

					else if (_File.IDBID.StartsWith("PIV1"))
					{
						pvNoCnt.Add(v.Substring(0, v.Length - 5));
					}
					else { pvNoCnt.Add(v.Substring(0, v.Length - 4)); }
				}
			}
			// Each name gets a trailing space, so pvSimple for names a and b becomes "a b ".
			var pvShrtVar = string.Empty;
			foreach (var pv in pvNoCnt)
			{
				pvShrtVar += pv + " ";
			}
			var lvShrtVar = string.Empty;
			foreach (var lv in levelVar)
			{
				lvShrtVar += lv + " ";
			}

			_Script.Append(string.Format($@"%LET pvSimple = {pvShrtVar};"));

			_Script.Append(string.Format($@"%LET pvlevels = {lvShrtVar};"));

			// TtlScrPv and NPV are copied from the selected analysis type unchanged.
			_Script.Append(string.Format($@"%LET TtlScrPv = {ProjectManager.Instance.SelectedAnalysisType.Shrtcut};"));

			_Script.Append(string.Format($@"%LET NPV     = {ProjectManager.Instance.SelectedAnalysisType.Npv};"));
			
 // Here the percentile list is placed after the PV lists. The method and replicate settings come
 // from ProjectManager.Instance.SelectedAnalysisType, and no wtPrefix line is written.
 _Script.Append(string.Format($@"%let pctiles = {SortPercentiles()};")); _Script.Append(string.Format($@"%LET method   = {ProjectManager.Instance.SelectedAnalysisType.Method};")); _Script.Append(string.Format($@"%LET kfac     = {ProjectManager.Instance.SelectedAnalysisType.Kfac};")); _Script.Append(string.Format($@"%LET wVar     = {_weight};")); _Script.Append(string.Format($@"%LET rwgtpref = {ProjectManager.Instance.SelectedAnalysisType.Rwgt};")); _Script.Append(string.Format($@"%LET rwgts    = {ProjectManager.Instance.SelectedAnalysisType.Nrwgt};")); _Script.Append(string.Format($@"%LET jkZone   = {ProjectManager.Instance.SelectedAnalysisType.Jkzone};")); _Script.Append(string.Format($@"%LET jkReps   = {ProjectManager.Instance.SelectedAnalysisType.JKrep};")); _Script.Append(string.Format($@"%LET replFlag = {ProjectManager.Instance.SelectedAnalysisType.Jk2Type};"));
			
			 _Script.Append(string.Format($@"%LET Lib      = WORK;"));
			 // figs and ginfo are fixed lower-case literals, while the interpolated bools below
			 // are written as True or False.
			 _Script.Append(string.Format($@"%LET figs     = false;"));
			 _Script.Append(string.Format($@"%LET ginfo    = false;"));
			// inclCats is False only for the NAEP study, and the method does not affect it here.
			_Script.Append(string.Format($@"%LET inclCats = {(ProjectManager.Instance.SelectedStudy == "NAEP" ? false : true)};"));
			_Script.Append(string.Format($@"%LET smiss = false;"));
			_Script.Append(string.Format($@"%LET decFormat = {_NbrOfDecimals};"));
			_Script.Append(string.Format($@"%LET viewCodeBook = {ProjectManager.Instance.SelectedAnalysisType.Viewcod};"));
			_Script.Append(string.Format($@"%LET colormyoutput = false;")); 
			// clicontrast needs both the inherited _showGraphs and a method on _File other than
			// JACK.
			_Script.Append(string.Format($@"%let clicontrast   = {((_showGraphs && _File.SelectedAnalysisType.Method != "JACK") ? true : false)};"));
			_Script.Append(string.Format($@"%LET cleanworkspace = {ProjectManager.Instance.SelectedAnalysisType.Clean};")); 

		}

		#endregion  Methods
	}
}
