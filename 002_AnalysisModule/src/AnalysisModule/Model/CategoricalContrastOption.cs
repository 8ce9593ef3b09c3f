/*
 * A categorical contrast option: an enum type paired with a display name. Unlike BenchmarkOption,
 * both stay settable after construction and announce each change through ModelBase.
 */
namespace LANTENOR.IDBAnalyzer.AnalysisModule.Model
{
    using LANTENOR.IDBAnalyzer.Contracts.Enums;
    using LANTENOR.IDBAnalyzer.Contracts.Model;

    public class CategoricalContrastOption : ModelBase
    {
        #region Fields

        /// <summary>
        /// The UNKNOWN default is always overwritten by the constructor.
        /// </summary>
        private CategoricalContrastOptionEnum type = CategoricalContrastOptionEnum.UNKNOWN;
        private string name = string.Empty;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Assigns through the setters, so both change notifications are raised during
        /// construction.
        /// </summary>
        public CategoricalContrastOption(CategoricalContrastOptionEnum type, string name)
        {
            this.Type = type;
            this.Name = name;
        }

        #endregion Constructor

        #region Properties

        public CategoricalContrastOptionEnum Type 
        {
            get 
            {
                return this.type;
            }

            set
            {
                this.type = value;
                this.OnPropertyChanged("Type");
            }
        }

        public string Name
        {
            get 
            {
                return this.name;
            }

            set
            {
                this.name = value;
                this.OnPropertyChanged("Name");
            }
        }

        #endregion Properties
    }
}
