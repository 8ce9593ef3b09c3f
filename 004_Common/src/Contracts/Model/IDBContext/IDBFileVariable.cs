/*
 * Models one variable of a data file: its name, label, position in the file, type, selection state
 * and a table of value labels. The type comes from a VariableTypeValidator or is given directly,
 * depending on which of the four constructors is used. The constructors also differ in whether the
 * name is upper-cased, which flags are set and whether a FileType is attached. Property setters
 * raise PropertyChanged through ModelBase. CompareTo orders variables by AnalyzeParameterSortID,
 * so sorting a list of them arranges them in analysis parameter order.
 */
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.Contracts.Validators;
using System;
using System.Collections;
using System.Collections.Generic;

namespace LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext
{
    public class IDBFileVariable : ModelBase, IComparable
    {
        int _filevariableindex = 0;
        EnIDBFileVariableTypes _type;
        IVariableInfo _varinfo;
        /// <summary>
        /// The field is protected so IDBFileVariableGroup can set it in its own Selected override.
        /// </summary>
        protected bool _Selected;
        FileType _filetype;
        bool _canbeselected = true;
        Hashtable _valuelabels;

        string _name = string.Empty;
        string _label = string.Empty;
        bool _analysisvariable = false;
        EnParameterTypeEnum _selectionType = EnParameterTypeEnum.NOTSELECTED;
        /// <summary>
        /// Stays -1 until assigned, so in CompareTo such variables sort before any with a sort id
        /// of 0 or more.
        /// </summary>
        int _AnalyzeParameterSortID = -1;
        /// <summary>
        /// This is the only constructor that upper-cases the name, and it does so before the
        /// validator sees it, so "age" is stored and typed as "AGE". A null name throws
        /// NullReferenceException. isMappingVariable decides CanBeSelected.
        /// </summary>
        public IDBFileVariable(string name, int index, bool isMappingVariable, VariableTypeValidator val, FileType fileType)
        {
            _name = name.ToUpper();
            _filevariableindex = index;
            _type = val.GetVariableType(_name);
            _canbeselected = isMappingVariable;
            _filetype = fileType;
        }

        /// <summary>
        /// Keeps the name's case as given and also records whether the variable takes part in
        /// analysis.
        /// </summary>
        public IDBFileVariable(string name, string label, int index, bool isMappingVariable, bool isAnalysisVariable, VariableTypeValidator val, FileType fileType)
        {
            _name = name;
            _label = label;
            _filevariableindex = index;
            _type = val.GetVariableType(_name);
            _canbeselected = isMappingVariable;
            _analysisvariable = isAnalysisVariable;
            _filetype = fileType;
        }

        /// <summary>
        /// No FileType is attached, so FileType and Source stay null, and CanBeSelected is always
        /// false.
        /// </summary>
        public IDBFileVariable(string name, string label, int index, bool analysisVariable, VariableTypeValidator val)
        {
            _name = name;
            _label = label;
            _filevariableindex = index;
            _type = val.GetVariableType(_name);
            _analysisvariable = analysisVariable;
            _canbeselected = false;
            _selectionType = EnParameterTypeEnum.NOTSELECTED;
        }

        /// <summary>
        /// The type is supplied directly instead of asked from a validator. The variable is always
        /// an analysis variable and never selectable; IDBFileVariableGroup builds through this
        /// constructor.
        /// </summary>
        public IDBFileVariable(string name, string label, int index, EnIDBFileVariableTypes type, FileType fileType)
        {
            _name = name;
            _label = label;
            _filevariableindex = index;
            _type = type;
            _analysisvariable = true;
            _canbeselected = false;
            _selectionType = EnParameterTypeEnum.NOTSELECTED;
            _filetype = fileType;
        }

        #region Public properties

        public virtual string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// NAME and ID both return Name, and Description returns Label, so all of them follow
        /// changes to those properties but raise no events of their own.
        /// </summary>
        public string NAME
        {
            get { return Name; }
        }

        public string ID
        {
            get { return Name; }
        }

        public string Description
        {
            get { return Label; }
        }

        public string Source
        {
            // Returns null when the variable has no file type, as with the constructor that takes
            // none.
            get { return FileType == null ? null : FileType.Source; }
        }

        public string Label
        {
            // Never returns null; a null label reads as an empty string.
            get 
            {
                if (_label != null)
                    return _label;
                return string.Empty;
            }
            set
            {
                _label = value;
                OnPropertyChanged("Label");
            }
        }

