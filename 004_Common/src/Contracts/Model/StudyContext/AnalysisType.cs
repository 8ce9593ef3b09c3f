/*
 * Holds the estimation parameters of one analysis type as text values, read-only after
 * construction, plus settable flags telling for which surveys the type is shown. The long
 * constructor takes all 21 values in a fixed order, and the copy constructor copies those 21
 * values from another instance. The flags are plain auto-properties that start false, and the copy
 * constructor does not copy them.
 */
using System.Collections.ObjectModel;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;

namespace LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext
{
    /// <summary>
    /// A container with standard estimation procedure parameters speficied by the MELSAREL.
    /// </summary>
    public class AnalysisType : ModelBase
    {
        /// <summary>
        /// Every parameter starts as an empty string, so the parameterless constructor yields an
        /// instance whose getters all return empty strings, never null.
        /// </summary>
        string _study = string.Empty;
        string _name = string.Empty;
        string _description = string.Empty;
        string _cvar = string.Empty;
        string _wgt = string.Empty;
        string _nrwgt = string.Empty;
        string _rwgt = string.Empty;
        string _jkzone = string.Empty;
        string _jkrep = string.Empty;
        string _rootpv = string.Empty;
        string _tailpv = string.Empty;
        string _npv = string.Empty;
        string _shrtcut = string.Empty;
        string _method = string.Empty;
        string _kfac = string.Empty;
        string _ndec = string.Empty;
        string _nomiss = string.Empty;
        string _viewcod = string.Empty;
        string _clean = string.Empty;
        string _strctry = string.Empty;
        string _Jk2Type = string.Empty;


        ObservableCollection<AnalysisType> _mergedTypes = new ObservableCollection<AnalysisType>();
        public AnalysisType()
        {

        }

        /// <summary>
        /// Copies only the 21 text values; the visibility flags and AdditionalInformation on the
        /// copy stay false. A null argument throws NullReferenceException.
        /// </summary>
        public AnalysisType(AnalysisType type)
        {
            _study = type.Study;
            _name = type.Name;
            _description = type.Description;
            _cvar = type.Cvar;
            _wgt = type.Wgt;
            _nrwgt = type.Nrwgt;
            _rwgt = type.Rwgt;
            _jkzone = type.Jkzone;
            _jkrep = type.JKrep;
            _rootpv = type.Rootpv;
            _tailpv = type.Tailpv;
            _npv = type.Npv;
            _shrtcut = type.Shrtcut;
            _method = type.Method;
            _kfac = type.Kfac;
            _ndec = type.Ndec;
            _nomiss = type.Nomiss;
            _viewcod = type.Viewcod;
            _clean = type.Clean;
            _strctry = type.Strctry;
            _Jk2Type = type.Jk2Type;
        }

        /// <summary>
        /// Arguments map by position only, and all are strings, so two swapped arguments compile
        /// and end up in the wrong properties. Passing null stores null and replaces the
        /// empty-string default.
        /// </summary>
        public AnalysisType(string study, string analysistypename, string description, string cvar, string wgt, string nrwgt, string rwgt,
        string jkzone, string jkrep, string rootpv, string tailpv, string npv, string shrtcut, string method, string kfac, string ndec,
        string nomiss, string viewcod, string clean, string strctry, string jk2Tpye)
        {
            _study = study;
            _name = analysistypename;
            _description = description;
            _cvar = cvar;
            _wgt = wgt;
            _nrwgt = nrwgt;
            _rwgt = rwgt;
            _jkzone = jkzone;
            _jkrep = jkrep;
            _rootpv = rootpv;
            _tailpv = tailpv;
            _npv = npv;
            _shrtcut = shrtcut;
            _method = method;
            _kfac = kfac;
            _ndec = ndec;
            _nomiss = nomiss;
            _viewcod = viewcod;
            _clean = clean;
            _strctry = strctry;
            _Jk2Type = jk2Tpye;
        }

        /// <summary>
        /// None of the parameter properties has a setter, so the values can be given only through a
        /// constructor.
        /// </summary>
        public string Study
        {
            get { return _study; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string Description
        {
            get { return _description; }
        }

        public string Cvar
        {
            get { return _cvar; }
        }

        public string Wgt
        {
            get { return _wgt; }
        }

        public string Nrwgt
        {
            get { return _nrwgt; }
        }

        public string Rwgt
        {
            get { return _rwgt; }
        }

        public string Jkzone
        {
            get { return _jkzone; }
        }

        public string JKrep
        {
            get { return _jkrep; }
        }

        public string Rootpv
        {
            get { return _rootpv; }
        }

        public string Tailpv
        {
            get { return _tailpv; }
        }

        public string Npv
        {
            get { return _npv; }
        }

        public string Shrtcut
        {
            get { return _shrtcut; }
        }

        public string Method
        {
            get { return _method; }
        }

        public string Kfac
        {
            get { return _kfac; }
        }

        public string Ndec
        {
            get { return _ndec; }
        }

        public string Nomiss
        {
            get { return _nomiss; }
        }

        public string Viewcod
        {
            get { return _viewcod; }
        }

        public string Clean
        {
            get { return _clean; }
        }

        public string Strctry
        {
            get { return _strctry; }
        }

        public string Jk2Type
        {
            get { return _Jk2Type; }
        }

        /// <summary>
        /// Whether the analysis type is offered for the grade 4, 8 and 12 surveys (NAEP), for other surveys of that study,
        /// and for the ELS 2017 eighth and tenth/twelfth grade surveys.
        /// </summary>
        public bool IsGrade4Visible { get; set; }

        public bool IsGrade8Visible { get; set; }

        public bool IsGrade12Visible { get; set; }

        /// <summary>
        /// Like the visibility flags above, this starts false, is set freely by callers and is not
        /// copied by the copy constructor.
        /// </summary>
        public bool AdditionalInformation { get; set; }

        public bool IsELS2017EighthVisible { get; set; }

        public bool IsELS2017TENTwelvethVisible { get; set; }
    }
}
