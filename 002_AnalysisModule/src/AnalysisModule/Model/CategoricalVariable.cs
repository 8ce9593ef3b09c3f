/*
 * Keeps one categorical variable's analysis settings as three option lists, each built lazily and
 * each with a selected entry: contrast coding, number of categories and reference category. It
 * also renders the selections as syntax strings. The lists cascade. The contrast list depends on
 * the analysis type, and under LogisticRegression also on the selected data provider. The number
 * list is filled only for Regression. The reference list follows the selected contrast under
 * LogisticRegression and the selected number under Regression. Setting a contrast or a number
 * drops the cached reference list and re-picks the reference, so selections must be made in that
 * order: contrast, number, reference.
 */
using System;
using System.Linq;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using System.Collections.ObjectModel;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.Model
{
    /// <summary>
    /// Every setter here calls ModelBase's OnPropertyChanged so listeners re-read the changed
    /// selection or list.
    /// </summary>
    public class CategoricalVariable : ModelBase
    {
        private IDBFileVariable variable;
        /// <summary>
        /// Assigned only in the constructor and never changed afterwards, so each list keeps the
        /// shape it got for this type once built; UNKNOWN is only the value before the constructor
        /// runs.
        /// </summary>
        private StatisticTypeEnum analysisType = StatisticTypeEnum.UNKNOWN;
        private int sortID;


        public CategoricalVariable(IDBFileVariable variable, StatisticTypeEnum statisticType)
        {
            // Variable is plain storage with no change notification, unlike the selection
            // properties below.
            this.Variable = variable;
            this.analysisType = statisticType;

            // The contrast is chosen first because the number and reference getters return null
            // while no contrast is selected. Regression looks for a Deviation entry and falls back
            // to the first entry; every other type takes the first entry of whatever list the
            // getter built. The reference is still null at this point, so the contrast setter's
            // LogisticRegression reset is skipped.
            if (analysisType == StatisticTypeEnum.Regression)
                this.SelectedCategoricalContrastOption = CategoricalContrastOptions.FirstOrDefault(op => op.Type == CategoricalContrastOptionEnum.Deviation) ?? CategoricalContrastOptions.FirstOrDefault();
            else
                this.SelectedCategoricalContrastOption = this.CategoricalContrastOptions.FirstOrDefault();
            // For Regression, reading NumberOfCategoryOptions already selects Two inside the
            // getter, and this line assigns the same entry again, so the setter runs twice and
            // rebuilds the reference list each time. For other types the list is empty, the
            // selection becomes null, and outside LogisticRegression the reference list then stays
            // empty.
            this.SelectedNumberOfCategoryOption = NumberOfCategoryOptions.FirstOrDefault();
            // The reference is picked last, from the list matching the choices above.
            // LogisticRegression with Indicator first selected gets Default; with Effect first it
            // gets First. Regression with Two gets "Entity 1". Other types get null because their
            // list is empty.
            this.SelectedReferenceCategoryOption = ReferenceCategoryOptions.FirstOrDefault();
        }

        #region Properties

        public IDBFileVariable Variable 
        {
            get { return this.variable; }
            set { variable = value; }
        }

        public int SortID
        {
            get { return this.sortID; }
            set { this.sortID = value; }
        }       

        private ObservableCollection<CategoricalContrastOption> categoricalContrastOptions;
        /// <summary>
        /// Built on first read and then cached for the instance's lifetime; nothing here clears it,
        /// so a later change of the selected data provider does not alter it.
        /// </summary>
        public ObservableCollection<CategoricalContrastOption> CategoricalContrastOptions
        {
            get
            {
                if (categoricalContrastOptions == null)
                {
                    categoricalContrastOptions = new ObservableCollection<CategoricalContrastOption>();

                    // Under LogisticRegression the entries depend on the provider. A name equal to
                    // the DataProvider_SPSS resource yields six: Indicator, Deviation, Simple,
                    // Difference, Helmert and Repeated. Any other provider yields ten, from Effect
                    // to Thermometer.
                    if (this.analysisType == StatisticTypeEnum.LogisticRegression)
                    {
                        CategoricalContrastOption option;
                        
                        // Needs ProjectManager.Instance.SelectedDataProvider to be set at first
                        // read; the names are compared with exact, case-sensitive string equality.
                        if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == Contracts.Properties.Resource.DataProvider_SPSS)
                        {
                            option = new CategoricalContrastOption(CategoricalContrastOptionEnum.Indicator, Properties.Resource.CategoricalContrastOption_Indicator);
                            categoricalContrastOptions.Add(option);

                            option = new CategoricalContrastOption(CategoricalContrastOptionEnum.Deviation, Properties.Resource.CategoricalContrastOption_Deviation);
                            categoricalContrastOptions.Add(option);

                            option = new CategoricalContrastOption(CategoricalContrastOptionEnum.Simple, Properties.Resource.CategoricalContrastOption_Simple);
                            categoricalContrastOptions.Add(option);

                            option = new CategoricalContrastOption(CategoricalContrastOptionEnum.Difference, Properties.Resource.CategoricalContrastOption_Difference);
                            categoricalContrastOptions.Add(option);

                            option = new CategoricalContrastOption(CategoricalContrastOptionEnum.Helmert, Properties.Resource.CategoricalContrastOption_Helmert);
                            categoricalContrastOptions.Add(option);

                            option = new CategoricalContrastOption(CategoricalContrastOptionEnum.Repeated, Properties.Resource.CategoricalContrastOption_Repeated);
                            categoricalContrastOptions.Add(option);
                        }
                        else
                        {
                            // Order matters here: the first entry, Effect, becomes the default
                            // contrast, and its reference list starts with First.
                            option = new CategoricalContrastOption(CategoricalContrastOptionEnum.Effect, Properties.Resource.CategoricalContrastOption_Effect);
                            categoricalContrastOptions.Add(option);

                            option = new CategoricalContrastOption(CategoricalContrastOptionEnum.Ordinal, Properties.Resource.CategoricalContrastOption_Ordinal);
                            categoricalContrastOptions.Add(option);

                            option = new CategoricalContrastOption(CategoricalContrastOptionEnum.OrthEffect, Properties.Resource.CategoricalContrastOption_OrthEffect);
                            categoricalContrastOptions.Add(option);

                            option = new CategoricalContrastOption(CategoricalContrastOptionEnum.OrthOrdinal, Properties.Resource.CategoricalContrastOption_OrthOrdinal);
                            categoricalContrastOptions.Add(option);

                            option = new CategoricalContrastOption(CategoricalContrastOptionEnum.OrthoTherm, Properties.Resource.CategoricalContrastOption_OrthoTherm);
                            categoricalContrastOptions.Add(option);

                            option = new CategoricalContrastOption(CategoricalContrastOptionEnum.OrthPoly, Properties.Resource.CategoricalContrastOption_OrthPoly);
                            categoricalContrastOptions.Add(option);

                            option = new CategoricalContrastOption(CategoricalContrastOptionEnum.OrthRef, Properties.Resource.CategoricalContrastOption_OrthRef);
                            categoricalContrastOptions.Add(option);

                            option = new CategoricalContrastOption(CategoricalContrastOptionEnum.Polynomial, Properties.Resource.CategoricalContrastOption_Polynomial);
                            categoricalContrastOptions.Add(option);

                            option = new CategoricalContrastOption(CategoricalContrastOptionEnum.Reference, Properties.Resource.CategoricalContrastOption_Reference);
                            categoricalContrastOptions.Add(option);

                            option = new CategoricalContrastOption(CategoricalContrastOptionEnum.Thermometer, Properties.Resource.CategoricalContrastOption_Thermometer);
                            categoricalContrastOptions.Add(option);
                        }
                    }
                    else
                    {

                        this.categoricalContrastOptions = new ObservableCollection<CategoricalContrastOption>();
                        // Every analysis type other than LogisticRegression, Regression included,
                        // gets just these two codings, with EffectCoding first and therefore the
                        // default.
                        CategoricalContrastOption contrastCoding = new CategoricalContrastOption(CategoricalContrastOptionEnum.EffectCoding, Properties.Resource.ContrastTypeOption_EffectCoding);
                        this.categoricalContrastOptions.Add(contrastCoding);
                     CategoricalContrastOption dummyCoding = new CategoricalContrastOption(CategoricalContrastOptionEnum.DummyCoding, Properties.Resource.ContrastTypeOption_DummyCoding);
                        this.categoricalContrastOptions.Add(dummyCoding);
                    }
                }
                return categoricalContrastOptions;
            }
        }

        private CategoricalContrastOption selectedCategoricalContrastOption;
        public CategoricalContrastOption SelectedCategoricalContrastOption
        {
            get { return selectedCategoricalContrastOption; }
            set 
            { 
                selectedCategoricalContrastOption = value;
                OnPropertyChanged("SelectedCategoricalContrastOption");
                
                // Dropping the cached list makes the next read rebuild it for the new contrast;
                // the notification tells listeners to fetch it again.
                referenceCategoryOptions = null;
                OnPropertyChanged("ReferenceCategoryOptions");

                // Only LogisticRegression re-picks here, because only its reference list depends
                // on the contrast; reading ReferenceCategoryOptions in the condition performs the
                // rebuild. Example: switching from Indicator to Helmert leaves only None, which
                // becomes the selection.
                if ((analysisType == StatisticTypeEnum.LogisticRegression) && (ReferenceCategoryOptions != null) && (SelectedReferenceCategoryOption != null))
                {
                    this.SelectedReferenceCategoryOption = ReferenceCategoryOptions.FirstOrDefault();
                    OnPropertyChanged("SelectedReferenceCategoryOption");
                }
            }
        }

        private ObservableCollection<ReferenceCategoryOption> referenceCategoryOptions;
        public ObservableCollection<ReferenceCategoryOption> ReferenceCategoryOptions
        {
            get
            {
                // Returns null while no contrast is selected. Otherwise the list is built once and
                // cached until the contrast or number setter clears the field.
                if ((referenceCategoryOptions == null) && (this.SelectedCategoricalContrastOption != null))
                {
                    this.referenceCategoryOptions = new ObservableCollection<ReferenceCategoryOption>();


                    // Under LogisticRegression the contrast picks one of three lists. Indicator,
                    // Deviation and Simple get Default plus positions One to Nine, ten entries in
                    // all. Effect, OrthEffect, Reference and OrthRef get First and Last plus the
                    // same nine, eleven entries. Every other contrast gets only None.
                    if (this.analysisType == StatisticTypeEnum.LogisticRegression)
                    {
                        ReferenceCategoryOption option = null;

                        if ((this.SelectedCategoricalContrastOption.Type == CategoricalContrastOptionEnum.Indicator) ||
                            (this.SelectedCategoricalContrastOption.Type == CategoricalContrastOptionEnum.Deviation) ||
                            (this.SelectedCategoricalContrastOption.Type == CategoricalContrastOptionEnum.Simple))
                        {

                            option = new ReferenceCategoryOption(ReferenceCategoryOptionsEnum.Default, Properties.Resource.ReferenceCategoryOption_Default);
                            referenceCategoryOptions.Add(option);

                            option = new ReferenceCategoryOption(ReferenceCategoryOptionsEnum.One, "Adjacent");
                            referenceCategoryOptions.Add(option);

                            option = new ReferenceCategoryOption(ReferenceCategoryOptionsEnum.Two, "Second");
                            referenceCategoryOptions.Add(option);

                            option = new ReferenceCategoryOption(ReferenceCategoryOptionsEnum.Three, "Third");
                            referenceCategoryOptions.Add(option);

                            option = new ReferenceCategoryOption(ReferenceCategoryOptionsEnum.Four, "Fourth");
                            referenceCategoryOptions.Add(option);

                            option = new ReferenceCategoryOption(ReferenceCategoryOptionsEnum.Five, "Fifth");
                            referenceCategoryOptions.Add(option);

                            option = new ReferenceCategoryOption(ReferenceCategoryOptionsEnum.Six, "Sixth");
                            referenceCategoryOptions.Add(option);

                            option = new ReferenceCategoryOption(ReferenceCategoryOptionsEnum.Seven, "Seventh");
                            referenceCategoryOptions.Add(option);

                            option = new ReferenceCategoryOption(ReferenceCategoryOptionsEnum.Eight, "Eighth");
                            referenceCategoryOptions.Add(option);

                            option = new ReferenceCategoryOption(ReferenceCategoryOptionsEnum.Nine, "Ninth");
                            referenceCategoryOptions.Add(option);
                        }
                        else if ((this.SelectedCategoricalContrastOption.Type == CategoricalContrastOptionEnum.Effect) ||
                            (this.SelectedCategoricalContrastOption.Type == CategoricalContrastOptionEnum.OrthEffect) ||
                            (this.SelectedCategoricalContrastOption.Type == CategoricalContrastOptionEnum.Reference) ||
                            (this.SelectedCategoricalContrastOption.Type == CategoricalContrastOptionEnum.OrthRef))
                        {
                            option = new ReferenceCategoryOption(ReferenceCategoryOptionsEnum.First, Properties.Resource.ReferenceCategoryOption_First);
                            referenceCategoryOptions.Add(option);

                            option = new ReferenceCategoryOption(ReferenceCategoryOptionsEnum.Last, Properties.Resource.ReferenceCategoryOption_Last);
                            referenceCategoryOptions.Add(option);

                            option = new ReferenceCategoryOption(ReferenceCategoryOptionsEnum.One, "Adjacent");
                            referenceCategoryOptions.Add(option);

                            option = new ReferenceCategoryOption(ReferenceCategoryOptionsEnum.Two, "Second");
                            referenceCategoryOptions.Add(option);

                            option = new ReferenceCategoryOption(ReferenceCategoryOptionsEnum.Three, "Third");
                            referenceCategoryOptions.Add(option);

                            option = new ReferenceCategoryOption(ReferenceCategoryOptionsEnum.Four, "Fourth");
                            referenceCategoryOptions.Add(option);

                            option = new ReferenceCategoryOption(ReferenceCategoryOptionsEnum.Five, "Fifth");
                            referenceCategoryOptions.Add(option);

                            option = new ReferenceCategoryOption(ReferenceCategoryOptionsEnum.Six, "Sixth");
                            referenceCategoryOptions.Add(option);

                            option = new ReferenceCategoryOption(ReferenceCategoryOptionsEnum.Seven, "Seventh");
                            referenceCategoryOptions.Add(option);

                            option = new ReferenceCategoryOption(ReferenceCategoryOptionsEnum.Eight, "Eighth");
                            referenceCategoryOptions.Add(option);

                            option = new ReferenceCategoryOption(ReferenceCategoryOptionsEnum.Nine, "Ninth");
                            referenceCategoryOptions.Add(option);
                        }
                        else
                        {
                            option = new ReferenceCategoryOption(ReferenceCategoryOptionsEnum.None, Properties.Resource.ReferenceCategoryOption_None);
                            referenceCategoryOptions.Add(option);
                        }
                    }
                    else if (this.selectedNumberOfCategoryOption != null)
                    {
                        // The bound is the enum value of the selected count, and each entry's type
                        // is the loop index cast back to ReferenceCategoryOptionsEnum. Example: a
                        // count whose value is 3 yields "Entity 1", "Entity 2" and "Entity 3",
                        // with types of value 1, 2 and 3.
                        for (int i = 1; i <= (int)this.selectedNumberOfCategoryOption.Type; i++)
                        {
                            ReferenceCategoryOption option = new ReferenceCategoryOption((ReferenceCategoryOptionsEnum)i, string.Format("Entity {0}", i));
                            this.referenceCategoryOptions.Add(option);
                        }
                    }

                }
                return referenceCategoryOptions;
            }
        }

        private ReferenceCategoryOption selectedReferenceCategoryOption;
        /// <summary>
        /// Accepts any value, including null or an entry not in ReferenceCategoryOptions, and
        /// leaves the other selections and lists untouched.
        /// </summary>
        public ReferenceCategoryOption SelectedReferenceCategoryOption
        {
            get { return selectedReferenceCategoryOption; }
            set
            {
                selectedReferenceCategoryOption = value;
                OnPropertyChanged("SelectedReferenceCategoryOption");
            }
        }

        private ObservableCollection<NumberOfCategoryOption> numberOfCategoryOptions;
        public ObservableCollection<NumberOfCategoryOption> NumberOfCategoryOptions
        {
            get
            {
                // Null while no contrast is selected. Filled only for Regression, with the eight
                // positions Two to Nine. For other types it stays an empty list.
                if ((this.numberOfCategoryOptions == null) && (this.SelectedCategoricalContrastOption != null))
                {
                    this.numberOfCategoryOptions = new ObservableCollection<NumberOfCategoryOption>();

                    if (this.analysisType == StatisticTypeEnum.Regression)
                    {
                        NumberOfCategoryOption option = new NumberOfCategoryOption(ReferenceCategoryOptionsEnum.Two, "Second");
                        this.numberOfCategoryOptions.Add(option);

                        option = new NumberOfCategoryOption(ReferenceCategoryOptionsEnum.Three, "Third");
                        this.numberOfCategoryOptions.Add(option);

                        option = new NumberOfCategoryOption(ReferenceCategoryOptionsEnum.Four, "Fourth");
                        this.numberOfCategoryOptions.Add(option);

                        option = new NumberOfCategoryOption(ReferenceCategoryOptionsEnum.Five, "Fifth");
                        this.numberOfCategoryOptions.Add(option);

                        option = new NumberOfCategoryOption(ReferenceCategoryOptionsEnum.Six, "Sixth");
                        this.numberOfCategoryOptions.Add(option);

                        option = new NumberOfCategoryOption(ReferenceCategoryOptionsEnum.Seven, "Seventh");
                        this.numberOfCategoryOptions.Add(option);

                        option = new NumberOfCategoryOption(ReferenceCategoryOptionsEnum.Eight, "Eighth");
                        this.numberOfCategoryOptions.Add(option);

                        option = new NumberOfCategoryOption(ReferenceCategoryOptionsEnum.Nine, "Ninth");
                        this.numberOfCategoryOptions.Add(option);

                        // Selecting inside the getter means the first read leaves Two selected,
                        // and the setter rebuilds the reference list for that count.
                        this.SelectedNumberOfCategoryOption = this.numberOfCategoryOptions.FirstOrDefault(); 
                    }
                }
                return this.numberOfCategoryOptions;
            }
        }

        private NumberOfCategoryOption selectedNumberOfCategoryOption;
        public NumberOfCategoryOption SelectedNumberOfCategoryOption
        {
            get { return selectedNumberOfCategoryOption; }
            set 
            {
                selectedNumberOfCategoryOption = value;
                this.OnPropertyChanged("SelectedNumberOfCategoryOption");

                // Same cache drop as the contrast setter, because under Regression the reference
                // list is derived from this count.
                this.referenceCategoryOptions = null;
                this.OnPropertyChanged("ReferenceCategoryOptions");

                // Regression keeps the previous reference by enum type when the rebuilt list still
                // contains it, and otherwise falls back to the first entry. Example: with the
                // reference at value 3 and a new count of value 2, the list holds values 1 and 2,
                // the lookup returns null, and "Entity 1" is chosen. During construction the
                // reference is still null, so this block is skipped.
                if ((analysisType == StatisticTypeEnum.Regression) && (ReferenceCategoryOptions != null) && (SelectedReferenceCategoryOption != null))
                {
                    ReferenceCategoryOptionsEnum tempName = this.SelectedReferenceCategoryOption.Type;
                    this.SelectedReferenceCategoryOption = ReferenceCategoryOptions.FirstOrDefault(option => option.Type == tempName);
                    if (this.SelectedReferenceCategoryOption == null)
                        this.SelectedReferenceCategoryOption = ReferenceCategoryOptions.FirstOrDefault();
                    OnPropertyChanged("SelectedReferenceCategoryOption");
                }

            }
        }

        #endregion

        /// <summary>
        /// The reference category as it goes into the syntax: the category's number, or First / Last / Default / None.
        /// </summary>
        public string RefCatString => SelectedReferenceCategoryOption == null ? string.Empty : SelectedReferenceCategoryOption.Type > ReferenceCategoryOptionsEnum.None && SelectedReferenceCategoryOption.Type < ReferenceCategoryOptionsEnum.Default ? ((int)SelectedReferenceCategoryOption.Type).ToString() : SelectedReferenceCategoryOption.Type.ToString();

        /// <summary>
        /// The number of categories as it goes into the syntax.
        /// </summary>
        public string NumOfCatsString => SelectedNumberOfCategoryOption == null ? string.Empty : ((int)SelectedNumberOfCategoryOption.Type).ToString();

        /// <summary>
        /// The variable's contrast as it goes into the syntax (the macros take the categorical variables themselves in their own list).
        /// </summary>
        public override string ToString()
        {
            // Yields the enum name of the selected contrast, such as "EffectCoding" or
            // "Indicator", or an empty string when none is selected.
            return SelectedCategoricalContrastOption == null ? string.Empty : SelectedCategoricalContrastOption.Type.ToString();
        }
    }
}
