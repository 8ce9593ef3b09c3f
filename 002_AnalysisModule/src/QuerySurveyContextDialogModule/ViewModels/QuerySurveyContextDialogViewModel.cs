namespace LANTENOR.IDBAnalyzer.AnalysisModule.ViewModels
{
    using global::LANTENOR.IDBAnalyzer.Contracts.Configuration;
    using global::LANTENOR.IDBAnalyzer.Contracts.Model;
    using global::LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
    using System.Collections.ObjectModel;
    using System.Linq;

    public partial class QuerySurveyContextDialogViewModel : ModelBase
    {        
        private ObservableCollection<Study> studies;
        private ObservableCollection<Survey> surveys;
        private Study dummyListElementStudy;
        private Survey dummyListElementSurvey;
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
                if (value != null)
                {
                    selectedStudy = value;
                    OnPropertyChanged(c.bf(1436717049));
                    OnPropertyChanged(c.bf(1436717029));
                    surveys = null;
                    OnPropertyChanged(c.bf(1436716827));
                    OnPropertyChanged(c.bf(1436716809));
                    OnPropertyChanged(c.bf(1436716855));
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
                    OnPropertyChanged(c.bf(1436716834));
                    OnPropertyChanged(c.bf(1436716827));
                    OnPropertyChanged(c.bf(1436716809));
                }
            }
        }

        public string IDBID
        {
            get
            {
                idbId = SelectedStudy + SelectedSurvey;
                return idbId;
            }
        }

        public ObservableCollection<Study> Studies
        {
            get
            {
                if (studies == null)
                {
                    studies = new ObservableCollection<Study>(StudyReferenceContext.GetInstance().StudiesReference.OrderBy(study => study));
                    if (studies.Count > 0)
                    {
                        studies.Insert(0, DummyListElementStudy);
                        SelectedStudy = studies[0].ID;
                        OnPropertyChanged(c.bf(1436717049));
                        OnPropertyChanged(c.bf(1436741420));
                        OnPropertyChanged(c.bf(1436716809));
                    }
                }
                return studies;
            }
        }

        public ObservableCollection<Survey> Surveys
        {
            get
            {
                if (surveys == null && SelectedStudy != null && SelectedStudy != string.Empty)
                {
                    surveys = new ObservableCollection<Survey>();
                    surveys = StudyReferenceContext.GetInstance().StudiesReference.Where(IsSelectedStudy).FirstOrDefault().Surveys;
                    if (selectedStudy == c.bf(1436737750))
                    {
                        surveys = new ObservableCollection<Survey>(surveys.Where(IncludeSurvey));
                        Survey survey = new Survey();
                        survey.Name = c.bf(1436716873);
                        surveys.Insert(0, survey);
                    }
                    if (surveys.Count > 0)
                    {
                        if (!surveys.Where(IsDummySurvey).Any())
                        {
                            surveys.Insert(0, DummyListElementSurvey);
                        }
                        SelectedSurvey = surveys[0].ID;
                        OnPropertyChanged(c.bf(1436716834));
                        OnPropertyChanged(c.bf(1436741420));
                    }
                }
                return surveys;
            }
            set
            {
                surveys = value;
                OnPropertyChanged(c.bf(1436716827));
            }
        }

        public Study DummyListElementStudy
        {
            get
            {
                if (dummyListElementStudy == null)
                {
                    dummyListElementStudy = new Study();
                    dummyListElementStudy.Name = c.bf(1436716913);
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
                    dummyListElementSurvey.Name = c.bf(1436716913);
                }
                return dummyListElementSurvey;
            }
        }

        public bool IsStudySelected
        {
            get
            {
                return (selectedStudy != DummyListElementStudy.ID && selectedStudy == c.bf(1436738592) && selectedSurvey != DummyListElementSurvey.ID)
                    || (selectedStudy != c.bf(1436738592) && selectedStudy != DummyListElementStudy.ID);
            }
        }

        public bool IsCycleVisible
        {
            get
            {
                return selectedStudy != DummyListElementStudy.ID
                    && (selectedStudy == c.bf(1436738592) || selectedStudy == c.bf(1436737750) || selectedStudy == c.bf(1436738648));
            }
        }

        private bool IsSelectedStudy(Study study)
        {
            return study.ID == SelectedStudy;
        }

        private bool IsDummySurvey(Survey survey)
        {
            return survey.Name == DummyListElementSurvey.Name;
        }
    }
}
