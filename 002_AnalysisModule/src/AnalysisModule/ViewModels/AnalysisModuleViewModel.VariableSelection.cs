/*
 * Moves variables between the available-variables grid and the analysis variable groups, in
 * response to a double click, a drag and drop, or the right-arrow button. DoubleClickVariable and
 * SelectVariable pick a target group, check its capacity, and pass the grid selection to
 * AddVariableHelper. DoubleClickDeselectedVariable passes the selection to DropVariableHelper
 * instead. Both helpers call SelectMatrixFactor and keep the interaction column lists of the
 * Independent group's subgroups in step with group membership. After each move the public methods
 * raise change notifications, recolour the categorical group, and query both commands. The
 * AvailableVariablesGridSelected flag records which grid the last move came from.
 */
using LANTENOR.IDBAnalyzer.AnalysisModule.Model;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext.ProxyModel;
using LANTENOR.IDBAnalyzer.Shared.BaseClasses;
using LANTENOR.IDBAnalyzer.AnalysisModule.Properties;
using LANTENOR.IDBAnalyzer.Contracts;
using LANTENOR.IDBAnalyzer.Contracts.Common;
using LANTENOR.IDBAnalyzer.Contracts.Enums.AnalysisModule;
using LANTENOR.IDBAnalyzer.Contracts.Events;
using LANTENOR.IDBAnalyzer.Contracts.Helper;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Shared;
using LANTENOR.IDBAnalyzer.Shared.BaseClasses.GridStyle;
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;




namespace LANTENOR.IDBAnalyzer.AnalysisModule.ViewModels
{
    public partial class AnalysisModuleViewModel : ModelBase, IModule, IDataErrorInfo
    {
        /// <summary>
        /// Relabels the Analysis group to match the selected statistic type. Benchmarks,
        /// Percentiles and GroupDifferencesByPerformance each get their own label, and any other
        /// value gets the combined benchmark/percentile label. Nothing happens while VariableGroups
        /// is null.
        /// </summary>
        private void SetGroupNameForSelectedStatisticType()
        {        
            if (VariableGroups != null)
            {
                // Every branch below writes to this result without a null check, so a non-null
                // VariableGroups must contain a group of type Analysis.
                var variableGroup = VariableGroups.Where(x => x.Type == EnParameterTypeEnum.Analysis).FirstOrDefault();
                if (SelectedStatisticType == StatisticTypeEnum.Benchmarks)
                {
                    variableGroup.VariableGroupName = Resource.TextBox_Benchmarks;
                }
                else if (SelectedStatisticType == StatisticTypeEnum.Percentiles)
                {
                    variableGroup.VariableGroupName = Resource.TextBox_Percentiles;
                }
                else if (SelectedStatisticType == StatisticTypeEnum.GroupDifferencesByPerformance)
                {
                    variableGroup.VariableGroupName = Resource.TextBox_CutPoints;
                }
                else
                {
                    variableGroup.VariableGroupName = Resource.TextBox_BenchmarkPercentiles;
                }
            }
        }

        /// <summary>
        /// Processes a double click on variable
        /// </summary>
        public void DoubleClickVariable()
        {
            // A pending drop target takes precedence over the group selected in the tree. When
            // neither is set there is no destination and the click is ignored.
            var rowGroup = DropVariableGroup ?? SelectedVariableGroup;
            if (rowGroup == null) { return; }
            // A group with subgroups receives variables through its continuous-variable subgroup.
            // If it has no such subgroup the click is ignored.
            if (rowGroup.HasSubGroups)
            {
                rowGroup = rowGroup.SubVariableGroups.Where(x => x.Type == EnParameterTypeEnum.ContinuousVariable).FirstOrDefault();
                if (rowGroup == null) { return; }
            }

            IEnumerable<IDBFileVariable> selectedList = null;
            // The selection is materialized once, so the count passed to the capacity check and
            // the list the helper iterates hold the same items.
            selectedList = SelectedVariablesInGrid.ToList();


            // The capacity check is skipped when the drag started from the variable groups.
            // Otherwise the add goes ahead only if CheckMaximumCapacity returns false for the
            // target type and the number of selected variables. For example, three selected
            // variables are checked as a count of 3 against the target group's type.
            if (DragAndDropStartFromVariableGroups || !CheckMaximumCapacity(rowGroup.Type, selectedList.Count()))
            {
                AddVariableHelper(selectedList, rowGroup);

                // Notifications are raised only after the helper has changed the groups, so bound
                // views and the categorical background read the updated membership.
                OnPropertyChanged(nameof(VariableGroups));
                SetBackgroundOfCategoricalGroup();
                OnPropertyChanged(nameof(SelectedStatisticType));
                SelectVariableCommand.CanExecute(null);
                DeselectVariableCommand.CanExecute(null);
            }
        }