        /// <summary>
        /// Index has no setter; it is fixed to the position given at construction.
        /// </summary>
        public int Index
        {
            get { return _filevariableindex; }
        }

        public bool IsAnalysisVariable
        {
            get
            {
                return _analysisvariable;
            }
            set
            {
                _analysisvariable = value;
                OnPropertyChanged("IsAnalysisVariable");
            }
        }

        public int AnalyzeParameterSortID
        {
            get
            {
                return _AnalyzeParameterSortID;
            }
            set
            {
                _AnalyzeParameterSortID = value;
                OnPropertyChanged("AnalyzeParameterSortID");
            }
        }

        public EnIDBFileVariableTypes Type
        {
            get { return _type; }
            set
            {
                _type = value;
                OnPropertyChanged("Type");
            }
        }

        public IVariableInfo VariableInfo
        {
            get
            {
                return _varinfo;
            }
        }

        public virtual bool Selected
        {
            get { return _Selected; }
            set
            {
                _Selected = value;
                OnPropertyChanged("Selected");
            }
        }

        /// <summary>
        /// Example: Jacknife, like Weight and ReplicateWeight, maps to Sample_Variable; any type
        /// not listed maps to None.
        /// </summary>
        public EnImageIndex ImageIndexVariableType
        {
            get
            {
                switch (Type)
                {
                    case EnIDBFileVariableTypes.ID:
                        return EnImageIndex.ID_Variable;
                    case EnIDBFileVariableTypes.Background:
                    case EnIDBFileVariableTypes.Item:
                        return EnImageIndex.BK_Variable;
                    case EnIDBFileVariableTypes.Score:
                        return EnImageIndex.Score_Variable;
                    case EnIDBFileVariableTypes.Weight:
                    case EnIDBFileVariableTypes.ReplicateWeight:
                    case EnIDBFileVariableTypes.Jacknife:
                        return EnImageIndex.Sample_Variable;
                    default:
                        return EnImageIndex.None;
                }
            }
        }

        public EnParameterTypeEnum SelectionType
        {
            get
            {
                return _selectionType;
            }
            set
            {
                _selectionType = value;
                OnPropertyChanged("SelectionType");
            }
        }

        /// <summary>
        /// Read-only: the value fixed by the constructor cannot be changed later except by an
        /// overriding class.
        /// </summary>
        public virtual bool CanBeSelected
        {
            get 
            {
                return _canbeselected;
            }
        }

        /// <summary>
        /// True for a group of variables (IDBFileVariableGroup), such as the plausible values of a score.
        /// </summary>
        public bool IsIDVariableGroup
        {
            get { return this is IDBFileVariableGroup; }
        }

        public FileType FileType
        {
            get
            {
                return _filetype;
            }
        }

        /// <summary>
        /// The table is created on first read, and assigning null just makes the next read create a
        /// fresh empty table.
        /// </summary>
        public Hashtable ValueLabels
        {
            get 
            { 
                if(_valuelabels == null)
                    _valuelabels = new Hashtable();
                return _valuelabels; 
            }
            set 
            { 
                _valuelabels = value;
                OnPropertyChanged("ValueLabels");
            }
        }

        /// <summary>
        /// Reads the field, not the property, so the table must already exist through ValueLabels.
        /// CopyTo into a string array throws InvalidCastException if any key is not a string.
        /// </summary>
        internal string[] GetKeys()
        {
            string[] strArray = new string[_valuelabels.Keys.Count];
            _valuelabels.Keys.CopyTo(strArray, 0);
            return strArray;
        }

        /// <summary>
        /// A Hashtable lists its values in the same order as its keys, so GetKeys and GetValues
        /// line up index by index while the table is unchanged.
        /// </summary>
        internal string[] GetValues()
        {
            string[] strArray = new string[_valuelabels.Values.Count];
            _valuelabels.Values.CopyTo(strArray, 0);
            return strArray;
        }
        #endregion

        /// <summary>
        /// Explicit interface member, reached only through IComparable, for example by sorting. Any
        /// argument that is not an IDBFileVariable throws InvalidCastException. Example: sort ids 2
        /// and 5 give a negative result, so the variable with 2 comes first.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            IDBFileVariable compareIDBFileVariable = (IDBFileVariable)obj;
            return this.AnalyzeParameterSortID.CompareTo(compareIDBFileVariable.AnalyzeParameterSortID);

        }
    }
}
