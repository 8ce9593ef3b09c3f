/*
 * Writes the R code for one attribute merge step, which joins two previously produced datasets on
 * one or more key columns into a new named object. CreateScript turns the space-separated MergeBy
 * keys into an R "by" argument, then appends setwd, infiles and merge() lines to the shared
 * Script. When the step has been marked as the last one, it also appends an optional filter and
 * the country label block. Factory supplies RScript as the concrete Script product.
 */
using System.IO;

using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Processes;
using LANTENOR.IDBAnalyzer.Shared.BaseClasses;
using LANTENOR.IDBAnalyzer.Contracts.Model;


namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.R
{
    /// <summary>
    /// Generates the R script for the attribute merge
    /// <see cref="AtttributeMergeProcessStep"/>
    /// </summary>
    public class RAttributeMergeProcessVisitor : ScriptingProcessVisitor
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public RAttributeMergeProcessVisitor()
            : base()
        {
        }

        /// <summary>
        /// Generates the script
        /// </summary>
        /// <param name="ps">ProcessComponent</param>
        protected override void CreateScript(Processes.ProcessStep ps)
        {
            // The step must be an AtttributeMergeProcessStep; any other type makes step null and
            // the first member access throws.
            AtttributeMergeProcessStep step = ps as AtttributeMergeProcessStep;

            string mergeString;

            // Keys are uppercased and quoted. For example, MergeBy "idcntry" gives "IDCNTRY", and
            // "idschool idcntry" gives c("IDSCHOOL", "IDCNTRY"), which R's merge accepts as its by
            // argument.
            string[] mergeAttributes = step.MergeBy.Split(' ');
            mergeString = string.Empty;
            if (mergeAttributes.Length == 1)
            {
                mergeString = string.Format("\"{0}\"", mergeAttributes[0].ToUpper());
            }
            else
            {
                foreach (string att in mergeAttributes)
                {
                    mergeString += mergeString.Length == 0 ? "c(\"" : ", \"";
                    mergeString += att.ToUpper();
                    mergeString += "\"";
                }
                mergeString += ")";
            }

            this.Script.Append("# merge attributes\r\n");
            this.Script.Append(string.Format("setwd(\"{0}\")\r\n", ProjectManager.Instance.MergeOutputDirectory.Replace('\\', '/')));
            // Builds a two-element R character vector holding the object names File1 and File2,
            // which the following merge line reads by position.
            this.Script.Append(string.Format("infiles <- c({0})\r\n", string.Format("{0}, {1}", string.Format("\"{0}\"", step.File1), string.Format("\"{0}\"", step.File2))));
            this.Script.Append(string.Format("setwd(\"{0}\")\r\n", ProjectManager.Instance.MergeOutputDirectory.Replace('\\', '/')));
            // get() looks up the R objects named in infiles. Assigning to the quoted Outfile
            // string creates an R variable with that name.
            this.Script.Append(string.Format("{0} <- merge(get(infiles[1]), get(infiles[2]), ", string.Format("\"{0}\"", step.Outfile)));
            this.Script.Append(string.Format("by={0})\r\n", mergeString));
            this.Script.Append("\r\n");

            // BuildProcessModel sets this flag only on the final step of the model, so the label
            // block is emitted once per script.
            if (step.IncludeCountryLabelSection)
            {
                if (step.SelectedStudy=="Statistics for All" && !string.IsNullOrEmpty(step.FilterCondition))
                {
                    // R compares with "==", so "=" is rewritten before the condition goes into
                    // subset(). The step's FilterCondition keeps the rewritten, uppercased text
                    // afterwards.
                    if (step.FilterCondition.Contains("="))
                        step.FilterCondition = step.FilterCondition.Replace("=", "==");

                    step.FilterCondition =step.FilterCondition.ToUpper(); 

                    Script.Append(string.Format(
                        "\r\n # Select the 2004 records. This is used as the basis to create the meta data \r\n " +
                        "setwd(\"{0}\")\r\n" +
                        "{1} <- subset({1} ,"
                            ,ProjectManager.Instance.MergeOutputDirectory.Replace('\\', '/'), step.Outfile));
                    Script.Append(string.Format("({0}))\r\n ", step.FilterCondition));
                    Script.Append("\r\n #Just sorting a individual country-wise records\r\n ");
                    Script.Append("\r\n");
                }
                Script.Append("# Prepare country specific label section \r\n");
                Script.Append(string.Format("setwd(\"{0}\")\r\n", ProjectManager.Instance.MergeOutputDirectory.Replace('\\', '/')));
                // Sources the country script file, which provides the Country40 table used below.
                // It also copies the merged object to a variable named after the output file
                // without its extension.
                Script.Append(string.Format("source(\"{0}\")\r\n{1} <- {2}\r\n", Shared.DPEngine.Provider.R.RCountryScriptFileProviderImp.FileName, Path.GetFileNameWithoutExtension(step.OutputFileName), step.Outfile));
                Script.Append(string.Format("setwd(\"{0}\")\r\n", ProjectManager.Instance.MergeOutputDirectory.Replace('\\', '/')));
                // match() finds each row's IDCNTRY in Country40$code and picks the label at that
                // position. Country40 is then removed and the labels are stored again as a factor.
                Script.Append(string.Format("{0}$COUNTRYLABEL40 <- Country40$labels[match({0}$IDCNTRY, Country40$code)]\r\n" +
                    "rm(Country40)\r\n" +
                    "{0}$COUNTRYLABEL <- factor({0}$COUNTRYLABEL40)\r\n", Path.GetFileNameWithoutExtension(step.OutputFileName)));
            }
        }
        /// <summary>
        /// Factory method to create concrete product
        /// </summary>
        /// <returns>RScript</returns>
        protected override LANTENOR.IDBAnalyzer.Shared.BaseClasses.Script Factory()
        {
            // Returns a new RScript, so this visitor's product is an R script.
            return new Shared.DPEngine.Provider.R.RScript();
        }
    }
}
