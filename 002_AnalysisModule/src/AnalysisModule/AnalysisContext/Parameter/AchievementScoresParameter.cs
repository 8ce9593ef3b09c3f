/*
 * Defines the parameter rules for the achievement-score slot: it offers the merge file's
 * AchievementScores and sets how many scores each score-based analysis type allows.
 * IsValidSelection turns those score limits into plausible-value counts by multiplying the
 * base-class MinimumCapacity and MaximumCapacity by the number of values per score. That number
 * depends on the IDBID prefix and on the selected analysis type. It then throws
 * InvalidParameterSelectionException when the selected count falls outside the range.
 */
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Exceptions;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using System.Collections.ObjectModel;


namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Parameter
{
    public class AchievementScoresParameter : ParameterType
    {

        public AchievementScoresParameter(EnParameterTypeEnum type, AnalyzeTypeEnum analyzeType)
            : base(type, analyzeType)
        {
            
        }

        protected override void CreateDefaultValues()
        {
            
        }

        /// <summary>
        /// Accepts any variable; which variables are offered is decided by GetFilter.
        /// </summary>
        public override bool IsValidVariable(IDBFileVariable var)
        {
            return true;
        }

        /// <summary>
        /// The two regression types allow zero scores, the other listed score types need at least
        /// one, and any other type gets -1.
        /// </summary>
        protected override int GetMinimumCapacity()
        {
            switch(AnalyzeType)
            {
                case AnalyzeTypeEnum.RegressionScores:
                case AnalyzeTypeEnum.LogisticRegressionScores:
                    return 0;
                case AnalyzeTypeEnum.Scores:
                case AnalyzeTypeEnum.CorrelationScores:
                case AnalyzeTypeEnum.Benchmarks:
                case AnalyzeTypeEnum.BenchmarksWithAnalysisVar:
                case AnalyzeTypeEnum.PercentilesScores:
                    return 1;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// The listed types allow up to the current count of the IDBMergeFileVariableRegistry
        /// singleton, read on each call; other types fall through to 1.
        /// </summary>
        protected override int GetMaximumCapacity()
        {
            switch (AnalyzeType)
            {
                case AnalyzeTypeEnum.Scores:
                case AnalyzeTypeEnum.RegressionScores:
                case AnalyzeTypeEnum.CorrelationScores:
                case AnalyzeTypeEnum.Benchmarks:
                case AnalyzeTypeEnum.BenchmarksWithAnalysisVar:
                case AnalyzeTypeEnum.PercentilesScores:
                case AnalyzeTypeEnum.LogisticRegressionScores:
                    return IDBMergeFileVariableRegistry.GETINSTANCE().Count;
                    return 1;
   
            }

            return 1;
        }

		/// <summary>
		/// Returns a new collection of the merge file's AchievementScores for the listed types and
		/// null for any other type, so callers must handle null.
		/// </summary>
		public override ObservableCollection<Contracts.Model.IDBContext.IDBFileVariable> GetFilter(IDBMergeFile mergeFile)
        {
            ObservableCollection<Contracts.Model.IDBContext.IDBFileVariable> vars = new ObservableCollection<Contracts.Model.IDBContext.IDBFileVariable>();

            switch (AnalyzeType)
            {
                case AnalyzeTypeEnum.Scores:
                case AnalyzeTypeEnum.RegressionScores:
                case AnalyzeTypeEnum.CorrelationScores:
                case AnalyzeTypeEnum.Benchmarks:
                case AnalyzeTypeEnum.BenchmarksWithAnalysisVar:
                case AnalyzeTypeEnum.PercentilesScores:
                case AnalyzeTypeEnum.LogisticRegressionScores:

                 
                    foreach (IDBFileVariable v in mergeFile.AchievementScores)
                    {
                        vars.Add(v);
                    }
                    
                    return vars;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Compares the number of selected variables with limits counted in plausible values rather
        /// than in scores.
        /// </summary>
        internal override bool IsValidSelection(IDBMergeFile _mergfile)
        {
            // instance variables contain selected parameters only
            int minPVRequired = 0;
            int maxPVRequired = 0;
            

            // For a type not listed here both limits stay 0, so any selection above zero throws
            // the "Only 0" message.
            switch (AnalyzeType)
            {
                case AnalyzeTypeEnum.Scores:
                case AnalyzeTypeEnum.RegressionScores:
                case AnalyzeTypeEnum.CorrelationScores:
                case AnalyzeTypeEnum.Benchmarks:
                case AnalyzeTypeEnum.BenchmarksWithAnalysisVar:
                case AnalyzeTypeEnum.PercentilesScores:
                case AnalyzeTypeEnum.LogisticRegressionScores:
                    // TIM1 and TIMSSC files, and CIV1 files whose selected Npv equals the CIV1BCG
                    // setting, use ten values per score; e.g. capacities 1 and 3 give a range of
                    // 10 to 30.
                    if (_mergfile.IDBID.StartsWith(Shared.Properties.Settings.Default.TIM1) ||
                       _mergfile.IDBID.StartsWith(Shared.Properties.Settings.Default.TIMSSC) ||
                       (_mergfile.IDBID.StartsWith(Shared.Properties.Settings.Default.CIV1) && 
                        ProjectManager.Instance.SelectedAnalysisType.Npv == Shared.Properties.Settings.Default.CIV1BCG))  
                    {
                        minPVRequired = 10*MinimumCapacity;
                        maxPVRequired = 10*MaximumCapacity;
                    }
                    else if (_mergfile.IDBID.StartsWith(Shared.Properties.Settings.Default.TIMSS))
                    {
                        // TIMSS files use ten per score when the analysis type name contains the
                        // TIMSSAdvanced setting, and five otherwise.
                        if (ProjectManager.Instance.SelectedAnalysisType.Name.Contains(Shared.Properties.Settings.Default.TIMSSAdvanced))
                        { 
                            minPVRequired = 10 * MinimumCapacity;
                            maxPVRequired = 10 * MaximumCapacity;
                        }
                        else
                        {
                            minPVRequired = 5 * MinimumCapacity;
                            maxPVRequired = 5 * MaximumCapacity;
                        }
                    }
                    else if (_mergfile.IDBID.StartsWith(Shared.Properties.Settings.Default.ICC1) || _mergfile.IDBID.StartsWith(Shared.Properties.Settings.Default.PIR1))
                    {
                        // ICC1 and PIR1 use twenty per score, so one score needs 20 selected
                        // variables.
                        minPVRequired = 20 * MinimumCapacity;
                        maxPVRequired = 20 * MaximumCapacity;
                    }
                    else
                    {
                        // Every other study uses five per score.
                        minPVRequired = 5 * MinimumCapacity;
                        maxPVRequired = 5 * MaximumCapacity;
                    }
    

                    break;
            }



            int capacity = GetNoOfSelectedParameters(_mergfile);
    
            // The minimum is checked first; any count between the limits, inclusive, returns true,
            // so the method never returns false.
            if (minPVRequired > capacity)
            {
                throw new InvalidParameterSelectionException("At least "+minPVRequired+ " plausible values required");
            }
            if (maxPVRequired < capacity)
            {
                throw new InvalidParameterSelectionException("Only "+maxPVRequired+ " plausible values are allowed");

            }
            return true;
        }
    }
}