        /// <summary>
        /// Processes a double click on deselect variable
        /// </summary>
        public void DoubleClickDeselectedVariable()
        {
            var rowGroup = DropVariableGroup ?? SelectedVariableGroup;
            // Removal by double click only applies to an expanded group, so a collapsed group
            // keeps its variables.
            if (rowGroup == null || !rowGroup.IsVariableGroupExpanded) { return; }
            if (rowGroup.HasSubGroups)
            {
                rowGroup = rowGroup.SubVariableGroups.Where(x => x.Type == EnParameterTypeEnum.ContinuousVariable).FirstOrDefault();
                if (rowGroup == null) { return; }
            }

            IEnumerable<IDBFileVariable> selectedList = null;
            IEnumerable<CategoricalVariable> selectedCategoricalList = null;
            // Categorical groups hold CategoricalVariable wrappers, so their selection comes from
            // the categorical grid. The list that does not match the group type stays null, and
            // DropVariableHelper reads only the list that matches.
            if (rowGroup.Type == EnParameterTypeEnum.CategoricalVariable)
            {
                selectedCategoricalList = SelectedCategoricalVariablesInGrid.ToList();
            }
            else
            {
                selectedList = SelectedVariablesInGrid.ToList();
            }

            // DropVariableHelper also sets AvailableVariablesGridSelected back to true, which lets
            // SelectVariable add again.
            DropVariableHelper(selectedList, selectedCategoricalList, rowGroup);

            OnPropertyChanged(nameof(SelectedStatisticType));
            OnPropertyChanged(nameof(VariableGroups));
            SetBackgroundOfCategoricalGroup();
            SelectVariableCommand.CanExecute(null);
            DeselectVariableCommand.CanExecute(null);
         
        }

        /// <summary>
        /// Mathod to add variables to variablegroups for Drag and Drop , double click
        /// </summary>
        private void AddVariableHelper(IEnumerable<IDBFileVariable> selectedList, VariableGroup variableGroup)
        {
            // SelectMatrixFactor receives the variable names with true for an add, before group
            // membership changes.
            var selList = selectedList.Select(x => x.Name).ToList();
            SelectMatrixFactor(variableGroup, selList, true);
            // After an add the flag is cleared. SelectVariable then shows a warning instead of
            // adding until DropVariableHelper, or other code, sets the flag back to true.
            AvailableVariablesGridSelected = false; 
            if (variableGroup.Type == EnParameterTypeEnum.CategoricalVariable)
            {
                var selectedItemList = new List<CategoricalVariable>();
                foreach (var variable in selectedList)
                {
                    // Each variable is wrapped with the current statistic type. This branch has no
                    // Contains check, so adding a variable that is already present creates a
                    // second wrapper for it.
                    var categoricalVariable = new CategoricalVariable(variable,SelectedStatisticType);
                    variableGroup.VariableGroupCategoricalVariables.Add(categoricalVariable);
                    selectedItemList.Add(categoricalVariable);
                }
                // Only the newly created wrappers are passed on as the group's categorical
                // selection.
                variableGroup.ChangeCategoricalVariableSelection(selectedItemList);
                // Interactions live in the categorical subgroup of the Independent group. Each
                // interaction offers variables in two columns, and every added variable is
                // appended to both. If there is no Independent group or no such subgroup, the
                // null-conditional yields null and this step is skipped.
                var intGroup = VariableGroups.FirstOrDefault(x => x.Type == EnParameterTypeEnum.Independent)?.SubVariableGroups.FirstOrDefault(x => x.Type == EnParameterTypeEnum.CategoricalVariable);
                if (intGroup != null && intGroup.VariableGroupInteractions.Any())
                {
                    foreach (var interaction in intGroup.VariableGroupInteractions)
                    {
                        foreach (var variable in selectedList)
                        {
                            interaction.ColVariable1.Add(variable);
                            interaction.ColVariable2.Add(variable);
                        }
                    }
                }

                // Interactions in the Independent group's continuous subgroup have a single
                // variable column. Added variables are appended to it as well.
                var intPVGroup = VariableGroups.FirstOrDefault(x => x.Type == EnParameterTypeEnum.Independent)?.SubVariableGroups.FirstOrDefault(x => x.Type == EnParameterTypeEnum.ContinuousVariable);
                if (intPVGroup != null && intPVGroup.VariableGroupInteractionsPV.Any())
                {
                    foreach (var interactionPV in intPVGroup.VariableGroupInteractionsPV)
                    {
                        foreach (var variable in selectedList)
                        {
                            interactionPV.ColVariables.Add(variable);
                        }
                    }
                }

   
            }
            else
            {
                foreach (var variable in selectedList)
                {
                    // Non-categorical groups skip variables they already contain, so repeating an
                    // add leaves membership unchanged. The interaction columns below are still
                    // appended to for every selected variable.
                    if (!variableGroup.VariableGroupVariables.Contains(variable))
                    {
                        variableGroup.VariableGroupVariables.Add(variable);
                    }
                }            
                // Only continuous groups feed the interaction columns. Other non-categorical
                // groups, such as Analysis, change only their own membership.
                if (variableGroup.Type == EnParameterTypeEnum.ContinuousVariable)
                {
                    var intGroup = VariableGroups.FirstOrDefault(x => x.Type == EnParameterTypeEnum.Independent)?.SubVariableGroups.FirstOrDefault(x => x.Type == EnParameterTypeEnum.CategoricalVariable);
                    if (intGroup != null && intGroup.VariableGroupInteractions.Any())
                    {
                        foreach (var interaction in intGroup.VariableGroupInteractions)
                        {
                            foreach (var variable in selectedList)
                            {
                                interaction.ColVariable1.Add(variable);
                                interaction.ColVariable2.Add(variable);
                            }
                        }
                    }

                    var intPVGroup = VariableGroups.FirstOrDefault(x => x.Type == EnParameterTypeEnum.Independent)?.SubVariableGroups.FirstOrDefault(x => x.Type == EnParameterTypeEnum.ContinuousVariable);
                    if (intPVGroup != null && intPVGroup.VariableGroupInteractionsPV.Any())
                    {
                        foreach (var interactionPV in intPVGroup.VariableGroupInteractionsPV)
                        {
                            foreach(var variable in selectedList)
                            {
                                interactionPV.ColVariables.Add(variable);
                            }
                        }
                    }

                }
            }

        }


