/*
 * Defines the dependent plausible-value slot. For RegressionScores and LogisticRegressionScores
 * the candidates are the merge file's plausible-value variables, with bounds of 0 to 1.
 * CheckSelectedParameters scales those bounds by a factor chosen from the merge file's IDBID
 * prefix and from settings of the selected analysis type. For any other type GetFilter returns
 * null, and the minimum of -1 keeps the lower check from ever firing.
 */
using System.Collections.ObjectModel;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Exceptions;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Parameter
{
    public class DependantPVParameter : ParameterType
    {
        public DependantPVParameter(EnParameterTypeEnum type, AnalyzeTypeEnum analyzeType) : base(type, analyzeType)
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
                case AnalyzeTypeEnum.RegressionScores:
                case AnalyzeTypeEnum.LogisticRegressionScores:
                    return 0;

                default:
                    return -1;
            }
        }

        protected override int GetMaximumCapacity()
        {
            switch (AnalyzeType)
            {
                case AnalyzeTypeEnum.RegressionScores:
                case AnalyzeTypeEnum.LogisticRegressionScores:
                    return 1;

                default:
                    return IDBMergeFileVariableRegistry.GETINSTANCE().Count;
            }
        }

        public override ObservableCollection<IDBFileVariable> GetFilter(IDBMergeFile mergeFile)
        {
            ObservableCollection<IDBFileVariable> result = new ObservableCollection<IDBFileVariable>();

            switch (AnalyzeType)
            {
                case AnalyzeTypeEnum.RegressionScores:
                case AnalyzeTypeEnum.LogisticRegressionScores:
                    // Only plausible-value variables are offered, unlike the non-PV slots, which
                    // offer nominal, ordinal and string variables.
                    foreach (IDBFileVariable var in mergeFile.GetPlausibleValueVariables())
                    {
                        result.Add(var);
                    }

                    return result;

                default:
                    // Other types get null rather than an empty collection.
                    return null;
            }
        }

        internal override bool CheckSelectedParameters(IDBMergeFile mergeFile)
        {
            int selectedParams = GetNoOfSelectedParameters(mergeFile);
            // The factor is taken from the first prefix test that matches, in the order below.
            int parameterMultiplicationFactor = 0;

            // An ENR file gets 10 only when the selected analysis type's Npv is exactly the string
            // "1". Otherwise it falls through to the final else and gets 5.
            if (mergeFile.IDBID.StartsWith("AES") || mergeFile.IDBID.StartsWith("ICT") ||
                (mergeFile.IDBID.StartsWith("ENR") && ProjectManager.Instance.SelectedAnalysisType.Npv == "1"))
            {
                parameterMultiplicationFactor = 10;
            }
            else if (mergeFile.IDBID.StartsWith("TIMSS") || mergeFile.IDBID.StartsWith("PIRLS"))
            {
                parameterMultiplicationFactor = 20;
            }
            else if (mergeFile.IDBID.StartsWith("PIAAC"))
            {
                // For PIAAC the factor is 10 when the selected analysis type's name contains
                // "Exclude" (an ordinal, case-sensitive match) and 5 otherwise.
                if (ProjectManager.Instance.SelectedAnalysisType.Name.Contains("Exclude"))
                {
                    parameterMultiplicationFactor = 10;
                }
                else
                {
                    parameterMultiplicationFactor = 5;
                }
            }
            else
            {
                // Any prefix not matched above, including ENR with a different Npv, uses 5.
                parameterMultiplicationFactor = 5;
            }

            // Example: a TIMSS file under RegressionScores has factor 20 and bounds 0 to 1, so 0
            // to 20 selected variables pass and 21 throws. The message shows the unscaled bound,
            // "at most 1".
            if (parameterMultiplicationFactor * MinimumCapacity > selectedParams)
            {
                throw new InvalidParameterSelectionException(string.Format("Please select at least {0} variables",
                    MinimumCapacity));
            }

            if (parameterMultiplicationFactor * MaximumCapacity < selectedParams)
            {
                throw new InvalidParameterSelectionException(string.Format("Please select at most {0} variables",
                    MaximumCapacity));
            }

            return true;
        }
    }
}
