/*
 * A benchmark option: an enum type and a display name, both fixed at construction, plus a
 * selection flag. Changes to the flag are announced through ModelBase so bindings can follow them.
 */
namespace LANTENOR.IDBAnalyzer.AnalysisModule.Model
{
    using LANTENOR.IDBAnalyzer.Contracts.Enums;
    using LANTENOR.IDBAnalyzer.Contracts.Model;

    public class BenchmarkOption : ModelBase
    {
        #region Fields

        private bool isSelected;
        /// <summary>
        /// The UNKNOWN default is always overwritten by the constructor.
        /// </summary>
        private BenchmarkOptionsEnum type = BenchmarkOptionsEnum.UNKNOWN;
        private string name = string.Empty;

        #endregion Fields

        #region Constructor

        public BenchmarkOption(BenchmarkOptionsEnum type, string name)
        {
            this.type = type;
            this.name = name;
        }

        #endregion Constructor

        #region Properties

        public BenchmarkOptionsEnum Type
        {
            get { return this.type; }
        }

        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// Raises "IsSelected" on every set, even when the value does not change.
        /// </summary>
        public bool IsSelected
        {
            get 
            {
                return this.isSelected;
            }

            set
            {
                this.isSelected = value;
                this.OnPropertyChanged("IsSelected");
            }
        }

        #endregion Properties
    }
}
