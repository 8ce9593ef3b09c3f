/*
 * Models a variable that stands for a set of member variables, kept in VariableGroup, which starts
 * empty and is filled by callers. It is built through the base constructor that takes an explicit
 * type, so every group is an analysis variable with CanBeSelected false.
 */
using System.Collections.ObjectModel;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.Contracts.Validators;

namespace LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext
{
    public class IDBFileVariableGroup : IDBFileVariable
    {
        ObservableCollection<IDBFileVariable> _variablegroup = new ObservableCollection<IDBFileVariable>();
       
        
        /// <summary>
        /// Use this type for background variable groups
        /// </summary>
        public IDBFileVariableGroup(string name,string label, int index, EnIDBFileVariableTypes type, FileType fileType) : base(name,label,index,type,fileType)
        {
            
        }

        /// <summary>
        /// Only the getter is overridden; the setter inherited from IDBFileVariable still applies.
        /// </summary>
        public override string Name
        {
	        get 
	        { 
		        return base.Name;
	        }
        }

        /// <summary>
        /// Setting Selected changes only the group's own flag; member variables in VariableGroup
        /// are not updated.
        /// </summary>
        public override bool Selected
        {
            get
            {
                return base.Selected;
            }
            set
            {
                _Selected = value;
                OnPropertyChanged("Selected");
            }
        }

        public ObservableCollection<IDBFileVariable> VariableGroup
        {
            get
            {
                return _variablegroup;
            }
        }
    }
}
