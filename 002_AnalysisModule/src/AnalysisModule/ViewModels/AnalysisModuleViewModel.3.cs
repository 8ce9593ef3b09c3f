using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using LANTENOR.IDBAnalyzer.AnalysisModule.Core;
using LANTENOR.IDBAnalyzer.AnalysisModule.Model;
using LANTENOR.IDBAnalyzer.AnalysisModule.Properties;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.Shared.BaseClasses;
using LANTENOR.IDBAnalyzer.Shared.Helpers;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using LANTENOR.IDBAnalyzer.AnalysisModule.Model.ExportControls;
using LANTENOR.IDBAnalyzer.AnalysisModule.Abstract;
using LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisCore;
using LANTENOR.IDBAnalyzer.AnalysisModule.Views.AuxiliaryPanels;
using System.ComponentModel;
using System.Windows;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.ViewModels
{
    public partial class AnalysisModuleViewModel : ModelBase, IModule, IDataErrorInfo
    {
        #region Public Properties

        private void SetAnalyzeType()
        {
            if (SelectedStatisticType == StatisticTypeEnum.ScatterPlot && SelectedPlausibleValueOption == PlausibleValueOptionsEnum.NonPlausibleValue)
                StatisticsType = AnalyzeTypeEnum.Scatterplot;
            else if (SelectedStatisticType == StatisticTypeEnum.ScatterPlot && SelectedPlausibleValueOption == PlausibleValueOptionsEnum.PlausibleValue)
                StatisticsType = AnalyzeTypeEnum.ScatterplotPV;
            else if (SelectedStatisticType == StatisticTypeEnum.XYChart && SelectedPlausibleValueOption == PlausibleValueOptionsEnum.NonPlausibleValue)
                StatisticsType = AnalyzeTypeEnum.XYChart;
            else if (SelectedStatisticType == StatisticTypeEnum.XYChart && SelectedPlausibleValueOption == PlausibleValueOptionsEnum.PlausibleValue)
                StatisticsType = AnalyzeTypeEnum.XYChartPV;
            else if (SelectedStatisticType == StatisticTypeEnum.Crosstabs)
                StatisticsType = AnalyzeTypeEnum.Crosstabs;
            else if (SelectedStatisticType == StatisticTypeEnum.MeansAndSD && SelectedPlausibleValueOption == PlausibleValueOptionsEnum.NonPlausibleValue)
                StatisticsType = AnalyzeTypeEnum.Means;
            else if (SelectedStatisticType == StatisticTypeEnum.MeansAndSD && SelectedPlausibleValueOption == PlausibleValueOptionsEnum.PlausibleValue)
                StatisticsType = AnalyzeTypeEnum.MeansPV;
            else if (SelectedStatisticType == StatisticTypeEnum.Regression && SelectedPlausibleValueOption == PlausibleValueOptionsEnum.NonPlausibleValue)
                StatisticsType = AnalyzeTypeEnum.Regression;
            else if (SelectedStatisticType == StatisticTypeEnum.Regression && SelectedPlausibleValueOption == PlausibleValueOptionsEnum.PlausibleValue)
                StatisticsType = AnalyzeTypeEnum.RegressionPV;
            else if (SelectedStatisticType == StatisticTypeEnum.OverviewStatistic && (SelectedBenchmarkOption == BenchmarkOptionsEnum.Overall || SelectedBenchmarkOption == BenchmarkOptionsEnum.Highest))
                StatisticsType = AnalyzeTypeEnum.BenchmarkingOverall;
            else if (SelectedStatisticType == StatisticTypeEnum.OverviewStatistic && SelectedBenchmarkOption == BenchmarkOptionsEnum.Detailed)
                StatisticsType = AnalyzeTypeEnum.BenchmarkingDetailed;
            else if (SelectedStatisticType == StatisticTypeEnum.DetailStatistic)
                StatisticsType = AnalyzeTypeEnum.DetailStatistic;
            else if (SelectedStatisticType == StatisticTypeEnum.Percentile && SelectedPlausibleValueOption == PlausibleValueOptionsEnum.NonPlausibleValue)
                StatisticsType = AnalyzeTypeEnum.Percentiles;
            else if (SelectedStatisticType == StatisticTypeEnum.Percentile && SelectedPlausibleValueOption == PlausibleValueOptionsEnum.PlausibleValue)
                StatisticsType = AnalyzeTypeEnum.PercentilesPV;
            else if (SelectedStatisticType == StatisticTypeEnum.Correlations && SelectedPlausibleValueOption == PlausibleValueOptionsEnum.NonPlausibleValue)
                StatisticsType = AnalyzeTypeEnum.Correlations;
            else if (SelectedStatisticType == StatisticTypeEnum.Correlations && SelectedPlausibleValueOption == PlausibleValueOptionsEnum.PlausibleValue)
                StatisticsType = AnalyzeTypeEnum.CorrelationsPV;
            else
                StatisticsType = AnalyzeTypeEnum.Undefined;

            if (StatisticsType == AnalyzeTypeEnum.Undefined)
                return;

            OnPropertyChanged(@"VariableGroups");
            UpdateVariableGroups();
            SelectVariableCommand.CanExecute(null);
            DeselectVariableCommand.CanExecute(null);
        }

        private void RefreshVariableGroups()
        {
            rd = null;
            OnPropertyChanged(@"AvailableVariables");
            OnPropertyChanged(@"VariableGroups");

            if (rd == null || this.qy == null || StatisticsType == AnalyzeTypeEnum.Undefined)
                return;

            VariableGroupsRefreshed = true;

            ObservableCollection<IDBFileVariable> maxPossibleVariables;

            foreach (var varGroup in VariableGroups)
            {
                maxPossibleVariables = new ObservableCollection<IDBFileVariable>();
                if (varGroup.HasSubGroups)
                {
                    foreach (var subVarGroup in varGroup.SubVariableGroups)
                    {
                        var maxSubPossibleVariables = new ObservableCollection<IDBFileVariable>();
                        if (subVarGroup.Type == EnParameterTypeEnum.DependentList)
                        {
                            subVarGroup.VariableGroupCategoricalVariables.Clear();
                        }
                        else if (subVarGroup.Type == EnParameterTypeEnum.Interactions)
                        {
                            subVarGroup.VariableGroupInteractions.Clear();
                        }
                        else if (subVarGroup.Type == EnParameterTypeEnum.PlausibleValueInteractions)
                        {
                            subVarGroup.VariableGroupInteractionsPV.Clear();
                        }
                        else
                        {
                            foreach (var variable in rd)
                            {
                                if (variable.SelectionType == subVarGroup.Type && variable.Selected
                                    && variable.Name.ToLower().CompareTo(@"idstud") != 0 && variable.Name.ToLower().CompareTo(@"idcntry") != 0)
                                {
                                    maxSubPossibleVariables.Add(variable);
                                }
                            }
                            subVarGroup.VariableGroupVariables = maxSubPossibleVariables;
                        }
                    }
                }
                else
                {
                    foreach (var variable in rd)
                    {
                        if (variable.SelectionType == varGroup.Type && variable.Selected
                            && variable.Name.ToLower().CompareTo(@"idstud") != 0 && variable.Name.ToLower().CompareTo(@"idcntry") != 0)
                        {
                            maxPossibleVariables.Add(variable);
                        }
                    }

                    if (varGroup.Type == EnParameterTypeEnum.IndependentList &&
                        SelectedAnalysisType.Method == Resources.LinearLogisticRegressionAnalysis)
                    {
                        var orderedMaxPossibleVariables = new ObservableCollection<IDBFileVariable>(maxPossibleVariables.OrderBy(a => a.Name));
                        maxPossibleVariables.Clear();

                        if (SelectedAnalysisType.Name == Resources.LogisticRegressionAnalysis)
                        {
                            foreach (var variable in orderedMaxPossibleVariables)
                            {
                                maxPossibleVariables.Add(variable);
                            }
                        }
                        else
                        {
                            maxPossibleVariables.Add(orderedMaxPossibleVariables.FirstOrDefault(var => var.Name.ToLower().Contains(@"cm")));
                            maxPossibleVariables.Add(orderedMaxPossibleVariables.FirstOrDefault(var => var.Name.ToLower().Contains(@"hm")));
                            maxPossibleVariables.Add(orderedMaxPossibleVariables.FirstOrDefault(var => var.Name.ToLower().Contains(@"dh")));
                        }
                    }
                    varGroup.VariableGroupVariables = maxPossibleVariables;
                }
            }

            VariableGroupsRefreshed = false;
            OnPropertyChanged(@"AvailableVariables");
            SelectVariableCommand.CanExecute(null);
            DeselectVariableCommand.CanExecute(null);
            VariableGroups.Where(v => v.Name == @"Country").FirstOrDefault().IsVariableGroupSelected = true; 
        }

        public DelegateCommand BackCommand
        {
            get
            {
                return sr;
            }
            set
            {
                sr = value;
                OnPropertyChanged(@"BackCommand");
            }
        }

        public DelegateCommand SelectAnalysisFileCommand
        {
            get
            {
                return ss;
            }
            set
            {
                ss = value;
                OnPropertyChanged(@"SelectAnalysisFileCommand");
            }
        }

        public DelegateCommand HelpCommand
        {
            get
            {
                return st;
            }
            set
            {
                st = value;
                OnPropertyChanged(@"HelpCommand");
            }
        }

        public DelegateCommand SelectVariableCommand
        {
            get
            {
                return su;
            }
            set
            {
                su = value;
                OnPropertyChanged(@"SelectVariableCommand");
            }
        }

        public DelegateCommand DeselectVariableCommand
        {
            get
            {
                return sv;
            }
            set
            {
                sv = value;
                OnPropertyChanged(@"DeselectVariableCommand");
            }
        }

        public DelegateCommandEx<IList> AddInteractionCommand
        {
            get
            {
                return sw;
            }
            set
            {
                sw = value;
                OnPropertyChanged(@"AddInteractionCommand");
            }
        }

        public DelegateCommandEx<IList> RemoveInteractionCommand
        {
            get
            {
                return sx;
            }
            set
            {
                sx = value;
                OnPropertyChanged(@"RemoveInteractionCommand");
            }
        }

        public DelegateCommandEx<IList> AddInteractionPVCommand
        {
            get
            {
                return sy;
            }
            set
            {
                sy = value;
                OnPropertyChanged(@"AddInteractionPVCommand");
            }
        }

        public DelegateCommandEx<IList> RemoveInteractionPVCommand
        {
            get
            {
                return sz;
            }
            set
            {
                sz = value;
                OnPropertyChanged(@"RemoveInteractionPVCommand");
            }
        }

        public DelegateCommand DefineSyntaxFileCommand
        {
            get
            {
                return ta;
            }
            set
            {
                ta = value;
                OnPropertyChanged(@"DefineSyntaxFileCommand");
            }
        }

        public DelegateCommand StartAnalysisCommand
        {
            get
            {
                return tb;
            }
            set
            {
                tb = value;
                OnPropertyChanged(@"StartAnalysisCommand");
            }
        }

        public DelegateCommand ExitCommand
        {
            get
            {
                return tc;
            }
            set
            {
                tc = value;
                OnPropertyChanged(@"ExitCommand");
            }
        }
        #endregion

        #region Methods

        private bool SelectExternalExutable(object parameter)
        {
            return true;
        }
        #endregion
    }
}
