/*
 * Holds the two variable choices of one interaction term and checks them for a data-bound grid.
 * The constructor fills two selection lists with a shared empty placeholder followed by the given
 * variables, then preselects one entry in each by name. Each selection setter validates the pair
 * and stores at most one message under the key "SelectedVariable". It then calls the completion
 * callback and raises change notification. Error joins that stored message with the text returned
 * by the duplicate-check callback, which it calls on every read. Both callbacks are invoked
 * without a null check, so they must be supplied.
 */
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
    /// Represents a class for analysis data.
    /// </summary>
    public class Interaction : ModelBase, IDataErrorInfo
    {

        #region Fields

        /// <summary>
        /// The empty interaction variable
        /// </summary>
        private IDBFileVariable _EmptyVariable = new IDBFileVariable(string.Empty, string.Empty, 0, EnIDBFileVariableTypes.UNKNOWN, null);

        /// <summary>
        /// Checks for duplicate interactions.
        /// </summary>
        private readonly Func<Interaction, string> _CheckForDuplicateInteractions;

        /// <summary>
        /// Dictionary containing all error messages (<see cref="IDataErrorInfo"/> implementation).
        /// </summary>
        private readonly Dictionary<string, string> _Errors = new Dictionary<string, string>();

        /// <summary>
        /// Interactions have changed check
        /// </summary>
        private readonly Action _CheckForInteractionsCompleted;

        /// <summary>
        /// Collection of all available variables.
        /// </summary>
        private ObservableCollection<IDBFileVariable> _ColVariable1;

        /// <summary>
        /// Collection of all available variables.
        /// </summary>
        private ObservableCollection<IDBFileVariable> _ColVariable2;

        /// <summary>
        /// The selected variable 1
        /// </summary>
        private IDBFileVariable _SelectedVariable1;

        /// <summary>
        /// The selected variable 2
        /// </summary>
        private IDBFileVariable _SelectedVariable2;

        #endregion Fields


        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="Interaction"/> class.
        /// </summary>
        /// <param name="variables">The variables.</param>
        /// <param name="checkForDuplicateInteractions">checking for any duplicate interactions in grid</param>
        /// <param name="checkForInteractionsCompleted">callback, if interactions have changed, all interactions remaining</param>
        public Interaction(IList<IDBFileVariable> variables, Func<Interaction, string> checkForDuplicateInteractions, Action checkForInteractionsCompleted)
        {
            // The duplicate check receives this instance and returns a message, or an empty string
            // when the interaction is not duplicated.
            _CheckForDuplicateInteractions = checkForDuplicateInteractions;
            _CheckForInteractionsCompleted = checkForInteractionsCompleted;

            // The placeholder goes in first, so both lists start with the same empty entry.
            // SetEmptySelection later selects this exact instance.
            ColVariable1.Add(_EmptyVariable);
            ColVariable2.Add(_EmptyVariable);

            // A null or empty variables list leaves each selection list holding only the
            // placeholder.
            if (variables != null && variables.Any())
            {
                foreach (var item in variables)
                {
                    //shallow copy of idb-variable
                    ColVariable1.Add(item);
                    // The same variable instances go into both lists, so the two lists share their
                    // objects.
                    ColVariable2.Add(item);
                }
            }

            // FirstOrDefault yields null when no name matches. Variable1 is set while variable2 is
            // still null, so its pair check is skipped. Setting variable2 runs the check and
            // always fires the completion callback during construction.
            SelectedVariable1 = ColVariable1.FirstOrDefault(x => x.Name == "toehv");
            SelectedVariable2 = ColVariable2.FirstOrDefault(x => x.Name == "d_4335");
        }

        #endregion Ctor

        #region Properties
        /// <summary>
        /// Created on first read; assigning a new list does not re-check the current selections.
        /// </summary>
        public ObservableCollection<IDBFileVariable> ColVariable1
        {
            get
            {
                if (_ColVariable1 == null)
                {
                    _ColVariable1 = new ObservableCollection<IDBFileVariable>();
                }
                return _ColVariable1;
            }
            set
            {
                _ColVariable1 = value;
                OnPropertyChanged("ColVariable1");
            }
        }
        public ObservableCollection<IDBFileVariable> ColVariable2
        {
            get
            {
                if (_ColVariable2 == null)
                {
                    _ColVariable2 = new ObservableCollection<IDBFileVariable>();
                }
                return _ColVariable2;
            }
            set
            {
                _ColVariable2 = value;
                OnPropertyChanged("ColVariable2");
            }
        }
        public IDBFileVariable SelectedVariable1
        {
            get
            {
                return _SelectedVariable1;
            }
            set
            {
                // The prior value is kept for the reference comparison that decides whether the
                // completion callback runs.
                var prior = _SelectedVariable1;
                _SelectedVariable1 = value;
                // While variable2 is null, no check runs and any stored message is left as it was.
                if (SelectedVariable2 != null)
                {
                    // Order matters. Both empty is tested before equality, then each empty side.
                    // Example: variable1 named "" and variable2 named "x" fails the first two
                    // tests and sets the empty-var1 message.
                    if (SelectedVariable1 != null && SelectedVariable1.Name == string.Empty && SelectedVariable2.Name == string.Empty)
                    {
                        SetError("SelectedVariable", Resource.Error_EmptyInteractionVar1Var2);
                    }
                    else if (SelectedVariable1 != null && !string.IsNullOrEmpty(SelectedVariable1.Name) && SelectedVariable1.Name == SelectedVariable2.Name)
                    {
                        SetError("SelectedVariable", Resource.Error_EqualInteraction);
                    }
                    else if (SelectedVariable1 == null || string.IsNullOrEmpty(SelectedVariable1.Name))
                    {
                        SetError("SelectedVariable", Resource.Error_EmptyInteractionVar1);
                    }
                    else if (string.IsNullOrEmpty(SelectedVariable2.Name))
                    {
                        SetError("SelectedVariable", Resource.Error_EmptyInteractionVar2);
                    }
                    else if (SelectedVariable1 != null && !string.IsNullOrEmpty(SelectedVariable1.Name) && SelectedVariable1.Name != SelectedVariable2.Name)
                    {
                        // Reached only when both names are set and differ, which removes the
                        // stored message.
                        SetError("SelectedVariable", string.Empty);
                    }
                }
                // Comparison is by reference, so reselecting the same instance still re-checks and
                // notifies but skips the callback.
                if (prior != value)
                {
                    _CheckForInteractionsCompleted();
                }
                OnPropertyChanged("SelectedVariable1");
            }
        }
        public IDBFileVariable SelectedVariable2
        {
            get
            {
                return _SelectedVariable2;
            }
            set
            {
                _SelectedVariable2 = value;
                // Mirrors the variable1 setter, but it tests the empty variable2 case before the
                // empty variable1 case. A null variable2 with a named variable1 sets the
                // empty-var2 message.
                if (SelectedVariable1 != null)
                {
                    if (SelectedVariable2 != null && SelectedVariable1.Name == string.Empty && SelectedVariable2.Name == string.Empty)
                    {
                        SetError("SelectedVariable", Resource.Error_EmptyInteractionVar1Var2);
                    }
                    else if (SelectedVariable2 != null && !string.IsNullOrEmpty(SelectedVariable2.Name) && SelectedVariable1.Name == SelectedVariable2.Name)
                    {
                        SetError("SelectedVariable", Resource.Error_EqualInteraction);
                    }
                    else if (SelectedVariable2 == null || string.IsNullOrEmpty(SelectedVariable2.Name))
                    {
                        SetError("SelectedVariable", Resource.Error_EmptyInteractionVar2);
                    }
                    else if (string.IsNullOrEmpty(SelectedVariable1.Name))
                    {
                        SetError("SelectedVariable", Resource.Error_EmptyInteractionVar1);
                    }
                    else if (SelectedVariable2 != null && !string.IsNullOrEmpty(SelectedVariable2.Name) && SelectedVariable1.Name != SelectedVariable2.Name)
                    {
                        SetError("SelectedVariable", string.Empty);
                    }
                }
                // Unlike the variable1 setter, this setter calls the callback on every assignment,
                // even when the value is unchanged.
                _CheckForInteractionsCompleted();
                OnPropertyChanged("SelectedVariable2");
            }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// 1 clears variable1 and 2 clears variable2; any other index does nothing. The cleared
        /// side holds the empty placeholder rather than null, so the empty-name messages apply.
        /// </summary>
        public void SetEmptySelection(int index)
        {
            switch (index)
            {
                case 1:
                    SelectedVariable1 = _EmptyVariable;
                    break;

                case 2:
                    SelectedVariable2 = _EmptyVariable;
                    break;
            }
        }
        /// <summary>
        /// Sets the error.
        /// </summary>
        /// <param name="propertyName">Name of the error.</param>
        /// <param name="error">The error.</param>
        protected void SetError(string propertyName, string error)
        {
            // A null or empty message removes the key, so clearing a key that is not stored is
            // harmless.
            if (string.IsNullOrEmpty(error))
            {
                _Errors.Remove(propertyName);
            }
            else
            {
                _Errors[propertyName] = error;
            }

            // Raising "Error" makes bindings read Error again, which calls the duplicate check
            // again.
            OnPropertyChanged("Error");
        }
        #endregion Methods

        #region IDataErrorInfo Implementation

        /// <summary>
        /// Per-column errors are always empty, so every message surfaces only through Error.
        /// </summary>
        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                return string.Empty;
            }
        }

        public string Error
        {
            get
            {
                // Runs on every read, so the result reflects the other rows as they are at that
                // moment.
                string duplicateFound = _CheckForDuplicateInteractions(this);

                // Both setters write the same key, so at most one stored message exists. Example:
                // stored "A" and duplicate "B" give "A; B", while no stored message and duplicate
                // "B" give "B".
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
        /// True when both variables of the interaction are the same.
        /// </summary>
        public bool OnlySameVariable => SelectedVariable1 != null && SelectedVariable2 != null && !string.IsNullOrEmpty(SelectedVariable1.Name) && SelectedVariable1.Name == SelectedVariable2.Name;

        /// <summary>
        /// True when one variable is missing, so that only a linear term is left.
        /// </summary>
        public bool LinearAndSquareTerms => SelectedVariable1 == null || SelectedVariable2 == null || string.IsNullOrEmpty(SelectedVariable1.Name) || string.IsNullOrEmpty(SelectedVariable2.Name);

        /// <summary>
        /// A null selection adds nothing, so a missing variable2 with variable1 named "a" yields
        /// "a*". Selections named "a" and "b" yield "a*b".
        /// </summary>
        public override string ToString()
        {
            return SelectedVariable1?.Name + "*" + SelectedVariable2?.Name;
        }
    }
}
