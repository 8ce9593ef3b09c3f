/*
 * Backs a dialog where the user picks a study and then one of its surveys, using reference data
 * from the StudyReferenceContext singleton. Studies builds the study list lazily with a "<Please
 * select>" placeholder first and selects that placeholder. Choosing a study clears the cached
 * survey list and raises Surveys, so a bound view reloads the surveys for the new study. IDBID
 * joins the selected study's abbreviation with the selected survey ID, while IsStudySelected and
 * IsCycleVisible enable parts of the dialog depending on the study ID.
 */
namespace LANTENOR.IDBAnalyzer.AnalysisModule.ViewModels
{
    using global::LANTENOR.IDBAnalyzer.Contracts.Configuration;
    using global::LANTENOR.IDBAnalyzer.Contracts.Model;
    using global::LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
    using System.Collections.ObjectModel;
    using System.Linq;

    public partial class QuerySurveyContextDialogViewModel : ModelBase
    {        
        /// <summary>
        /// Cached lists; null means the matching getter rebuilds the list on its next read.
        /// </summary>
        private ObservableCollection<Study> studies;
        private ObservableCollection<Survey> surveys;
        /// <summary>
        /// Placeholders are created once, so the same instance and name are reused in every rebuilt
        /// list and in every comparison.
        /// </summary>
        private Study dummyListElementStudy;
        private Survey dummyListElementSurvey;
        /// <summary>
        /// Selections hold IDs, not display names.
        /// </summary>
        private string selectedStudy = string.Empty;
        private string selectedSurvey = string.Empty;
        private string idbId = string.Empty;

        public QuerySurveyContextDialogViewModel()
        {
        }

        public string SelectedStudy
        {
            get
            {
                return selectedStudy;
            }
            set
            {
                // Null is ignored, so a binding that pushes null keeps the previous selection.
                if (value != null)
                {
                    selectedStudy = value;
                    OnPropertyChanged("SelectedStudy");
                    OnPropertyChanged("IDBID");
                    // The cache is cleared before Surveys is raised, so the Surveys getter
                    // rebuilds the list for the new study and reselects its first entry.
                    surveys = null;
                    OnPropertyChanged("Surveys");
                    OnPropertyChanged("IsStudySelected");
                    OnPropertyChanged("IsCycleVisible");
                }
            }
        }

        public string SelectedSurvey
        {
            get
            {
                return selectedSurvey;
            }
            set
            {
                if (value != null)
                {
                    selectedSurvey = value;
                    OnPropertyChanged("SelectedSurvey");
                    // Here surveys is already built, so raising Surveys only makes the view read
                    // the cached list again.
                    OnPropertyChanged("Surveys");
                    OnPropertyChanged("IsStudySelected");
                }
            }
        }

        public string IDBID
        {
            get
            {
                // The getter recomputes on every read, e.g. abbreviation "AB" and survey ID "X1"
                // give "ABX1". If no study matches, FirstOrDefault yields null, which string
                // concatenation treats as empty, leaving only the survey ID.
                idbId = StudyReferenceContext.GetInstance().StudiesReference.Where(IsSelectedStudy).Select(study => study.AnalysisTypesAbbreviation).FirstOrDefault() + SelectedSurvey;
                return idbId;
            }
        }

        public ObservableCollection<Study> Studies
        {
            get
            {
                if (studies == null)
                {
                    // Ordered with Study's default comparer.
                    studies = new ObservableCollection<Study>(StudyReferenceContext.GetInstance().StudiesReference.OrderBy(study => study));
                    if (studies.Count > 0)
                    {
                        // The placeholder is added only when reference data exists. Selecting it
                        // goes through the SelectedStudy setter, which also resets the survey
                        // list.
                        studies.Insert(0, DummyListElementStudy);
                        SelectedStudy = studies[0].ID;
                        OnPropertyChanged("SelectedStudy");
                        OnPropertyChanged("IDBID");
                        OnPropertyChanged("IsStudySelected");
                    }
                }
                return studies;
            }
        }

        public ObservableCollection<Survey> Surveys
        {
            get
            {
                // With no study ID set and no cache, the getter returns null.
                if (surveys == null && SelectedStudy != null && SelectedStudy != string.Empty)
                {
                    surveys = new ObservableCollection<Survey>();
                    surveys = new ObservableCollection<Survey>(StudyReferenceContext.GetInstance().StudiesReference.Where(IsSelectedStudy).FirstOrDefault().Surveys);
                    // For PIRLS only, surveys without an ID are dropped and an "All cycles" entry
                    // is added whose ID is left at the Survey default.
                    if (selectedStudy == "PIRLS")
                    {
                        surveys = new ObservableCollection<Survey>(surveys.Where(IncludeSurvey));
                        Survey survey = new Survey();
                        survey.Name = "All cycles";
                        surveys.Insert(0, survey);
                    }
                    if (surveys.Count > 0)
                    {
                        // The check is by name, so the placeholder is never added twice. For PIRLS
                        // the final order is placeholder, "All cycles", then the filtered surveys.
                        if (!surveys.Where(IsDummySurvey).Any())
                        {
                            surveys.Insert(0, DummyListElementSurvey);
                        }
                        SelectedSurvey = surveys[0].ID;
                        OnPropertyChanged("SelectedSurvey");
                        OnPropertyChanged("IDBID");
                    }
                }
                return surveys;
            }
            set
            {
                surveys = value;
                OnPropertyChanged("Surveys");
            }
        }

        public Study DummyListElementStudy
        {
            get
            {
                if (dummyListElementStudy == null)
                {
                    dummyListElementStudy = new Study();
                    dummyListElementStudy.Name = "<Please select>";
                }
                return dummyListElementStudy;
            }
        }

        public Survey DummyListElementSurvey
        {
            get
            {
                if (dummyListElementSurvey == null)
                {
                    dummyListElementSurvey = new Survey();
                    dummyListElementSurvey.Name = "<Please select>";
                }
                return dummyListElementSurvey;
            }
        }

        public bool IsStudySelected
        {
            get
            {
                // TIMSS also needs a survey other than the placeholder. Any other study counts as
                // selected once its ID differs from the placeholder's.
                return (selectedStudy != DummyListElementStudy.ID && selectedStudy == "TIMSS" && selectedSurvey != DummyListElementSurvey.ID)
                    || (selectedStudy != "TIMSS" && selectedStudy != DummyListElementStudy.ID);
            }
        }

        public bool IsCycleVisible
        {
            get
            {
                return selectedStudy != DummyListElementStudy.ID
                    && (selectedStudy == "TIMSS" || selectedStudy == "PIRLS" || selectedStudy == "ICCS");
            }
        }

        private bool IsSelectedStudy(Study study)
        {
            return study.ID == SelectedStudy;
        }

        private bool IncludeSurvey(Survey survey)
        {
            return !string.IsNullOrEmpty(survey.ID);
        }

        private bool IsDummySurvey(Survey survey)
        {
            // Matches by name rather than by instance.
            return survey.Name == DummyListElementSurvey.Name;
        }
    }
}
