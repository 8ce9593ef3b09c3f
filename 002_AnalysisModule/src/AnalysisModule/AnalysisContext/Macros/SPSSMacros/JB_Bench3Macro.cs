/*
 * Builds the SPSS syntax that runs the benchmark macro. The constructor starts a new script with a
 * version and time header and an insert of the macro definition file. BuildScript then appends one
 * macro call: its first line names the data file, and one line follows for each argument. The data
 * file prefix and subject letters are cut out of the first plausible-value name, using rules
 * picked by the file's IDBID prefix. Most other arguments come from the project-wide selected
 * analysis type. The script ends with restore, cd and output save commands.
 */
using System;
using System.Linq;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SPSSMacros
{
    public class JB_Bench3Macro : JB_BenchmarksMacro
    {
        /// <summary>
        /// The constructor only writes the script header. BuildScript later appends to this same
        /// _Script, so it only makes sense after construction, once the insert command is already
        /// in place.
        /// </summary>
        public JB_Bench3Macro(IDBMergeFile mfile, bool exludMissings, bool notClassifiedCases, string benchmarks, string outputFile, string workingDirectory, string nbrOfDecimals)
            : base(mfile, exludMissings, notClassifiedCases, benchmarks, outputFile, workingDirectory, nbrOfDecimals, false, false)
            
        {
            _Script = new SpssScript();
            DateTime dt = DateTime.Now;
            _Script.Append("* IEA BTA Version " + LANTENOR.IDBAnalyzer.Shared.Properties.Settings.Default.VersionNumber + ".");
            _Script.Append("* " + dt.ToShortDateString() + " time: " + dt.ToShortTimeString());
            _Script.Append("");
            _Script.Append("");
            string macroFileName = "JB_BMP.macro.sps";
            // GetDirectoryName on a BaseDirectory that ends in a separator drops only that
            // separator. The setting and file name are then joined by plain concatenation, so the
            // setting has to supply its own leading and trailing separators.
            string macroPath =  System.IO.Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.SPSSMacroDirectory + macroFileName;

            _Script.Append(string.Format("insert file=\"{0}\".", macroPath));
            _Script.Append("");

        }

        /// <summary>
        /// Appends the jb_bmp call, one "/name = 'value'" argument per line. The lone "." appended
        /// near the end closes the whole multi-line command.
        /// </summary>
        protected override void BuildScript()
        {
            _Script.Append("* run BMP macro.");
            
            _Script.Append(string.Format("jb_bmp datafile = '{0}'",_Infile));
          
            _Script.Append(string.Format("/pvVar = '{0}'", _cVar));

            // Only the first space-separated token of _pvVar is used below. An empty _pvVar yields
            // a single empty token, and every Substring branch it can reach then throws
            // ArgumentOutOfRangeException.
            string[] achr = _pvVar.Split(' ');
            string achvDataFilePrefix = string.Empty;
            string achsLetterOfSubject = string.Empty;
            // The first matching IDBID prefix picks the cutting rule. Only this branch and the
            // SCIENCE branch set achsLetterOfSubject; in every other case /letterOfSubject is
            // written as ''.
            if (_File.IDBID.StartsWith("PISO") || _File.IDBID.StartsWith("MATH100") || _File.IDBID.StartsWith("MATH200") || _File.IDBID.StartsWith("MATH300") && achr[0].ToLower().StartsWith("mwp"))
            {
                // The prefix is the first two characters, and the letter part is what follows
                // minus its last five characters. For example, a 10-character token gives a
                // 2-character prefix and the 3 characters at positions 2 to 4. Tokens shorter than
                // 7 characters throw.
                achvDataFilePrefix = achr[0].Substring(0, 2);
                achsLetterOfSubject = achr[0].Substring(2, achr[0].Length - 2);
                achsLetterOfSubject = achsLetterOfSubject.Substring(0, achsLetterOfSubject.Length - 5);
            }
            else if (_File.IDBID.StartsWith("SCIENCE"))
            {
                // These are fixed positions: characters 0–3 form the prefix and characters 4–6 the
                // letter part, so the token needs at least 7 characters.
                achvDataFilePrefix = achr[0].Substring(0, 4);
                achsLetterOfSubject = achr[0].Substring(4, 3);
            }
            else if (_File.IDBID.StartsWith("PRLSTLM") && achr[0].Contains("_M"))
            {
                // Drops the last three characters of the token, for example "ABCDE_M1" becomes
                // "ABCDE".
                achvDataFilePrefix = achr[0].Substring(0, achr[0].Length - 3);
            }
            else if (_File.IDBID.StartsWith("CL") || _File.IDBID.StartsWith("CIVIC"))
            {
                int aint = achr[0].IndexOf('[');
                // Length - (Length - aint) equals aint, so this keeps the text before the first
                // '[', for example "ABC[1]" becomes "ABC". A token without '[' gives an index of
                // -1 and Substring throws.
                achvDataFilePrefix = achr[0].Substring(0, achr[0].Length - (achr[0].Length - aint));
            }
            else if (_File.IDBID.StartsWith("TEDS")  || _File.IDBID.StartsWith("PIRLS"))
            {
                // Drops the last five characters; tokens shorter than five characters throw.
                achvDataFilePrefix = achr[0].Substring(0, achr[0].Length - 5);
            }
            else
            {
                // The default rule drops the last four characters.
                achvDataFilePrefix = achr[0].Substring(0, achr[0].Length - 4);
            }

            _Script.Append(string.Format("/dataFilePrefix = '{0}'",achvDataFilePrefix));
            _Script.Append(string.Format("/letterOfSubject = '{0}'", achsLetterOfSubject));

            // These values come from ProjectManager.Instance, not from _File. The /iea and
            // /jkNPVplausibles lines below read _File.SelectedAnalysisType instead.
            _Script.Append(string.Format("/npv = '{0}'", IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Npv));
            _Script.Append(string.Format("/benchmarks = '{0}'",SortBenchmarks()));
            _Script.Append(string.Format("/include = '{0}'",(_notClassifiedCases ? "Y" : "N")));
            _Script.Append(string.Format("/studyweight = '{0}'",_weight));
            _Script.Append(string.Format("/nrwgt = '{0}'",IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Nrwgt));
            _Script.Append(string.Format("/rwgt = '{0}'",IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Rwgt));
            _Script.Append(string.Format("/jkzone = '{0}'",IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Jkzone));
            _Script.Append(string.Format("/jkrep = '{0}'",IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.JKrep));
            _Script.Append(string.Format("/jktype = '{0}'",IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Jk2Type));
            _Script.Append(string.Format("/excludemiss = '{0}'", (_ExcludMissing ? "Y" : "N")));
            _Script.Append(string.Format("/method = '{0}'",IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Method));
            _Script.Append(string.Format("/kfac = '{0}'",IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Kfac));
            _Script.Append(string.Format("/shrtcut = '{0}'",IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Shrtcut));
            _Script.Append(string.Format("/viewcode = '{0}'",IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Viewcod));
            _Script.Append(string.Format("/nbrOfDecimals = '{0}'",_NbrOfDecimals));
            _Script.Append(string.Format("/clean = '{0}'",IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Clean));
            _Script.Append(string.Format("/strctry = '{0}'",IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Strctry));
            // 'N' when _File's method is JACKKNIFE or the selected study is ICCS, otherwise 'Y'.
            _Script.Append(string.Format("/iea = '{0}'",(_File.SelectedAnalysisType.Method == "JACKKNIFE" || IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedStudy == "ICCS" ? "N" : "Y")));
            // This extra argument is added only for the JACKKNIFE method. In every other case the
            // macro is called without it.
            if (_File.SelectedAnalysisType.Method == "JACKKNIFE")
                _Script.Append("/jkNPVplausibles = 'Y'");
            _Script.Append(".");
            // restore is followed by a change to _WorkingDirectory and a save of the output viewer
            // to _OutputFile, in that order.
            _Script.Append("restore.");
            _Script.Append(string.Format("cd '{0}'.", _WorkingDirectory));
            _Script.Append(string.Format("output save outfile='{0}'.", _OutputFile));
        }
    }
}
