/*
 * Benchmark macro that stores the benchmark list and display options passed to its constructor.
 * SortBenchmarks turns the user's benchmark string into a sorted list whose format depends on the
 * selected data provider. BuildScript is empty here.
 */
using System;
using System.Text;
using System.Globalization;
using System.Linq;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model;


namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros
{
    public class JB_BenchmarksMacro : AnalyzeMacro
    {
        protected bool _notClassifiedCases;
        protected bool _showGraphs;
        protected string _Benchmarks;
        protected bool _isComputeWithinBenchmarksChecked;
        public JB_BenchmarksMacro(IDBMergeFile mfile, bool exludMissings, bool notClassifiedCases,
        string benchmarks, string outputFile, string workingDirectory, string nbrOfDecimals, bool showGraphs, bool isComputeWithinBenchmarksChecked)
            : base(mfile, exludMissings, outputFile, workingDirectory, nbrOfDecimals)
        {
            _Benchmarks = benchmarks;
            _notClassifiedCases = notClassifiedCases;
            _showGraphs = showGraphs;
            _isComputeWithinBenchmarksChecked = isComputeWithinBenchmarksChecked;
        }



        /// <summary>
        /// This shorter overload leaves the not-classified, graph and within-benchmark flags false,
        /// and leaves the output settings empty.
        /// </summary>
        public JB_BenchmarksMacro(IDBMergeFile mfile, bool exludMissings,string benchmarks)
            :base(mfile,exludMissings)
        {
            _Benchmarks = benchmarks;
        }


        /// <summary>
        /// Parses each token with the current culture, sorts ascending, writes the values back and
        /// turns every comma into a dot. In a comma-decimal culture, "625 400 475,5" becomes "400
        /// 475.5 625 ". For SPSS the spaces become commas and the trailing one is cut, giving
        /// "400,475.5,625". Non-numeric tokens throw FormatException. The SPSS branch needs at
        /// least one benchmark for Substring to succeed.
        /// </summary>
        protected string SortBenchmarks()
        {
            string retvalue;
            string[] benchmarks;
            int i;
            float[] tmpBenchmarks;
            StringBuilder sb;
            int counter;

            NumberFormatInfo df = System.Globalization.CultureInfo.CurrentCulture.NumberFormat;

            benchmarks = _Benchmarks.Trim().Split(' ');
            //remove empty strings
            benchmarks = benchmarks.Where(vartoAdd => vartoAdd != string.Empty).ToArray();
            tmpBenchmarks = new float[benchmarks.Length];


            for (counter = 0; counter < benchmarks.Length; counter++)
            {
                tmpBenchmarks[counter] = float.Parse(benchmarks[counter], df);
            }

            Array.Sort(tmpBenchmarks);
            sb = new StringBuilder();
            for (i = 0; i < tmpBenchmarks.Length; i++)
            {
                sb.Append(Convert.ToString(tmpBenchmarks[i]) + " ");
            }
            sb.Replace(',', '.');

            if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == Contracts.Properties.Resource.DataProvider_SPSS)
            {
                retvalue = sb.ToString();
                retvalue = retvalue.Replace(' ', ',');
                retvalue = retvalue.Substring(0, retvalue.Length - 1);
                // remove the last , if we are generating SPSS scripts
                return retvalue;
            }
            else
            return sb.ToString();
        }

        protected override void BuildScript()
        {
        }
    }
}
