/*
 * Declares one operation that turns a list of country records into a script file written at a
 * given output path.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Xml.XPath;

using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;


namespace LANTENOR.IDBAnalyzer.Contracts.Interfaces
{
    public interface ICountryScriptFileProvider
    {
        /// <summary>
        /// The Country type is written fully qualified, naming the IDBContext model explicitly even
        /// though that namespace is also imported.
        /// </summary>
        void WriteCountryListScriptFile(List<LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext.Country> countryReferenceCollection, string outputPath);
    }
}
