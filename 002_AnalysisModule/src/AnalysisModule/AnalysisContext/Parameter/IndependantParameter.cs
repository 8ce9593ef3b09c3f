/*
 * Defines the independent-variable slot. Under LogisticRegression it requires at least one
 * variable and offers the nominal, ordinal and string variables. GroupDifferencesByPerformance
 * gets an empty candidate list and every other type gets null. The maximum is the registry count
 * for every type, and types other than LogisticRegression have a minimum of -1, so their lower
 * check never fires.
 */
using System.Collections.ObjectModel;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Exceptions;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Parameter
{
    public class IndependantParameter : ParameterType
    {
        public IndependantParameter(EnParameterTypeEnum type, AnalyzeTypeEnum analyzeType) : base(type, analyzeType)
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
            switch (AnalyzeType)
            {
                case AnalyzeTypeEnum.LogisticRegression:
                    // LogisticRegression needs at least one predictor.
                    return 1;

                default:
                    // -1 lies below any count, so the lower check can never throw for these types.
                    return -1;
            }
        }

        protected override int GetMaximumCapacity()
        {
            switch (AnalyzeType)
            {
                default:
                    // The switch has only a default branch, so every type gets the registry count.
                    return IDBMergeFileVariableRegistry.GETINSTANCE().Count;
            }
        }

        public override ObservableCollection<IDBFileVariable> GetFilter(IDBMergeFile mergeFile)
        {
            ObservableCollection<IDBFileVariable> result = new ObservableCollection<IDBFileVariable>();

            switch (AnalyzeType)
            {
                // GroupDifferencesByPerformance gets an empty collection instead of the null
                // returned for unlisted types.
                case AnalyzeTypeEnum.GroupDifferencesByPerformance:
                    return result;

                case AnalyzeTypeEnum.LogisticRegression:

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

                default:
                    // Types not listed get null.
                    return null;
            }
        }

        internal override bool CheckSelectedParameters(IDBMergeFile mergeFile)
        {
            int selectedParams = GetNoOfSelectedParameters(mergeFile);
            // Example: LogisticRegression with nothing selected gives 1 > 0, which throws "Please
            // select at least 1 variables".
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

            return true;
        }
    }
}
