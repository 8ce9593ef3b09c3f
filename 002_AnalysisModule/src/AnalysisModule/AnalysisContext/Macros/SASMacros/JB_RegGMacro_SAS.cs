/*
 * Builds, as text, a SAS program whose banner names frequency-category regression. The constructor
 * stores the contrast, reference category, category count and missing-data choice, then writes the
 * shared header into a new SasScript. BuildScript appends %LET settings for the dependent,
 * categorical and adjustment variables, the replicate options from
 * ProjectManager.Instance.SelectedAnalysisType, and a mmisswise value mapped from the missing-data
 * enum.
 */
#region Using Directives

using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SAS;
using LANTENOR.IDBAnalyzer.Shared.Properties;

using System;
using System.IO;

#endregion  Using Directives

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SASMacros
{
	public  class JB_RegGMacro_SAS:AnalyzeMacro
	{
		#region Local Variables

		/// <summary>
		/// Set once in the constructor and read only by BuildScript; none of these fields is
		/// checked for null or empty.
		/// </summary>
		private MissingDataOptionsEnum   _missingDataOption;
		private string                   _contrast;
		private string                   _refCats;
		private string                   _numOfCats;

		#endregion  Local Variables

		#region Constructors
		/// <summary>
		/// Macro to create regression table results.
		/// </summary>
		/// <param name="exludMissings">
		/// Exclude missing values in scale.
		/// </param>
		/// <param name="mfile">
		/// The mfile.
		/// </param>
		/// <param name="contrast">
		/// The contrast.
		/// </param>
		/// <param name="refCats">
		/// The reference cats.
		/// </param>
		/// <param name="missingDataOption">
		/// The missing data option.
		/// </param>
		/// <param name="workingDirectory">
		/// The working directory.
		/// </param>
		/// <param name="nbrOfDecimals">
		/// The number of decimals to round results.
		/// </param>
		public  JB_RegGMacro_SAS   (IDBMergeFile mfile, bool exludMissings, string outputFile, string workingDirectory,
			string nbrOfDecimals,
			string contrast, string refCats, string numOfCats,
			MissingDataOptionsEnum missingDataOption):base(mfile, exludMissings, outputFile, workingDirectory, nbrOfDecimals)
		{
			// The fields are assigned before _Script is rebuilt, and this order matters only for
			// readability, since the header uses none of them.
			_missingDataOption             = missingDataOption;
			_contrast                      = contrast;
			_refCats                       = refCats;
			_numOfCats                     = numOfCats;
			// Replaces any script left by the base constructor, so the version comment becomes the
			// first line.
			_Script = new SasScript();
			var start  = System.DateTime.Now ;
			_Script.Append($@"*VERSION   {Settings.Default.VersionNumber};");
			_Script.Append($@"*CREATED   {start.ToShortDateString()} {start.ToShortTimeString()};");
			_Script.Append(@"* REFERENCES TO MACRO FILES            ;");
			_Script.Append(@"* ------------------------------------;");
			// The configured macro directory is appended directly to the base folder name, without
			// an added separator.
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

		/// <summary>
		/// Creates sas script.
		/// </summary>
		protected override void  BuildScript()
		{
			// Each %LET line is appended after the constructor's header, in this order, and the
			// SAS side reads them by name.
			_Script.Append(@"/* Estimation of Frequency Categories Regression with SAE */;");
			_Script.Append(@"*******************************;"   );
			_Script.Append($@"%LET indFile = {Path.GetFileNameWithoutExtension(_Infile)};"   );
			_Script.Append($@"%LET caseVar = IDBID;"   );
			_Script.Append($@"%LET par1    = PF3;"   );
			_Script.Append(@"*;"   );
			_Script.Append($@"%LET outFile = {_OutputFile};"   );
			
 // contrast, numcats and refcat are written from the constructor's strings unchanged. dvVar, MYVAR
 // and adjvar come from the inherited fields _dVar, _catVar and _conVar. realmVar is written as
 // True or False. wtPrefix repeats the Jkzone value.
 _Script.Append(string.Format($@"%LET fvVar   = {_cVar};")); _Script.Append(string.Format($@"%LET realmVar = {(_ExcludMissing ? true : false)};")); _Script.Append(string.Format($@"%let _strct = {ProjectManager.Instance.SelectedAnalysisType.Strctry};")); _Script.Append(string.Format($@"%let dvVar  = {_dVar};")); _Script.Append(string.Format($@"%let MYVAR  = {_catVar};")); _Script.Append(string.Format($@"%LET contrast  = {_contrast};")); _Script.Append(string.Format($@"%LET numcats   = {_numOfCats};")); _Script.Append(string.Format($@"%LET refcat    = {_refCats};")); _Script.Append(string.Format($@"%LET adjvar    = {_conVar};")); _Script.Append(string.Format($@"%LET method   = {ProjectManager.Instance.SelectedAnalysisType.Method};")); _Script.Append(string.Format($@"%LET kfac     = {ProjectManager.Instance.SelectedAnalysisType.Kfac};")); _Script.Append(string.Format($@"%LET wVar     = {_weight};")); _Script.Append(string.Format($@"%LET rwgtpref = {ProjectManager.Instance.SelectedAnalysisType.Rwgt};")); _Script.Append(string.Format($@"%LET rwgts    = {ProjectManager.Instance.SelectedAnalysisType.Nrwgt};")); _Script.Append(string.Format($@"%LET jkZone   = {ProjectManager.Instance.SelectedAnalysisType.Jkzone};")); _Script.Append(string.Format($@"%LET jkReps   = {ProjectManager.Instance.SelectedAnalysisType.JKrep};")); _Script.Append(string.Format($@"%LET replFlag = {ProjectManager.Instance.SelectedAnalysisType.Jk2Type};")); _Script.Append(string.Format($@"%LET wtPrefix = {ProjectManager.Instance.SelectedAnalysisType.Jkzone};")); string missingOption = string.Empty;
			// Listwise maps to TRUE, Pairwise to FALSE, and MeanSubstitution to MEANSUB. Any other
			// enum value leaves missingOption empty, so the script gets "%let mmisswise = ;".
			switch (_missingDataOption)
			{
				case MissingDataOptionsEnum.Listwise:
					missingOption = "TRUE";
					break;
				case MissingDataOptionsEnum.Pairwise:
					missingOption = "FALSE";
					break;
				case MissingDataOptionsEnum.MeanSubstitution:
					missingOption = "MEANSUB";
					 break;
			}
			_Script.Append(string.Format($@"%let mmisswise = {missingOption};"));
			
			 // Lib names the WORK library, and the remaining flags are either fixed literals or
			 // copied from settings.
			 _Script.Append(string.Format($@"%LET Lib     = WORK;")); 
			
			 
			 _Script.Append(string.Format($@"%LET figs     = false;")); 
			 _Script.Append(string.Format($@"%LET ginfo    = false;")); 
			// inclCats is False only when the selected study is exactly NAEP; the regression
			// method has no effect on it.
			_Script.Append(string.Format($@"%LET inclCats = {((ProjectManager.Instance.SelectedStudy == "NAEP") ? false : true)};")); 
			_Script.Append(string.Format($@"%LET smiss    = false;")); 
			// decFormat and the last settings are copied unchanged, with cleanworkspace taken from
			// the selected analysis type.
			_Script.Append(string.Format($@"%LET decFormat = {_NbrOfDecimals};")); 
			_Script.Append(string.Format($@"%LET viewCodeBook = {ProjectManager.Instance.SelectedAnalysisType.Viewcod};")); 
			_Script.Append(string.Format($@"%LET colormyoutput = false;")); 
			_Script.Append(string.Format($@"%LET cleanworkspace = {ProjectManager.Instance.SelectedAnalysisType.Clean};")); 

		}

		#endregion  Methods
	}
}
