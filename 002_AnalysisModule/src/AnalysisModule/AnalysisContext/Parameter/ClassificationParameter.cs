/*
 * Supplies the classification-variable slot of an analysis. Its defaults come from the
 * comma-separated Cvar setting of the selected analysis type, and only names the variable registry
 * contains are kept. GetFilter offers the merge file's nominal, ordinal and string variables, in
 * that order. CheckSelectedParameters enforces the count bounds and then an age rule. Every call
 * reads ProjectManager.Instance and the registry singleton, so the selected analysis type and the
 * registry must be set up before defaults are created or a selection is checked.
 */
using System.Collections.ObjectModel;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Exceptions;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Parameter
{
    public class ClassificationParameter : ParameterType
    {
        public ClassificationParameter(EnParameterTypeEnum type, AnalyzeTypeEnum analyzeType) : base(type, analyzeType)
        {
        }

        protected override void CreateDefaultValues()
        {
            // The switch has only a default branch, so every analyze type takes the same path.
            switch (AnalyzeType)
            {
                default:
                    // With a null Cvar no defaults are added and the default list stays as the
                    // base class left it.
                    if (ProjectManager.Instance.SelectedAnalysisType.Cvar != null)
                    {
                        // A comma marks a list. "A,B" is lowercased and split into "a" and "b",
                        // and each piece is added only if the registry contains it. Spaces are not
                        // trimmed, so "a, b" looks up " b".
                        if (ProjectManager.Instance.SelectedAnalysisType.Cvar.Contains(","))
                        {
                            string[] variables = ProjectManager.Instance.SelectedAnalysisType.Cvar.ToLower().Split(',');

                            foreach (string variable in variables)
                            {
                                if (IDBMergeFileVariableRegistry.GETINSTANCE().Contains(variable))
                                {
                                    _DefaultVariables.Add(variable);
                                }
                            }
                        }
                        else if (IDBMergeFileVariableRegistry.GETINSTANCE()
                            .Contains(ProjectManager.Instance.SelectedAnalysisType.Cvar))
                        {
                            // A single name is checked and added as written, without the
                            // lowercasing that the list branch applies.
                            _DefaultVariables.Add(ProjectManager.Instance.SelectedAnalysisType.Cvar);
                        }
                    }
                    break;
            }
        }

        public override bool IsValidVariable(IDBFileVariable var)
        {
            return true;
        }

        protected override int GetMinimumCapacity()
        {
            return 1;
        }

        protected override int GetMaximumCapacity()
        {
            // The upper bound is the number of variables in the registry when it is read, so up to
            // every registered variable may be chosen.
            return IDBMergeFileVariableRegistry.GETINSTANCE().Count;
        }

        public override ObservableCollection<IDBFileVariable> GetFilter(IDBMergeFile mergeFile)
        {
            // A new collection is built on each call and filled in a fixed order: nominal, then
            // ordinal, then string variables.
            ObservableCollection<IDBFileVariable> result = new ObservableCollection<IDBFileVariable>();

            foreach (IDBFileVariable var in mergeFile.GetNominalVariables())
            {
                result.Add(var);
            }

            foreach (IDBFileVariable var in mergeFile.GetOrdinalVariables())
            {
                result.Add(var);
            }

            foreach (IDBFileVariable var in mergeFile.GetStringVariables())
            {
                result.Add(var);
            }

            return result;
        }

        internal override bool CheckSelectedParameters(IDBMergeFile mergeFile)
        {
            int selectedParams = GetNoOfSelectedParameters(mergeFile);
            // The minimum is 1, so an empty selection throws "Please select at least 1 variables".
            if (MinimumCapacity > selectedParams)
            {
                throw new InvalidParameterSelectionException(string.Format("Please select at least {0} variables",
                    MinimumCapacity));
            }

            if (MaximumCapacity < selectedParams)
            {
                throw new InvalidParameterSelectionException(string.Format("Please select at most {0} variables",
                    MaximumCapacity));
            }

            // This throws only when all three names "age", "agegrp" and "agegr" exist in the
            // registry and none of them is selected. If any of the three is absent from the
            // registry, the rule passes whatever is selected.
            if (IDBMergeFileVariableRegistry.GETINSTANCE().Contains("age") &&
                !IDBMergeFileVariableRegistry.GETINSTANCE().GetVariable("age").Selected &&
                IDBMergeFileVariableRegistry.GETINSTANCE().Contains("agegrp") &&
                !IDBMergeFileVariableRegistry.GETINSTANCE().GetVariable("agegrp").Selected &&
                IDBMergeFileVariableRegistry.GETINSTANCE().Contains("agegr") &&
                !IDBMergeFileVariableRegistry.GETINSTANCE().GetVariable("agegr").Selected)
            {
                throw new InvalidParameterSelectionException(string.Format(
                    "Please select at least one among any of Age, Age Grouping or Age Grouping variable in 0 to 17 as these are required for age standardization."));
            }

            // Failures are reported only by exception, so a normal return is always true.
            return true;
        }
    }
}