        /// <summary>
        /// Mathod to remove variables from variablegroups for Drag and Drop , double click
        /// </summary>
        private void DropVariableHelper(IEnumerable<IDBFileVariable> selectedList, IEnumerable<CategoricalVariable> categoricalList, VariableGroup variableGroup)
        {
            // The names for SelectMatrixFactor come from whichever list matches the group type,
            // and false marks a removal. The other list may be null and is never touched.
            var selList = variableGroup.Type == EnParameterTypeEnum.CategoricalVariable ? categoricalList.Select(x => x.Variable.Name).ToList() : selectedList.Select(x => x.Name).ToList();
            SelectMatrixFactor(variableGroup, selList, false);

            
            // Marks the available grid as the current source again, which re-enables
            // SelectVariable.
            AvailableVariablesGridSelected = true; 
            if (variableGroup.Type == EnParameterTypeEnum.CategoricalVariable)
            {
                var removeList = new List<CategoricalVariable>();
                foreach (var categoricalVariable in categoricalList)
                {
                    // Wrappers are removed by reference, so they must be the same instances that
                    // the group holds, as given by the categorical grid selection.
                    variableGroup.VariableGroupCategoricalVariables.Remove(categoricalVariable);
                    removeList.Add(categoricalVariable);
                }
                OnPropertyChanged(nameof(SelectedStatisticType));

                var intGroup = VariableGroups.FirstOrDefault(x => x.Type == EnParameterTypeEnum.Independent)?.SubVariableGroups.FirstOrDefault(x => x.Type == EnParameterTypeEnum.CategoricalVariable);
                if (intGroup != null && intGroup.VariableGroupInteractions.Any())
                {
                    foreach (var interaction in intGroup.VariableGroupInteractions)
                    {
                        foreach (var categoricalVariable in categoricalList)
                        {                      
                            interaction.ColVariable1.Remove(categoricalVariable.Variable);
                            interaction.ColVariable2.Remove(categoricalVariable.Variable);

                            // When a removed variable was chosen in an interaction column, that
                            // column is cleared with SetEmptySelection(1) or SetEmptySelection(2).
                            // The match is by name, so SelectedVariable1 and SelectedVariable2
                            // must be non-null here.
                            if (interaction.SelectedVariable1.Name == categoricalVariable.Variable.Name)
                                interaction.SetEmptySelection(1);
                            if (interaction.SelectedVariable2.Name == categoricalVariable.Variable.Name)
                                interaction.SetEmptySelection(2);
                        }
                    }
                }

                var intPVGroup = VariableGroups.FirstOrDefault(x => x.Type == EnParameterTypeEnum.Independent)?.SubVariableGroups.FirstOrDefault(x => x.Type == EnParameterTypeEnum.ContinuousVariable);
                if (intPVGroup != null && intPVGroup.VariableGroupInteractionsPV.Any())
                {
                    foreach (var interactionPV in intPVGroup.VariableGroupInteractionsPV)
                    {
                        foreach (var categoricalVariable in categoricalList)
                        {
                            interactionPV.ColVariables.Remove(categoricalVariable.Variable);
                            // The single chosen variable of a PV interaction is reset in the same
                            // way when its name matches a removed variable.
                            if (interactionPV.SelectedVariable.Name == categoricalVariable.Variable.Name)
                                interactionPV.SetEmptySelection();
                        }
                    }
                }
            }
            else
            {
                foreach (var variable in selectedList)
                {
                    // A variable whose Selected flag is set stays in the group, and the user gets
                    // one message per such variable. The interaction loops below still run over
                    // the whole selected list, including these kept variables.
                    if (!variable.Selected)
                    {
                        variableGroup.VariableGroupVariables.Remove(variable);
                    }
                    else
                    {
                        MessageBox.Show(String.Format(Resource.Msg_VariableNotDeselectable, variable.Name), Resource.Msg_Title);
                    }
                }
                if (variableGroup.Type == EnParameterTypeEnum.ContinuousVariable)
                {
                    var intGroup = VariableGroups.FirstOrDefault(x => x.Type == EnParameterTypeEnum.Independent)?.SubVariableGroups.FirstOrDefault(x => x.Type == EnParameterTypeEnum.CategoricalVariable);
                    if (intGroup != null && intGroup.VariableGroupInteractions.Any())
                    {
                        foreach (var interaction in intGroup.VariableGroupInteractions)
                        {
                            foreach (var variable in selectedList)
                            {
                                interaction.ColVariable1.Remove(variable);
                                interaction.ColVariable2.Remove(variable);
                                // Matching is by name, like the categorical branch, so each
                                // interaction must have both selected variables set.
                                if (interaction.SelectedVariable1.Name == variable.Name)
                                    interaction.SetEmptySelection(1);
                                if (interaction.SelectedVariable2.Name == variable.Name)
                                    interaction.SetEmptySelection(2);
                            }
                        }
                    }

                    var intPVGroup = VariableGroups.FirstOrDefault(x => x.Type == EnParameterTypeEnum.Independent)?.SubVariableGroups.FirstOrDefault(x => x.Type == EnParameterTypeEnum.ContinuousVariable);
                    if (intPVGroup != null && intPVGroup.VariableGroupInteractionsPV.Any())
                    {
                        foreach (var interactionPV in intPVGroup.VariableGroupInteractionsPV)
                        {
                            foreach (var variable in selectedList)
                            {
                                interactionPV.ColVariables.Remove(variable);
                                if (interactionPV.SelectedVariable.Name == variable.Name)
                                    interactionPV.SetEmptySelection();
                            }
                        }
                    }

                }
              
                // Removing from the Analysis group also clears that group's own selection.
                if (variableGroup.Type == EnParameterTypeEnum.Analysis)
                {
                    variableGroup.ClearSelection();
                }
                OnPropertyChanged(nameof(SelectedStatisticType));
            }
        }

