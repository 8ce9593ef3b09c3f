/*
 * Generates an SPSS syntax script that loads the JRegG macro file and then calls it with the
 * regression settings chosen for one analysis. The constructor stores the missing-data option and
 * the contrast, reference-category and category strings, then starts a new SpssScript with comment
 * lines and an INSERT FILE command. BuildScript appends the macro call after that header. It mixes
 * values held by the AnalyzeMacro base with settings read from
 * ProjectManager.Instance.SelectedAnalysisType, and ends with commands that change directory and
 * export the output. Because the header is written in the constructor, the INSERT FILE line comes
 * before the call that uses the macro.
 */
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS;
using System;
using System.IO;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SPSSMacros
{
    public class JB_RegGMacro : AnalyzeMacro
    {
        /// <summary>
        /// Set once in the constructor; BuildScript maps it to the LDMETHOD code.
        /// </summary>
        private MissingDataOptionsEnum _MissingDataOption;
        /// <summary>
        /// The contrast, reference-category and category strings go verbatim into CONTRAST, REFCAT
        /// and CATEGORIES with no checking, so an empty value produces a line such as "CONTRAST=
        /// /".
        /// </summary>
        private string _Contrast;
        private string _ReferenceCat;
        private string _Categories;

        //constructor for the users
        public JB_RegGMacro(IDBMergeFile mfile, bool exludMissings, string outputFile, string workingDirectory, string nbrOfDecimals, string contrast, string refCats, string numOfCats, MissingDataOptionsEnum missingDataOption)
            : base (mfile, exludMissings, outputFile, workingDirectory, nbrOfDecimals)
        {
            _MissingDataOption = missingDataOption;
            _Contrast = contrast;
            _ReferenceCat = refCats;
            _Categories = numOfCats;
            //build the macro script header section
            _Script = new SpssScript();
            // The header timestamp uses the current culture's short date and time formats, so its
            // text differs between machines and runs.
            DateTime dt = System.DateTime.Now;
            _Script.Append(string.Format("* {0:s}.", IDBAnalyzer.Shared.Properties.Settings.Default.VersionNumber));
            _Script.Append(string.Format("* Created on {0} at {1}.", dt.ToShortDateString(), dt.ToShortTimeString()));
            _Script.Append("* Do not change anything below this comment or above the BEGIN DATA command.");
            _Script.Append("");
            string macroFile = "JRegG.sps";
            // BaseDirectory normally ends with a separator, so GetDirectoryName returns the folder
            // itself. No separator is added between the parts, so the setting must supply its own.
            // Example: base "C:\App\" and setting "\Macros\" give "C:\App\Macros\JRegG.sps".
            string sMacroLocation = System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.SPSSMacroDirectory + macroFile;
            _Script.Append(string.Format("INSERT FILE=\"{0}\".", sMacroLocation));
            _Script.Append("");
        }

        protected override void BuildScript()
        {
            // Each argument line ends with " /", and the whole call is closed by the lone "."
            // appended near the end, so any new argument must be added before that terminator.
            _Script.Append("JRegG");
            _Script.Append(string.Format("DATAFILE=\"{0}\" /", _Infile));
            _Script.Append(string.Format("OUTCOME={0} /", _cVar));
            _Script.Append(string.Format("CONTINUOUS={0} /", _conVar));
            _Script.Append(string.Format("CATEGORICAL={0} /", _catVar));
            _Script.Append(string.Format("CONTRAST={0} /", _Contrast));
            _Script.Append(string.Format("REFCAT={0} /", _ReferenceCat));
            _Script.Append(string.Format("CATEGORIES={0} /", _Categories));            
            _Script.Append(string.Format("WEVAR={0} /", _dVar));
            _Script.Append(string.Format("WGVAR={0} /", _weight));
            
            // Non-empty replicate weights select the RWGT/KFAC pair. A null or empty value sends
            // the JKZONE/JKREP pair instead, so exactly one of the two pairs is written.
            if (_repWeights != null && _repWeights != string.Empty)
            {
                _Script.Append(string.Format("RWGT={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Rwgt));
                _Script.Append(string.Format("KFAC={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Kfac));
            }
            else
            {
                _Script.Append(string.Format("JKZONE={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Jkzone));
                _Script.Append(string.Format("JKREP={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.JKrep));
            }            

            _Script.Append(string.Format("JK2TYPE={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Jk2Type));
            _Script.Append(string.Format("ALLOWNULLJK1={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Jkzone));
            _Script.Append(string.Format("NRWGT={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Nrwgt));
            _Script.Append(string.Format("EXCLUMIT={0} /", _ExcludMissing ? ("") : ("*/")));
            _Script.Append(string.Format("METHOD={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Method));


            string method = string.Empty;
            // Listwise maps to CR, pairwise to PW and mean substitution to RG. Any other enum
            // value leaves the code empty, and the line reads "LDMETHOD= /".
            switch (_MissingDataOption)
            {
                case MissingDataOptionsEnum.Listwise:
                    method = "CR";
                    break;
                case MissingDataOptionsEnum.Pairwise:
                    method = "PW";
                    break;
                case MissingDataOptionsEnum.MeanSubstitution:
                    method = "RG";
                    break;
            }
            _Script.Append(string.Format("LDMETHOD={0} /", method));


            // These four print options are always written with empty values.
            _Script.Append(string.Format("PRTNLS={0} /", ("")));
            _Script.Append(string.Format("PRTSSCP={0} /", ("")));
            _Script.Append(string.Format("PRTK1RW={0} /", ("")));
            _Script.Append(string.Format("PRTK1Y={0} /", ("")));

            //turning on the printing of the statistics description


            _Script.Append(string.Format("PRTDESCSTAT={0} /", (LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedStudy == "NAEP" ? "*" : "")));
            _Script.Append(string.Format("SHRTCUT={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Shrtcut));

            _Script.Append(string.Format("DIGITS={0} /", _NbrOfDecimals));
            _Script.Append(string.Format("CLEAN={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Clean));
            _Script.Append(string.Format("STRCTRY={0} /", LANTENOR.IDBAnalyzer.Contracts.Model.ProjectManager.Instance.SelectedAnalysisType.Strctry));
            // The lone period ends the macro call. The blank line after it separates the call from
            // the commands that follow.
            _Script.Append(".");
            _Script.Append("");

            // CD switches SPSS to the working directory before OUTPUT EXPORT writes the visible
            // output and model views to the output file.
            _Script.Append(string.Format("CD \"{0}\".", _WorkingDirectory));
            _Script.Append(string.Format("OUTPUT EXPORT /CONTENTS EXPORT=VISIBLE MODELVIEWS=VISIBLE OUTFILE=\"{0}\".", _OutputFile));
        }
    }
}
