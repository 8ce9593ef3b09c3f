/*
 * Generates, as text, an R script for a regression analysis with plausible values. The constructor
 * stores the contrast, reference, level and missing-data options. It then writes a header, package
 * loads, helper sources that include Regression_Macro.R, and graphics device setup. BuildScript
 * must follow, appending to the same _Script. It maps the missing-data option to a macro
 * parameter, turns the space-separated variable lists into R vectors, and adds weighting,
 * jackknife and path settings read from ProjectManager.Instance.SelectedAnalysisType.
 */
using System;
using LANTENOR.IDBAnalyzer.Contracts.Constants;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.R;
using System.IO;
using LANTENOR.IDBAnalyzer.Contracts.Model.Enums;
using LANTENOR.IDBAnalyzer.Shared.Properties;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.RMacros
{
    /// <summary>
    /// Implementation of the standard regression macro with plausible values in R.
    /// </summary>
    public class JB_RegGMacro_R : AnalyzeMacro
    {
        /// <summary>
        /// Starts as Listwise but is always overwritten by the constructor argument.
        /// </summary>
        private MissingDataOptionsEnum missingType = Contracts.Enums.MissingDataOptionsEnum.Listwise;
        private string _Contrast;
        private string _Reference;
        private string _Levels;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JB_RegGMacro_R"/> class.
        /// </summary>
        /// <param name="mfile">The MFILE to analyze.</param>
        /// <param name="exludMissings">Indicator for excluding missings.</param>
        /// <param name="outputFile">The output file of the analysis.</param>
        /// <param name="workingDirectory">The working directory of the project.</param>
        /// <param name="missingDataOption">The selected option to handle missing data.</param>
        /// <param name="nbrOfDecimals">The number of decimals.</param>
        /// <param name="contrast">The contrast category for dummy variables</param>
        /// <param name="refCats">The reference category for dummy variables</param>
        /// <param name="numOfCats">The number of categories for dummy variables</param>
        public JB_RegGMacro_R(IDBMergeFile mfile, bool exludMissings, string outputFile, string workingDirectory, 
            string nbrOfDecimals, string contrast, string refCats, string numOfCats, MissingDataOptionsEnum missingDataOption) : base(mfile, exludMissings, outputFile, 
                workingDirectory, nbrOfDecimals)
        {
            // Kept as raw text; BuildScript splits them on spaces and newlines.
            _Contrast = contrast;
            _Reference = refCats;
            _Levels = numOfCats;
            missingType = missingDataOption;
            // The new RScript replaces any script set by the base constructor, and all later
            // appends go into it.
            _Script = new RScript();
            var dt = DateTime.Now;
            _Script.Append("#=====================================================" + "\r\n");
            _Script.Append("#" + "\r\n");
            _Script.Append("# Created by the IDB Analyzer " + Settings.Default.VersionNumber + " on " + dt.ToShortDateString() + " at " + dt.ToShortTimeString() + "\r\n");
            _Script.Append("#" + "\r\n");
            _Script.Append("#=====================================================" + "\r\n");
            _Script.Append("# Regression Macro" + "\r\n");
            _Script.Append("#=====================================================" + "\r\n");
            _Script.Append("# Load all packages" + "\r\n");
            _Script.Append("if(!require(\"plyr\")) install.packages(\"plyr\"); library(\"plyr\");" + "\r\n");
            _Script.Append("if(!require(\"eatPlots\")) install.packages(\"eatPlots\"); library(\"eatPlots\");" + "\r\n");
            _Script.Append("if(!require(\"BIFIEsurvey\")) install.packages(\"BIFIEsurvey\"); library(\"BIFIEsurvey\");" + "\r\n");
            _Script.Append("if(!require(\"ggplot2\")) install.packages(\"ggplot2\"); library(\"ggplot2\");" + "\r\n");
            // The directory is joined to the setting by plain concatenation after GetDirectoryName
            // strips the trailing separator, so the setting must start with a separator.
            string landautilsrdir = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.RMacroDirectory;
            _Script.Append("source(\"" + landautilsrdir.Replace('\\', '/') + "/FUN_idb.R\")" + "\r\n");
            _Script.Append("#=====================================================" + "\r\n");
            _Script.Append("# Load source scripts" + "\r\n");
            _Script.Append("source(\"" + landautilsrdir.Replace('\\', '/') + "/Landau_Utils.R\")" + "\r\n");
            _Script.Append("source(\"" + landautilsrdir.Replace('\\', '/') + "/errormessages.R\")" + "\r\n");
            _Script.Append("source(\"" + landautilsrdir.Replace('\\', '/') + "/sink.reset.R\")" + "\r\n");
            _Script.Append("source(\"" + landautilsrdir.Replace('\\', '/') + "/Rprofile.pv.R\")" + "\r\n");
            _Script.Append("source(\"" + landautilsrdir.Replace('\\', '/') + "/Regression_Macro.R\")" + "\r\n");
            _Script.Append("source(\"" + landautilsrdir.Replace('\\', '/') + "/write.fwf2.R\")" + "\r\n");
            _Script.Append("source(\"" + landautilsrdir.Replace('\\', '/') + "/read.fwf2.R\")" + "\r\n");
            _Script.Append("#=====================================================" + "\r\n");
            _Script.Append("# Set macro output depending on GUI" + "\r\n");
            // ShowGraphs comes from the base class; this constructor passes no graph flag to it.
            // The value is written as a literal, so the R branch is fixed when the script is
            // generated.
            _Script.Append("print(" + (ShowGraphs ? "TRUE" : "FALSE") + ")" + "\r\n");
            _Script.Append("if (" + (ShowGraphs ? "TRUE" : "FALSE") + ") {" + "\r\n");
            _Script.Append("     windows(record=TRUE)" + "\r\n");
            _Script.Append("} else {" + "\r\n");
            _Script.Append("     dev.new()" + "\r\n");
            _Script.Append("     dev.off()" + "\r\n");
            _Script.Append("}" + "\r\n");
            _Script.Append("#=====================================================" + "\r\n");
            // Opens a pdf device with no file after the device branch, so later plots produce no
            // file output.
            _Script.Append("pdf(NULL)" + "\r\n"); 
        }
        #endregion

        #region Members

        /// <summary>
        /// Builds the complete script for the macro.
        /// </summary>
        protected override void BuildScript()
        {       
            // Maps the enum to a macro parameter. Mean substitution maps to Direct; any value not
            // listed leaves the string empty, so missValue is written as "".
            string missingDataOption = string.Empty;
            switch (missingType)
            {
                case Contracts.Enums.MissingDataOptionsEnum.MeanSubstitution:
                    missingDataOption = MacroParameters.Direct;
                    break;
                case Contracts.Enums.MissingDataOptionsEnum.Listwise:
                    missingDataOption = MacroParameters.Listwise;
                    break;
                case Contracts.Enums.MissingDataOptionsEnum.Pairwise:
                    missingDataOption = MacroParameters.Pairwise;
                    break;              
            }
            _Script.Append("#=====================================================" + "\r\n");
            _Script.Append("mfile <- readRDS(\"" + _Infile.Replace('\\', '/') + "\")\r\n");
            // Quotes each space-separated name: "A B" becomes c("A","B").
            _Script.Append("rcvars <- " + "c(\"" + _cVar.TrimEnd().Replace(" ", "\",\"") + "\")" + "\r\n");
            // An empty list is written as NULL rather than c("").
            _Script.Append((String.IsNullOrEmpty(_conVar)) ? "concov <- NULL" + "\r\n" : "concov <- " + "c(\"" + _conVar.TrimEnd().Replace(" ", "\",\"") + "\")" + "\r\n");
            _Script.Append((String.IsNullOrEmpty(_catVar)) ? "catcov <- NULL" + "\r\n" : "catcov <- " + "c(\"" + _catVar.TrimEnd().Replace(" ", "\",\"") + "\")" + "\r\n");
            // TrimEnd runs before newlines become spaces, so a trailing newline is dropped; "1\n2"
            // becomes c("1","2").
            _Script.Append((String.IsNullOrEmpty(_Contrast)) ? "Contrast <- NULL" + "\r\n" : "Contrast <- " + "c(\"" + _Contrast.TrimEnd().Replace("\n", " ").Replace(" ", "\",\"") + "\")" + "\r\n");
            _Script.Append((String.IsNullOrEmpty(_Reference)) ? "refcat <- NULL" + "\r\n" : "refcat <- c(\"" + _Reference.TrimEnd().Replace("\n", " ").Replace(" ", "\",\"") + "\")" + "\r\n");
            // Levels are written unquoted, so R reads them as numbers: "3\n4" becomes c(3,4).
            _Script.Append((String.IsNullOrEmpty(_Levels)) ? "levcat <- NULL" + "\r\n" : "levcat <- c(" + _Levels.TrimEnd().Replace('\n', ' ').Replace(' ', ',') + ")" + "\r\n");
            // Only one outcome name is expected; it is quoted as a single string.
            _Script.Append((String.IsNullOrEmpty(_dVar)) ? "outcome <- NULL" + "\r\n" : "outcome <- \"" + _dVar.TrimEnd() + "\"" + "\r\n");
            _Script.Append("Weight <- \"" + _weight + "\"\r\n");
            _Script.Append("npw <- " + ProjectManager.Instance.SelectedAnalysisType.Nrwgt + "L" + "\r\n");
            // Falls back to the fixed pattern "**b0028" when no replicate-weight setting exists.
            _Script.Append((String.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Rwgt)) ? "rwgt <- \"**b0028\"" + "\r\n" : "rwgt <- \"" + ProjectManager.Instance.SelectedAnalysisType.Rwgt + "\"" + "\r\n");
            _Script.Append("JKzone <- " + ((String.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Jkzone)) ? "FALSE" : "\"" + ProjectManager.Instance.SelectedAnalysisType.Jkzone + "\"") + "\r\n");
            _Script.Append("JKrep <- " + ((String.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.JKrep)) ? "FALSE" : "\"" + ProjectManager.Instance.SelectedAnalysisType.JKrep + "\"") + "\r\n");
            _Script.Append("Jk2Type <- " + ((String.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Jk2Type)) ? "FALSE" : "\"" + ProjectManager.Instance.SelectedAnalysisType.Jk2Type + "\"") + "\r\n");
            // TRN takes the same Jkzone value as JKzone.
            _Script.Append("TRN <- " + ((String.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Jkzone)) ? "FALSE" : "\"" + ProjectManager.Instance.SelectedAnalysisType.Jkzone + "\"") + "\r\n");
            // Written as the quoted string "TRUE" or "FALSE", not an R logical.
            _Script.Append("RemMiss <- " + ((this._ExcludMissing) ? "\"TRUE\"" : "\"FALSE\"") + "\r\n");
            _Script.Append("est <- \"" + ProjectManager.Instance.SelectedAnalysisType.Method + "\"\r\n");
            // The verbatim format string's doubled quotes put the option inside R double quotes.
            _Script.Append("missValue<-" + string.Format(@"""{0}""", missingDataOption) + "\r\n");
            // Written unquoted as an R expression; the default npw/(npw-1) with npw 80 evaluates
            // to 80/79.
            _Script.Append("Kfact <- " + ((String.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Kfac)) ? "npw/(npw-1)" : ProjectManager.Instance.SelectedAnalysisType.Kfac) + "\r\n");
            _Script.Append("fuzzyvar <- \"" + (ProjectManager.Instance.SelectedAnalysisType.Viewcod) + "\"\r\n");
            _Script.Append("nbrOfDecimals <- " + _NbrOfDecimals + "L" + "\r\n");
            _Script.Append("possPV <- \"" + (ProjectManager.Instance.SelectedAnalysisType.Clean) + "\"\r\n");
            // Dummy coding is always switched on.
            _Script.Append("dummy <- " + "TRUE" + "\r\n");
            // Uses the PIAAC population id when the method is the DescStats description or the
            // selected study is PIAAC.
            _Script.Append("IDBNAME <- " + ((_File.SelectedAnalysisType.Method == AnalysisMethodEnum.DescStats.GetEnumDescription() || ProjectManager.Instance.SelectedStudy == Constants.Names.StudyPiaac) ? "\"" + PopulationIds.IdbPiaac + "\"" : "\"" + PopulationIds.Idb + "\"") + "\r\n");
            _Script.Append("baseWD <- " + "\"" + _WorkingDirectory.Replace('\\', '/') + "/" + "\"" + "\r\n");
            // The working directory and output paths use forward slashes and end with "/".
            _Script.Append("outputPath <- " + "\"" + _OutputFile.Replace('\\', '/') + "/" + "\"" + "\r\n");
        }
        #endregion
    }
}