        /// <summary>
        /// Processes a button click on right arrow button
        /// </summary>
        public void SelectVariable()
        {
            // The target is resolved the same way as for a double click: the drop group first,
            // otherwise the selected group, narrowed to the continuous subgroup when the group has
            // subgroups.
            var rowGroup = DropVariableGroup ?? SelectedVariableGroup;
            if (rowGroup == null) { return; }
            if (rowGroup.HasSubGroups)
            {
                rowGroup = rowGroup.SubVariableGroups.Where(x => x.Type == EnParameterTypeEnum.ContinuousVariable).FirstOrDefault();
                if (rowGroup == null) { return; }
            }

            IEnumerable<IDBFileVariable> selectedList = null;
            selectedList = SelectedVariablesInGrid.ToList();

            // The button requires at least one selected variable and requires that the last
            // interaction was with the available grid. For example, right after an add has cleared
            // the flag, a second click shows this warning and changes nothing.
            if (selectedList.Count() == 0 || !AvailableVariablesGridSelected)
            {
                MessageBox.Show(Resource.Messagebox_Item, Resource.Msg_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            
            // Unlike a double click, the button never bypasses the capacity check, because a
            // selection from the available grid is always checked against the target group's type.
            if (AvailableVariablesGridSelected && !CheckMaximumCapacity(rowGroup.Type, selectedList.Count()))
            {
                    AddVariableHelper(selectedList, rowGroup);

                OnPropertyChanged(nameof(VariableGroups));
                SetBackgroundOfCategoricalGroup();
                OnPropertyChanged(nameof(SelectedStatisticType));

                SelectVariableCommand.CanExecute(null);
                DeselectVariableCommand.CanExecute(null);
            }
      
        }
    }
}
