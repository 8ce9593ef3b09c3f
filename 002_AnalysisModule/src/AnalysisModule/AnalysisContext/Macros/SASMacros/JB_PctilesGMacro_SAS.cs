/*
 * Builds, as text, a SAS program whose banner names percentiles of group sub-populations. The
 * constructor writes the same header as the other macros in this folder: a version and timestamp,
 * the STRCMAC library path, the input and output folders, and options. BuildScript appends the
 * %LET settings. Its values come from fields inherited through JB_PercentilesMacro, from
 * ProjectManager.Instance.SelectedAnalysisType, and from SortPercentiles, and no plausible-value
 * name lists are built.
 */
#region Using Directives

using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SAS;
using LANTENOR.IDBAnalyzer.Shared.Properties;

using System;
using System.IO;

#endregion  Using Directives

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SASMacros
{
	public  class JB_PctilesGMacro_SAS:JB_PercentilesMacro
	{
		#region Constructors
		/// <summary>
		/// The base constructor receives percentiles and showGraphs. _Script is then replaced, so
		/// only what is appended from here on appears in the script.
		/// </summary>
		public  JB_PctilesGMacro_SAS(IDBMergeFile mfile, bool exludMissings, string percentiles, string outputFile, string workingDirectory, string nbrOfDecimals, bool showGraphs):base(mfile, exludMissings, percentiles, outputFile, workingDirectory, nbrOfDecimals, showGraphs)
		{
			_Script = new SasScript();
			var start  = System.DateTime.Now ;
			_Script.Append($@"*VERSION   {Settings.Default.VersionNumber};");
			_Script.Append($@"*CREATED   {start.ToShortDateString()} {start.ToShortTimeString()};");
			_Script.Append(@"* REFERENCES TO MACRO FILES            ;");
			_Script.Append(@"* ------------------------------------;");
			// SASMacroDirectory is concatenated directly onto the base folder, which
			// GetDirectoryName leaves without a trailing separator.
			string macroDirectory          = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.SASMacroDirectory;
			_Script.Append(@"LIBNAME    STRCMAC   (");
			_Script.Append($@"         ""{macroDirectory}"");"   );
			_Script.Append(@"*******************************;"   );
			_Script.Append(@"OPTIONS NOSOURCE NODATE NONUMBER PAGENO=MIN;"  );
			// The input folder comes from _Infile's path, and the output folder is the working
			// directory as given.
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
			// Each line is appended after the constructor's header, so these %LET statements
			// follow the ODS and OPTIONS lines.
			_Script.Append(@"/* Percentiles of group (sub-population) Groups with SAE */;");
			_Script.Append(@"*******************************;"   );
			_Script.Append($@"%LET indFile = {Path.GetFileNameWithoutExtension(_Infile)};"   );
			_Script.Append($@"%LET caseVar = IDBID;"   );
			_Script.Append($@"%LET par1    = PF3;"   );
			_Script.Append(@"*;"   );
			_Script.Append($@"%LET outFile = {_OutputFile};"   );
			
 // realmVar interpolates a C# bool, so it becomes True or False. fvVar and _strct are copied as
 // they stand.
 _Script.Append(string.Format($@"%LET fvVar   = {_cVar};")); _Script.Append(string.Format($@"%LET realmVar = {(_ExcludMissing ? true : false)};")); _Script.Append(string.Format($@"%let _strct = {ProjectManager.Instance.SelectedAnalysisType.Strctry};")); 
			
 // MYVAR takes _xVar directly. pctiles takes the text returned by SortPercentiles, and the
 // replicate settings are copied from ProjectManager.Instance.SelectedAnalysisType.
 _Script.Append(string.Format($@"%let MYVAR = {_xVar};")); _Script.Append(string.Format($@"%LET pctiles = {SortPercentiles()};")); _Script.Append(string.Format($@"%LET method   = {ProjectManager.Instance.SelectedAnalysisType.Method};")); _Script.Append(string.Format($@"%LET kfac     = {ProjectManager.Instance.SelectedAnalysisType.Kfac};")); _Script.Append(string.Format($@"%LET wVar     = {_weight};")); _Script.Append(string.Format($@"%LET rwgtpref = {ProjectManager.Instance.SelectedAnalysisType.Rwgt};")); _Script.Append(string.Format($@"%LET rwgts    = {ProjectManager.Instance.SelectedAnalysisType.Nrwgt};")); _Script.Append(string.Format($@"%LET jkZone   = {ProjectManager.Instance.SelectedAnalysisType.Jkzone};")); _Script.Append(string.Format($@"%LET jkReps   = {ProjectManager.Instance.SelectedAnalysisType.JKrep};")); _Script.Append(string.Format($@"%LET replFlag = {ProjectManager.Instance.SelectedAnalysisType.Jk2Type};")); _Script.Append(string.Format($@"%LET Lib      = WORK;"));
			 // figs and ginfo are fixed to lower-case false whatever the method; in the
			 // proportions macro, by contrast, figs depends on it.
			 _Script.Append(string.Format($@"%LET figs     = false;"));
			_Script.Append(string.Format($@"%LET ginfo    = false;"));
			// inclCats is False only when the selected study is exactly NAEP, under an ordinal
			// comparison.
			_Script.Append(string.Format($@"%LET inclCats = {(ProjectManager.Instance.SelectedStudy == "NAEP" ? false : true)}; "));
			_Script.Append(string.Format($@"%LET smiss    = false;"));
			_Script.Append(string.Format($@"%LET decFormat = {_NbrOfDecimals};"));
			_Script.Append(string.Format($@"%LET viewCodeBook = {ProjectManager.Instance.SelectedAnalysisType.Viewcod};"));
			_Script.Append(string.Format($@"%LET colormyoutput = false;")); 
			 // clicontrast is True only when the inherited _showGraphs is set and _File's method
			 // is not JACK.
			 _Script.Append(string.Format($@"%let clicontrast   = {((_showGraphs && _File.SelectedAnalysisType.Method != "JACK") ? true : false)};"));
			_Script.Append(string.Format($@"%LET cleanworkspace = {ProjectManager.Instance.SelectedAnalysisType.Clean};")); 
		}

		#endregion  Methods
	}
}
