/*
 * One benchmark set: an index, a benchmark string and a tooltip supplied at construction, plus
 * Selected, Edited and Test flags. Only the three flags raise change notification through
 * ModelBase, so bound views do not see later changes to the index, benchmarks or tooltip.
 */
namespace LANTENOR.IDBAnalyzer.AnalysisModule.Model
{
    using LANTENOR.IDBAnalyzer.Contracts.Model;

    public class BenchmarkSet : ModelBase
    {
        #region Fields

        private int benchmarkSetIndex;
        private string benchmarks;
        private string tooltip;
        private bool isSelected;
        private bool isEdited;
        private bool test;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Assigns through the property setters, which here raise no notification.
        /// </summary>
        public BenchmarkSet(int benchmarkSetIndex, string benchmarkSet, string tooltip)
        {
            this.BenchmarkSetIndex = benchmarkSetIndex;
            this.Benchmarks = benchmarkSet;
            this.Tooltip = tooltip;
        }

        #endregion Constructor

        #region Properties

        public int BenchmarkSetIndex
        {
            get { return this.benchmarkSetIndex; }
            set { this.benchmarkSetIndex = value; }
        }

        public string Benchmarks
        {
            get { return this.benchmarks; }
            set { this.benchmarks = value; }
        }

        public string Tooltip
        {
            get { return this.tooltip; }
            set { this.tooltip = value; }
        }

        /// <summary>
        /// True for any tooltip other than the empty string, including null; it has no notification
        /// of its own and is computed on each read.
        /// </summary>
        public bool IsTooltipVisible
        {
            get { return this.Tooltip != string.Empty; }
        }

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

        /// <summary>
        /// Like IsSelected and Test, raises its change notification on every set, even when the
        /// value does not change.
        /// </summary>
        public bool IsEdited
        {
            get 
            {
                return this.isEdited;
            }

            set
            {
                this.isEdited = value;
                this.OnPropertyChanged("IsEdited");
            }
        }

        public bool Test
        {
            get 
            {
                return this.test;
            }

            set
            {
                this.test = value;
                this.OnPropertyChanged("Test");
            }
        }

        #endregion Properties
    }
}
