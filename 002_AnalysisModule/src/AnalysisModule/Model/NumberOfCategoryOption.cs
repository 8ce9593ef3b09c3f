using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.Model
{
    /// <summary>
    /// Represents a class for analysis option. Cannot yet be generalized due to XAML binding issues.
    /// </summary>
    public class NumberOfCategoryOption : ModelBase
    {
        /// <summary>
        /// The constructor always replaces these defaults through the setters.
        /// </summary>
        private ReferenceCategoryOptionsEnum _Type = ReferenceCategoryOptionsEnum.None;
        private string _Name = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="NumberOfCategoryOption"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="name">The name.</param>
        public NumberOfCategoryOption(ReferenceCategoryOptionsEnum type, string name)
        {
            // Assigned through the setters, so change events are raised while the object is being
            // built, unlike the other option classes.
            Type = type;
            Name = name;
        }

        /// <summary>
        /// Gets the type of global analysis valuefeature.
        /// </summary>
        /// <value>The type.</value>
        public ReferenceCategoryOptionsEnum Type
        {
            get
            {
                return _Type;
            }
           set
            {
                // The change event is raised on every set, even when the value is unchanged.
                _Type = value;
                OnPropertyChanged("Type");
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
            set
            {
                _Name = value;
                OnPropertyChanged("ReferenceCategoryItems");
            }
        }
    }
}
