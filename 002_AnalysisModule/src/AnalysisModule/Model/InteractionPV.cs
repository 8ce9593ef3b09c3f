using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using LANTENOR.IDBAnalyzer.AnalysisModule.Properties;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.Model
{
    /// <summary>
    /// Represents a class for InteractionPV.
    /// </summary>
    public class InteractionPV : ModelBase, IDataErrorInfo
    {

        #region Fields
        /// <summary>
        /// The empty variable
        /// </summary>
        private IDBFileVariable _EmptyVariable = new IDBFileVariable(string.Empty, string.Empty, 0, EnIDBFileVariableTypes.UNKNOWN, null);

        /// <summary>
        /// Checks for duplicate interactionPV.
        /// </summary>
        private readonly Func<InteractionPV, string> _CheckForDuplicateInteractionsPV;

        /// <summary>
        /// Dictionary containing all error messages (<see cref="IDataErrorInfo"/> implementation).
        /// </summary>
        private readonly Dictionary<string, string> _Errors = new Dictionary<string, string>();

        /// <summary>
        /// InteractionPV have changed check
        /// </summary>
        private readonly Action _CheckForInteractionsPVCompleted;

        /// <summary>
        /// Collection of all available variables.
        /// </summary>
        private ObservableCollection<IDBFileVariable> _ColVariables;

        /// <summary>
        /// The selected variable.
        /// </summary>
        private IDBFileVariable _SelectedVariable;

        #endregion Fields


        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="InteractionPV"/> class.
        /// </summary>
        /// <param name="variables">The variables.</param>
        /// <param name="checkForDuplicateInteractionsPV">checking for any duplicate interactionPV in grid</param>
        /// <param name="checkForInteractionsPVCompleted">callback, if interactions have changed, all interactionPV remaining</param>
        public InteractionPV(IList<IDBFileVariable> variables, Func<InteractionPV, string> checkForDuplicateInteractionsPV, Action checkForInteractionsPVCompleted)
        {
            // Stored before SelectedVariable is set below, because its setter invokes the
            // completion callback.
            _CheckForDuplicateInteractionsPV = checkForDuplicateInteractionsPV;
            _CheckForInteractionsPVCompleted = checkForInteractionsPVCompleted;

            // The blank entry comes first so the list can show no selection. SetEmptySelection
            // selects this same instance.
            ColVariables.Add(_EmptyVariable);

            // With null or no variables, the list holds only the blank entry.
            if (variables != null && variables.Any())
            {
                foreach (var item in variables)
                {
                    //shallow copy of idb-variable
                    ColVariables.Add(item);
                }
            }
            // Null when no variable has that name. A null selection clears the error rather than
            // setting one.
            SelectedVariable = ColVariables.FirstOrDefault(x => x.Name == "plausible1");
        }

        #endregion Ctor

        #region Properties
        /// <summary>
        /// Gets or sets the collection of all available variables.
        /// </summary>
        public ObservableCollection<IDBFileVariable> ColVariables
        {
            get
            {
                if (_ColVariables == null)
                {
                    _ColVariables = new ObservableCollection<IDBFileVariable>();
                }
                return _ColVariables;
            }
            set
            {
                _ColVariables = value;
                OnPropertyChanged("ColVariables");
            }
        }
        /// <summary>
        /// Gets or sets the selected variable.
        /// </summary>
        /// <value>The selected variable.</value>
        public IDBFileVariable SelectedVariable
        {
            get { return _SelectedVariable; }
            set
            {
                var prior = _SelectedVariable;
                _SelectedVariable = value;

                // Only a Name that is exactly empty counts as an error. A null selection or a null
                // Name clears the message.
                if (_SelectedVariable != null && _SelectedVariable.Name == string.Empty)
                {
                    SetError("SelectedVariable", Resource.Error_EmptyInteractionPV);
                }
                else if (_SelectedVariable != null && !string.IsNullOrEmpty(_SelectedVariable.Name))
                {
                    SetError("SelectedVariable", string.Empty);
                }
                else
                {
                    SetError("SelectedVariable", string.Empty);
                }
                // The callback fires only when the reference changes, so reselecting the same
                // variable does not trigger it.
                if (prior != value)
                {
                    _CheckForInteractionsPVCompleted();
                }
                OnPropertyChanged("SelectedVariable");
            }
        }
        #endregion Properties
        #region Methods
        public void SetEmptySelection()
        {
            // Selecting the blank entry sets Error_EmptyInteractionPV. It also invokes the
            // callback when the blank entry differs from the current selection.
            SelectedVariable = _EmptyVariable;
        }
        /// <summary>
        /// Sets the error.
        /// </summary>
        /// <param name="propertyName">Name of the error.</param>
        /// <param name="error">The error.</param>
        protected void SetError(string propertyName, string error)
        {
            if (string.IsNullOrEmpty(error))
            {
                _Errors.Remove(propertyName);
            }
            else
            {
                _Errors[propertyName] = error;
            }

            OnPropertyChanged("Error");
        }
        #endregion Methods

        #region IDataErrorInfo Implementation

        /// <summary>
        /// Gets the <see cref="System.String"/> with the specified property name.
        /// </summary>
        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                // Per-column errors are always empty, so all messages reach the view through
                // Error.
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the combined error message for all properties.
        /// </summary>
        public string Error
        {
            get
            {
                // The duplicate check runs on every read and its result is not stored. For
                // example, a stored "A" and a duplicate message "B" give "A; B".
                string duplicateFound = _CheckForDuplicateInteractionsPV(this);

                string result = string.Join("; ", _Errors.Values.ToArray());
                if (!string.IsNullOrEmpty(duplicateFound))
                {
                    if (_Errors.Values.Any())
                    {
                        result += "; ";
                    }
                    result += duplicateFound;
                }
                return result;
            }
        }

        #endregion IDataErrorInfo Implementation

        /// <summary>
        /// True when no variable is chosen to interact with the plausible values.
        /// </summary>
        public bool OnlySameVariable => SelectedVariable == null || string.IsNullOrEmpty(SelectedVariable.Name);

        /// <summary>
        /// Always false for this kind of interaction, whatever is selected.
        /// </summary>
        public bool LinearAndSquareTerms => false;

        /// <summary>
        /// The variable that interacts with the plausible values, as it goes into the syntax.
        /// </summary>
        public override string ToString()
        {
            // The blank entry also yields an empty string, the same as no selection.
            return SelectedVariable == null ? string.Empty : SelectedVariable.Name;
        }
    }
}
