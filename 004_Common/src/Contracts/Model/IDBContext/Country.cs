/*
 * Models one selectable country entry with an id, a numeric ISO code, a name, a selection flag and
 * a variable type. Every property setter raises PropertyChanged through ModelBase, so bound views
 * see the change. The constructor writes the fields directly, so building an entry raises no
 * change events.
 */
using LANTENOR.IDBAnalyzer.Contracts.Enums;

namespace LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext
{
    public class Country : ModelBase
    {
        int _iso = 0;
        bool _selected = false;
        /// <summary>
        /// New entries are typed as Country, which ImageIndexVariableType maps to the country
        /// image.
        /// </summary>
        EnIDBFileVariableTypes _type = EnIDBFileVariableTypes.Country;
        string _id = string.Empty;
        string _name = string.Empty;


        /// <summary>
        /// A null or empty iso gives 0. Any other text goes through int.Parse, so "040" becomes 40,
        /// while text such as "AB" throws FormatException and digits beyond the int range throw
        /// OverflowException.
        /// </summary>
        public Country(string id, string iso, string name)
        {
            _id = id;
            if (iso == null || iso == string.Empty)
                _iso = 0;
            else
                _iso = int.Parse(iso);
            _name = name;
        }

        #region Public properties

        public string ID
        {
            get { return _id; }
            set
            {
                _id = value;
                OnPropertyChanged("ID");
            }
        }
        public int ISO
        {
            get { return _iso; }
            set
            {
                _iso = value;
                OnPropertyChanged("ISO");
            }
        }
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                OnPropertyChanged("Selected");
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

        /// <summary>
        /// Only the Country type maps to the country image; any other Type value falls back to
        /// BK_Variable.
        /// </summary>
        public EnImageIndex ImageIndexVariableType
        {
            get
            {
                if (Type == EnIDBFileVariableTypes.Country)
                    return EnImageIndex.Country;
                else
                    return EnImageIndex.BK_Variable;
            }
        }

        #endregion
    }
}
