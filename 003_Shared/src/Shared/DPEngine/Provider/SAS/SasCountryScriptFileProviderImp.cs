/*
 * Writes a SAS PROC FORMAT step to CountryLabels.sas in the output folder, replacing any earlier
 * file, with one VALUE entry per country in list order that maps its ISO code to its name; an
 * empty list still yields a valid step with an empty format.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SAS
{
    /// <summary>
    /// Writes the country labels of the selected countries as a SAS format: PROC FORMAT VALUE CountryID.
    /// </summary>
    public class SasCountryScriptFileProviderImp : ICountryScriptFileProvider
    {
        public const string FileName = "CountryLabels.sas";

        public void WriteCountryListScriptFile(List<Country> countryReferenceCollection, string outputPath)
        {
            StringBuilder script = new StringBuilder("PROC FORMAT;\n  VALUE CountryID");
            foreach (Country country in countryReferenceCollection)
            {
                // A double quote in a name is doubled, which is SAS's escape inside a quoted
                // string, so a name containing one quote keeps it as one character.
                script.AppendFormat("\n    {0} = \"{1}\"", country.ISO, country.Name.Replace("\"", "\"\""));
            }
            script.Append(";\nRUN;\n");
            File.WriteAllText(Path.Combine(outputPath, FileName), script.ToString());
        }
    }
}
