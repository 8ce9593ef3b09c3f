/*
 * Base for analysis macros that turn the selected variables of an IDBMergeFile into script text
 * and then run it. Run and GetScript both call BuildParameterCollections first. That method sorts
 * the selected variables by SelectionType into space-separated name strings held in the protected
 * fields, plus a select statement. Then the subclass's BuildScript runs; it is expected to assign
 * _Script from those fields. Run executes the script and GetScript returns its text.
 * InterruptProcess and StopAndQuitProcess act on that same _Script, so they depend on an earlier
 * build.
 */
using System;
using System.Text;
using System.Collections.Generic;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using System.Collections;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model;
namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros
{
    public abstract partial class AnalyzeMacro
    {
        protected Shared.BaseClasses.Script _Script;
        protected string _Infile = string.Empty;
        /// <summary>
        /// Upper-case Classification names, each followed by a space, with COUNTRY left out, e.g.
        /// "GENDER BREAKVAR ".
        /// </summary>
        protected string _cVar = string.Empty;
        protected string _dVar = string.Empty;
        /// <summary>
        /// _dVar, _dNonPVVar, _dPVVar, _iVar, _iNonPVVar and _pvVar keep the variables' original
        /// case, whereas _cVar, _xVar and the later lists are upper-cased.
        /// </summary>
        protected string _dNonPVVar = string.Empty;
        protected string _dPVVar = string.Empty;
        protected string _iVar = string.Empty;
        protected string _iNonPVVar = string.Empty;
        protected string _iPVVar = string.Empty;
        protected string _weight = string.Empty;
        protected string _jkrep = string.Empty;
        protected string _jkzone = string.Empty;
        protected string _sortBy = string.Empty;
        protected string _DummyLabels = string.Empty;
        protected bool _ExcludMissing = true;
        protected string _SelectStmt = string.Empty;
        protected string _ValueLabelStmts = string.Empty;
        protected string _NoOFJackZones = "-1";
        protected string _xVar = string.Empty;
        protected string _pvVar = string.Empty;
        protected string _repWeights = string.Empty;
        protected string _NbrOfDecimals = string.Empty;
        /// <summary>
        /// Supplies the input name, the variable list read by BuildParameterCollections and the
        /// countries used by CreateCountryRecodes.
        /// </summary>
        protected  IDBMergeFile _File;
        protected string _OutputFile = string.Empty;
        protected string _WorkingDirectory = string.Empty;
        protected string _difgrps=string.Empty;
        protected string _perfVar = string.Empty;
        protected string _conVar = string.Empty;
        protected string _catVar = string.Empty;
        protected string _almanacVar = string.Empty;

        protected int _N;
        protected bool _CreateValueLabelsScript;

        /// <summary>
        /// Runs after BuildParameterCollections on every Run and GetScript call, so it can read
        /// every parameter field that method fills in.
        /// </summary>
        protected abstract void BuildScript();

        /// <summary>
        /// _File.Name is read at once, so a null file throws here. The output file, working
        /// directory and decimals stay empty with this overload.
        /// </summary>
        public AnalyzeMacro(IDBMergeFile  file,bool exludMissings)
        {
            _File = file;
            _Infile = _File.Name;
            _ExcludMissing = exludMissings;
        }
        public AnalyzeMacro(IDBMergeFile file, bool exludMissings,string outputFile,string workingDirectory, string nbrOfDecimals)
        {
            _File = file;
            _Infile = _File.Name;
            _ExcludMissing = exludMissings;
            _OutputFile = outputFile;
            _WorkingDirectory = workingDirectory;
            _NbrOfDecimals = nbrOfDecimals;
        }
        /// <summary>
        /// The order matters: the parameter fields must be filled before BuildScript reads them,
        /// and _Script only exists after BuildScript.
        /// </summary>
        public void Run()
        {            
            BuildParameterCollections();
            BuildScript();
            _Script.Run(true);            
        }


        public  void InterruptProcess()
        {
            _Script.Interrupt(); 
        }

        public void StopAndQuitProcess()
        {
            _Script.StopAndQuit();
        }

        /// <summary>
        /// Returns the whole file with every line ending rewritten as \r\n, including one after the
        /// last line; an empty file gives an empty string. Any read error is printed to the console
        /// and then thrown again to the caller.
        /// </summary>
        protected string ReadScriptFile(string Filename)
        {
            string retval = string.Empty;
            try
            {
                System.IO.StreamReader TextFile = new System.IO.StreamReader(Filename);
                try
                {
                    string c_Line;
                    StringBuilder Script = new StringBuilder();
                    while ((c_Line = TextFile.ReadLine()) != null) // Zeile für Zeile einlesen
                    {
                        Script.AppendFormat("{0}\r\n", c_Line);
                    }
                    retval = Script.ToString();
                }
                finally
                {
                    TextFile.Dispose();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Datei konnte nicht eingelesen werden und umgeleitet werden");
                Console.WriteLine(ex.Message);
                throw ex;
            }
            return retval;
        }
        
        /// <summary>
        /// Example: "GENDER BREAKVAR" has two tokens and contains breakvar, so tmp becomes "gender"
        /// in lower case, breakVar is set, and the result is "gender:KLASSEN_KEY". A lone
        /// "BREAKVAR" has one token and yields "BREAKVAR:KLASSEN_KEY". Tokens are joined with no
        /// separator.
        /// </summary>
        protected string CreateLabelPlaceholderContent(string classVariable, ref string breakVar)
        {
            string[] breakvars = null;
            string tmp = string.Empty;
            breakVar = string.Empty;
            if (classVariable.Trim().Split().Length > 1 && classVariable.ToLower().IndexOf("breakvar") >=0)
            {
                tmp = classVariable.ToLower().Replace("breakvar", string.Empty).Trim();
                breakVar = "breakvar";
            }
            else
            {
                tmp = classVariable.Trim();
            }
            // Split(' ') keeps empty tokens, so runs of spaces each still add ":KLASSEN_KEY".
            breakvars = tmp.Split(' ');
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < breakvars.Length; i++)
            {
                sb.Append(breakvars[i] + ":KLASSEN_KEY");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Works from _cVar in lower case with breakvar removed, and skips empty tokens. Example:
        /// "GENDER BREAKVAR " gives "gender:KLASSEN_KEY".
        /// </summary>
        protected string CreateReportLabelsWithoutCountry()
        {
            string cltmp = _cVar.ToLower().Replace("breakvar", string.Empty);
            string[] clArr = null;
            clArr = cltmp.Trim().Split(' ');

            StringBuilder retval = new StringBuilder();

            for (int i = 0; i < clArr.Length; i++)
            {
                if (clArr[i].Trim() != string.Empty)
                {
                    retval.Append(clArr[i] + ":KLASSEN_KEY");
                }
            }
            return retval.ToString();
        }

        /// <summary>
        /// Keeps _cVar's case and any BREAKVAR token. An empty _cVar splits into one empty token
        /// and gives ":KLASSEN_KEY".
        /// </summary>
        protected string CreateReportLabels()
        {
            string[] clArr = null;
            clArr = _cVar.Trim().Split(' ');
            StringBuilder retval = new StringBuilder();

            for (int i = 0; i < clArr.Length; i++)
            {
                retval.Append(clArr[i] + ":KLASSEN_KEY");                
            }
            return retval.ToString();
        }


        /// <summary>
        /// Fills the protected strings from the selected variables of _File. Each list string is
        /// rebuilt on every call. _weight, _jkzone and _jkrep are only assigned when a matching
        /// variable is found, so they keep values from an earlier call otherwise.
        /// </summary>
        protected void BuildParameterCollections()
        {
            System.Collections.ObjectModel.ObservableCollection<IDBFileVariable> vars = _File.Variables;
            StringBuilder sb;
            System.Collections.Specialized.StringCollection sc_VLabels;            
            {
                List<IDBFileVariable> conditions_list = new List<IDBFileVariable>(); 
                List<IDBFileVariable> dummyClass_list = new List<IDBFileVariable>(); 
                List<IDBFileVariable> DependentNonPVVar_list = new List<IDBFileVariable>(); 
                List<IDBFileVariable> DependentForGroups_list = new List<IDBFileVariable>(); 
                List<IDBFileVariable> IndependentNonPVVar_list = new List<IDBFileVariable>(); 
                List<IDBFileVariable> IndependentForGroups_list = new List<IDBFileVariable>();
                List<IDBFileVariable> CommonJackVars_list = new List<IDBFileVariable>();
                List<IDBFileVariable> Independent_list = new List<IDBFileVariable>();
                List<IDBFileVariable> Dependent_list = new List<IDBFileVariable>();
                List<IDBFileVariable> Weight_list = new List<IDBFileVariable>();
                List<IDBFileVariable> testVar_list = new List<IDBFileVariable>();
                List<IDBFileVariable> ReplicationWeights_List = new List<IDBFileVariable>();
                List<IDBFileVariable> difgrps_List = new List<IDBFileVariable>();
                List<IDBFileVariable> perfVar_list = new List<IDBFileVariable>();
                List<IDBFileVariable> conVar_list = new List<IDBFileVariable>();
                List<IDBFileVariable> catVar_list = new List<IDBFileVariable>();
                List<IDBFileVariable> almanacVar_list = new List<IDBFileVariable>();
                 

            // Collects one VLABEL_ name per variable, or per member of a group, across all roles
            // in block order; this list drives _SelectStmt.
            sc_VLabels = new System.Collections.Specialized.StringCollection();

            // Unselected variables fail every branch and are ignored. Note that Independent goes
            // into Dependent_list, which feeds _iVar, while Analysis goes into Independent_list,
            // which feeds _xVar.
            foreach (IDBFileVariable var in vars)
            {
                if (var.Selected && var.SelectionType == EnParameterTypeEnum.Classification)
                {
                    conditions_list.Add(var);
                }
                else if (var.Selected && (var.SelectionType == EnParameterTypeEnum.Dependent ||
                    var.SelectionType == EnParameterTypeEnum.DependentLogisticRegression))
                {
                    dummyClass_list.Add(var);
                }
                else
                {
                    if (var.Selected && (var.SelectionType == EnParameterTypeEnum.Dependent_NonPV ||
                        var.SelectionType == EnParameterTypeEnum.DependentLogReg_NonPV))
                    {
                        DependentNonPVVar_list.Add(var);
                        continue;
                    }
                    if (var.Selected && (var.SelectionType == EnParameterTypeEnum.Dependent_PV ||
                    var.SelectionType == EnParameterTypeEnum.DependentLogReg_PV))
                    {
                        DependentForGroups_list.Add(var);
                        continue;
                    }
                    if (var.Selected && var.SelectionType == EnParameterTypeEnum.Independent)
                    {
                        Dependent_list.Add(var);
                    }
                    else if (var.Selected && var.SelectionType == EnParameterTypeEnum.Independent_NonPV)
                    {
                        IndependentNonPVVar_list.Add(var);
                    }
                    else if (var.Selected && var.SelectionType == EnParameterTypeEnum.Independent_PV)
                    {
                        IndependentForGroups_list.Add(var);
                    }
                    else if (var.Selected && var.SelectionType == EnParameterTypeEnum.Analysis)
                    {
                        Independent_list.Add(var);
                    }
                    else if (var.Selected && var.SelectionType == EnParameterTypeEnum.AchievementScores)
                    {
                        testVar_list.Add(var);
                    }
                    else if (var.Selected && var.SelectionType == EnParameterTypeEnum.Weight)
                    {
                        // Only the name is kept; with several selected weights the last one in
                        // _File.Variables order wins.
                        _weight = var.Name;
                    }
                    else if (var.SelectionType == EnParameterTypeEnum.Jackknife && var.Selected)
                    {
                        CommonJackVars_list.Add(var);
                    }
                    else if (var.SelectionType == EnParameterTypeEnum.ReplicateWeight && var.Selected)
                    {
                        ReplicationWeights_List.Add(var);
                    }
                    else if (var.SelectionType == EnParameterTypeEnum.AnalysisGroup && var.Selected)
                    {
                        difgrps_List.Add(var);
                    }
                    else if (var.SelectionType == EnParameterTypeEnum.PerformanceVariable && var.Selected)
                    {
                        perfVar_list.Add(var);
                    }
                    else if (var.SelectionType == EnParameterTypeEnum.CategoricalVariable && var.Selected)
                    {
                      catVar_list.Add(var);
                    }
                    else if (var.SelectionType == EnParameterTypeEnum.ContinuousVariable && var.Selected)
                    {
                        conVar_list.Add(var);
                    }
                    else if (var.SelectionType == EnParameterTypeEnum.AlmanacVars && var.Selected)
                    {
                        almanacVar_list.Add(var);
                    }
                    
                }




            }
            // List.Sort uses IDBFileVariable's default comparer, so every generated string follows
            // that order rather than file order.
            conditions_list.Sort();
            dummyClass_list.Sort();
            DependentNonPVVar_list.Sort();
            DependentForGroups_list.Sort();
            Dependent_list.Sort();
            IndependentNonPVVar_list.Sort();
            IndependentForGroups_list.Sort();
            Independent_list.Sort();
            CommonJackVars_list.Sort();
            testVar_list.Sort();
            ReplicationWeights_List.Sort();
            difgrps_List.Sort();
            perfVar_list.Sort();
            conVar_list.Sort();
            catVar_list.Sort();
            almanacVar_list.Sort();


            {
                sb = new StringBuilder();
                // COUNTRY is left out of _cVar but still gets a label. Classification COUNTRY and
                // GENDER give _cVar "GENDER " plus VLABEL_COUNTRY and VLABEL_GENDER.
                foreach (IDBFileVariable cvar in conditions_list)
                {
                    if (!cvar.Name.ToUpper().Equals("COUNTRY"))
                    {
                        sb.Append(cvar.Name.ToUpper() + " ");
                    }
                    sc_VLabels.Add(CreateVarLabelUsingName(cvar.Name.ToUpper()));
                }
                _cVar = sb.ToString();
            }

            {
                sb = new StringBuilder();
                foreach (IDBFileVariable dVar_dummy in dummyClass_list)
                {
                    // A group adds its own name once per member, while the labels use the member
                    // names. A three-member group puts its name three times in _dVar and adds
                    // three labels.
                    if (!(dVar_dummy is IDBFileVariableGroup))
                    {
                        sb.Append(dVar_dummy.Name + " ");
                        sc_VLabels.Add(CreateVarLabelUsingName(dVar_dummy.Name.ToUpper()));
                    }
                    else
                    {
                        foreach (IDBFileVariable var in 
                            ((IDBFileVariableGroup)dVar_dummy).VariableGroup)
                        {
                            sb.Append(dVar_dummy.Name + " ");
                            sc_VLabels.Add(CreateVarLabelUsingName(var.Name.ToUpper()));
                        }
                    }
                }
                _dVar = sb.ToString();

            }

            {
                sb = new StringBuilder();
                foreach (IDBFileVariable dVar in DependentNonPVVar_list)
                {
                    sb.Append(dVar.Name + " ");
                    sc_VLabels.Add(CreateVarLabelUsingName(dVar.Name.ToUpper()));
                }
                _dNonPVVar = sb.ToString();
            }

            {
                sb = new StringBuilder();

                // Every Dependent_PV or DependentLogReg_PV entry must be an IDBFileVariableGroup,
                // because the cast throws InvalidCastException for a plain variable; the same
                // holds for Independent_PV below.
                foreach (IDBFileVariable dVar in DependentForGroups_list)
                {
                    {
                        foreach (IDBFileVariable var in 
                            ((IDBFileVariableGroup)dVar).VariableGroup)
                        {
                            sb.Append(dVar.Name + " ");
                            sc_VLabels.Add(CreateVarLabelUsingName(var.Name.ToUpper()));
                        }
                    }
                }
                _dPVVar = sb.ToString();
            }

            {
                sb = new StringBuilder();
                foreach (IDBFileVariable iVar in Dependent_list)
                {
                    sb.Append(iVar.Name + " ");                    
                    sc_VLabels.Add(CreateVarLabelUsingName(iVar.Name.ToUpper()));
                }
                _iVar = sb.ToString();
            }

            {
                sb = new StringBuilder();
                foreach (IDBFileVariable var in IndependentNonPVVar_list)
                {
                    sb.Append(var.Name + " ");                    
                    sc_VLabels.Add(CreateVarLabelUsingName(var.Name.ToUpper()));                    
                }
                _iNonPVVar = sb.ToString();
            }

            {
                sb = new StringBuilder();
                foreach (IDBFileVariable var in IndependentForGroups_list)
                {
                    {
                        foreach (IDBFileVariable variab in 
                            ((IDBFileVariableGroup)var).VariableGroup)
                        {
                            sb.Append(var.Name + " ");                            
                            sc_VLabels.Add(CreateVarLabelUsingName(variab.Name.ToUpper()));                            
                        }
                    }
                }
                _iPVVar = sb.ToString();
            }

            {
                sb = new StringBuilder();
                foreach (IDBFileVariable var in Independent_list)
                {
                    sb.Append(var.Name.ToUpper() + " ");                    
                    sc_VLabels.Add(CreateVarLabelUsingName(var.Name.ToUpper()));                    
                }
                _xVar = sb.ToString();
            }

            { sb = new StringBuilder();

                foreach(IDBFileVariable alma in almanacVar_list)
                {
                    sb.Append(alma.Name.ToUpper() + " ");
                    sc_VLabels.Add(CreateVarLabelUsingName(alma.Name.ToUpper()));
                }
                _almanacVar = sb.ToString();
            }




            {
                // AchievementScores and PerformanceVariable entries may be single variables or
                // groups, and they use the same repeat-the-group-name rule as the dependent block.
                sb = new StringBuilder();
                foreach (IDBFileVariable var in testVar_list)
                {
                    if (!(var is IDBFileVariableGroup))
                    {
                        sb.Append(var.Name + " ");
                        sc_VLabels.Add(CreateVarLabelUsingName(var.Name.ToUpper()));
                    }
                    else
                    {
                        foreach (IDBFileVariable variab in 
                            ((IDBFileVariableGroup)var).VariableGroup)
                        {
                            sb.Append(var.Name + " ");
                            sc_VLabels.Add(CreateVarLabelUsingName(variab.Name.ToUpper()));
                        }
                    }
                }
                _pvVar = sb.ToString();
            }

            { 
                    sb = new StringBuilder();
                    foreach (IDBFileVariable var in perfVar_list)
                    {
                        if (!(var is IDBFileVariableGroup))
                        {
                            sb.Append(var.Name + " ");
                            sc_VLabels.Add(CreateVarLabelUsingName(var.Name.ToUpper()));
                        }
                        else
                        {
                            foreach (IDBFileVariable variab in 
                                ((IDBFileVariableGroup)var).VariableGroup)
                            {
                                sb.Append(var.Name + " ");
                                sc_VLabels.Add(CreateVarLabelUsingName(variab.Name.ToUpper()));
                            }
                        }
                    }
                    _perfVar = sb.ToString();
            }
            

            {
                sb = new StringBuilder();
                foreach (IDBFileVariable var in difgrps_List)
                {
                    sb.Append(var.Name.ToUpper() + " ");
                    sc_VLabels.Add(CreateVarLabelUsingName(var.Name.ToUpper()));
                }
                _difgrps = sb.ToString();
            }

            {
                sb = new StringBuilder();
                foreach(IDBFileVariable var in conVar_list)
                {
                    sb.Append(var.Name.ToUpper() + " ");
                    sc_VLabels.Add(CreateVarLabelUsingName(var.Name.ToUpper()));
                }
                _conVar = sb.ToString();
            }

            {
                sb = new StringBuilder();
                foreach(IDBFileVariable var in catVar_list)
                {
                    sb.Append(var.Name.ToUpper() + " ");
                    sc_VLabels.Add(CreateVarLabelUsingName(var.Name.ToUpper()));
                }
                _catVar = sb.ToString();
            }


            {
                sb = new StringBuilder();
                foreach (IDBFileVariable var in ReplicationWeights_List)
                {
                    sb.Append(var.Name.ToUpper() + " ");
                    sc_VLabels.Add(CreateVarLabelUsingName(var.Name.ToUpper()));
                }
                _repWeights = sb.ToString();
            }

            // Jackknife names ending in repcd, wtf, rep or wtfa become _jkzone, and any other
            // becomes _jkrep. With several in one bucket the last in sorted order wins. These
            // names go into no list, only into the labels.
            foreach (IDBFileVariable var in CommonJackVars_list)
            {
                if (var.Name.ToLower().EndsWith("repcd") || var.Name.ToLower().EndsWith("wtf")
                    || var.Name.ToLower().EndsWith("rep") || var.Name.ToLower().EndsWith("wtfa"))
                {
                    _jkzone = var.Name;
                }
                else
                {
                    _jkrep = var.Name;
                }
                
                sc_VLabels.Add(CreateVarLabelUsingName(var.Name.ToUpper()));
            }


            // The match is case-insensitive. Without breakvar the sort key is the whole _cVar
            // string, trailing space included.
            if (_cVar.ToLower().IndexOf("breakvar") >= 0)
            {
                _sortBy = "breakvar";
            }
            else
            {
                _sortBy = _cVar;
            }


            //select if
            {
                // Each label adds "(Xne50 = 0 and Xne60 eq 0)" joined by "and". The first clause
                // opens an extra parenthesis and the last closes it. For labels A, B, C: " ((Ane50
                // = 0 and Ane60 eq 0) and (Bne50 = 0 and Bne60 eq 0) and (Cne50 = 0 and Cne60 eq
                // 0))". With no labels the statement is empty.
                sb = new StringBuilder();
                bool firstrun = true;
                for (int i = 0; i < sc_VLabels.Count; i++)
                {
                    if (firstrun)
                    {
                        sb.Append(" ((" + sc_VLabels[i] + "ne50 = 0 and " + sc_VLabels[i] + "ne60 eq 0) ");
                        firstrun = false;
                    }
                    else if (i < sc_VLabels.Count - 1)
                    {
                        sb.Append("and (" + sc_VLabels[i] + "ne50 = 0 and " + sc_VLabels[i] + "ne60 eq 0) ");
                    }
                    else
                    {
                        sb.Append("and (" + sc_VLabels[i] + "ne50 = 0 and " + sc_VLabels[i] + "ne60 eq 0))");
                    }
                    
                }
                _SelectStmt = sb.ToString();
            }
            }
        }

        /// <summary>
        /// For each index, vars[i] is compared by reference with every item in performanceVars.
        /// Unmatched entries add " missing=defined(vars[i] varArr[i] .". vars must have at least as
        /// many items as varArr. A null or empty varArr returns an empty string.
        /// </summary>
        private string CreateMissingValueFunctions(string[] varArr, object[] vars, ArrayList performanceVars)
        {
            if (varArr != null && varArr.Length > 0)
            {
                StringBuilder retval = new StringBuilder();
                bool invalid = false;
                for (int i = 0; i < varArr.Length; i++)
                {
                    invalid = false;
                    foreach (object o in performanceVars)
                    {
                        if (vars[i] == o)
                        {
                            invalid = true;
                            break;
                        }
                    }
                    if (!invalid)
                    {
                        retval.Append(" missing=defined(" + vars[i].ToString()+ " " + varArr[i]+ " .");
                    }
                }
                return retval.ToString().Trim();
            }
            return string.Empty;
        }


        /// <summary>
        /// "GENDER" becomes "VLABEL_GENDER".
        /// </summary>
        private string CreateVarLabelUsingName(string vname)
        {
            return string.Format("VLABEL_{0}", vname);
        }


        /// <summary>
        /// Returnes the label value script. 
        /// </summary>
        /// <returns>The label value script</returns>
        protected string GetValLabelScript()
        {
            // The sections are concatenated in this fixed order with no separator added between
            // them.
            StringBuilder retval = new StringBuilder(NumericNANValues);
            retval.Append(NewExpExpression);            
            retval.Append(BuildCVarExpression);
            retval.Append(BuildIVarExpression);            
            retval.Append(BuildXVarExpression);
            retval.Append(BuildPVarExpression);
            return retval.ToString();
        }

        /// <summary>
        /// Gets the script statements such as Value label. 
        /// </summary>
        /// <param name="variable">The name of the variable.</param>
        /// <param name="values">The value's list.</param>
        /// <param name="labels">The corresponding labels.</param>
        /// <param name="isnumeric">Flag indicating that this variable is numeric or not.</param>
        /// <returns>The script part containg the vlabels statements.</returns>
        protected string GetValLabelStatements(string variable, string[] values, string[] labels, bool isnumeric)
        {
            // Values and labels pair by position, so labels needs at least as many entries as
            // values. Labels are inserted verbatim. Numeric example: SEX with values 1 and 2 gives
            // "vlabelSEX (1) = L1;vlabelSEX (2) = L2;". Non-numeric values are wrapped in single
            // quotes.
            StringBuilder sb = new StringBuilder();
            int i = 0;
            foreach (string m_value in values)
            {
                if (isnumeric)
                {
                    sb.Append(string.Format("vlabel{0} ({1}) = {2};", variable, m_value, labels[i]));
                }
                else
                {
                    sb.Append(string.Format("vlabel{0} ('{1}') = {2};", variable, m_value, labels[i]));
                }
                i++;
            }
            return sb.ToString(); 
        }


        /// <summary>
        /// Produces text only when _cVar contains breakvar, with one clause per country.
        /// Apostrophes in the name become spaces, so they cannot end the quoted literal: ISO 12
        /// with name O'Land gives " (Country = 12 'KLASSEN_KEY: O Land')".
        /// </summary>
        protected string CreateCountryRecodes()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (_cVar.ToLower().IndexOf("breakvar") >= 0)
            {
                foreach (LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext.Country cnt in _File.Countries)
                {
                    sb.Append(string.Format(" (Country = {0} 'KLASSEN_KEY: {1}')", cnt.ISO,cnt.Name.Replace('\'',' ')));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Same preparation order as Run, but it returns the script text without executing it. Each
        /// call rebuilds every parameter field.
        /// </summary>
        public string GetScript()
        {
            BuildParameterCollections();
            BuildScript();
            return  _Script.ToString();
        }


        /// <summary>
        /// Each call creates and starts a new SpssDataProcessingEngine, points it at datafile and
        /// asks it for the named variable's metadata.
        /// </summary>
        private IVariableInfo GetVariableDetailForMicrodataFile(string var, string datafile)
        {
            LANTENOR.IDBAnalyzer.Shared.DPEngine.SpssDataProcessingEngine dpEngine = new LANTENOR.IDBAnalyzer.Shared.DPEngine.SpssDataProcessingEngine();
            ((ISPSSDataProcessingEngine)dpEngine).Start();
            ((IMetaDataProvider)dpEngine).SetDataSource(datafile);
            return ((IMetaDataProvider)dpEngine).GetVariableInfo(var);
        }
    }     
}
