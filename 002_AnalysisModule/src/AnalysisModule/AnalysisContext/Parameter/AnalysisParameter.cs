/*
 * Defines the parameter rules for the analysis-variable slot. It offers the merge file's
 * non-plausible, plausible and weight variables, and each analysis type sets the smallest number
 * that must be chosen. Correlation and CorrelationSpearman need two, CorrelationScores none, and
 * the other supported types one. The upper limit is the registry's variable count for every type.
 * IsValidSelection throws InvalidParameterSelectionException when the selected count falls outside
 * the base-class limits.
 */
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Exceptions;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using System.Collections.ObjectModel;


namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Parameter
{
    public class AnalysisParameter : ParameterType
    {

        public AnalysisParameter(EnParameterTypeEnum type, AnalyzeTypeEnum analyzeType)
            : base(type, analyzeType)
        {
            
        }

        protected override void CreateDefaultValues()
        {
            
        }

        public override bool IsValidVariable(IDBFileVariable var)
        {
            return true;
        }

        /// <summary>
        /// Any analysis type not listed gets -1.
        /// </summary>
        protected override int GetMinimumCapacity()
        {
          
            switch (AnalyzeType)
            {
                case AnalyzeTypeEnum.Background:
                case AnalyzeTypeEnum.BenchmarksWithAnalysisVar:
                case AnalyzeTypeEnum.Percentiles:
                case AnalyzeTypeEnum.GroupDifferencesByPerformance:
                case AnalyzeTypeEnum.GroupDifferencesByPerformanceScores:
                    return 1;

                case AnalyzeTypeEnum.Correlation:
                case AnalyzeTypeEnum.CorrelationSpearman:
                   
                    return 2;
                case AnalyzeTypeEnum.CorrelationScores:
                    return 0;

                default:
                    return -1;
              
            }
        }

        /// <summary>
        /// Every branch, the default included, returns the current count of the
        /// IDBMergeFileVariableRegistry singleton, so the upper limit never depends on the analysis
        /// type.
        /// </summary>
        protected override int GetMaximumCapacity()
        {
            switch (AnalyzeType)
            {
                case AnalyzeTypeEnum.Background:
                case AnalyzeTypeEnum.BenchmarksWithAnalysisVar:
                case AnalyzeTypeEnum.Percentiles:
                case AnalyzeTypeEnum.GroupDifferencesByPerformance:
                case AnalyzeTypeEnum.GroupDifferencesByPerformanceScores:
                case AnalyzeTypeEnum.CorrelationScores:
                    return IDBMergeFileVariableRegistry.GETINSTANCE().Count;
                case AnalyzeTypeEnum.Correlation:
                case AnalyzeTypeEnum.CorrelationSpearman:
                    
                    return IDBMergeFileVariableRegistry.GETINSTANCE().Count;

                default:
                    return IDBMergeFileVariableRegistry.GETINSTANCE().Count;
            }
        }

        /// <summary>
        /// The eight listed types get non-plausible values, then plausible values, then weights in
        /// a new collection; any other type gets null.
        /// </summary>
        public override ObservableCollection<Contracts.Model.IDBContext.IDBFileVariable> GetFilter(IDBMergeFile mergeFile)
        {
            ObservableCollection<Contracts.Model.IDBContext.IDBFileVariable> vars = new ObservableCollection<Contracts.Model.IDBContext.IDBFileVariable>();

            switch (AnalyzeType)
            {
                case AnalyzeTypeEnum.Background:
                case AnalyzeTypeEnum.BenchmarksWithAnalysisVar:
                case AnalyzeTypeEnum.Percentiles:
                case AnalyzeTypeEnum.GroupDifferencesByPerformance:
                case AnalyzeTypeEnum.GroupDifferencesByPerformanceScores:
                case AnalyzeTypeEnum.CorrelationScores:
                case AnalyzeTypeEnum.Correlation:
                case AnalyzeTypeEnum.CorrelationSpearman:

                    foreach (IDBFileVariable v in mergeFile.NonPlausibleValues)
                    {
                        vars.Add(v);
                    }

                    foreach (IDBFileVariable v in mergeFile.PlausibleValues)
                    {
                        vars.Add(v);
                    }
                    foreach (IDBFileVariable v in mergeFile.Weights)
                    {
                        vars.Add(v);
                    }        
                 
                    return vars;
                default:
                    return null;
            }
        }
        /// <summary>
        /// E.g. Correlation with one selected variable throws the "at least 2" message, while two
        /// variables up to the registry count return true.
        /// </summary>
        internal override bool IsValidSelection(IDBMergeFile _mergfile)
        {
            // instance variables contain selected parameters only
            int capacity = GetNoOfSelectedParameters(_mergfile);


            if (MinimumCapacity > capacity)
            {
                throw new InvalidParameterSelectionException("Not enought parameters selected. Select at least "+MinimumCapacity+ " variables");
            }
            else if (MaximumCapacity < capacity)
            {
                throw new InvalidParameterSelectionException("Too many parameters selected. Select not more than "+MaximumCapacity+ " variables");
            }
            return true;
        }
    }
}
