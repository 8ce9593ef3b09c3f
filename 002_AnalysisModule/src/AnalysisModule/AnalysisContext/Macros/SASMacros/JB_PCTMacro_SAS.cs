/*
 * Generates, in a SasScript, the SAS setup for a percentage analysis with optional plots. The
 * constructor writes the header with the macro library, options and the input and result paths,
 * and keeps the plot flag. BuildScript appends a data step reading alvl and event, then %let lines
 * for the replication design under names without leading underscores. Two of those lines check the
 * method on _File.SelectedAnalysisType, while the method itself is written from
 * ProjectManager.Instance.SelectedAnalysisType.
 */
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SAS;
using System;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SASMacros
{
    public class JB_PCTMacro_SAS : AnalyzeMacro
    {
        #region macro params                
        /// <summary>
        /// The plot flag is the caller's request only, and BuildScript can still turn plots off.
        /// </summary>
        private bool _showGraphs;
        #endregion

        #region constructor
        public JB_PCTMacro_SAS(IDBMergeFile mfile, bool exludMissings, string outputFile, string workingDirectory, string nbrOfDecimals, bool showGraphs)
            : base(mfile, exludMissings, outputFile, workingDirectory, nbrOfDecimals)
        {
            _Script = new SasScript();

            DateTime myDateTime = DateTime.Now;
            _Script.Append(string.Format(SharedResource.Projekt_Generated, Shared.Properties.Settings.Default.VersionNumber));
            _Script.Append(string.Format(SharedResource.Date_Generated, myDateTime.ToShortDateString(), myDateTime.ToShortTimeString()));

            _Script.Append("%let alvl=;");
            _Script.Append("%let event=;");

            // This uses the same folder rule as elsewhere: C:\app\ becomes C:\app, and the setting
            // string is appended directly.
            string assemblyFolder = System.IO.Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);
            string macrosFolder = assemblyFolder + global::AnalysisModule.Properties.Settings.Default.SASMacroDirectory;

            _Script.Append("%let MACRODIR=" + macrosFolder + ";");
            _Script.Append(string.Concat("libname ", "rdir ", "\"", macrosFolder, "\"", ";"));
            _Script.Append("*cwd;");
            _Script.Append("options user = 'rdir' source mautosource mautolocdisplay mrecall mstored sasmstore=rdir sasautos=(sasautos rdir) fmtsearch=(work);");

            _Script.Append(string.Concat("%let path = ", System.IO.Path.GetDirectoryName(_Infile), ";"));
            _Script.Append("*cwd;");
            // Only the base name of _Infile is kept, and .sas7bdat is attached to it.
            _Script.Append("%let file= &path/" + System.IO.Path.GetFileNameWithoutExtension(_Infile) + ".sas7bdat;");            

            _Script.Append(string.Concat("%let ResDir = ", _WorkingDirectory, ";"));
            _Script.Append("*cwd;");
            _Script.Append("*rstrt;");
            _Script.Append("*cwd;");
            _Script.Append("*sysmstoreclear;");
            _Script.Append("%let event=;");

            // params
            _showGraphs = showGraphs;

        }
        #endregion

        #region build script
        protected override void BuildScript()
        {
            _Script.Append("*---;");
            _Script.Append("*step5;");
            // The one-level dataset name resolves through user='rdir'. alvl and event take the
            // values from the last row.
            _Script.Append(string.Concat("data val; ", "set ", System.IO.Path.GetFileNameWithoutExtension(_Infile), "; "));
            _Script.Append("call symput ('alvl',_alvl);");
            _Script.Append("call symput ('event',event);");
            _Script.Append("run;");

            _Script.Append(string.Concat("%let out = ", _OutputFile, ";")); // outputfile
            _Script.Append(String.Format("%let cvar = {0};", _cVar)); // clustervariable
            _Script.Append(String.Format("%let almanac = {0};", _almanacVar)); // AlmanacVar
            _Script.Append(String.Format("%let missing = {0};", (_ExcludMissing ? "y" : "n"))); // drop missings ("y")
            _Script.Append(String.Format("%let strctry = {0};", ProjectManager.Instance.SelectedAnalysisType.Strctry));
            // Here the design values are written as method, kfac, rwgt, nrwgt, jkzone, jkrep and
            // jktype, with no underscores.
            _Script.Append(String.Format("%let method = %str({0});", ProjectManager.Instance.SelectedAnalysisType.Method)); // method ("BRR","JK1","JK2")
            _Script.Append(String.Format("%let kfac = {0};", ProjectManager.Instance.SelectedAnalysisType.Kfac)); // 0.2222222 #### brrKfac
            _Script.Append(String.Format("%let wgt = {0};", _weight)); // weight variable
            _Script.Append(String.Format("%let rwgt = {0};", ProjectManager.Instance.SelectedAnalysisType.Rwgt)); // we need the repWgts here (not the rewWgtNames)
            _Script.Append(String.Format("%let nrwgt = {0};", ProjectManager.Instance.SelectedAnalysisType.Nrwgt)); //80; #### nReplicates
            _Script.Append(String.Format("%let jkzone = {0};", ProjectManager.Instance.SelectedAnalysisType.Jkzone)); // jkZone/stratVar
            _Script.Append(String.Format("%let jkrep = {0};", ProjectManager.Instance.SelectedAnalysisType.JKrep)); 
            _Script.Append(String.Format("%let jktype = {0};", ProjectManager.Instance.SelectedAnalysisType.Jk2Type));
            // ncatshow receives the Jkzone value.
            _Script.Append(String.Format("%let ncatshow=%str({0});", ProjectManager.Instance.SelectedAnalysisType.Jkzone));
            _Script.Append(String.Format("%let notabs=true;"));
            // Plots are off when the caller declined them or when the file's method is exactly
            // PCTJK1, so showGraphs true with PCTJK1 gives false.
            _Script.Append(String.Format("%let showplots={0};", (!_showGraphs || _File.SelectedAnalysisType.Method == "PCTJK1" ? "false" : "true")));
            // study is false for the PCTJK1 method or for the study TIMSS, and true otherwise.
            _Script.Append(String.Format("%let study = {0};", (_File.SelectedAnalysisType.Method == "PCTJK1" || ProjectManager.Instance.SelectedStudy == "TIMSS" ? "false" : "true")));  //2006 does not require weights;            
            _Script.Append(String.Format("%let noprint=false;")); 
            // _decimals is always 3, and nbrOfDec carries the caller's setting.
            _Script.Append(String.Format("%let _decimals = {0};", "3"));
            _Script.Append(String.Format("%let nbrOfDec = %str({0});", _NbrOfDecimals)); 
            _Script.Append(String.Format("%let viewcod = {0};", ProjectManager.Instance.SelectedAnalysisType.Viewcod)); 
            _Script.Append(String.Format("%let debug = false;"));
            _Script.Append(String.Format("%let clean = {0};", ProjectManager.Instance.SelectedAnalysisType.Clean));

        }
        #endregion
    }
}
