/*
 * Writes an SPSS VALUE LABELS command for IDCNTRY to CountryLabels.sps in the output folder,
 * replacing any earlier file, with one line per country that pairs its ISO code with its name in
 * list order, and ends the command with a period.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS
{
    /// <summary>
    /// Writes the country labels of the selected countries as SPSS syntax: VALUE LABELS of IDCNTRY.
    /// </summary>
    public class SpssCountryScriptFileProviderImp : ICountryScriptFileProvider
    {
        public const string FileName = "CountryLabels.sps";

        public void WriteCountryListScriptFile(List<Country> countryReferenceCollection, string outputPath)
        {
            StringBuilder script = new StringBuilder("VALUE LABELS IDCNTRY");
            foreach (Country country in countryReferenceCollection)
            {
                // A double quote in a name is doubled, SPSS's escape inside a quoted string; lines
                // are separated by CRLF.
                script.AppendFormat("\r\n  {0} \"{1}\"", country.ISO, country.Name.Replace("\"", "\"\""));
            }
            script.Append(".\r\n");
            File.WriteAllText(Path.Combine(outputPath, FileName), script.ToString());
        }
    }
}
