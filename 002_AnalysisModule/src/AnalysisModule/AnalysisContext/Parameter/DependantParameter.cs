/*
 * Defines the dependent-variable slot. GetFilter offers the nominal, ordinal and string variables
 * for every analyze type. CheckSelectedParameters does not use the inherited capacity bounds. It
 * sets its own: exactly one variable for RegressionBackground and LogisticRegression, and zero for
 * every other type.
 */
using System.Collections.ObjectModel;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Exceptions;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Parameter
{
    public class DependantParameter : ParameterType
    {
        public DependantParameter(EnParameterTypeEnum type, AnalyzeTypeEnum analyzeType) : base(type, analyzeType)
        {
        }

        protected override void CreateDefaultValues()
        {
            //no default variables are found
        }

        public override bool IsValidVariable(IDBFileVariable var)
        {
            return true;
        }

        protected override int GetMinimumCapacity()
        {
            // The switch has only a default branch, so the minimum is 1 for every type.
            switch (AnalyzeType)
            {
                default:
                    return 1;
            }
        }

        protected override int GetMaximumCapacity()
        {
            switch (AnalyzeType)
            {
                case AnalyzeTypeEnum.RegressionBackground:
                case AnalyzeTypeEnum.LogisticRegression:
                    return 1;

                default:
                    // Other types have a maximum of zero.
                    return 0;
            }
        }

        public override ObservableCollection<IDBFileVariable> GetFilter(IDBMergeFile mergeFile)
        {
            ObservableCollection<IDBFileVariable> result = new ObservableCollection<IDBFileVariable>();

            switch (AnalyzeType)
            {
                default:
                    // Candidates are added in the order nominal, ordinal, then string.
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
        }

        internal override bool CheckSelectedParameters(IDBMergeFile mergeFile)
        {
            // The local bounds start at zero, so a type missing from the switch accepts only an
            // empty selection. For example, one selected variable under another type throws
            // "Please select at most 0 variable".
            int minimumCapacity = 0;
            int maximumCapacity = 0;

            switch (AnalyzeType)
            {
                case AnalyzeTypeEnum.RegressionBackground:
                case AnalyzeTypeEnum.LogisticRegression:
                    minimumCapacity = 1;
                    maximumCapacity = 1;
                    break;
            }

            // Both bounds have already been fixed by the switch before the count is compared.
            int selectedParams = GetNoOfSelectedParameters(mergeFile);
            if (minimumCapacity > selectedParams)
            {
                throw new InvalidParameterSelectionException(string.Format("Please select at least {0} variable",
                    minimumCapacity));
            }

            if (maximumCapacity < selectedParams)
            {
                throw new InvalidParameterSelectionException(string.Format("Please select at most {0} variable",
                    maximumCapacity));
            }

            return true;
        }
    }
}
