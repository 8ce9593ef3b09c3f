/*
 * Percentile macro that stores the percentile list and the graph flag. SortPercentiles turns the
 * user's list into sorted integers formatted for the selected data provider. BuildScript is empty
 * here.
 */
using System;
using System.Text;
using System.Linq;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros
{
    public class JB_PercentilesMacro : AnalyzeMacro
    {

        protected string _Percentiles;
        protected bool _showGraphs;

        public JB_PercentilesMacro(IDBMergeFile mfile, bool exludMissings, string percentiles,
       string outputFile, string workingDirectory, string nbrOfDecimals, bool showGraphs)
           : base(mfile, exludMissings, outputFile, workingDirectory, nbrOfDecimals)
        {
            _Percentiles = percentiles;
            _showGraphs = showGraphs;
            ShowGraphs = showGraphs;
        }


        /// <summary>
        /// Rewrites _Percentiles itself, replacing ".." with spaces, so later calls see the space
        /// form. Example: "75..25 50" gives ints 25, 50, 75. For SPSS this becomes "25..50..75";
        /// otherwise it becomes "25 50 75 " with a trailing space. Non-integer tokens throw
        /// FormatException. The SPSS branch needs at least one percentile for Substring to succeed.
        /// </summary>
        protected string SortPercentiles()
        {
            _Percentiles = _Percentiles.Replace("..", " ");
            string[] percs;
            int i;
            StringBuilder sb;

            /*Split all the percentiles based on whitespace*/
            percs = _Percentiles.Trim().Split(' ');
            
            //remove empty strings
            percs = percs.Where(vartoAdd => vartoAdd != string.Empty).ToArray();

            int[] tmpPercs = new int[percs.Length];
            for (i = 0; i < percs.Length; i++)
            {
                tmpPercs[i] = int.Parse(percs[i]);
            }

            /*sort the percentiles in ascending order*/
            Array.Sort(tmpPercs);


            sb = new StringBuilder();
            if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == Contracts.Properties.Resource.DataProvider_SPSS)
            {
                for (i = 0; i < tmpPercs.Length; i++)
                {
                    sb.Append(Convert.ToString(tmpPercs[i]) + "..");
                }
                // remove the trailing separator, as spss wont allow it
                return sb.ToString().Substring(0, sb.ToString().Length - 2);
            }
            else
            {
                for (i = 0; i < tmpPercs.Length; i++)
                {
                    sb.Append(Convert.ToString(tmpPercs[i]) + " ");
                }
                return sb.ToString();
            }
        }

        protected override void BuildScript()
        {
        }        
    }
}
