/*
 * Builds SPSS syntax that runs the R function JB_LogRegP2 inside a BEGIN PROGRAM R block. The
 * constructor starts a new script with a comment header, SET commands and an INCLUDE of the
 * PC_PREP_LogRegP2.sps preparation file, and it stores the contrast, reference, interaction and
 * cutpoint strings. BuildScript then appends the call to that same script. It reduces both the
 * predictor list and the dependent PV list to short name lists, picking tokens and trimming them
 * by the prefix of the merge file's IDBID. It takes the other arguments from base class fields and
 * ProjectManager.Instance.SelectedAnalysisType, and it ends by saving the output in the working
 * directory.
 */
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.ServiceInterfaces;
using LANTENOR.IDBAnalyzer.Shared.DPEngine;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS;
using System;
using System.Collections.Specialized;
using System.IO;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SPSSMacros
{
    /// <summary>
    /// Description of JB_LogRegP2Macro.
    /// </summary>
    public class JB_LogRegP2Macro : AnalyzeMacro
    {
        /// <summary>
        /// Raw strings from the constructor that BuildScript writes unchanged, each inside single
        /// quotes, into the R call.
        /// </summary>
        private string _ContrastVariables, _RefenceCategory, _InteractionVariablesCategorical, _InteractionVariablesPV, _cutpoint;

        public JB_LogRegP2Macro(IDBMergeFile mfile, bool exludMissings, string outputFile, string workingDirectory, string nbrOfDecimals,
            string contrast, string refCats, string interactions, string interactionsPV, string cutpoint)
            : base(mfile, exludMissings, outputFile, workingDirectory, nbrOfDecimals)
        {
            // Starting a new SpssScript here makes the header below the first content of the
            // script.
            this._Script = new SpssScript();

            //Header
            DateTime tnow = System.DateTime.Now;
            // Comment lines carrying the application version and the local date and time of
            // construction, in current-culture short formats.
            _Script.Append(String.Format("*{0}.", Shared.Properties.Settings.Default.VersionNumber));
            _Script.Append(String.Format("*Run on {0} at {1}", tnow.ToShortDateString(), tnow.ToShortTimeString()));
            // Printback is turned off and page length removed before the INCLUDE, so the
            // preparation file runs under these settings; LENGTH 120 is set only after it.
            _Script.Append("SET PRINTBACK OFF.");
            _Script.Append("SET LENGTH NONE.");


            // data preparation
            string dataPrepFile = "PC_PREP_LogRegP2.sps";
            // GetDirectoryName drops the trailing separator from BaseDirectory (C:\App\ gives
            // C:\App), and the macro-directory setting is concatenated directly, so it must start
            // and end with a separator for the file name to land inside that directory.
            string dataPreparationScriptPath = System.IO.Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.SPSSMacroDirectory + dataPrepFile;
            _Script.Append(String.Format("INCLUDE '{0}'.", dataPreparationScriptPath));

            _Script.Append("SET LENGTH 120.");

            // Only stored here; BuildScript emits them as contrVars, refVals, intVarsCat,
            // intVarsPV and cutpoint.
            this._ContrastVariables = contrast;
            this._RefenceCategory = refCats;
            this._InteractionVariablesCategorical = interactions;
            this._InteractionVariablesPV = interactionsPV;
            this._cutpoint = cutpoint;
        }

        /// <summary>
        /// Builds the SPSS Syntax
        /// </summary>
        protected override void BuildScript()
        {
            // Every argument line below ends with a comma and only inclProbabilityCutUnweighted
            // closes the call with ')', so a new argument must go before that line.
            _Script.Append("BEGIN PROGRAM R.");

            // Backslashes become forward slashes because R reads a backslash inside a string
            // literal as an escape.
            _Script.Append(string.Format("JB_LogRegP2(infile= '{0}', ", this._Infile.Replace('\\', '/')));
            _Script.Append(string.Format("catvar = '{0}', ", this._cVar));
            _Script.Append(string.Format("conVars = '{0}', ", this._conVar));
            _Script.Append(string.Format("catVars = '{0}', ", this._catVar));
            _Script.Append(string.Format("contrVars = '{0}',", this._ContrastVariables));
            _Script.Append(string.Format("refVals = '{0}'," , this._RefenceCategory));
            _Script.Append(string.Format("intVarsCat = '{0}',", this._InteractionVariablesCategorical));
            _Script.Append(string.Format("intVarsPV = '{0}',", this._InteractionVariablesPV));

            // pvs
            string[] splitterPV;
            StringCollection strColl = new StringCollection();
            StringCollection splitterDestPV = new StringCollection();
            StringCollection resultStrColl = new StringCollection();
            strColl = new StringCollection();
            string pvVar = string.Empty;

            // Pass 0 reads the predictor list _pvVar and emits pvList/pvTarget; pass 1 reads the
            // dependent list _dPVVar and emits yList/yTarget; both passes use the same picking and
            // trimming rules.
            for (int i = 0; i < 2; i++)
            {
                splitterPV = null;
                strColl = new StringCollection();

                switch (i)
                {
                    case 0: // predictor pvs
                        // Tokens are split on single spaces, so doubled spaces produce empty
                        // tokens that shift the positions picked below.
                        splitterPV = _pvVar.Split(' ');
                        break;
                    case 1: // dependent pvs
                        splitterPV = _dPVVar.Split(' ');
                        break;
                    default:
                        break;
                }

                // The collections and pvVar are recreated on each pass, so the dependent lists
                // never carry names from the predictor pass.
                strColl = new StringCollection();
                resultStrColl = new StringCollection();
                splitterDestPV = new StringCollection();
                pvVar = string.Empty;

                // Get all relevant worldareas depending on file
                if (_File.IDBID.StartsWith("PC002643") || _File.IDBID.StartsWith("PC001419") || (_File.IDBID.StartsWith("PC002629") && splitterPV[0].Contains("05062019")) || (_File.IDBID.StartsWith("PC001244") && splitterPV[0].Contains("05062019")))
                {
                    // One token in every 10, 20 or 5 is kept, starting at index 1, so index 0 is
                    // never taken. Example: with step 10 and 21 tokens, indices 1 and 11 are
                    // taken. For two of the prefixes, step 10 applies only if the first token
                    // contains the marker string.
                    for (int m = 1; m < splitterPV.Length; m += 10)
                        strColl.Add(splitterPV[m]); // PC002643 doesn't have 11 PVs thus jump 10
                }
                else if (_File.IDBID.StartsWith("PC002640") || _File.IDBID.StartsWith("PC002633"))
                {
                    // With step 20 and 41 tokens, indices 1 and 21 are kept.
                    for (int m = 1; m < splitterPV.Length; m += 20) // PC002640  & PC002633 have variable names @WA:+PVxxx
                        strColl.Add(splitterPV[m]);
                }
                else
                {
                    // With step 5 and 11 tokens, indices 1 and 6 are kept, giving two names.
                    for (int m = 1; m < splitterPV.Length; m += 5)
                        strColl.Add(splitterPV[m]);
                }

                // Strip country code from PV name
                if (_File.IDBID.StartsWith("PC002629"))
                {
                    // The first 2 characters go to the name list, and the rest minus its last 5
                    // characters goes to the target list. Example: a 12-character token gives 2
                    // characters and 12-2-5 = 5 characters. A token shorter than 7 characters
                    // makes Substring throw.
                    foreach (string str in strColl) // Cut away the trailing country code
                    {
                        resultStrColl.Add(str.Substring(0, 2));
                        pvVar = str.Substring(2, str.Length - 2);
                        splitterDestPV.Add(pvVar.Substring(0, pvVar.Length - 5)); // Cut 5 characters inlcuding _ at the end
                    }
                }
                else if (_File.IDBID.StartsWith("PC001595"))
                {
                    foreach (string str in strColl) // Cut away the trailing country code
                    {
                        // Fixed-width split: characters 0 to 3 go to the name list and characters
                        // 4 to 6 to the target list, so each token needs at least 7 characters;
                        // anything after position 6 is dropped.
                        resultStrColl.Add(str.Substring(0, 4));
                        splitterDestPV.Add(str.Substring(4, 3)); // Cut pv part
                    }
                }
                else if (_File.IDBID.StartsWith("PC001384") || _File.IDBID.StartsWith("PC001369"))
                {
                    foreach (string str in strColl) // Cut away the trailing country code
                    {
                        // Same split as the PC002629 branch: 2 leading characters, then the
                        // remainder without its last 5.
                        resultStrColl.Add(str.Substring(0, 2));
                        pvVar = str.Substring(2, str.Length - 2);
                        splitterDestPV.Add(pvVar.Substring(0, pvVar.Length - 5)); // Cut 5 characters inlcuding _ at the end
                    }
                }
                else
                    foreach (string str in strColl)
                    {
                        // This branch fills only resultStrColl, so pvTarget or yTarget is passed
                        // as an empty string. It drops a fixed suffix: 3 characters in the
                        // PC001419 marker case, 5 for PC001244 and PC000021, otherwise 4. A
                        // 10-character token therefore keeps 7, 5 or 6 characters. The marker test
                        // checks the list's first token, not the current one.
                        if (_File.IDBID.StartsWith("PC001419") && splitterPV[0].Contains("PV1PRO1D3"))
                            resultStrColl.Add(str.Substring(0, str.Length - 3));
                        else if (_File.IDBID.StartsWith("PC002640") || _File.IDBID.StartsWith("PC002633"))
                        {
                            // str.Length - (str.Length - pos) equals pos, so the name keeps
                            // everything before the first '['; for "AB[x]" pos is 2 and "AB" is
                            // kept. A token without '[' gives pos -1, and Substring throws.
                            int pos = str.IndexOf('[');
                            resultStrColl.Add(str.Substring(0, str.Length - (str.Length - pos)));
                        }

                        else if (_File.IDBID.StartsWith("PC001244") || _File.IDBID.StartsWith("PC000021"))
                            resultStrColl.Add(str.Substring(0, str.Length - 5));
                        else
                            resultStrColl.Add(str.Substring(0, str.Length - 4));   // cut last 5 characters for TIMSS, 4 for PISA
                    }

                // Each name is followed by ';', so two names give "a;b;" with a trailing
                // separator, and an empty collection gives an empty string.
                string assemblePVString = string.Empty;
                string assembleDestPVString = string.Empty;
                foreach (string s in resultStrColl)
                    assemblePVString = assemblePVString + s + ";";

                foreach (string s in splitterDestPV)
                    assembleDestPVString = assembleDestPVString + s + ";";

                switch (i)
                {
                    case 0: // predictor pvs
                        _Script.Append(string.Format("pvList = '{0}',", assemblePVString));
                        _Script.Append(string.Format("pvTarget = '{0}',", assembleDestPVString));
                        break;
                    case 1: // dependent pvs
                        _Script.Append(string.Format("yList = '{0}',", assemblePVString));
                        _Script.Append(string.Format("yTarget = '{0}',", assembleDestPVString));
                        break;
                    default:
                        break;
                }
            }

            _Script.Append(string.Format("cutpoint = '{0}',", this._cutpoint));

            // Analysis Properties
            _Script.Append(string.Format("wgt ='{0}',", _weight));
            // wgt and wt both receive the same weight variable.
            _Script.Append(string.Format("wt ='{0}',", _weight));
            // These settings come from the project-wide selected analysis type, not from
            // _File.SelectedAnalysisType.
            _Script.Append(string.Format("npv = '{0}',", ProjectManager.Instance.SelectedAnalysisType.Npv));
            _Script.Append(string.Format("nrwgt = '{0}',", ProjectManager.Instance.SelectedAnalysisType.Nrwgt));
            _Script.Append(string.Format("rwgt = '{0}',", ProjectManager.Instance.SelectedAnalysisType.Rwgt));
            _Script.Append(string.Format("jkrep = '{0}',", ProjectManager.Instance.SelectedAnalysisType.JKrep));
            _Script.Append(string.Format("jktyp = '{0}',", ProjectManager.Instance.SelectedAnalysisType.Jk2Type));
            _Script.Append(string.Format("jkzone = '{0}',", ProjectManager.Instance.SelectedAnalysisType.Jkzone));
            // The _ExcludMissing boolean becomes the flag T or F.
            _Script.Append(string.Format("clean = '{0}',", _ExcludMissing ? "T" : "F"));
            _Script.Append(string.Format("m = '{0}',", ProjectManager.Instance.SelectedAnalysisType.Method));  // m
            _Script.Append(string.Format("kfac = '{0}',", ProjectManager.Instance.SelectedAnalysisType.Kfac)); //kFac			
            _Script.Append(string.Format("shrtcut = '{0}',", ProjectManager.Instance.SelectedAnalysisType.Shrtcut));
            _Script.Append(string.Format("viewcod = '{0}',", ProjectManager.Instance.SelectedAnalysisType.Viewcod));
            // analysisType, showGraphs, additionalvars, SEbyJKCUSTOM and omitMissingDataStats are
            // fixed at 'T', and inclProbabilityCutUnweighted is fixed at 'F'.
            _Script.Append(string.Format("analysisType = '{0}',", "T"));
            _Script.Append(string.Format("dec = '{0}',", _NbrOfDecimals));
            // The detailed argument is filled from the Clean property.
            _Script.Append(string.Format("detailed = '{0}',", ProjectManager.Instance.SelectedAnalysisType.Clean)); // details
            _Script.Append(string.Format("strictly = '{0}',", ProjectManager.Instance.SelectedAnalysisType.Strctry
                        )); // restrictions
            _Script.Append(string.Format("showGraphs = '{0}',", "T")); // histograms
            _Script.Append(string.Format("additionalvars = '{0}',", "T")); // inclAdditionalVar
            _Script.Append(string.Format("SEbyJKCUSTOM = '{0}',", "T")); // runSE
            _Script.Append(string.Format("omitMissingDataStats = '{0}',", "T")); // omits
            // 'F' only when the selected study equals the string TIMSS exactly; any other value,
            // including null, gives 'T'.
            _Script.Append(string.Format("isDependent = '{0}',", ProjectManager.Instance.SelectedStudy == "TIMSS" ? "F" : "T")); // Field not applicable for M8
            _Script.Append(string.Format("inclProbabilityCutUnweighted = '{0}')", "F")); // unweighted N only
            _Script.Append("END PROGRAM.");

            _Script.Append("EXECUTE.");

            // CD switches SPSS to the working directory before the save, so a relative _OutputFile
            // is resolved against it.
            _Script.Append(string.Format("CD '{0}'.", this._WorkingDirectory));
            _Script.Append(string.Format("OUTPUT SAVE OUTFILE = '{0}'.", this._OutputFile));

        }
    }
}
