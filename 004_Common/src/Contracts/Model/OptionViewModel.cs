/*
 * Models one radio option belonging to a FileType. Checking an option unchecks every other checked
 * option in Parent.RadioOptions and then reports the choice through Parent.OnRadioOptionSelected.
 */
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;

namespace LANTENOR.IDBAnalyzer.Contracts.Model
{
    public class OptionViewModel : ModelBase
    {
        FileType _parent;
        bool _isChecked;
        int _identifier;
        string _label;

        /// <summary>
        /// IsChecked is set before Parent, so during construction Parent is still null and no
        /// siblings are unchecked and no parent is notified.
        /// </summary>
        public OptionViewModel(int identifier, string label , bool isChecked, FileType parent = null)
        {
            this.Identifier = identifier;
            this.Label = label;
            this.IsChecked = isChecked;
            this.Parent = parent;
        }
        public FileType Parent { get { return _parent; } set {_parent = value;} }

        public bool Selected
        {
            get { return IsChecked; }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // The equality guard ends the chain of calls: unchecking a sibling runs its setter
                // once with false, which neither loops nor notifies.
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged("IsChecked");
                    if (_isChecked && Parent != null)
                    {
                        foreach (OptionViewModel vm in Parent.RadioOptions)
                        {
                            if (vm != this && vm.IsChecked == true)
                            {
                                vm.IsChecked = false;
                            }
                        }
                        // The parent is told only after all other options are unchecked, so it
                        // sees a single checked option.
                        Parent.OnRadioOptionSelected(this);
                    }
                }
            }
        }

        public int Identifier { get { return _identifier; } set { _identifier = value; } }

        public string Label { get { return _label; } set { _label = value; } }
    }
}
