/*
 * Holds the settings for a group-difference-by-performance analysis: the raw cut-point text and
 * three option flags. It adds SortCutPoints, which turns the space-separated cut-point text into
 * an ascending, dot-decimal list for SPSS syntax. The constructor passes the shared arguments to
 * AnalyzeMacro and keeps the rest in protected fields.
 */
using System;
using System.Text;
using System.Linq;
using System.Globalization;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SPSSMacros
{
    public class JB_DifByPerformanceMacro : AnalyzeMacro
    {
        /// <summary>
        /// The unparsed, space-separated cut-point text given to the constructor; SortCutPoints
        /// reads it.
        /// </summary>
        protected string _cutPoints;
        protected bool _isTwoGroupsChecked;
        protected bool _isReportCasesWithMissingsChecked;
        protected bool _showGraphs;
        #region Constructors
        public JB_DifByPerformanceMacro(
            IDBMergeFile mfile, 
            bool exludMissings, 
            bool isTwoGroupsChecked, 
            bool isReportCasesWithMissingsChecked, 
            bool showGraps, 
            string cutpoints, 
            string outputFile, 
            string workingDirectory, 
            string nbrOfDecimals)
            : base(mfile, exludMissings, outputFile, workingDirectory, nbrOfDecimals)
        {
            _cutPoints = cutpoints;
            _isTwoGroupsChecked = isTwoGroupsChecked;
            _isReportCasesWithMissingsChecked = isReportCasesWithMissingsChecked;
            _showGraphs = showGraps;
        }
        #endregion 
        #region Methods
        /// <summary>
        /// Trims, splits on spaces and drops empty entries, then parses each entry as a float with
        /// the current culture and sorts ascending. It rejoins the values with a trailing space and
        /// turns commas into dots. For example, "20 5,5 10" under a comma-decimal culture becomes
        /// "5.5 10 20 ". An unparsable entry makes float.Parse throw FormatException, and blank
        /// input returns "".
        /// </summary>
        protected string SortCutPoints()
        {
            string[] aarrCutPointsStr;
            int aiCutPointsPossition;
            float[] aCutPointsFloatIntArray;
            int aiCutPointsInt;
            StringBuilder tempCutpoints;
            NumberFormatInfo nfi = System.Globalization.CultureInfo.CurrentCulture.NumberFormat;

            aarrCutPointsStr = _cutPoints.Trim().Split(' ');

            aarrCutPointsStr = (from s in aarrCutPointsStr where s != string.Empty select s).ToArray();

            aCutPointsFloatIntArray = new float[aarrCutPointsStr.Length];

            for (aiCutPointsPossition = 0; aiCutPointsPossition < aarrCutPointsStr.Length; aiCutPointsPossition++)
            {
                aCutPointsFloatIntArray[aiCutPointsPossition] = float.Parse(aarrCutPointsStr[aiCutPointsPossition], nfi);
            }

            System.Array.Sort(aCutPointsFloatIntArray);
            tempCutpoints = new StringBuilder();
            for (aiCutPointsInt = 0; aiCutPointsInt < aCutPointsFloatIntArray.Length; aiCutPointsInt++)
            {
                // Convert.ToString formats with the current culture, so a comma decimal can appear
                // here. The Replace below turns it into a dot.
                tempCutpoints.Append(Convert.ToString(aCutPointsFloatIntArray[aiCutPointsInt]) + " ");
            }
            tempCutpoints.Replace(',', '.');
            return tempCutpoints.ToString();
        }
        #endregion 
        #region Overrides
        protected override void BuildScript()
        {

        }
        #endregion 

    }
}
