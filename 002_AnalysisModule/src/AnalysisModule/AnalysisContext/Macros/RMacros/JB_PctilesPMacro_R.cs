/*
 * Generates, as text, an R script that runs a percentiles analysis over plausible values. The
 * constructor writes a header, loads the R packages, sources the helper R files from the
 * application's R macro directory and sets up graphics devices. BuildScript must run after the
 * constructor, because it appends to the same _Script. It adds the data file, grouping variables,
 * percentile list, plausible-value labels, weighting and jackknife settings, and paths. Most of
 * these settings come from ProjectManager.Instance.SelectedAnalysisType.
 */
using System;
using System.Collections.Specialized;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.R;
using System.IO;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model.Enums;
using LANTENOR.IDBAnalyzer.Shared.Properties;
using LANTENOR.IDBAnalyzer.Contracts.Model;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.RMacros
{
    /// <summary>
    /// Implementation of the standard percentiles macro with plausible values in R.
    /// </summary>
    public class JB_PctilesPMacro_R : JB_PercentilesMacro
    {
        /// <summary>
        /// Copy of the showGraphs constructor argument, set at the end of the constructor;
        /// BuildScript reads it to decide SUBJFL.
        /// </summary>
        private bool _showGraphs;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JB_PctilesPMacro_R"/> class.
        /// </summary>
        /// <param name="mfile">The MFILE to analyze.</param>
        /// <param name="exludMissings">Indicator for excluding missings.</param>
        /// <param name="percentiles">The percentiles to estimate.</param>
        /// <param name="outputFile">The output file of the analysis.</param>
        /// <param name="workingDirectory">The working directory of the project.</param>
        /// <param name="nbrOfDecimals">Number of decimals.</param>
        /// <param name="showGraphs">Show graphs.</param>
        public JB_PctilesPMacro_R(IDBMergeFile mfile, bool exludMissings, string percentiles, string outputFile, string workingDirectory, 
            string nbrOfDecimals, bool showGraphs) : base(mfile, exludMissings, percentiles, outputFile, workingDirectory, nbrOfDecimals, showGraphs)
        {
            // A new RScript replaces any script the base constructor set, so every line below and
            // in BuildScript goes into this instance.
            _Script = new RScript();
            var dt = DateTime.Now;
            _Script.Append("######################################################" + "\r\n");
            _Script.Append("#" + "\r\n");
            // Stamps the script with the version setting and the local date and time, formatted by
            // the current culture.
            _Script.Append("# Created by the IDB Analyzer " + Settings.Default.VersionNumber + " on " + dt.ToShortDateString() + " at " + dt.ToShortTimeString() + "\r\n");
            _Script.Append("#" + "\r\n");
            _Script.Append("#=====================================================" + "\r\n");
            _Script.Append("# Percentiles Macro Plausible Values" + "\r\n");
            _Script.Append("#=====================================================" + "\r\n");
            // Each package line installs the package only when require fails, then loads it.
            _Script.Append("if(!require(\"plyr\")) install.packages(\"plyr\"); library(\"plyr\");" + "\r\n");
            _Script.Append("if(!require(\"ggplot2\")) install.packages(\"ggplot2\"); library(\"ggplot2\");" + "\r\n");
            _Script.Append("if(!require(\"BIFIEsurvey\")) install.packages(\"BIFIEsurvey\"); library(\"BIFIEsurvey\");" + "\r\n");
            _Script.Append("if(!require(\"eatPlots\")) install.packages(\"eatPlots\"); library(\"eatPlots\");" + "\r\n");
            // GetDirectoryName drops a trailing separator (for example "C:\App\" gives "C:\App"),
            // and the setting is joined by plain concatenation, so it has to begin with its own
            // separator.
            string landautilsrdir = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.RMacroDirectory;
            // Backslashes become forward slashes so the path is a valid R string with no escape
            // sequences; every source line below does the same.
            _Script.Append("source(\"" + landautilsrdir.Replace('\\', '/') + "/FUN_idb.R\")" + "\r\n");
            _Script.Append("#=====================================================" + "\r\n");
            _Script.Append("source(\"" + landautilsrdir.Replace('\\', '/') + "/Landau_Utils.R\")" + "\r\n");
            _Script.Append("source(\"" + landautilsrdir.Replace('\\', '/') + "/errormessages.R\")" + "\r\n");
            _Script.Append("source(\"" + landautilsrdir.Replace('\\', '/') + "/sink.reset.R\")" + "\r\n");
            _Script.Append("source(\"" + landautilsrdir.Replace('\\', '/') + "/Rprofile.pv.R\")" + "\r\n");
            _Script.Append("source(\"" + landautilsrdir.Replace('\\', '/') + "/Rprofile.pv2.R\")" + "\r\n");
            _Script.Append("source(\"" + landautilsrdir.Replace('\\', '/') + "/Rprofile.pv3.R\")" + "\r\n");
            _Script.Append("source(\"" + landautilsrdir.Replace('\\', '/') + "/Percentile_Macro.R\")" + "\r\n");
            _Script.Append("source(\"" + landautilsrdir.Replace('\\', '/') + "/write.fwf2.R\")" + "\r\n");
            _Script.Append("source(\"" + landautilsrdir.Replace('\\', '/') + "/read.fwf2.R\")" + "\r\n");
            _Script.Append("#=====================================================" + "\r\n");
            // ShowGraphs is evaluated in C# and written as a literal, so the R if has a constant
            // condition: TRUE opens a recording windows() device, FALSE opens and closes the
            // default device.
            _Script.Append("print(" + (ShowGraphs ? "TRUE" : "FALSE") + ")" + "\r\n");
            _Script.Append("if (" + (ShowGraphs ? "TRUE" : "FALSE") + ") {" + "\r\n");
            _Script.Append("     windows(record=TRUE)" + "\r\n");
            _Script.Append("} else {" + "\r\n");
            _Script.Append("     dev.new()" + "\r\n");
            _Script.Append("     dev.off()" + "\r\n");
            _Script.Append("}" + "\r\n");
            _Script.Append("#=====================================================" + "\r\n");
            // A pdf device with no file is opened after the branch above, so later plots in the
            // script produce no file output.
            _Script.Append("pdf(NULL)" + "\r\n");
            _showGraphs = showGraphs;
       
        }
        #endregion

        #region Members

        /// <summary>
        /// Builds the complete script for the macro.
        /// </summary>
        protected override void BuildScript()
        {   
            // Mutates the field in place: "IDCNTRY ITSEX " becomes "IDCNTRY,ITSEX".
            _cVar = _cVar.TrimEnd().Replace(" ", ",");
            _Script.Append("#=====================================================" + "\r\n");
            _Script.Append("mfile <- readRDS(\"" + _Infile.Replace('\\', '/') + "\")\r\n");
            // Each name is quoted, giving c("IDCNTRY","ITSEX"); match then selects those names
            // from the data's columns, with NA for any name not found.
            _Script.Append("cvar <- colnames(mfile)[match(c(\"" + _cVar.Replace(",", "\",\"") + "\"), colnames(mfile))]" + "\r\n");
            // The percentile text from SortPercentiles becomes an R list, for example "5 25 50"
            // gives list(5,25,50).
            _Script.Append("pvlist <- list(" + SortPercentiles().Trim().Replace(" ", ",") + ")"+ "\r\n");
            // Splits on single spaces; perc[0] is only tested for the MI constant, and the tokens
            // picked below start at index 1.
            string[] perc = _pvVar.Split(' ');
            StringCollection pva = new StringCollection();
            StringCollection pva1 = new StringCollection();
            StringCollection pvb = new StringCollection();
            String numlabel = String.Empty;
            // Chooses a stride through the tokens: 10 for base files, and for merge or trend files
            // whose first token contains MI; 20 for PIAAC; 5 otherwise. With stride 5 and 11
            // tokens, indices 1 and 6 are taken.
            if (_File.IDBID.StartsWith(IDBNames.IDBBasenameShort) || _File.IDBID.StartsWith(IDBNames.IDBBasename) ||
                (_File.IDBID.StartsWith(IDBNames.IDBMergeBasenameShort) && (perc[0].Contains(Contracts.Constants.ErrorConstants.MI)))
                || (_File.IDBID.StartsWith(IDBNames.IDBTrendBasenameShort) && (perc[0].Contains(Contracts.Constants.ErrorConstants.MI))))
            {
                for (int i = 1; i < perc.Length; i = i + 10)
                {
                    pva.Add(perc[i]);
                }
            }
            else if (_File.IDBID.StartsWith(IDBNames.IDBPiaacBasenameShort) || _File.IDBID.StartsWith(IDBNames.IDBPiaacBasename))
            {
                for (int i = 1; i < perc.Length; i = i + 20)
                {
                    pva.Add(perc[i]);
                }
            }
            else
            {
                for (int i = 1; i < perc.Length; i = i + 5)
                {
                    pva.Add(perc[i]);
                }
            }
            // Splits each picked token into a prefix (pva1) and a middle part (pvb). For
            // "ABcdefg12345": pva1 gets "AB", numlabel is "cdefg12345", and pvb gets "cdefg".
            // Tokens shorter than 7 characters make Substring throw ArgumentOutOfRangeException.
            if (_File.IDBID.StartsWith(IDBNames.IDBMergeBasenameShort))
            {
                foreach (var item in pva)
                {
                    pva1.Add(item.Substring(0, 2));
                    numlabel = item.Substring(2, item.Length - 2);
                    pvb.Add(numlabel.Substring(0, numlabel.Length - 5));
                }
            }
            else if (_File.IDBID.StartsWith(IDBNames.IDBPiaacBasenameShort) || _File.IDBID.StartsWith(IDBNames.IDBPiaacBasename))
            {
                foreach (var item in pva)
                {
                    pva1.Add(item.Substring(0, 2));
                    numlabel = item.Substring(2, item.Length - 2);
                    pvb.Add(numlabel.Substring(0, numlabel.Length - 5));
                }
            }
            else if (_File.IDBID.StartsWith(IDBNames.IDBTrendBasenameShort))
            {
                foreach (var item in pva)
                {
                    pva1.Add(item.Substring(0, 4));
                    pvb.Add(item.Substring(4, 3));
                }
            }
            else
            {
                // In this branch only pva1 is filled, so pvb stays empty and pvlab2 is later
                // written as NULL.
                foreach (var item in pva)
                {
                    if (_File.IDBID.StartsWith(IDBNames.IDBMergeBasenameShort) && perc[0].Contains(Contracts.Constants.ErrorConstants.MI))
                    {
                        pva1.Add(item.Substring(0, item.Length - 3));
                    }
                    else if (_File.IDBID.StartsWith(IDBNames.IDBTrendBasenameShort) || _File.IDBID.StartsWith(IDBNames.IdbPiaacBasenameShort))
                    {
                        // item.Length - (item.Length - index) equals index, so the prefix before
                        // '[' is kept ("XYZ[1]" gives "XYZ"); with no '[' the index is -1 and
                        // Substring throws.
                        int index = item.IndexOf('[');
                        pva1.Add(item.Substring(0, item.Length - (item.Length - index)));
                    }
                    else if (_File.IDBID.StartsWith(IDBNames.IDBBasename) || _File.IDBID.StartsWith(IDBNames.IDBBasenameShort))
                    {
                        // Drops the last 5 characters for base files and the last 4 in the final
                        // case.
                        pva1.Add(item.Substring(0, item.Length - 5));
                    }
                    else
                    {
                        pva1.Add(item.Substring(0, item.Length - 4));
                    }
                }
            }
            string pvlab1 = String.Empty;
            foreach (var item in pva1)
            {
                pvlab1 = pvlab1 + item + " ";
            }
            string pvlab2 = String.Empty;
            foreach (var item in pvb)
            {
                pvlab2 = pvlab2 + item + " ";
            }
            pvlab1 = pvlab1.TrimEnd().Replace(" ", ",");
            pvlab2 = pvlab2.TrimEnd().Replace(" ", ",");

            // The whole comma-joined text goes inside one pair of quotes, so "AB,CD" is written as
            // c("AB,CD"), a one-element vector; an empty list writes c(NULL).
            _Script.Append("pvlab1 <- c(" + ((string.IsNullOrEmpty(pvlab1)) ? "NULL" : "\"" + pvlab1.TrimEnd() + "\"")+ ")" + "\r\n");
            _Script.Append("pvlab2 <- c(" + ((string.IsNullOrEmpty(pvlab2)) ? "NULL" : "\"" + pvlab2.TrimEnd() + "\"") + ")" + "\r\n");
            // When Npv is empty, the unquoted pvlab1 refers to the R variable defined above rather
            // than to a string.
            _Script.Append("npv <- " + ((string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Npv)) ? "pvlab1" : "\"" + ProjectManager.Instance.SelectedAnalysisType.Npv + "\"") + "\r\n");
            _Script.Append("Weight <- \"" + _weight + "\"\r\n");
            // The L suffix makes npw an R integer, so Nrwgt must be integer text.
            _Script.Append("npw <- " + ProjectManager.Instance.SelectedAnalysisType.Nrwgt + "L\r\n");
            // Uses the fixed pattern "**b0028" when no replicate-weight setting is given.
            _Script.Append((String.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Rwgt)) ? "rwgt <- \"**b0028\"" + "\r\n" : "rwgt <- \"" + ProjectManager.Instance.SelectedAnalysisType.Rwgt + "\"" + "\r\n");
            // Each empty jackknife setting becomes R FALSE; any other value becomes a quoted
            // string.
            _Script.Append("JKzone <- " + ((String.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Jkzone)) ? "FALSE" : "\"" + ProjectManager.Instance.SelectedAnalysisType.Jkzone + "\"") + "\r\n");
            _Script.Append("JKrep <- " + ((String.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.JKrep)) ? "FALSE" : "\"" + ProjectManager.Instance.SelectedAnalysisType.JKrep + "\"") + "\r\n");
            _Script.Append("Jk2Type <- " + ((string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Jk2Type)) ? "FALSE" : "\"" + ProjectManager.Instance.SelectedAnalysisType.Jk2Type + "\"") + "\r\n");
            // RemMiss is the quoted string "TRUE" or "FALSE", not an R logical.
            _Script.Append("RemMiss <- " + ((this._ExcludMissing) ? "\"TRUE\"" : "\"FALSE\"") + "\r\n");
            _Script.Append("est <- \"" + (ProjectManager.Instance.SelectedAnalysisType.Method ) + "\"\r\n");
            // Kfact is written unquoted, so it is an R expression; the default with npw 75
            // evaluates to 75/74.
            _Script.Append("Kfact <- " + ((string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Kfac)) ? "npw/(npw-1)" : ProjectManager.Instance.SelectedAnalysisType.Kfac) + "\r\n");
            _Script.Append("SRTCUT <- " + ((string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Shrtcut)) ? "FALSE" : "\"" + ProjectManager.Instance.SelectedAnalysisType.Shrtcut + "\"") + "\r\n");        
            _Script.Append("fuzzyvar <- \"" + (ProjectManager.Instance.SelectedAnalysisType.Viewcod) + "\"\r\n");
            _Script.Append("nbrOfDecimals <- " + _NbrOfDecimals + "L" + "\r\n");
            _Script.Append("possPV <- \"" + ProjectManager.Instance.SelectedAnalysisType.Clean + "\"" + "\r\n");
            // Picks the PIAAC population id only when the selected study is PIAAC.
            _Script.Append("IDBNAME <- " + ((ProjectManager.Instance.SelectedStudy == Constants.Names.StudyPiaac) ? "\"" + PopulationIds.IdbPiaac + "\"" : "\"" + PopulationIds.Idb + "\"") + "\r\n");
            // SUBJFL is TRUE only when graphs were requested and the method is not the KerShapir
            // description.
            _Script.Append("SUBJFL <- " + ((_showGraphs == false || _File.SelectedAnalysisType.Method == AnalysisMethodEnum.KerShapir.GetEnumDescription()) ? "FALSE" : "TRUE") + "" + "\r\n");
            // Both paths use forward slashes and end with "/".
            _Script.Append("baseWD <- " + "\"" + _WorkingDirectory.Replace('\\', '/') + "/" + "\"" + "" + "\r\n");
            _Script.Append("outputPath <- " + "\"" + _OutputFile.Replace('\\', '/') + "/" + "\"" + "" + "\r\n");
           
        }
        #endregion
    }
}
