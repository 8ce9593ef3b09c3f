using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.Model
{
    /// <summary>
    /// Represents a class for analysis option. Cannot yet be generalized due to XAML binding issues.
    /// </summary>
    public class MissingDataOption : ModelBase
    {
        /// <summary>
        /// Checkbox is checked
        /// </summary>
        private bool _IsSelected = false;

        /// <summary>
        /// The constructor always replaces these defaults, so UNKNOWN and the empty name appear
        /// only if a caller passes them in.
        /// </summary>
        private MissingDataOptionsEnum _Type = MissingDataOptionsEnum.UNKNOWN;
        private string _Name = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="MissingDataOption"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="name">The name.</param>
        public MissingDataOption(MissingDataOptionsEnum type, string name)
        {
            // Type and Name have no setters, so they keep the values given here for the life of
            // the object.
            _Type = type;
            _Name = name;
        }

        /// <summary>
        /// Gets the type of global analysis valuefeature.
        /// </summary>
        /// <value>The type.</value>
        public MissingDataOptionsEnum Type
        {
            get
            {
                return _Type;
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return _Name;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                // The change event is raised on every set, even when the value is unchanged.
                _IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
    }
}
