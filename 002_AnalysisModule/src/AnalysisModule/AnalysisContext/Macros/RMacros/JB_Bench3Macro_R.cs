/*
 * Produces the R script for the third benchmark macro, a single-variant version without the
 * compute-within-benchmarks choice or the variance-graph argument. The constructor passes false
 * for both graph and flag arguments to JB_BenchmarksMacro, creates the RScript and writes the
 * fixed header: the macro definition, version and time stamps, commentary, the R macro folder and
 * the parameter notes. BuildScript then appends the macro call after that header. It derives a key
 * and a parameter from the first token of _pvVar by IDBID prefix and writes the remaining argument
 * lines from the instance fields and ProjectManager.Instance.SelectedAnalysisType.
 */
using System;
using System.Linq;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.R;
using LANTENOR.IDBAnalyzer.Contracts.Messages;
using LANTENOR.IDBAnalyzer.Contracts.Model;


namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.RMacros
{
    /// <summary>
    /// A specific JB_Bench3Macro in R derived from JB_BenchmarksMacro
    /// </summary>
    public class JB_Bench3Macro_R : JB_BenchmarksMacro
    {
        /// <summary>
        /// Takes no showGraphs or compute-within-benchmarks argument; both are passed to the base
        /// as false.
        /// </summary>
        public JB_Bench3Macro_R(IDBMergeFile mfile, Boolean exludMissings, Boolean notClassifiedCases, String benchmarks, String outputFile, String workingDirectory, String nbrOfDecimals)
            : base(mfile, exludMissings, notClassifiedCases, benchmarks, outputFile, workingDirectory, nbrOfDecimals, false, false)
        {
            // The script buffer this instance and BuildScript append to, in order.
            _Script = new RScript();
            // One timestamp serves both the date and the time header fields.
            DateTime executionTime = DateTime.Now;
            //Header
            _Script.Append(Resources.R.JB_Bench3Macro_R._001_JB_Bench3Macro);
            _Script.Append(Resources.R.JB_Bench3Macro_R._002_EMPTY);
            _Script.Append(Resources.R.JB_Bench3Macro_R._003_MACRO_EXECUTION_SCRIPT);
            _Script.Append(Resources.R.JB_Bench3Macro_R._002_EMPTY);
            _Script.Append(String.Format(Resources.R.JB_Bench3Macro_R._004_VERSION_HEADER, LANTENOR.IDBAnalyzer.Shared.Properties.Settings.Default.VersionNumber));
            // Short date and time strings follow the current culture.
            _Script.Append(String.Format(Resources.R.JB_Bench3Macro_R._005_DATE_HEADER,executionTime.ToShortDateString(),executionTime.ToShortTimeString()));
            _Script.Append(Resources.R.JB_Bench3Macro_R._006_AUTHOR_HEADER);
            _Script.Append(Resources.R.JB_Bench3Macro_R._002_EMPTY);
            _Script.Append(Resources.R.JB_Bench3Macro_R._007_COMMENTS);
            _Script.Append(Resources.R.JB_Bench3Macro_R._008_BLANK_COMMENT);
            _Script.Append(Resources.R.JB_Bench3Macro_R._009_WARNING_HEADER);
            _Script.Append(Resources.R.JB_Bench3Macro_R._063_WARNING_TEXT);
            _Script.Append(Resources.R.JB_Bench3Macro_R._008_BLANK_COMMENT);
            _Script.Append(Resources.R.JB_Bench3Macro_R._010_INPUT_CHARS_HEADER);
            _Script.Append(Resources.R.JB_Bench3Macro_R._002_EMPTY);
            _Script.Append(Resources.R.JB_Bench3Macro_R._011_OPEN_COMMENT);
            _Script.Append(Resources.R.JB_Bench3Macro_R._002_EMPTY);
            _Script.Append(Resources.R.JB_Bench3Macro_R._012_OPEN_COMMENT);
            _Script.Append(Resources.R.JB_Bench3Macro_R._002_EMPTY);
            _Script.Append(Resources.R.JB_Bench3Macro_R._014_OPEN_COMMENT);
            _Script.Append(Resources.R.JB_Bench3Macro_R._002_EMPTY);
            _Script.Append(Resources.R.JB_Bench3Macro_R._015_OPEN_COMMENT);
            _Script.Append(Resources.R.JB_Bench3Macro_R._002_EMPTY);
            // GetDirectoryName drops the trailing separator BaseDirectory usually has, and
            // RMacroDirectory is appended with no separator in between. For example, C:\App\ with
            // \RMacros gives C:\App\RMacros.
            string macroDirectory = System.IO.Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.RMacroDirectory;
            // Backslashes are turned into forward slashes because R would read them as string
            // escapes.
            _Script.Append(String.Format(Resources.R.JB_Bench3Macro_R._018_MACRO_DIRECTORY, macroDirectory.Replace('\\', '/')));
            _Script.Append(Resources.R.JB_Bench3Macro_R._002_EMPTY);
            _Script.Append(Resources.R.JB_Bench3Macro_R._019_PARAMETER_COMMENT);
            _Script.Append(Resources.R.JB_Bench3Macro_R._020_REQUIRED_PARAMETER);
            // A single JB_Clust_Dp text, again with no flag-based alternative.
            _Script.Append(Resources.R.JB_Bench3Macro_R._021_JB_Clust_DpMacro);
            _Script.Append(Resources.R.JB_Bench3Macro_R._002_EMPTY);
            _Script.Append(Resources.R.JB_Bench3Macro_R._064_SEPARATOR_COMMENT);
            _Script.Append(Resources.R.JB_Bench3Macro_R._002_EMPTY);
            _Script.Append(Resources.R.JB_Bench3Macro_R._022_OPTIONAL_PARAMETER_COMMENT);
            _Script.Append(Resources.R.JB_Bench3Macro_R._065_OPTIONAL_SEPARATOR);
            _Script.Append(Resources.R.JB_Bench3Macro_R._023_MISSING_DECODE);
            _Script.Append(Resources.R.JB_Bench3Macro_R._024_MODIFY_CUTPOINTS);
            _Script.Append(Resources.R.JB_Bench3Macro_R._025_OUTFILE);
            _Script.Append(Resources.R.JB_Bench3Macro_R._066_OPTIONAL_PARAMETER_1);
            _Script.Append(Resources.R.JB_Bench3Macro_R._067_OPTIONAL_PARAMETER_2);
            _Script.Append(Resources.R.JB_Bench3Macro_R._068_OPTIONAL_PARAMETER_3);
            _Script.Append(Resources.R.JB_Bench3Macro_R._069_OPTIONAL_PARAMETER_4);
            _Script.Append(Resources.R.JB_Bench3Macro_R._070_OPTIONAL_PARAMETER_5);
            _Script.Append(Resources.R.JB_Bench3Macro_R._026_CLOSING_COMMENTS);
            _Script.Append(Resources.R.JB_Bench3Macro_R._002_EMPTY);
            _Script.Append(Resources.R.JB_Bench3Macro_R._003_MACRO_EXECUTION_SCRIPT);
            _Script.Append(Resources.R.JB_Bench3Macro_R._002_EMPTY);
        }

        /// <summary>
        /// Appends the call to the macro defined in the constructor, one argument line per Append.
        /// Unlike the other benchmark macros, it writes no variance-graph argument and uses RETV
        /// where they use RETI. It also overwrites _cVar with its R form.
        /// </summary>
        protected override void BuildScript()
        {
            // write R command to call the macro

            _Script.Append(Resources.R.JB_Bench3Macro_R._027_JB_Bench3Macro);
            // Only the first space-separated token is used. An empty _pvVar leaves an empty token,
            // on which every branch below throws from Substring.
            String[] tabpv = _pvVar.Split(' ');
            String keyStr = string.Empty;
            String parameterStr = string.Empty;

            // The first matching IDBID prefix decides the layout. The census-house prefix applies
            // only when the lower-cased token starts with CENSUS_STF_PV_PREFIX; otherwise the file
            // falls through.
            if ((_File.IDBID.StartsWith(IDBFamilyHelper.CENSUS_STF_PREFIX))
                || (_File.IDBID.StartsWith(IDBFamilyHelper.CENSUS_PREFIX))
                || (_File.IDBID.StartsWith(IDBFamilyHelper.CENSUS_PERSON_PREFIX))
                || ((_File.IDBID.StartsWith(IDBFamilyHelper.CENSUS_HOUSE_PREFIX)) && ((tabpv[0].ToLower().StartsWith(global::AnalysisModule.Properties.Settings.Default.CENSUS_STF_PV_PREFIX)))))
            {
                // The first two characters form the key; the rest minus the final five forms the
                // parameter. For example, abcdefghij gives ab and cde, and fewer than seven
                // characters throws.
                keyStr = tabpv[0].Substring(0, 2);
                parameterStr = tabpv[0].Substring(2, tabpv[0].Length - 2);
                parameterStr = parameterStr.Substring(0, parameterStr.Length - 5);
            }
            else if ((_File.IDBID.StartsWith(IDBFamilyHelper.ACS_PREFIX)))
            {
                // Key from characters 0 to 3 and parameter from 4 to 6, so abcdefghij gives abcd
                // and efg.
                keyStr = tabpv[0].Substring(0, 4);
                parameterStr = tabpv[0].Substring(4, 3);
            }
            else if ((_File.IDBID.StartsWith(IDBFamilyHelper.INTERCENSAL_STF_PREFIX)) && (tabpv[0].Contains(LANTENOR.IDBAnalyzer.Shared.Properties.Settings.Default.INTERCENSAL_PLUMBER)))
            {
                // Removes three trailing characters (abcdefg gives abcd). With no parameter set,
                // NULL_PARAMETER is written.
                keyStr = tabpv[0].Substring(0, tabpv[0].Length - 3);
            }
            else if ((_File.IDBID.StartsWith(IDBFamilyHelper.LFS_PREFIX)) || (_File.IDBID.StartsWith(IDBFamilyHelper.INTERCENSAL_LFS_PREFIX)))
            {
                // The key is the text before the first '[' (abc[1] gives abc). A token with no '['
                // makes IndexOf return -1 and Substring throw.
                int index = tabpv[0].IndexOf('[');
                keyStr = tabpv[0].Substring(0, tabpv[0].Length - (tabpv[0].Length - index));
            }
            else if ((_File.IDBID.StartsWith(IDBFamilyHelper.INTERNATIONAL_PREFIX)) || (_File.IDBID.StartsWith(IDBFamilyHelper.SVY_PPA_PREFIX)))
            {
                // Removes five trailing characters, so abcdefgh gives abc.
                keyStr = tabpv[0].Substring(0, tabpv[0].Length - 5);
            }
            else
            {
                // Any other family removes four trailing characters, so abcdefgh gives abcd.
                keyStr = tabpv[0].Substring(0, tabpv[0].Length - 4);
            }

            // Trims trailing whitespace and replaces CV_SEPARATOR with R_CV_SEPARATOR, storing the
            // result back into the field.
            _cVar = _cVar.TrimEnd().Replace(LANTENOR.IDBAnalyzer.Shared.Properties.Settings.Default.CV_SEPARATOR, LANTENOR.IDBAnalyzer.Shared.Properties.Settings.Default.R_CV_SEPARATOR);
            // The input path gets forward slashes for R.
            _Script.Append(string.Format(Resources.R.JB_Bench3Macro_R._028_INFILE, _Infile.Replace('\\', '/')));
            _Script.Append(string.Format(Resources.R.JB_Bench3Macro_R._029_VARCHR, _cVar.TrimEnd()));
            // Empty key or parameter values select dedicated NULL resources instead of the
            // formatted templates.
            _Script.Append(string.IsNullOrEmpty(keyStr) ? Resources.R.JB_Bench3Macro_R._030_NULL_KEY : String.Format(Resources.R.JB_Bench3Macro_R._031_KEY, keyStr));
            _Script.Append(string.IsNullOrEmpty(parameterStr) ? Resources.R.JB_Bench3Macro_R._032_NULL_PARAMETER : String.Format(Resources.R.JB_Bench3Macro_R._033_PARAMETER, parameterStr));
            _Script.Append(string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Npv) ? Resources.R.JB_Bench3Macro_R._034_NULL_NPV : String.Format(Resources.R.JB_Bench3Macro_R._035_NPV, ProjectManager.Instance.SelectedAnalysisType.Npv));
            // Benchmarks sorted by the base class's SortBenchmarks, trimmed at the end, become the
            // cutpoints argument.
            _Script.Append(String.Format(Resources.R.JB_Bench3Macro_R._036_CUTPOINTS, SortBenchmarks().TrimEnd()));
            _Script.Append(String.Format(Resources.R.JB_Bench3Macro_R._037_WEIGHT, _weight));
            // Nrwgt is formatted directly with no empty-value alternative.
            _Script.Append(String.Format(Resources.R.JB_Bench3Macro_R._038_NRWGT, ProjectManager.Instance.SelectedAnalysisType.Nrwgt));
            _Script.Append(string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Rwgt) ? Resources.R.JB_Bench3Macro_R._039_NULL_RWGT : String.Format(Resources.R.JB_Bench3Macro_R._040_RWGT, ProjectManager.Instance.SelectedAnalysisType.Rwgt));
            _Script.Append((string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Jkzone)) ? Resources.R.JB_Bench3Macro_R._041_NULL_JKZONE : String.Format(Resources.R.JB_Bench3Macro_R._042_JKZONE, ProjectManager.Instance.SelectedAnalysisType.Jkzone));
            _Script.Append((string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.JKrep)) ? Resources.R.JB_Bench3Macro_R._043_NULL_JKREP : String.Format(Resources.R.JB_Bench3Macro_R._044_JKREP, ProjectManager.Instance.SelectedAnalysisType.JKrep));
            _Script.Append((string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Jk2Type)) ? Resources.R.JB_Bench3Macro_R._045_NULL_JK2TYPE : String.Format(Resources.R.JB_Bench3Macro_R._046_JK2TYPE, ProjectManager.Instance.SelectedAnalysisType.Jk2Type));
            _Script.Append(string.Format(Resources.R.JB_Bench3Macro_R._047_EXCLUDE_MISSING, (_ExcludMissing) ? LANTENOR.IDBAnalyzer.Shared.Properties.Settings.Default.R_TRUE : LANTENOR.IDBAnalyzer.Shared.Properties.Settings.Default.R_FALSE));
            _Script.Append(String.Format(Resources.R.JB_Bench3Macro_R._048_PV_FORMAT_METHOD, ProjectManager.Instance.SelectedAnalysisType.Method));
            // NULL_KFAC is used as the format value, so the KFAC line always appears.
            _Script.Append(String.Format(Resources.R.JB_Bench3Macro_R._049_KFAC, (string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Kfac)) ? Resources.R.JB_Bench3Macro_R._050_NULL_KFAC : ProjectManager.Instance.SelectedAnalysisType.Kfac));
            _Script.Append((string.IsNullOrEmpty(ProjectManager.Instance.SelectedAnalysisType.Shrtcut)) ? Resources.R.JB_Bench3Macro_R._051_NULL_SHRTCUT : String.Format(Resources.R.JB_Bench3Macro_R._052_SHRTCUT, ProjectManager.Instance.SelectedAnalysisType.Shrtcut));
            _Script.Append(String.Format(Resources.R.JB_Bench3Macro_R._053_VIEWCOD, ProjectManager.Instance.SelectedAnalysisType.Viewcod));
            _Script.Append(String.Format(Resources.R.JB_Bench3Macro_R._054_NBRDEC, _NbrOfDecimals));
            _Script.Append(String.Format(Resources.R.JB_Bench3Macro_R._055_CLEAN, ProjectManager.Instance.SelectedAnalysisType.Clean));
            // Fixed return and request lines; RETV takes the place of the RETI line used by the
            // other benchmark macros.
            _Script.Append(Resources.R.JB_Bench3Macro_R._056_RETV);
            _Script.Append(Resources.R.JB_Bench3Macro_R._057_RETW);
            _Script.Append(Resources.R.JB_Bench3Macro_R._058_REQB);
            _Script.Append(Resources.R.JB_Bench3Macro_R._071_RETURN_OPTION);
            // R_FALSE when _File's method is JK2 or the study is NHIS, and R_TRUE otherwise.
            _Script.Append(String.Format(Resources.R.JB_Bench3Macro_R._059_REQUIREDVAR, (_File.SelectedAnalysisType.Method == IDBMethod.JK2 || ProjectManager.Instance.SelectedStudy == IDBStudyType.NHIS)? LANTENOR.IDBAnalyzer.Shared.Properties.Settings.Default.R_FALSE : LANTENOR.IDBAnalyzer.Shared.Properties.Settings.Default.R_TRUE));
            // _notClassifiedCases is emitted as the IN_CHARTDUPLICATES flag.
            _Script.Append(String.Format(Resources.R.JB_Bench3Macro_R._060_IN_CHARTDUPLICATES, (_notClassifiedCases ? LANTENOR.IDBAnalyzer.Shared.Properties.Settings.Default.R_TRUE : LANTENOR.IDBAnalyzer.Shared.Properties.Settings.Default.R_FALSE)));
            _Script.Append(String.Format(Resources.R.JB_Bench3Macro_R._061_WORKING_DIRECTORY, _WorkingDirectory.Replace('\\', '/')));
            // The working directory and the output file close the argument list, both with forward
            // slashes.
            _Script.Append(String.Format(Resources.R.JB_Bench3Macro_R._062_OUTFILE, _OutputFile.Replace('\\', '/')));
       }
    }
}
