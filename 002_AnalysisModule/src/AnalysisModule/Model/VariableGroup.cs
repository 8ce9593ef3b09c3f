/*
 * Holds one group of analysis variables as a node of a tree of groups, with bindable flags that
 * raise PropertyChanged when set. Creating a group with a parent adds it to the parent's
 * SubVariableGroups, so the tree is built by construction alone. The group doesn't hold a grid; it
 * signals its view through three events, each raised only if a handler is attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.Model
{
    /// <summary>
    /// A group of variables of one parameter type (or an option check box) shown in the Analysis module.
    /// </summary>
    public class VariableGroup : ModelBase
    {
        /// <summary>
        /// This starts equal to Name. Name never changes after construction, while
        /// VariableGroupName can be set later for display.
        /// </summary>
        private string _variableGroupName;
        private ObservableCollection<IDBFileVariable> _variableGroupVariables = new ObservableCollection<IDBFileVariable>();
        private bool _isVariableGroupSelected;
        private bool _isVariableGroupCheckBoxVisible;
        private bool _isVariableGroupCheckBoxChecked;
        /// <summary>
        /// Enabled, expanded and visible default to true; the other flags start false.
        /// </summary>
        private bool _isVariableGroupEnabled = true;
        private bool _isVariableGroupExpanded = true;
        private bool _isVariableGroupVisible = true;
        private bool _isNestedVariableGroupVisible;
        private bool _isNestedVariableGroupSelected;

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableGroup"/> class.
        /// </summary>
        /// <param name="name">The name of the group, also its first display name.</param>
        /// <param name="type">The parameter type whose variables the group holds.</param>
        /// <param name="parent">The group this group is nested in, or null.</param>
        public VariableGroup(string name, EnParameterTypeEnum type, VariableGroup parent = null)
        {
            Name = name;
            _variableGroupName = name;
            Type = type;
            VariableGroupParent = parent;
            SubVariableGroups = new ObservableCollection<VariableGroup>();
            VariableGroupCategoricalVariables = new ObservableCollection<CategoricalVariable>();
            VariableGroupInteractions = new ObservableCollection<Interaction>();
            VariableGroupInteractionsPV = new ObservableCollection<InteractionPV>();
            if (parent != null)
            {
                // The parent is given this group last, after every collection and property is set,
                // so anything reacting to the parent's collection sees a complete group.
                parent.SubVariableGroups.Add(this);
            }
        }

        public event Action<IList<IDBFileVariable>> ChangeVariableSelectionInGrid;
        public event Action ClearSelectionInGrid;
        public event Action<bool> SetDropAllowed;

        public string Name { get; private set; }

        public EnParameterTypeEnum Type { get; private set; }

        public VariableGroup VariableGroupParent { get; private set; }

        /// <summary>
        /// This and HasSubGroups are computed on each read, and no PropertyChanged is raised for
        /// either.
        /// </summary>
        public bool IsVariableGroupSubGroup => VariableGroupParent != null;

        public ObservableCollection<VariableGroup> SubVariableGroups { get; private set; }

        public bool HasSubGroups => SubVariableGroups.Count > 0;

        public ObservableCollection<CategoricalVariable> VariableGroupCategoricalVariables { get; private set; }

        public ObservableCollection<Interaction> VariableGroupInteractions { get; private set; }

        public ObservableCollection<InteractionPV> VariableGroupInteractionsPV { get; private set; }

        public string VariableGroupName
        {
            get => _variableGroupName;
            set { _variableGroupName = value; OnPropertyChanged("VariableGroupName"); }
        }

        public ObservableCollection<IDBFileVariable> VariableGroupVariables
        {
            get => _variableGroupVariables;
            // Setting this replaces the collection. Handlers attached to the old collection's
            // CollectionChanged stay on the old one.
            set { _variableGroupVariables = value; OnPropertyChanged("VariableGroupVariables"); }
        }

        /// <summary>
        /// IsSelected is an alias whose change is announced only under the name
        /// IsVariableGroupSelected.
        /// </summary>
        public bool IsSelected
        {
            get => IsVariableGroupSelected;
            set => IsVariableGroupSelected = value;
        }

        public bool IsVariableGroupSelected
        {
            get => _isVariableGroupSelected;
            set
            {
                // The setters raise PropertyChanged even when the new value equals the old one.
                _isVariableGroupSelected = value;
                OnPropertyChanged("IsVariableGroupSelected");
            }
        }

        public bool IsVariableGroupCheckBoxVisible
        {
            get => _isVariableGroupCheckBoxVisible;
            set { _isVariableGroupCheckBoxVisible = value; OnPropertyChanged("IsVariableGroupCheckBoxVisible"); }
        }

        public bool IsVariableGroupCheckBoxChecked
        {
            get => _isVariableGroupCheckBoxChecked;
            set { _isVariableGroupCheckBoxChecked = value; OnPropertyChanged("IsVariableGroupCheckBoxChecked"); }
        }

        public bool IsVariableGroupEnabled
        {
            get => _isVariableGroupEnabled;
            // SetDropAllowed gets the new value after PropertyChanged has been raised.
            set { _isVariableGroupEnabled = value; OnPropertyChanged("IsVariableGroupEnabled"); SetDropAllowed?.Invoke(value); }
        }

        public bool IsVariableGroupExpanded
        {
            get => _isVariableGroupExpanded;
            set { _isVariableGroupExpanded = value; OnPropertyChanged("IsVariableGroupExpanded"); }
        }

        public bool IsVariableGroupVisible
        {
            get => _isVariableGroupVisible;
            set { _isVariableGroupVisible = value; OnPropertyChanged("IsVariableGroupVisible"); }
        }

        public bool IsNestedVariableGroupVisible
        {
            get => _isNestedVariableGroupVisible;
            set { _isNestedVariableGroupVisible = value; OnPropertyChanged("IsNestedVariableGroupVisible"); }
        }

        public bool IsNestedVariableGroupSelected
        {
            get => _isNestedVariableGroupSelected;
            set { _isNestedVariableGroupSelected = value; OnPropertyChanged("IsNestedVariableGroupSelected"); }
        }

        /// <summary>
        /// Clears the selection of the group and of its grid.
        /// </summary>
        public void ClearSelection()
        {
            IsVariableGroupSelected = false;
            // The flag is cleared before the grid is told. If no handler is attached, only the
            // flag changes.
            ClearSelectionInGrid?.Invoke();
        }

        /// <summary>
        /// Selects the given categorical variables in the group's grid.
        /// </summary>
        public void ChangeCategoricalVariableSelection(List<CategoricalVariable> variables)
        {
            // Each categorical variable is mapped to its Variable in the same order. An empty
            // input still raises the event with an empty list.
            var list = new List<IDBFileVariable>();
            foreach (var variable in variables)
            {
                list.Add(variable.Variable);
            }
            ChangeVariableSelectionInGrid?.Invoke(list);
        }
    }
}
