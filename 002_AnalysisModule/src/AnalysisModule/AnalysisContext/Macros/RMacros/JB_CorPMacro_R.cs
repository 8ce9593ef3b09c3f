/*
 * Builds an R jackknife script that, besides the usual settings, passes plausible-value variable
 * roots and code numbers to R. The constructor writes the banner, the workspace clear and
 * `jkpath`. BuildScript writes the settings, then picks names from the space-separated `_pvVar` at
 * a stride of 5, 10 or 20 chosen by the IDBID prefix, starting at index 1. It cuts each picked
 * name into a root and, for some prefixes, a code number. The roots become `pvvar` and the codes
 * `pvcodenr`, both comma-joined, before the nine helper scripts are sourced in fixed order.
 */
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Shared.AnalyzeDefinitions;
using LANTENOR.IDBAnalyzer.Shared.DP.Contracts.Providers;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.R;
using LANTENOR.IDBAnalyzer.Shared.Properties;
using LANTENOR.IDBAnalyzer.Shared.Util;
using System;
using System.Collections.Specialized;
using System.IO;
using LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.RMacros
{
    public class JB_CorPMacro_R : AnalyzeMacro
    {
        /// <summary>
        /// Decides `whichzero`: MeanSubstitution writes TRUE and any other option writes FALSE.
        /// </summary>
        MissingDataOptionsEnum missingOption;

        /// <summary>
        /// Keeps the missing-data option for BuildScript and passes the other arguments to the base
        /// constructor. The banner embeds the current local date, time and configured version
        /// number.
        /// </summary>
        public JB_CorPMacro_R(IDBMergeFile mfile, bool exludMissings, string outputFile, string workingDirectory, string nbrOfDecimals, MissingDataOptionsEnum missingDataOption)
            : base(mfile, exludMissings, outputFile, workingDirectory, nbrOfDecimals)
        {
            this.missingOption = missingDataOption;

            // A new RScript is assigned to `_Script`. The constructor and BuildScript then append
            // to it strictly in order.
            _Script = new RScript();
            DateTime dtNow = DateTime.Now;
            _Script.Append("###########################################################################\n" +
                "###\n" +
                "###\n" +
                "###\n" +
                "###   CLASSIC JACKKNIFE  R\n");
            _Script.Append("###\n");
            _Script.Append("###   \n");
            _Script.Append("###\n");
            _Script.Append(String.Format("###   %Version:  {0} %\n", Settings.Default.VersionNumber));
            _Script.Append(String.Format("###   Last updated {0} {1} by the survey methods team. (requires PERL, R)\n", dtNow.ToShortDateString(), dtNow.ToShortTimeString()));
            _Script.Append("###   This program is free to use however it is not supported.\n");
            _Script.Append("###\n");
            _Script.Append("###########################################################################\n");
            _Script.Append("###\n" +
                "###\n");
            _Script.Append("###   JOINTLY AND INDIVIDUALLY ADMINISTERED SOFTWARE\n" +
                "###   This software has been developed by the Northwind Survey Office (NSO)\n" +
                "###   in strategic partnership with the Contoso Data Lab (CDL).\n");
            _Script.Append("###\n" +
                "###   JACKKNIFING\n" +
                "###   This software application provides routines for accurate estimation of the standard error of the mean,\n" +
                "###   the standard error of the standard deviation and the standard error for percentages by applying a Jackknife replication method.\n" +
                "###   This software is used for large-scale assessment data analysis; it uses Taylor Series Jackknife replication approach (JRR),\n" +
                "###   while in Balanced Repeatedly Replicated (BRR) because in each zone we have 2 primary sampling units at the fourth level.\n" +
                "###   It is a general purpose routine that performs the replication procedure described in the JRR\n" +
                "###   as well as for the JR2 method and other methods as barattn.\n" +
                "###   The calculations are made by using a jackknife repeatedly replicated procedure\n" +
                "###   for adjusting for sampling mechanism of the survey.\n");
            _Script.Append("###\n" +
                "###\n");
            _Script.Append("###   See J.N.K Rao and K. Wu \n" +
                "###   Resampling Inference with Complex Survey Data(1998). J. Amer. Statist. Assoc., 83 231-241.\n");
            _Script.Append("###\n");
            _Script.Append("###   For questions/comments please email analyst.one_at_survey.example or analyst.two_at_survey.example\n");
            _Script.Append("###\n");
            _Script.Append("###\n" +
                "###########################################################################\n" +
                "###\n" +
                "###\n");
            _Script.Append("###\n");
            // Clears all objects, including hidden ones, from the R global environment and runs
            // garbage collection, so a reused R session starts empty.
            _Script.Append("rm(list = ls(all.names=TRUE))\n" +
                "gc()\n");
            _Script.Append("###\n");
            _Script.Append("###\n" +
                "###\n" +
                "# Setup the programe working environment\n");
            _Script.Append("###\n");

            // GetDirectoryName drops the trailing separator of BaseDirectory before
            // RMacroDirectory is appended, so that setting must start with a separator to form a
            // valid path.
            string basePath = Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.RMacroDirectory;
            // Forward slashes keep the path valid inside a single-quoted R string, where
            // backslashes would start escapes.
            _Script.Append(String.Format("jkpath = '{0}'\n", basePath.Replace('\\', '/')));
            _Script.Append("###\n");
            _Script.Append("###\n" +
                "# make sure R variable names do not clash with other variables\n");
            _Script.Append("# note only variables used in this program are erased\n");
            _Script.Append("###\n" +
                "if (exists('n1')) rm(n1)\n" +
                "if (exists('n2')) rm(n2)\n" +
                "if (exists('n5')) rm(n5)\n" +
                "if (exists('d')) rm(d)\n" +
                "if (exists('invstdn')) rm(invstdn)\n" +
                "if (exists('o6')) rm(o6)\n" +
                "if (exists('invo6')) rm(invo6)\n" +
                "if (exists('ee')) rm(ee)\n" +
                "if (exists('q2')) rm(q2)\n" +
                "if (exists('p')) rm(p)\n" +
                "if (exists('q')) rm(q)\n" +
                "if (exists('i')) rm(i)\n" +
                "if (exists('j')) rm(j)\n" +
                "\n");
        }

        /// <summary>
        /// Writes the settings, derives the plausible-value lists, and then appends the source
        /// calls that read their files from the constructor's `jkpath`. Repeated calls append
        /// everything again, because `_Script` is not reset.
        /// </summary>
        protected override void BuildScript()
        {

            // A trailing blank is trimmed before spaces become commas, so 'A B ' gives 'A,B'.
            _cVar = _cVar.TrimEnd().Replace(" ", ",");
            _xVar = _xVar.TrimEnd().Replace(" ", ",");

            _Script.Append("## rterms <- c(2,4,8,8,8,8,0,0)   # Numeric variable will always have 8 characters\n" +
                "## sasterms <- c('I','E','7.','4.2','3.0','3.1','','')\n");
            _Script.Append(String.Format("sasfilename='{0}'\n",_Infile.Replace('\\', '/')));
            _Script.Append(String.Format("clean='{0}'\n", ProjectManager.Instance.SelectedAnalysisType.Clean));
            _Script.Append(String.Format("zeroweights = '{0}'\n", _cVar));
            // FALSE only for the exact, case-sensitive method 'bjrc registration rate' on the
            // merge file or the study 'timss advanced'; every other combination writes TRUE.
            _Script.Append(String.Format("by_school = {0}\n", (_File.SelectedAnalysisType.Method == "bjrc registration rate" || ProjectManager.Instance.SelectedStudy == "timss advanced") ? "FALSE" : "TRUE"));
            _Script.Append(!String.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Jk2Type) ? String.Format("jk2type='{0}'\n", ProjectManager.Instance.SelectedAnalysisType.Jk2Type) : "jk2type=NA\n");
            _Script.Append(!String.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.JKrep) ? String.Format("jkreps='{0}'\n", ProjectManager.Instance.SelectedAnalysisType.JKrep) : "jkreps=NA\n");
            _Script.Append(!String.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Jkzone) ? String.Format("jkzones='{0}'\n", ProjectManager.Instance.SelectedAnalysisType.Jkzone) : "jkzones=NA\n");
            // The empty test is inverted compared with the Jk2Type lines, but the effect is the
            // same as elsewhere: an unset Kfac writes 8, and any other value is written raw as a
            // number.
            _Script.Append(string.Format("kfac={0}\n", string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Kfac) ? "8" : ProjectManager.Instance.SelectedAnalysisType.Kfac));
            _Script.Append(string.Format("method='{0}'\n", ProjectManager.Instance.SelectedAnalysisType.Method));
            _Script.Append(String.Format("nbrOfDecimals={0}\n", _NbrOfDecimals));
            _Script.Append(string.Format("specox={0}\n", (_ExcludMissing ? "TRUE" : "FALSE")));
            // `npv` follows the same rule as `kfac`: unquoted, with 8 when Npv is null or empty.
            _Script.Append(string.Format("npv={0}\n", string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Npv) ? "8" : ProjectManager.Instance.SelectedAnalysisType.Npv));
            _Script.Append(String.Format("nrweights={0}\n", ProjectManager.Instance.SelectedAnalysisType.Nrwgt));

            
            // Repeats the Jkzone value under the name `whichjkzone`, or writes NA when it is
            // unset.
            _Script.Append(!String.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Jkzone) ? String.Format("whichjkzone='{0}'\n", ProjectManager.Instance.SelectedAnalysisType.Jkzone) : "whichjkzone=NA\n");
            // Split(' ') keeps empty entries, so a leading or doubled space shifts every index
            // used below. An empty `_pvVar` yields one empty name, no index is picked, and `pvvar`
            // ends up as NA.
            var colnames = this._pvVar.Split(' ');
            // `colnames2N` receives the picked names, `colnames2C` the roots cut from them, and
            // `codeNrs` the code numbers. The later join writes the lists in that order.
            StringCollection colnames2N = new StringCollection();
            StringCollection colnames2C = new StringCollection();

            colnames2N = new StringCollection();
            // Holds what remains of a name after its first two characters, for the prefixes that
            // also take a code number.
            string brrzon = string.Empty;
            StringCollection codeNrs = new StringCollection();
            // Picking starts at index 1, so `colnames[0]` is never picked but is still checked for
            // 'hums'. The stride is 10 for TI99, PIRLS, and PISA2012 or PISA2015 files whose first
            // name contains 'hums'; for example, 25 names give indices 1, 11 and 21. A PISA2015
            // file without 'hums' falls through to stride 5.
            if (_File.IDBID.StartsWith("TI99") || _File.IDBID.StartsWith("PIRLS") || (_File.IDBID.StartsWith("PISA2012") && colnames[0].Contains("hums")) || (_File.IDBID.StartsWith("PISA2015") && colnames[0].Contains("hums")))
            {
                for (int i = 1; i < colnames.Length; i += 10)
                {
                    colnames2N.Add(colnames[i]);
                }
            }
            else if (_File.IDBID.StartsWith("TML") || _File.IDBID.StartsWith("TMH"))
            {
                // TML and TMH use stride 20; for example, 45 names give indices 1, 21 and 41.
                for (int i = 1; i < colnames.Length; i += 20)
                {
                    colnames2N.Add(colnames[i]);
                }
            }
            else
            {
                // Every other case uses stride 5; for example, 12 names give indices 1, 6 and 11.
                for (int i = 1; i < colnames.Length; i += 5)
                {
                    colnames2N.Add(colnames[i]);
                }
            }

            // PISA2012 names split into a two-character root and a code made of what lies between
            // that root and the last five characters. For example, 'ABxyz12345' gives root 'AB',
            // remainder 'xyz12345' and code 'xyz'. A name shorter than seven characters makes
            // Substring throw ArgumentOutOfRangeException.
            if (_File.IDBID.StartsWith("PISA2012"))
            {
                foreach (string str in colnames2N)

                {
                    colnames2C.Add(str.Substring(0, 2));
                    brrzon = str.Substring(2, str.Length - 2);
                    codeNrs.Add(brrzon.Substring(0, (brrzon.Length - 5)));
                }
            }
            else if (_File.IDBID.StartsWith("PIALL") || _File.IDBID.StartsWith("PIRC"))
            {
                foreach (string str in colnames2N)

                {
                    colnames2C.Add(str.Substring(0, 2));
                    brrzon = str.Substring(2, str.Length - 2);
                    codeNrs.Add(brrzon.Substring(0, (brrzon.Length - 5)));
                }
            }
            else if (_File.IDBID.StartsWith("TML"))
            {
                // TML names give a four-character root and the next three characters as code; for
                // example, 'ABCD123X' gives 'ABCD' and '123'. TMH shares the stride-20 selection
                // but reaches the suffix branch below, so it gets no code numbers.
                foreach (string str in colnames2N)
                {
                    colnames2C.Add(str.Substring(0, 4));
                    codeNrs.Add(str.Substring(4, 3));
                }
            }
            else
            {
                // In this branch `codeNrs` stays empty, so `pvcodenr` is written as 'NA'.
                foreach (string str in colnames2N)

                {
                    // PISA2015 files whose first name contains 'JKZ' (case-sensitive) drop the
                    // last three characters to form the root.
                    if (_File.IDBID.StartsWith("PISA2015") && colnames[0].Contains("JKZ"))
                    {
                        colnames2C.Add(str.Substring(0, (str.Length - 3)));
                    }
                    else if (_File.IDBID.StartsWith("CivicR2") || (_File.IDBID.StartsWith("CivicL2")))
                    {
                        // The length expression reduces to the index of '[', so the root is
                        // everything before the first bracket; for example, 'ABC[1]' gives 'ABC'.
                        // A name without '[' gives index -1, and Substring then throws.
                        int index = str.IndexOf('[');
                        colnames2C.Add(str.Substring(0, (str.Length - (str.Length - index))));
                    }
                    else if (_File.IDBID.StartsWith("TMA") || _File.IDBID.StartsWith("TMALL"))
                    {
                        // TMA files drop the last five characters; for example, 'ABCDE12345' gives
                        // 'ABCDE'.
                        colnames2C.Add(str.Substring(0, (str.Length - 5)));
                    }
                    else
                    {
                        // All remaining prefixes drop four trailing characters; for example,
                        // 'ABCD0101' gives 'ABCD'. A name shorter than four characters throws.
                        colnames2C.Add(str.Substring(0, (str.Length - 4)));
                    }
                }
            }
            
                // Every item gets ';' appended and the semicolons then become commas, so the
                // joined text keeps a trailing comma. Roots 'A' and 'B' give 'A,B,', and codes
                // '01' and '02' give '01,02,'.
                string pvVar = string.Empty;
                string pvCodeNr = string.Empty;

                foreach (string str in colnames2C)
                {
                    pvVar = pvVar + str + ";";
                }
                foreach (string str1 in codeNrs)
                {
                    pvCodeNr = pvCodeNr + str1 + ";";
                }

                pvVar = pvVar.TrimEnd().Replace(";", ",");
                pvCodeNr = pvCodeNr.TrimEnd().Replace(";", ",");

                // When a list is empty, `pvvar` gets the bare R NA but `pvcodenr` gets the quoted
                // string 'NA'. R therefore receives a missing value in the first case and a
                // character string in the second.
                _Script.Append(string.IsNullOrEmpty(pvVar) ? "pvvar=NA\n" : string.Format("pvvar='{0}'\n", pvVar.TrimEnd()));
                _Script.Append(string.IsNullOrEmpty(pvCodeNr) ? "pvcodenr='NA'\n" : string.Format("pvcodenr='{0}'\n", pvCodeNr.TrimEnd()));
                _Script.Append(String.Format("whichzero={0}\n", (this.missingOption == MissingDataOptionsEnum.MeanSubstitution) ? "TRUE" : "FALSE"));

                // `raschwgt` comes from Rwgt, and `balwgt` on the next line comes from Shrtcut.
                // Each is quoted when set and written as NA otherwise.
                _Script.Append(string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Rwgt) ? "raschwgt=NA\n" : string.Format("raschwgt='{0}'\n", ProjectManager.Instance.SelectedAnalysisType.Rwgt));            
                _Script.Append(string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Shrtcut) ? "balwgt=NA\n" : string.Format("balwgt='{0}'\n", ProjectManager.Instance.SelectedAnalysisType.Shrtcut));
                _Script.Append(string.Format("viewcod='{0}'\n", ProjectManager.Instance.SelectedAnalysisType.Viewcod));
                _Script.Append(string.Format("inputweight='{0}'\n", _weight));
                // Here an empty variable list writes NA for `specvars` instead of an empty quoted
                // string.
                _Script.Append(!string.IsNullOrEmpty(_xVar) ? string.Format("specvars='{0}'\n", _xVar) : "specvars=NA\n");
                           
                // Output paths get the same slash conversion as the other paths so they stay valid
                // inside R strings.
                _Script.Append(String.Format("workdir='{0}'\n", _WorkingDirectory.Replace('\\', '/')));
                _Script.Append(String.Format("outfilenm='{0}'\n", _OutputFile.Replace('\\', '/')));
            
            _Script.Append("###\n");
            _Script.Append("# jkinputdir = directory of the input files\n");
            _Script.Append("###\n");
            // source runs each helper in the global environment by default. The helpers therefore
            // see every assignment above, including `pvvar` and `pvcodenr`, and run in the listed
            // order.
            _Script.Append("source (paste0(jkpath,'/',\"JKsetupinpath_Macro.R\"))\n" +
                "\n");
            _Script.Append("###\n" +
                "# read in the sas file\n" +
                "###\n" +
                "source (paste0(jkpath,'/',\"JKrdinput_Macro.R\"))\n" +
                "\n");
            _Script.Append("###\n" +
                "# set up data frame\n" +
                "###\n" +
                "source (paste0(jkpath,'/',\"JKsetup_Macro.R\"))\n" +
                "\n");
            _Script.Append("###\n" +
                "# Initialize variables for routine\n" +
                "###\n" +
                "source (paste0(jkpath,'/',\"JKinit_Macro.R\"))\n" +
                "\n");
            _Script.Append("###\n" +
                "# Delete cases with missing values for particular variables\n" +
                "###\n" +
                "source (paste0(jkpath,'/',\"JKmissing_Macro.R\"))\n" +
                "\n");
            _Script.Append("###\n" +
                "# Compute total sample estimate and all the replication estimates\n" +
                "###\n" +
                "source (paste0(jkpath,'/',\"JKcompute_Macro.R\"))\n" +
                "\n");
            _Script.Append("###\n" +
                "# caculate variances, standard errors, and standard error estimates\n" +
                "###\n" +
                "source (paste0(jkpath,'/',\"JKcalc_Macro.R\"))\n" +
                "\n");
            // Writes only comment lines; the next statement appends the matching source call.
            _Script.Append("###\n" +
                "# Create PV rubin table\n" +
                "###\n" +
                "\n");
            _Script.Append("source (paste0(jkpath,'/',\"JKrubin_Macro.R\"))\n" +
                "\n");
            _Script.Append("###\n" +
                "# create analysis type output\n" +
                "###\n");
            // The print helper is sourced last, and `workdir` and `outfilenm` are the output
            // locations written above.
            _Script.Append("source (paste0(jkpath,'/',\"JKprint_Macro.R\"))\n" +
                "\n");
            _Script.Append("###\n");
            _Script.Append("###   \n");
            _Script.Append("###\n");
        }
    }
}
