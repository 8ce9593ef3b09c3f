/*
 * Models a survey of a study and the populations under it, built in one of two ways. The
 * configuration constructor reads the survey's population rows and adds one Population per row,
 * each given this survey as its parent, so study, survey and population link both ways. The
 * file-type constructor copies the identity of the reference survey that the file type's
 * population belongs to and holds just one Population built for that file. Name and Selected
 * report their changes through OnPropertyChanged.
 */
using LANTENOR.IDBAnalyzer.Contracts.Configuration;
using System.Collections.ObjectModel;

namespace LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext
{
    public class Survey : ModelBase
    {
        #region fields
        private Study _study = null;
        private string _ID = string.Empty;
        private string _IDAlt = string.Empty;
        private string _name = string.Empty;
        private bool _selected = false;
        private ObservableCollection<Population> _populations = new ObservableCollection<Population>();
        #endregion

        #region constructor
        /// <summary>
        /// Leaves a null Study, empty strings and no populations.
        /// </summary>
        public Survey()
        {
        }

        /// <summary>
        /// Reference survey, read from the study configuration.
        /// </summary>
        public Survey(Study study, string id, string name, string idAlt, StudiesConfiguration configuration)
        {
            _study = study;
            _ID = id;
            _name = name;
            _IDAlt = idAlt;

            // Rows are looked up by the parent study's ID and this survey's ID; columns 0 and 1 of
            // each row go to the Population, and no rows leave Populations empty.
            string[,] populations = configuration.GetPopulations(study.ID, id);
            for (int i = 0; i < populations.GetLength(0); i++)
            {
                _populations.Add(new Population(this, populations[i, 0], populations[i, 1], configuration));
            }
        }

        /// <summary>
        /// Survey of an IDB: a copy of the reference survey of the file type that holds the file's population only.
        /// </summary>
        public Survey(Study study, FileType ft, string filename)
        {
            // Selected is not copied and starts false.
            Survey reference = ft.Population.Survey;
            _study = study;
            _ID = reference.ID;
            _IDAlt = reference.IDAlt;
            _name = reference.Name;
            _populations.Add(new Population(this, ft, filename));
        }
        #endregion

        #region public properties
        public Study Study
        {
            get { return _study; }
        }

        public string ID
        {
            get { return _ID; }
        }

        /// <summary>
        /// Alternate survey ID of the data files (empty if there is none).
        /// </summary>
        public string IDAlt
        {
            get { return _IDAlt; }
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

        public ObservableCollection<Population> Populations
        {
            get { return _populations; }
        }
        #endregion
    }
}
