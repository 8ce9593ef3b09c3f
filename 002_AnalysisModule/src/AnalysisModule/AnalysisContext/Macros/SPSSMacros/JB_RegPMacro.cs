/*
 * Builds an SPSS syntax script that runs the JB_RegP macro. The constructor starts a new script
 * with a comment header and an INCLUDE of the macro file. BuildScript then appends one JB_RegP
 * call. Its arguments come from the inherited fields (_Infile, _cVar, the variable lists, _weight,
 * the paths), from ProjectManager.Instance.SelectedAnalysisType and from application settings. The
 * two plausible-value lists are reduced to identifier and replacement strings, and how they are
 * cut depends on the IDBID prefix of the merge file. _Script is created in the constructor, so its
 * header and INCLUDE lines come before anything BuildScript appends.
 */
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS;
using LANTENOR.IDBAnalyzer.Shared.Utils.Logger;
using System;
using System.Collections.Specialized;
using System.IO;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SPSSMacros
{
    public class JB_RegPMacro : AnalyzeMacro
    {
        /// <summary>
        /// Set once in the constructor and read only when BuildScript writes the intrvl argument.
        /// </summary>
        private MissingDataOptionsEnum missingDataOption;
        
        public JB_RegPMacro(IDBMergeFile mfile, bool exludMissings, string outputFile, 
            string workingDirectory, string nbrOfDecimals, MissingDataOptionsEnum missingDataOption) 
            : base(mfile,exludMissings,outputFile,workingDirectory, nbrOfDecimals)
        {
            this.missingDataOption = missingDataOption;
            // A fresh script object is assigned before any Append, so the header lines below are
            // its first content.
            _Script = new SpssScript();
            DateTime today = DateTime.Now;

            // Lines that start with '*' are comment commands in SPSS syntax, and the closing
            // period ends each command.
            _Script.Append("* IDBAnalyzer " + Shared.Properties.Settings.Default.VersionNumber + ".                                                                         "); 
            _Script.Append("* Date: " + today.ToShortDateString() + ". Time: " + today.ToShortTimeString() + ".                                                                "); 
            _Script.Append("* By: Analysis Support Desk [helpdesk@support.example]                                 .");
            _Script.Append("");

            //Second call the setup macro
            string macroToCall = @"JB_RegP.sps";

            // The path is joined by plain concatenation with no separator added, and
            // Path.GetDirectoryName drops the base directory's trailing separator, so the
            // SPSSMacroDirectory setting must supply the slashes; e.g. a base of C:\App\ gives
            // C:\App, then the setting, then JB_RegP.sps.
            string macroFile = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + global::AnalysisModule.Properties.Settings.Default.SPSSMacroDirectory + macroToCall;
            
            // The INCLUDE must come before the JB_RegP call that BuildScript appends, so that the
            // macro is defined when the call runs.
            _Script.Append(@"INCLUDE '" + macroFile + @"'.");
            _Script.Append("");
        }


        /// <summary>
        /// Appends a single JB_RegP command with one argument per line in a fixed order: infile,
        /// cVar, iNonPV, iPV, iPVrepVar, dNonPV, dPV, dPVrepVar, then the design and output
        /// settings. Each argument ends with ' /' except outfile, whose period closes the command.
        /// </summary>
        protected override void BuildScript()
        {
            #region Build JB_RegP.sps macro
            
            _Script.Append("JB_RegP "); 
            _Script.Append("      infile="      + _Infile + @" /");

            //********* Assigns the outcome variables to the outcome variable macro of the setup macro *********

            _Script.Append("      cVar="       + _cVar + @" /");
            
            //predictor variables

            _Script.Append("     iNonPV="  + _iNonPVVar  + @" /");

            #region Assingn the plausible variables and assigns to correct predictor variable group
            // Pass 0 handles the independent plausible-value list _iPVVar and pass 1 the dependent
            // list _dPVVar. Both passes build the identifier and replacement strings the same way
            // but write them to different arguments.
            for (int i=0; i<2;i++)
            {
                string[] vars = null; 

                switch (i)
                {
                    case 0:
                        // The split is on single spaces, so doubled or trailing spaces give empty
                        // entries and move the positions that the stride loops below pick.
                        vars = _iPVVar.Split(' ');
                        break;
                    case 1:
                        vars = _dPVVar.Split(' ');
                        break;
                }

                
                StringCollection pv = new StringCollection();
                StringCollection names = new StringCollection();
                StringCollection replacement = new StringCollection();

                string nameTmp = String.Empty;
                string identifyer;

                // && binds tighter than ||, so this reads as: a TIM1 prefix, or a CIV1 prefix
                // together with a first variable that contains the CIV1BCG setting.
                if (_File.IDBID.StartsWith(Shared.Properties.Settings.Default.TIM1) ||
                    _File.IDBID.StartsWith(Shared.Properties.Settings.Default.CIV1) &&
                    vars[0].Contains(Shared.Properties.Settings.Default.CIV1BCG))  
                {
                    // Takes every tenth entry starting at index 1, so one entry per block of ten;
                    // e.g. 20 entries give indices 1 and 11.
                    for (int j = 1; j<vars.Length; j+=10)
                    {
                        pv.Add(vars[j]);
                    }
                }
                else
                {
                    // Same with a stride of five; e.g. 15 entries give indices 1, 6 and 11.
                    for (int j = 1; j<vars.Length; j+=5)
                    {
                        pv.Add(vars[j]);
                    }
                }
                

                // Prefixes are tested in this order and the first match wins. The identifier is
                // the first two characters, and the replacement is the rest minus its last five
                // characters; e.g. a 12-character name gives a 2-character identifier and, of the
                // remaining 10, the first 5 as replacement. Names shorter than 7 characters make
                // Substring throw.
                if (_File.IDBID.StartsWith(Shared.Properties.Settings.Default.TIMSS))
                {
                    foreach (string p in pv)
                    {
                        names.Add(p.Substring(0, 2));
                        nameTmp = p.Substring(2, p.Length-2);
                        replacement.Add(nameTmp.Substring(0, nameTmp.Length-5));
                    }
                }
                else if (_File.IDBID.StartsWith(Shared.Properties.Settings.Default.TIMSSA) || _File.IDBID.StartsWith(Shared.Properties.Settings.Default.TIMSSC))
                {
                    // Uses the same two-character and minus-five split as the branch above.
                    foreach (string p in pv)
                    {
                        names.Add(p.Substring(0,2));
                        nameTmp = p.Substring(2, p.Length-2);
                        replacement.Add(nameTmp.Substring(0, nameTmp.Length-5));
                    }
                }
                else if (_File.IDBID.StartsWith(Shared.Properties.Settings.Default.ST3))
                {
                    // The first four characters form the identifier and the next three the
                    // replacement, so each name needs at least 7 characters or Substring throws.
                    foreach (string p in pv)
                    {
                        names.Add(p.Substring(0,4));
                        replacement.Add(p.Substring(4,3));
                    }
                }
                else
                {
                    // Only identifiers are built here, so replacement stays empty and the repVar
                    // argument is written with no names. CIV1 files with CIV1BCG drop the last
                    // three characters and all others the last four; e.g. a 9-character name keeps
                    // 6 or 5.
                    foreach (string p in pv)
                    {
                        if (_File.IDBID.StartsWith(Shared.Properties.Settings.Default.CIV1) && vars[0].Contains(Shared.Properties.Settings.Default.CIV1BCG))
                        {
                            names.Add(p.Substring(0, p.Length-3));
                        }
                        else
                        {
                            names.Add(p.Substring(0, p.Length-4));
                        }
                    }
                }


                identifyer = String.Empty;

                // Each name is followed by a space, so a non-empty result ends in a space and an
                // empty collection gives an empty string.
                foreach (string n in names)
                {
                    identifyer = identifyer + n + " ";
                }

                // Joined the same way as the identifiers.
                string replace = String.Empty;
                foreach (string p in replacement)
                {
                    replace = replace + p + " ";
                }

                // Pass 0 writes iPV, iPVrepVar and then dNonPV, so dNonPV lands between the
                // independent and dependent lists, and continue skips the dPV lines. Pass 1 leaves
                // the switch with break and reaches the dPV lines below.
                switch (i)
                {
                        // PV's
                    case 0:
                        _Script.Append("    iPV="    + identifyer + @" /");
                        _Script.Append("    iPVrepVar=" + replace + @" /");
                        _Script.Append("      dNonPV="   + _dNonPVVar+ @" /");
                        continue;

                    case 1:
                        break;
                    default:
                        continue;
                }
                _Script.Append("   dPV="    + identifyer + @" /");
                _Script.Append("   dPVrepVar="     + replace + @" /");
            }
            #endregion

            // SelectedAnalysisType must be set before this runs; its values are written as they
            // are, with no check.
            _Script.Append("   npv="     + ProjectManager.Instance.SelectedAnalysisType.Npv+ @" /");
            _Script.Append("   weight="  + _weight + @" /");
            _Script.Append("   nrwgt="   + ProjectManager.Instance.SelectedAnalysisType.Nrwgt+ @" /");
            _Script.Append("   rwgt="    + ProjectManager.Instance.SelectedAnalysisType.Rwgt+ @" /");
            _Script.Append("   jkzone="  + ProjectManager.Instance.SelectedAnalysisType.Jkzone+ @" /");
            _Script.Append("   jkrep="   + ProjectManager.Instance.SelectedAnalysisType.JKrep+ @" /");
            // Missing-value exclusion chooses between the CNTRYUserMiss and CNTRYAllValid
            // settings.
            _Script.Append("   cntry="   + (this._ExcludMissing ? Shared.Properties.Settings.Default.CNTRYUserMiss : Shared.Properties.Settings.Default.CNTRYAllValid)+ @" /");
            _Script.Append("   method="  + ProjectManager.Instance.SelectedAnalysisType.Method+ @" /");
            // Chooses between the same two settings as cntry, but by missingDataOption (Pairwise
            // or not) instead of _ExcludMissing.
            _Script.Append("   intrvl="   + (missingDataOption == MissingDataOptionsEnum.Pairwise ? Shared.Properties.Settings.Default.CNTRYUserMiss : Shared.Properties.Settings.Default.CNTRYAllValid)+ @" /");
            _Script.Append("   nfac="    + ProjectManager.Instance.SelectedAnalysisType.Kfac+ @" /");
            _Script.Append("   sc="      + ProjectManager.Instance.SelectedAnalysisType.Shrtcut+ @" /");
            _Script.Append("   sv="      + ProjectManager.Instance.SelectedAnalysisType.Viewcod+ @" /");
            _Script.Append("   dec="     + _NbrOfDecimals+ @" /");
            _Script.Append("   na="      + ProjectManager.Instance.SelectedAnalysisType.Clean+ @" /");
            // The directory and output file are wrapped in single quotes.
            _Script.Append("   directory='" + _WorkingDirectory + @"' /");
            _Script.Append("   outfile='" + _OutputFile + @"'.");

            #endregion
        }
    }
}
