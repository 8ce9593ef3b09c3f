using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.Model
{
    /// <summary>
    /// Represents a class for analysis option. Cannot yet be generalized due to XAML binding issues.
    /// </summary>
    public class StatisticType : ModelBase
    {
        /// <summary>
        /// The constructor replaces all three defaults, including the enabled state.
        /// </summary>
        private StatisticTypeEnum _Type = StatisticTypeEnum.UNKNOWN;
        private string _Name = string.Empty;
        private bool _IsEnabled = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="StatisticType"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="name">The name.</param>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        public StatisticType(StatisticTypeEnum type, string name, bool isEnabled)
        {
            // The caller decides the initial enabled state. Type and Name have no setters, so only
            // IsEnabled can change afterwards.
            _Type = type;
            _Name = name;
            _IsEnabled = isEnabled;
        }

        /// <summary>
        /// Gets the type of global analysis valuefeature.
        /// </summary>
        /// <value>The type.</value>
        public StatisticTypeEnum Type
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
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
        public bool IsEnabled
        {
            get
            {
                return _IsEnabled;
            }
            set
            {
                // The change event is raised on every set, even when the value is unchanged.
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
    }
}
