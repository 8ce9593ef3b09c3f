using System.Collections.Generic;
using System.IO;
using System.Linq;

using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.R
{
    /// <summary>
    /// Writes the country labels of the selected countries as R code: the data frame Country40 (code, labels)
    /// that the R merge scripts match with IDCNTRY.
    /// </summary>
    public class RCountryScriptFileProviderImp : ICountryScriptFileProvider
    {
        public const string FileName = "Country40.R";

        public void WriteCountryListScriptFile(List<Country> countryReferenceCollection, string outputPath)
        {
            string codes = string.Join(", ", countryReferenceCollection.Select(c => c.ISO.ToString()));
            string labels = string.Join(", ", countryReferenceCollection.Select(c => "\"" + c.Name.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""));
            File.WriteAllText(Path.Combine(outputPath, FileName),
                string.Format("Country40 <- data.frame(code = c({0}), labels = c({1}), stringsAsFactors = FALSE)\n", codes, labels));
        }
    }
}
