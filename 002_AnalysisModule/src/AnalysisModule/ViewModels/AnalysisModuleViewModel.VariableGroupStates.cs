/*
 * Pushes the view model's per-group flags for enabled, expanded and visible state onto the
 * matching entries of VariableGroups, each found by its display name, then clears filtering and
 * sorting on the attached grids and empties the syntax file name. ResetVariableGroupStates reads
 * flag properties and grid references held elsewhere in the partial class and writes them into the
 * group objects, so anything bound to those groups shows the flags' current values once the call
 * returns. Every lookup is a fresh linear scan of VariableGroups by exact name.
 */
namespace LANTENOR.IDBAnalyzer.AnalysisModule.ViewModels
{
    using DevExpress.Xpf.Grid;
    using LANTENOR.IDBAnalyzer.AnalysisModule.Model;
    using LANTENOR.IDBAnalyzer.Contracts;
    using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
    using LANTENOR.IDBAnalyzer.Contracts.Model;
    using System.ComponentModel;
    using System.Linq;

    public partial class AnalysisModuleViewModel : ModelBase, IModule, IDataErrorInfo
    {
        /// <summary>
        /// Each lookup matches names with ordinal, case-sensitive string equality and needs the
        /// named group to exist: FirstOrDefault returns null when nothing matches, and the property
        /// set that follows then throws NullReferenceException. VariableGroups must therefore be
        /// filled before this runs, and renaming a group means updating the matching literal here.
        /// </summary>
        private void ResetVariableGroupStates()
        {
                // Enabled pass: each group takes its state from one flag property, and no
                // assignment reads a value written earlier in the method, so the order of these
                // lines does not affect the result.
                VariableGroups.Where(x => x.Name == "Grouping Variables").FirstOrDefault().IsVariableGroupEnabled = GroupingVariablesEnabled;
                VariableGroups.Where(x => x.Name == "Analysis Variables").FirstOrDefault().IsVariableGroupEnabled = AnalysisVariablesEnabled;
                VariableGroups.Where(x => x.Name == "Analysis Group Variables").FirstOrDefault().IsVariableGroupEnabled = AnalysisGroupVariablesEnabled;
                VariableGroups.Where(x => x.Name == "Almanac").FirstOrDefault().IsVariableGroupEnabled = AlmanacVariablesEnabled;
                VariableGroups.Where(x => x.Name == "Performance (any time)").FirstOrDefault().IsVariableGroupEnabled = PerformanceVariablesEnabled;
                VariableGroups.Where(x => x.Name == "Achievement Scores").FirstOrDefault().IsVariableGroupEnabled = AchievementScoresEnabled;
                VariableGroups.Where(x => x.Name == "Benchmarks").FirstOrDefault().IsVariableGroupEnabled = BenchmarksEnabled;
                VariableGroups.Where(x => x.Name == "Dependent Variables").FirstOrDefault().IsVariableGroupEnabled = DependentVariablesEnabled;
                VariableGroups.Where(x => x.Name == "Dependent Variables (Nested)").FirstOrDefault().IsVariableGroupEnabled = DependentNestedVariablesEnabled;
                VariableGroups.Where(x => x.Name == "Dependent Variables (Log Reg)").FirstOrDefault().IsVariableGroupEnabled = DependentVariablesEnabled;
                VariableGroups.Where(x => x.Name == "Dependent Variables (Nested Log Reg)").FirstOrDefault().IsVariableGroupEnabled = DependentNestedVariablesEnabled;
                VariableGroups.Where(x => x.Name == "Independent Variables (Nested)").FirstOrDefault().IsVariableGroupEnabled = IndependentNestedVariablesEnabled;
                VariableGroups.Where(x => x.Name == "Independent Variables (Nested Log Reg)").FirstOrDefault().IsVariableGroupEnabled = IndependentLogRegNestedVariablesEnabled;
                VariableGroups.Where(x => x.Name == "Weight Variables").FirstOrDefault().IsVariableGroupEnabled = WeightVariablesEnabled;

                // Expanded pass, following the same name-to-flag pattern as the enabled pass
                // above.
                VariableGroups.Where(x => x.Name == "Grouping Variables").FirstOrDefault().IsVariableGroupExpanded = GroupingVariablesExpanded;
                VariableGroups.Where(x => x.Name == "Analysis Variables").FirstOrDefault().IsVariableGroupExpanded = AnalysisVariablesExpanded;
                VariableGroups.Where(x => x.Name == "Analysis Group Variables").FirstOrDefault().IsVariableGroupExpanded = AnalysisGroupVariablesExpanded;
                VariableGroups.Where(x => x.Name == "Almanac").FirstOrDefault().IsVariableGroupExpanded = AlmanacVariablesExpanded;
                VariableGroups.Where(x => x.Name == "Performance (any time)").FirstOrDefault().IsVariableGroupExpanded = PerformanceVariablesExpanded;
                VariableGroups.Where(x => x.Name == "Achievement Scores").FirstOrDefault().IsVariableGroupExpanded = AchievementScoresExpanded;
                VariableGroups.Where(x => x.Name == "Benchmarks").FirstOrDefault().IsVariableGroupExpanded = BenchmarksExpanded;
                VariableGroups.Where(x => x.Name == "Dependent Variables").FirstOrDefault().IsVariableGroupExpanded = DependentVariablesExpanded;
                VariableGroups.Where(x => x.Name == "Dependent Variables (Nested)").FirstOrDefault().IsVariableGroupExpanded = DependentNestedVariablesExpanded;
                VariableGroups.Where(x => x.Name == "Dependent Variables (Log Reg)").FirstOrDefault().IsVariableGroupExpanded = DependentVariablesExpanded;
                VariableGroups.Where(x => x.Name == "Dependent Variables (Nested Log Reg)").FirstOrDefault().IsVariableGroupExpanded = DependentNestedVariablesExpanded;
                VariableGroups.Where(x => x.Name == "Independent Variables (Nested)").FirstOrDefault().IsVariableGroupExpanded = IndependentNestedVariablesExpanded;
                VariableGroups.Where(x => x.Name == "Independent Variables (Nested Log Reg)").FirstOrDefault().IsVariableGroupExpanded = IndependentLogRegNestedVariablesExpanded;
                VariableGroups.Where(x => x.Name == "Weight Variables").FirstOrDefault().IsVariableGroupExpanded = WeightVariablesExpanded;

                // Visibility pass. "Grouping Variables" and "Weight Variables" get no assignment
                // here, so their IsVariableGroupVisible keeps whatever value it had before the
                // call.
                VariableGroups.Where(x => x.Name == "Analysis Variables").FirstOrDefault().IsVariableGroupVisible = AnalysisVariablesVisible;
                VariableGroups.Where(x => x.Name == "Analysis Group Variables").FirstOrDefault().IsVariableGroupVisible = AnalysisGroupVariablesVisible;
                VariableGroups.Where(x => x.Name == "Almanac").FirstOrDefault().IsVariableGroupVisible = AlmanacVariablesVisible;
                VariableGroups.Where(x => x.Name == "Performance (any time)").FirstOrDefault().IsVariableGroupVisible = PerformanceVariablesVisible;
                VariableGroups.Where(x => x.Name == "Achievement Scores").FirstOrDefault().IsVariableGroupVisible = AchievementScoresVisible;
                VariableGroups.Where(x => x.Name == "Benchmarks").FirstOrDefault().IsVariableGroupVisible = BenchmarksVisible;
                VariableGroups.Where(x => x.Name == "Dependent Variables").FirstOrDefault().IsVariableGroupVisible = DependentVariablesVisible;
                VariableGroups.Where(x => x.Name == "Dependent Variables (Nested)").FirstOrDefault().IsVariableGroupVisible = DependentNestedVariablesVisible;
                VariableGroups.Where(x => x.Name == "Dependent Variables (Log Reg)").FirstOrDefault().IsVariableGroupVisible = DependentLogRegVariablesVisible;
                VariableGroups.Where(x => x.Name == "Dependent Variables (Nested Log Reg)").FirstOrDefault().IsVariableGroupVisible = DependentNestedLogRegVariablesVisible;
                VariableGroups.Where(x => x.Name == "Independent Variables (Nested)").FirstOrDefault().IsVariableGroupVisible = IndependentNestedVariablesVisible;
                // Goes one level down into the SubVariableGroups of "Achievement Scores" and sets
                // IsNestedVariableGroupVisible, not IsVariableGroupVisible. The parent and the
                // sub-group must both exist, or the chain throws at the first null.
                VariableGroups.Where(x => x.Name == "Achievement Scores").FirstOrDefault().SubVariableGroups.Where(y => y.Name == "PL 2019-2020 Achievement Level Counts").FirstOrDefault().IsNestedVariableGroupVisible = AchievementScoresNestedVisible;
                VariableGroups.Where(x => x.Name == "Independent Variables (Nested Log Reg)").FirstOrDefault().IsVariableGroupVisible = IndependentLogRegNestedVariablesVisible;
                // Goes two levels down, to a grade group inside the achievement-level sub-group.
                // It is driven by the same AchievementScoresNestedVisible flag as the level above,
                // so the two nested levels are shown or hidden together.
                VariableGroups.Where(x => x.Name == "Achievement Scores").FirstOrDefault().SubVariableGroups.Where(x => x.Name == "PL 2019-2020 Achievement Level Counts").FirstOrDefault().SubVariableGroups.Where(x => x.Name == "PL 2019-2020 Grade 02 ELA").FirstOrDefault().IsNestedVariableGroupVisible = AchievementScoresNestedVisible;
                VariableGroups.Where(x => x.Name == "Achievement Scores").FirstOrDefault().SubVariableGroups.Where(x => x.Name == "PL 2019-2020 Achievement Level Counts").FirstOrDefault().SubVariableGroups.Where(x => x.Name == "PL 2019-2020 Grade 02 ELA").FirstOrDefault().IsNestedVariableGroupVisible = AchievementScoresNestedVisible;
                // The nested dependent groups take their selection flag from their visibility
                // flags, so while a group is visible it is also marked selected, and it is
                // unselected when hidden.
                VariableGroups.Where(x => x.Name == "Dependent Variables (Nested)").FirstOrDefault().IsNestedVariableGroupSelected = DependentNestedVariablesVisible;
                VariableGroups.Where(x => x.Name == "Dependent Variables (Nested Log Reg)").FirstOrDefault().IsNestedVariableGroupSelected = DependentNestedLogRegVariablesVisible;
                // Unlike the other assignments, this one sets a constant, so this group is marked
                // selected after every reset, whatever the flags hold.
                VariableGroups.Where(x => x.Name == "Independent Variables (Nested Log Reg)").FirstOrDefault().IsVariableGroupSelected = true;

                // The grid reference may still be null, for example before a grid has been
                // attached, in which case the grid reset is skipped. Setting FilterString to an
                // empty string removes any active filter criteria from the DevExpress GridControl,
                // and ClearSorting drops every column sort, so the available variables show
                // unfiltered in their default order.
                if (AvailableVariablesGrid != null)
                {
                    AvailableVariablesGrid.FilterString = string.Empty;
                    AvailableVariablesGrid.ClearSorting();
                }

                // A null collection skips this step. Otherwise each grid in it has its sorting
                // cleared. Filters on these grids are left as they are, unlike the available
                // variables grid above.
                if (VariableGroupGrids != null)
                {
                    foreach (GridControl grid in VariableGroupGrids)
                    {
                        grid.ClearSorting();
                    }
                }

                // Set to an empty string rather than null, so code that reads it later gets a
                // non-null value after a reset.
                SyntaxFilename = string.Empty;
        }
    }
}
