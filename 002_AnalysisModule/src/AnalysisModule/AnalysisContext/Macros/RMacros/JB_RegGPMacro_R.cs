/*
 * Generates the text of an R script in _Script that configures and runs a jackknife analysis
 * through a studyConf list. The constructor writes the fixed preamble: a header, library loads, a
 * working directory under the application folder, sourcing of jkCommon.R, and a combined weight
 * and country/school design setup. BuildScript then appends the studyConf entries. These come from
 * the macro's variable lists, the contrast, reference and category-count strings given to the
 * constructor, and ProjectManager.Instance.SelectedAnalysisType. It then appends the main() call
 * and the output-path call. Space-separated inputs become comma-separated R strings, and empty
 * inputs become '' or NULL.
 */
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.Analysis;
using LANTENOR.IDBAnalyzer.Contracts.Utils;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.R;
using LANTENOR.IDBAnalyzer.Shared.Utils;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using AnalysisModule.Properties;


namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.RMacros
{
    public class JB_RegGPMacro_R : AnalyzeMacro
    {
        /// <summary>
        /// Starts as Pairwise but is always overwritten by the constructor argument; BuildScript
        /// maps it to a short code.
        /// </summary>
        private MissingDataOptionsEnum _MissingDataOption = MissingDataOptionsEnum.Pairwise;
        /// <summary>
        /// This and the next two fields hold raw space-separated strings that BuildScript turns
        /// into comma lists, or into ''/NULL when empty.
        /// </summary>
        private string _contrast;
        private string _refCat;
        private string _numOfCats;

        public JB_RegGPMacro_R(IDBMergeFile mfile, bool exludMissings, string outputFile, string workingDirectory, string nbrOfDecimals, string contrast,string refCats,string numOfCats, MissingDataOptionsEnum missingDataOption)
            : base(mfile, exludMissings, outputFile, workingDirectory, nbrOfDecimals)
        {
            _contrast = contrast;
            _refCat = refCats;
            _numOfCats = numOfCats;
            _MissingDataOption = missingDataOption;

            // A fresh RScript per instance, so the preamble below is always the first text of the
            // script and BuildScript's lines follow it.
            _Script = new RScript();
            DateTime timestamp = DateTime.Now;
            _Script.Append("\n");
            _Script.Append("################################################################################\n");
            _Script.Append("# Marginsmeans Macro,JRR Step 2.0, Updated on 02/06/2018\n");
            _Script.Append(string.Format("#This macro was developed by MELSAREL based on version {0} of the Database Management Tool\n", LANTENOR.IDBAnalyzer.Shared.Properties.Settings.Default.VersionNumber));
            _Script.Append(string.Format("#Date and time: {0} {1}\n", timestamp.ToShortDateString(), timestamp.ToShortTimeString()));
            _Script.Append("################################################################################\n");
            _Script.Append("\n");

            _Script.Append("#Clean up the environment\n");
            // The rm call is written as an R comment, so the generated script leaves existing R
            // objects such as data in place.
            _Script.Append("#rm(list=ls(all=TRUE));\n");
            _Script.Append("\n");
            _Script.Append("#Importing the necessary libraries\n");
            _Script.Append("library(foreign)\n");
            _Script.Append("library(survey)\n");
            _Script.Append("library(car)\n");
            _Script.Append("\n");
            _Script.Append("#Setting Working directory and then put your dataset in there.\n");
            // GetDirectoryName drops the trailing separator of BaseDirectory, e.g. "C:\App\" gives
            // "C:\App", so the setting is appended directly and must itself start with a
            // separator.
            string macrofolder = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + Settings.Default.RMacroDirectory;
            // Backslashes become forward slashes because a backslash starts an escape inside an R
            // string literal.
            _Script.Append(string.Format("macrofolder <- \"{0}\"\n", macrofolder.Replace('\\', '/')));
            _Script.Append("setwd(macrofolder)\n");
            _Script.Append("\n");
            _Script.Append("#Include common Jackknife functions\n");
            // The relative path resolves against the folder set by setwd above, so setwd must come
            // first.
            _Script.Append("source('jkCommon.R')\n");
            _Script.Append("\n");
            _Script.Append("\n");

            //========================================================================================= Building the setup

            _Script.Append("\n");

            // Per-row product of two weight columns; these lines use an R object named data, which
            // must exist when the script runs.
            _Script.Append("data$CMBWEIGHT <- data$CMWGT * data$TOTWGT_adj\n");
            _Script.Append("arg <- CMBWEIGHT ~ CMBWEIGHT\n");

            _Script.Append("jkbyCOUNTRY<-list()\n");
            // A constant 1 per row, so weighting by count in jktables tallies unweighted rows per
            // IDCNTRY and IDSCHOOL combination.
            _Script.Append("data$count  = 1\n");
            _Script.Append("jkbyCOUNTRY = jktables( ~IDCNTRY+IDSCHOOL,weight='count',data=data)\n");

            // Strata are countries and clusters are country-school pairs, weighted by the combined
            // weight formula above.
            _Script.Append("rstudyDesign=list(stratum='IDCNTRY',id=\'IDCNTRY+IDSCHOOL\',wgt=CMBWEIGHT)\n");
            _Script.Append("\n");
            _Script.Append("################################################################################\n");
            _Script.Append("\n");
        }

        protected override void BuildScript()
        {
            _Script.Append("#Setup the confguration variables as the list for the datasets\n");
            _Script.Append("studyConf <- list()\n");
            // The input path gets forward slashes for the same reason as the macro folder.
            _Script.Append(string.Format("studyConf$files='{0}'\n", _Infile.Replace('\\', '/')));
            // No empty check here; trailing spaces are trimmed and inner spaces become commas,
            // e.g. "A B " becomes 'A,B'.
            _Script.Append(string.Format("studyConf$classVariables='{0}'\n", _cVar.TrimEnd().Replace(' ', ',')));
            _Script.Append(string.IsNullOrEmpty(_conVar) ? "studyConf$continuousVariables=''\n" : string.Format("studyConf$continuousVariables='{0}'\n", _conVar.TrimEnd().Replace(' ', ',')));
            _Script.Append(string.IsNullOrEmpty(_catVar) ? "studyConf$categoricCovariables=''\n" : string.Format("studyConf$categoricCovariables='{0}'\n", _catVar.TrimEnd().Replace(' ', ',')));
            _Script.Append(string.IsNullOrEmpty(_contrast) ? "studyConf$contrast=''\n" : string.Format("studyConf$contrast='{0}'\n", _contrast.TrimEnd().Replace(' ', ',')));
            // Reference and category count fall back to R NULL, whereas the contrast above falls
            // back to an empty string.
            _Script.Append(string.IsNullOrEmpty(_refCat) ? "studyConf$reference=NULL\n" : string.Format("studyConf$reference='{0}'\n", _refCat.TrimEnd().Replace(' ', ',')));
            _Script.Append(string.IsNullOrEmpty(_numOfCats) ? "studyConf$numCats=NULL\n" : string.Format("studyConf$numCats='{0}'\n", _numOfCats.TrimEnd().Replace(' ', ',')));

            #region Building the Scripts
            // Two passes: pass 0 parses _pvVar and writes the plausible-value entries, and pass 1
            // parses _dPVVar and appends to them.
            for (int i = 0; i < 2; i++)
            {
                string[] splittetPVVars = null;
                switch (i)
                {
                    case 0:
                        // Split on single spaces; an empty string yields one empty token, so the
                        // sampling loops below add nothing.
                        splittetPVVars = _pvVar.Split(' ');
                        break;
                    case 1:
                        splittetPVVars = _dPVVar.Split(' ');
                        break;

                }
                StringCollection pvValues = new StringCollection();
                StringCollection pvLevels = new StringCollection();
                StringCollection pvVarParts = new StringCollection();

                // For these studies every tenth token from index 1 is taken. For PIRLS this
                // happens when Npv is "PV1MAPG", and for TIMSS when the first token contains it.
                // With 20 tokens, indices 1 and 11 are taken.
                if (_File.IDBID.StartsWith(IDBTypeConst.IDB) || _File.IDBID.StartsWith(IDBTypeConst.PISA) || (_File.IDBID.StartsWith(IDBTypeConst.PIRLS) && ProjectManager.Instance.SelectedAnalysisType.Npv == "PV1MAPG") || (_File.IDBID.StartsWith(IDBTypeConst.TIMSS) && splittetPVVars[0].Contains("PV1MAPG")))
                {
                    for (int j = 1; j < splittetPVVars.Length; j += 10)
                    {
                        pvValues.Add(splittetPVVars[j]);
                    }

                }
                else if (_File.IDBID.StartsWith(IDBTypeConst.CivED) || _File.IDBID.StartsWith(IDBTypeConst.ICCS))
                {
                    // Step of 20 for CivED and ICCS: with 40 tokens, indices 1 and 21.
                    for (int j = 1; j < splittetPVVars.Length; j += 20)
                    {
                        pvValues.Add(splittetPVVars[j]);
                    }
                }
                else
                {
                    // Step of 5 otherwise: with 10 tokens, indices 1 and 6.
                    for (int j = 1; j < splittetPVVars.Length; j += 5)
                    {
                        pvValues.Add(splittetPVVars[j]);
                    }
                }

                // The level is the first 2 characters and the name part is the remainder minus its
                // last 5. A 12-character token gives chars 0–1 and chars 2–6. Tokens shorter than
                // 7 characters make Substring throw.
                if (_File.IDBID.StartsWith(IDBTypeConst.PIRLS))
                {
                    foreach (string s in pvValues)
                    {
                        pvLevels.Add(s.Substring(0, 2));
                        string itemSrcVarPart = s.Substring(2, s.Length - 2);
                        itemSrcVarPart = itemSrcVarPart.Substring(0, itemSrcVarPart.Length - 5);
                        pvVarParts.Add(itemSrcVarPart);
                    }

                }
                else if (_File.IDBID.StartsWith(IDBTypeConst.MELSAREL) || _File.IDBID.StartsWith(IDBTypeConst.TERCE))
                {
                    foreach (string s in pvValues)
                    {
                        pvLevels.Add(s.Substring(0, 2));
                        string itemSrcVarPart = s.Substring(2, s.Length - 2);
                        itemSrcVarPart = itemSrcVarPart.Substring(0, itemSrcVarPart.Length - 5);
                        pvVarParts.Add(itemSrcVarPart);
                    }
                }
                else if (_File.IDBID.StartsWith(IDBTypeConst.TIMSS))
                {
                    foreach (string s in pvValues)
                    {
                        // TIMSS uses a 4-character level and the 3 characters after it, so each
                        // token needs at least 7 characters.
                        pvLevels.Add(s.Substring(0, 4));
                        pvVarParts.Add(s.Substring(4, 3));
                    }
                }
                else
                {
                    // In this branch only pvLevels is filled; pvVarParts stays empty, so pass 0
                    // writes pvVars as ''.
                    foreach (string s in pvValues)
                    {

                        if (_File.IDBID.StartsWith(IDBTypeConst.TERCE) && splittetPVVars[0].Contains("X96AMP03"))
                        {
                            pvLevels.Add(s.Substring(0, s.Length - 3));
                        }
                        else if (_File.IDBID.StartsWith(IDBTypeConst.CivED) || _File.IDBID.StartsWith(IDBTypeConst.ICCS))
                        {
                            // Keeps everything before the first '['; this equals Substring(0,
                            // index), and a token without '[' gives -1, making Substring throw.
                            int index = s.IndexOf('[');
                            pvLevels.Add(s.Substring(0, s.Length - (s.Length - index)));

                        }
                        else if (_File.IDBID.StartsWith(IDBTypeConst.PISA) || _File.IDBID.StartsWith(ICCSIdentifierConst.ICCSIdentifier))
                        {
                            // Drops the last 5 characters, e.g. a 9-character token keeps its
                            // first 4.
                            pvLevels.Add(s.Substring(0, s.Length - 5));
                        }
                        else
                        {
                            // Drops the last 4 characters, so each token needs at least 4.
                            pvLevels.Add(s.Substring(0, s.Length - 4));
                        }
                    }

                }

                // Both strings are built with a trailing space that the writes below trim before
                // turning spaces into commas.
                string pvLevelsString = string.Empty;
                string pvVarPartsString = string.Empty;

                foreach (string s in pvLevels)
                {
                    pvLevelsString = pvLevelsString + s + " ";
                }

                foreach (string s in pvVarParts)
                {
                    pvVarPartsString = pvVarPartsString + s + " ";
                }
                // PV1
                if (i == 0)
                {
                    pvLevelsString = pvLevelsString.TrimEnd().Replace(' ', ',');
                    pvVarPartsString = pvVarPartsString.TrimEnd().Replace(' ', ',');

                    // An empty prefix list is written as '' so the second pass can filter it out.
                    _Script.Append(string.IsNullOrEmpty(pvLevelsString) ? "studyConf$pvPrefixes=''\n" : string.Format("studyConf$pvPrefixes='{0}'\n", pvLevelsString.TrimEnd().Replace(' ', ',')));

                    _Script.Append(string.IsNullOrEmpty(pvVarPartsString) ? "studyConf$pvVars=''\n" : string.Format("studyConf$pvVars='{0}'\n", pvVarPartsString.TrimEnd()));
                    // jkVars is only trimmed; its inner spaces are kept rather than turned into
                    // commas.
                    _Script.Append(string.IsNullOrEmpty(_dNonPVVar) ? "studyConf$jkVars=''\n" : string.Format("studyConf$jkVars='{0}'\n", _dNonPVVar.TrimEnd()));

                }
                //PV2
                else if (i == 1)
                {
                    // An empty second list appends no line. Otherwise R joins the first-pass value
                    // with the new one, and Filter(nzchar, ...) drops empty strings so no stray
                    // comma appears. For example, '' and 'X,Y' give 'X,Y'.
                    _Script.Append(string.IsNullOrEmpty(pvLevelsString) ? string.Empty : string.Format("studyConf$pvPrefixes=paste(Filter(nzchar, c(studyConf$pvPrefixes, '{0}')), collapse=',')\n", pvLevelsString.TrimEnd().Replace(' ', ',')));

                    _Script.Append(string.IsNullOrEmpty(pvVarPartsString) ? string.Empty : string.Format("studyConf$pvVars=paste(Filter(nzchar, c(studyConf$pvVars, '{0}')), collapse=',')\n", pvVarPartsString.TrimEnd().Replace(' ', ',')));

                }
            }

            #endregion
            // The remaining entries come from the selected analysis type and the base fields, each
            // falling back to '' or NULL when empty where a check is present.
            _Script.Append(string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Npv) ? "studyConf$pvGroups=''\n" : string.Format("studyConf$pvGroups='{0}'\n", ProjectManager.Instance.SelectedAnalysisType.Npv));
            _Script.Append(string.Format("studyConf$idVars='{0}'\n", _weight));
            _Script.Append(string.Format("studyConf$studyweights='{0}'\n", ProjectManager.Instance.SelectedAnalysisType.Nrwgt));
            _Script.Append(string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Rwgt) ? "studyConf$groupweights=''\n" : string.Format("studyConf$groupweights='{0}'\n", ProjectManager.Instance.SelectedAnalysisType.Rwgt));
            _Script.Append(string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Jkzone) ? "studyConf$jkzones=''\n" : string.Format("studyConf$jkzones='{0}'\n", ProjectManager.Instance.SelectedAnalysisType.Jkzone));
            _Script.Append(string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.JKrep) ? "studyConf$repGroupsVar=NULL\n" : string.Format("studyConf$repGroupsVar='{0}'\n", ProjectManager.Instance.SelectedAnalysisType.JKrep));
            _Script.Append(string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Jk2Type) ? "studyConf$repCodeVar=NULL\n" : string.Format("studyConf$repCodeVar='{0}'\n", ProjectManager.Instance.SelectedAnalysisType.Jk2Type));
            // Unlike jkzones above, this entry falls back to the literal 'JKZONE' when Jkzone is
            // empty.
            _Script.Append(string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Jkzone) ? "studyConf$jkZonesVar='JKZONE'\n" : string.Format("studyConf$jkZonesVar='{0}'\n", ProjectManager.Instance.SelectedAnalysisType.Jkzone));
            // Written as the quoted string 'TRUE' or 'FALSE' according to the exclude-missings
            // flag.
            _Script.Append(string.Format("studyConf$replicatesVar='{0}'\n", _ExcludMissing ? "TRUE" : "FALSE"));
            _Script.Append(string.Format("studyConf$method='{0}'\n", ProjectManager.Instance.SelectedAnalysisType.Method));
            string missingDataOption = string.Empty;
            // Pairwise, Listwise and MeanSubstitution map to EX, CW and IM; any other value leaves
            // the option as an empty string.
            switch (_MissingDataOption)
            {
                case MissingDataOptionsEnum.Pairwise:
                    missingDataOption = "EX";
                    break;
                case MissingDataOptionsEnum.Listwise:
                    missingDataOption = "CW";
                    break;
                case MissingDataOptionsEnum.MeanSubstitution:
                    missingDataOption = "IM";
                    break;
                default:
                    break;
            }
            _Script.Append(string.Format("studyConf$missingDataOption='{0}'\n", missingDataOption));
            // Kfac is used as given, or '80' when empty, and is always written quoted.
            _Script.Append(string.Format("studyConf$jkreps='{0}'\n", string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Kfac) ? "80" : ProjectManager.Instance.SelectedAnalysisType.Kfac));
            _Script.Append(string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Shrtcut) ? "studyConf$shortcutVar=NULL\n" : string.Format("studyConf$shortcutVar='{0}'\n", ProjectManager.Instance.SelectedAnalysisType.Shrtcut));

            _Script.Append(string.Format("studyConf$showOrigCodes='{0}'\n", ProjectManager.Instance.SelectedAnalysisType.Viewcod));
            // Unquoted, so R reads nDigits as a number; the decimals string is inserted as-is.
            _Script.Append(string.Format("studyConf$nDigits={0}\n", _NbrOfDecimals));
            _Script.Append(string.Format("studyConf$reCode='{0}'\n", ProjectManager.Instance.SelectedAnalysisType.Clean));
            _Script.Append(string.Format("studyConf$imputationModel={0}\n", "NULL"));
            // TRUE when the file's method is jackknife two-reweighting or the selected study is
            // the ICCS identifier, otherwise FALSE.
            _Script.Append(string.Format("studyConf$sparseness_analysis={0}\n", _File.SelectedAnalysisType.Method == IDBAnalysisMethodConst.JackknifeTwoReweighting || ProjectManager.Instance.SelectedStudy == ICCSIdentifierConst.ICCSIdentifier ? "TRUE" : "FALSE"));


            _Script.Append("studyConf$titleCoding=TRUE\n");
            // main() runs only after every studyConf entry has been assigned, so any new entry
            // must be appended before this line.
            _Script.Append("main()\n");
            // These two appends form a single getFilePath call line, with working directory and
            // output file both using forward slashes.
            _Script.Append(string.Format("fileOutput <- getFilePath('{0}', ", _WorkingDirectory.Replace('\\', '/')));
            _Script.Append(string.Format("'{0}')\n", _OutputFile.Replace('\\', '/')));
        }
    }
}
