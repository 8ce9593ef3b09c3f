/*
 * Writes the R code for a combine step, which stacks the per-country SAS files of one file type
 * into a single master dataset. CreateScript reads each selected country's .sas7bdat file into its
 * own R object. It then calls merge_sas with the selected analysis variables and appends the same
 * optional filter and country label block as the other merge visitors. GetCountries and
 * GetVariables turn the FileType's selections into the text that the emitted R code needs.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.ObjectModel;

using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Processes;
using LANTENOR.IDBAnalyzer.Shared.BaseClasses;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.Contracts.Model;

namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.R
{
    /// <summary>
    /// Generates a R script for combining category
    /// <see cref="CombineProcessStep"/>
    /// <see cref="Processes"/>
    /// </summary>
    public class RCombineProcessVisitor : ScriptingProcessVisitor
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public RCombineProcessVisitor()
            : base()
        {
        }

        /// <summary>
        /// Generates the specific script
        /// </summary>
        /// <param name="ps">Process component</param>
        protected override void CreateScript(Processes.ProcessStep ps)
        {
            // ps must be a CombineProcessStep; otherwise step is null and the next line throws.
            CombineProcessStep step = ps as CombineProcessStep;
            // Study ID and survey ID are joined with no separator and later emitted unquoted
            // inside infiles=c(...).
            string type = step.FileType.Population.Survey.Study.ID + step.FileType.Population.Survey.ID;
            // Trim removes the trailing space that GetCountries adds after the last name.
            string countriesString = GetCountries(step.FileType).Trim();
            this.Script.Append("# Combine all the countries of the same type into a master dataset\r\n");
            // The space-separated names become a quoted R vector. For example, "aaa bbb" becomes
            // aaa", "bbb, and wrapped in c("...") this gives c("aaa", "bbb"). paste0 then adds
            // ".sas7bdat" to each name.
            this.Script.Append(string.Format("\r\nsetwd(\"{0}\")\r\ntemp <- paste0(c(\"{1}\"), \".sas7bdat\")\r\n",step.DataSourceDir.Replace('\\', '/'), countriesString.Replace(" ", "\", \"")));
            
            // Reads every file with data.io::read_sas and uses setNames to name each result after
            // its file. list2env then creates one global R object per country, named like the
            // file.
            this.Script.Append(string.Format("list2env(setNames(lapply(temp, data.io::read_sas), c(\"{0}\")), globalenv())\r\n", countriesString.Replace(" ", "\", \"")));
            this.Script.Append(string.Format("setwd(\"{0}\")\r\n", ProjectManager.Instance.MergeOutputDirectory.Replace('\\', '/')));
            this.Script.Append(string.Format("{0} <- merge_sas(", string.Format("\"{0}\"", step.Outfile)));
            // TYPE receives the comma-separated variable list from GetVariables, unquoted.
            this.Script.Append(string.Format("TYPE={0}, mm=0, source='', ", GetVariables(step.FileType)));
            this.Script.Append(string.Format("infiles=c({0}))", type));
            this.Script.Append("\r\n");

            // The flag is set only on the model's final step, so the filter and label lines appear
            // once.
            if (step.IncludeCountryLabelSection)
            {
                if (step.SelectedStudy == "Statistics for All" && !string.IsNullOrEmpty(step.FilterCondition))
                {
                    // R needs "==" for comparison inside subset(). The rewritten, uppercased
                    // condition stays on the step.
                    if (step.FilterCondition.Contains("="))
                        step.FilterCondition = step.FilterCondition.Replace("=", "==");

                    step.FilterCondition = step.FilterCondition.ToUpper();

                    Script.Append(string.Format(
                        "\r\n # Select the 2004 records. This is used as the basis to create the meta data \r\n " +
                        "setwd(\"{0}\")\r\n" +
                        "{1} <- subset({1} ,"
                            , ProjectManager.Instance.MergeOutputDirectory.Replace('\\', '/'), step.Outfile));
                    Script.Append(string.Format("({0}))\r\n ", step.FilterCondition));
                    Script.Append("\r\n #Just sorting a individual country-wise records\r\n ");
                    Script.Append("\r\n");
                }
                Script.Append("# Prepare country specific label section \r\n");
                Script.Append(string.Format("setwd(\"{0}\")\r\n", ProjectManager.Instance.MergeOutputDirectory.Replace('\\', '/')));
                // Sources the country script that defines Country40 and copies the result to a
                // variable named after the output file without its extension.
                Script.Append(string.Format("source(\"{0}\")\r\n{1} <- {2}\r\n", Shared.DPEngine.Provider.R.RCountryScriptFileProviderImp.FileName, Path.GetFileNameWithoutExtension(step.OutputFileName), step.Outfile));
                Script.Append(string.Format("setwd(\"{0}\")\r\n", ProjectManager.Instance.MergeOutputDirectory.Replace('\\', '/')));
                // Looks up each IDCNTRY in Country40$code to attach its label, removes Country40,
                // then stores the labels as a factor.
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
            return new Shared.DPEngine.Provider.R.RScript();
        }
        /// <summary>
        /// Constructs a string with all the selected countries - each separated by spaces
        /// </summary>
        /// <param name="filetype">Filetype in context</param>
        /// <returns>Selected countries string</returns>
        private string GetCountries(Contracts.Model.StudyContext.FileType filetype)
        {
            // Keeps the order of filetype.Countries. Each selected country adds its file name plus
            // one space, so the result ends with a trailing space, and no selection gives an empty
            // string.
            StringBuilder countries = new StringBuilder();
            foreach (Country c in filetype.Countries)
            {
                if (c.Selected)
                {
                    // The FileType maps the country ID to the base file name that the emitted
                    // script reads.
                    countries.Append(filetype.GetFilenameWithoutExtension(c.ID));
                    countries.Append(' ');
                }
            }
            return countries.ToString();
        }
        /// <summary>
        /// Constructs a list of the selected analysis variables, expanding variable groups
        /// </summary>
        /// <param name="filetype">Filetype in context</param>
        /// <returns>Selected variables string</returns>
        private string GetVariables(Contracts.Model.StudyContext.FileType filetype)
        {
            // Only variables that are both Selected and IsAnalysisVariable are emitted. Groups are
            // replaced by their members. For example, A plus a group G of B and C gives "A, "
            // NewLine "B, " NewLine "C" after trimming.
            StringBuilder sb = new StringBuilder();
            ObservableCollection<IDBFileVariable> vars = filetype.GetVariables();
            int count = vars.Count;
            foreach (IDBFileVariable dc in vars)
            {
                // Plain variables are written as their name, then ", " and a newline.
                if (dc.Selected && dc.IsAnalysisVariable && !(dc is IDBFileVariableGroup))
                {
                    sb.Append("" + dc.Name + "" + ", " + Environment.NewLine);
                }
                else if (dc.Selected && dc.IsAnalysisVariable && dc is IDBFileVariableGroup)
                {
                    // Variable groups need to be expanded. Each variable must be exported in the SAS dataset
                    foreach(IDBFileVariable file in (dc as IDBFileVariableGroup).VariableGroup)
                    {
                        sb.Append("" + file.Name + "" + ", " + Environment.NewLine);
                    }
                }
            }
            // Removes only the separator left after the last name. An empty selection gives an
            // empty string.
            return sb.ToString().TrimEnd(',', ' ', '\r', '\n');
        }
    }
}
