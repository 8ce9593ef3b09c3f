/*
 * Builds the text of a SAS program for a benchmark analysis on one merge file. The constructor
 * puts a new SasScript in _Script and writes a revision and timestamp header. It then sets up the
 * environment: an autocall macro library, a pcd library at the input file's folder with its format
 * catalog, a wd library at the working directory, and a Classic table template. BuildScript
 * appends to the same buffer: a copy of the input dataset, then %let assignments. Their values
 * come from the constructor arguments the base class keeps, the project-wide selected analysis
 * type, and the file's own analysis type.
 */
using AnalysisModule.Properties;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SAS;
using LANTENOR.IDBAnalyzer.Shared.Properties;
using System;
using System.IO;
using LANTENOR.IDBAnalyzer.Shared.Extensions;
using LANTENOR.IDBAnalyzer.Contracts.Config;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SASMacros
{
    public class JB_Bench2Macro_SAS : JB_BenchmarksMacro
    {
        /// <summary>
        /// All nine arguments go unchanged to JB_BenchmarksMacro. The body reads _Infile and
        /// _WorkingDirectory, so these have to be set once the base constructor returns.
        /// </summary>
        public JB_Bench2Macro_SAS(
            IDBMergeFile mfile,
            bool exludMissings,
            bool notClassifiedCases,
            String benchmarks,
            String outputFile,
            String workingDirectory,
            String nbrOfDecimals,
            Boolean showGraphs,
            Boolean isComputeWithinBenchmarksChecked)
            : base(
                mfile,
                exludMissings,
                notClassifiedCases,
                benchmarks,
                outputFile,
                workingDirectory,
                nbrOfDecimals,
                showGraphs,
                isComputeWithinBenchmarksChecked)
        {
            _Script = new SasScript();
            // The date and the time both come from this one DateTime read, so they describe the
            // same instant.
            DateTime oNow = DateTime.Now;            
            _Script.Append("*  $Revision: " + LANTENOR.IDBAnalyzer.Shared.Properties.Settings.Default.VersionNumber + " $.\n");
            // ToShortDateString and ToShortTimeString follow the current culture, so the header
            // text depends on the machine's locale.
            _Script.Append("*  DATE AND TIME PREPARED: " + oNow.ToShortDateString() + ", AT: " + oNow.ToShortTimeString() + ".\n");

            //______________________________________________________________________
            //
            //  Section 1 -- Program and file identification
            //______________________________________________________________________

            _Script.Append("*     Program name     : JB_BENCH2.SPS\n");
            _Script.Append("*     Modules Involved: JB_OPVAR2, JB_DROP2\n");

            //______________________________________________________________________
            //
            //  Section 2 -- Set working environment, including all macros and data
            //  sets we need
            //______________________________________________________________________

            string sMacroDirectory = System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.SASMacroDirectory;

            // sMacroDirectory is the application folder with the configured macro subpath added as
            // plain text. GetDirectoryName drops the last segment, so 'C:\App\' gives 'C:\App',
            // which means the setting needs its own leading separator. Naming that folder as the
            // macros library and listing it in sasautos lets mautosource find macros there by
            // name.
            _Script.Append("options sasautos=macros;\n");
            _Script.Append("libname macros \"" + sMacroDirectory + "\";\n");
            _Script.Append("options mautosource;\n");
            // fmtsearch points SAS at the pcdfmts catalog inside pcd, which is declared on the
            // next line as the folder holding the input file.
            _Script.Append("options fmtsearch=(pcd.pcdfmts);\n");
            _Script.Append("libname pcd \"" + System.IO.Path.GetDirectoryName(_Infile) + "\";\n");
            _Script.Append("options mautosource;\n");
            // mprint writes macro-generated code to the log, and formdlim=' ' puts a blank line
            // where page breaks would go.
            _Script.Append("options pagesize=max mprint nodate formdlim=' ';\n");
            _Script.Append("libname wd \"" + _WorkingDirectory + "\";\n");
            _Script.Append("options mautosource;\n");
            _Script.Append("ods listing nogtitle;\n");
            _Script.Append("options mautosource;\n");
            // Defines a Classic table that inherits ISTUDIO.classic and hides its value column
            // with noprint.
            _Script.Append("proc template;\n" +
                "	 define table Classic;\n" +
                "	    parent = ISTUDIO.classic;\n" +
                "	    define column value; noprint; end;\n" +
                "	 end;\n");
            _Script.Append("*     Modules Involved: JB_OPVAR2, JB_DROP2\n");
        }

        /// <summary>
        /// Values are spliced into each %let as bare text, so a semicolon inside any value would
        /// end that statement early.
        /// </summary>
        protected override void BuildScript()
        {
            //______________________________________________________________________
            //
            //  Section 3 -- variabelintilisering
            //______________________________________________________________________

            if (_isComputeWithinBenchmarksChecked)
            {
                // SECANA mirrors the compute-within-benchmarks option: 1 when it is checked, 0
                // otherwise.
                _Script.Append("%let SECANA=1;\n");
            }
            else
            {
                _Script.Append("%let SECANA=0;\n");
            }
            // Copies the dataset named by the input file name, without extension, from pcd into
            // work.mergdata. Both af and bf then name that copy.
            _Script.Append("data mergdata;\n");
            _Script.Append("set pcd." + System.IO.Path.GetFileNameWithoutExtension(_Infile) + ";\n");
            _Script.Append("run;\n");
            _Script.Append("%let af=mergdata;\n");
            _Script.Append("%let bf=mergdata;\n");
            _Script.Append("%let OUTFILE=" + _OutputFile + ";\n");
            _Script.Append("%let CVAR=" + _cVar + ";\n");
            _Script.Append("%let EXCLUSION=" + (_ExcludMissing ? "TRUE" : "FALSE") + ";\n");
            _Script.Append("%let STRCTRY=" + ProjectManager.Instance.SelectedAnalysisType.Strctry + ";\n");
            _Script.Append("%let XVAR=" + _xVar + ";\n");

            // Only the first space-separated name is used. If _pvVar is empty or starts with a
            // space, pvVars[0] is empty and every branch below that is reached throws from
            // Substring.
            string[] pvVars = _pvVar.Split(' ');
            string strPVBench1 = string.Empty;
            string strPVBench2 = string.Empty;

            // IDs are matched by prefix, and the first matching branch wins. && binds tighter than
            // ||, so the 'cal' test applies only to BL08_07. BL08_05, CA06_07 and CA06_09 enter
            // here whatever the name is.
            if (this._File.IDBID.StartsWith("BL08_05") || this._File.IDBID.StartsWith("CA06_07") || this._File.IDBID.StartsWith("CA06_09") || this._File.IDBID.StartsWith("BL08_07") && pvVars[0].ToLower().StartsWith("cal"))
            {
                // The first two characters become PVBENCH1, and the rest minus its last five
                // becomes PVBENCH2. For example, 'caXYZ01234' gives 'ca' and 'XYZ'. A name shorter
                // than seven characters throws.
                strPVBench1 = pvVars[0].Substring(0, 2);
                strPVBench2 = pvVars[0].Substring(2, pvVars[0].Length - 2);
                strPVBench2 = strPVBench2.Substring(0, strPVBench2.Length - 5);
            }
            else if (this._File.IDBID.StartsWith("CA15_05"))
            {
                // Fixed slices: four characters, then the next three. 'ABCDEFG01' gives 'ABCD' and
                // 'EFG'.
                strPVBench1 = pvVars[0].Substring(0, 4);
                strPVBench2 = pvVars[0].Substring(4, 3);
            }
            else if (this._File.IDBID.StartsWith("CA09_07") && pvVars[0].Contains("_arith")) //CA09_07
            {

                // Drops the last three characters, so 'xyz_arith001' gives 'xyz_arith'.
                strPVBench1 = pvVars[0].Substring(0, pvVars[0].Length - 3);
            }
            else if (this._File.IDBID.StartsWith("CA15_06") || this._File.IDBID.StartsWith("TRUE"))
            {
                int iMath = pvVars[0].IndexOf('[');
                // Length - (Length - iMath) equals iMath, so this keeps the text before the first
                // '['. 'VAR[1]' gives 'VAR'. With no '[', iMath is -1 and Substring throws.
                strPVBench1 = pvVars[0].Substring(0, pvVars[0].Length - (pvVars[0].Length - iMath));
            }
            else if (this._File.IDBID.StartsWith("CA06_901"))
            {
                strPVBench1 = pvVars[0].Substring(0, pvVars[0].Length - 5);
            }
            else
            {
                // Default case: drops the last four characters, so 'ABCDE0101' gives 'ABCDE'.
                strPVBench1 = pvVars[0].Substring(0, pvVars[0].Length - 4);
            }

            _Script.Append("%let PVBENCH1=" + strPVBench1 + ";\n");
            // Only the first two branches set strPVBench2. In every other case PVBENCH2 is written
            // with an empty value.
            _Script.Append("%let PVBENCH2=" + strPVBench2 + ";\n");

            _Script.Append("%let NOTCLASSIFIED=" + (_notClassifiedCases ? "TRUE" : "FALSE") + ";\n");
            _Script.Append("%let BENCHVAR=" + ProjectManager.Instance.SelectedAnalysisType.Shrtcut + ";\n");
            _Script.Append("%let NPVWGT=" + ProjectManager.Instance.SelectedAnalysisType.Npv + ";\n");
            _Script.Append("%let BENCHLIST=" + this.SortBenchmarks() + ";\n");
            _Script.Append("%let METHOD=" + ProjectManager.Instance.SelectedAnalysisType.Method + ";\n");
            _Script.Append("%let KFAC=" + ProjectManager.Instance.SelectedAnalysisType.Kfac + ";\n");
            _Script.Append("%let WGT=" + _weight + ";\n");
            _Script.Append("%let RWGT=" + ProjectManager.Instance.SelectedAnalysisType.Rwgt + ";\n");
            _Script.Append("%let NRWGT=" + ProjectManager.Instance.SelectedAnalysisType.Nrwgt + ";\n");
            _Script.Append("%let JKZONE=" + ProjectManager.Instance.SelectedAnalysisType.Jkzone + ";\n");
            _Script.Append("%let JKREP=" + ProjectManager.Instance.SelectedAnalysisType.JKrep + ";\n");
            _Script.Append("%let JKTYPE=" + ProjectManager.Instance.SelectedAnalysisType.Jk2Type + ";\n");
            _Script.Append("%let OPTIMUM=" + "TRUE" + ";\n");
            // DROPCOV, NOGRAPH and INRATE test Method on _File.SelectedAnalysisType. METHOD above
            // is written from ProjectManager's selected type instead.
            _Script.Append("%let DROPCOV=" + (_File.SelectedAnalysisType.Method == "SIMPLE" ? "FALSE" : "TRUE") + ";\n");
            _Script.Append("%let CLEAN=" + "TRUE" + ";\n");
            // NOGRAPH is TRUE only when graphs are requested and the method is not SIMPLE.
            _Script.Append("%let NOGRAPH=" + (!_showGraphs || _File.SelectedAnalysisType.Method == "SIMPLE" ? "FALSE" : "TRUE") + ";\n");
            // INRATE is FALSE for SIMPLE or when the selected study equals 'PIAAC' exactly (an
            // ordinal, case-sensitive comparison), and TRUE otherwise.
            _Script.Append("%let INRATE=" + (_File.SelectedAnalysisType.Method == "SIMPLE" || ProjectManager.Instance.SelectedStudy == "PIAAC" ? "FALSE" : "TRUE") + ";\n");
            _Script.Append("%let OUTRATE=" + "TRUE" + ";\n");
            _Script.Append("%let NODIGITS=" + _NbrOfDecimals + ";\n");
            _Script.Append("%let VIEWCOD=" + ProjectManager.Instance.SelectedAnalysisType.Viewcod + ";\n");
            _Script.Append("%let SAVEOPT=" + "TRUE" + ";\n");
            // DELETE carries the selected type's Clean value. This is separate from CLEAN, which
            // is fixed at TRUE above.
            _Script.Append("%let DELETE=" + ProjectManager.Instance.SelectedAnalysisType.Clean + ";\n");
        }
    }
}
