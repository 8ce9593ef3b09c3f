/*
 * Runs the SPSS, SAS and R data processing engines on small fixture files. Each engine is started
 * as a whole and used through the provider interfaces it implements. The tests read the same
 * variables, labels and cases from several encodings of one data set. They check that a failed
 * read sets the error state and a later successful read clears it. They also write the country
 * label scripts of each package, and the R script is sourced through Rscript to check its lookup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Shared.DPEngine;
using Xunit;

namespace IDBAnalyzer.Tests
{
    /// <summary>
    /// The data providers through the engines as MainModuleViewModel starts them. Data/students.* were written
    /// by R with haven (Data/students.R): three students of two countries; students_rle/_rdc.sas7bdat hold the
    /// same rows compressed (Data/compress_sas.py).
    /// </summary>
    public class ProviderTests
    {
        static DataProcessingEngine Start(string package)
        {
            // Any package string other than "SPSS" or "SAS" gives the R engine.
            DataProcessingEngine engine = package == "SPSS" ? new SpssDataProcessingEngine()
                : package == "SAS" ? (DataProcessingEngine)new SasDataProcessingEngine() : new RDataProcessingEngine();
            engine.Start();
            return engine;
        }

        static string Data(string file)
        {
            // Fixtures are resolved under Data next to the test assembly, so they must be copied
            // to the output folder.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", file);
        }

        [Theory]
        [InlineData("SPSS", "students.sav", "A")]
        [InlineData("SPSS", "students_none.sav", "A")]
        [InlineData("SPSS", "students_zsav.sav", "A")]
        [InlineData("SAS", "students.sas7bdat", "$")]
        [InlineData("SAS", "students_rle.sas7bdat", "$")]
        [InlineData("SAS", "students_rdc.sas7bdat", "$")]
        [InlineData("R", "students.RData", "character")]
        public void ReadsVariablesLabelsAndCases(string package, string file, string stringType)
        {
            DataProcessingEngine engine = Start(package);
            IMetaDataProvider meta = engine;
            IDataProvider data = engine;
            // The source is set on both interfaces because each one reads the file through its own
            // call.
            meta.SetDataSource(Data(file));
            data.SetDataSource(Data(file));

            // Row i holds the name in column 0 and the label in column 1, in file order.
            string[,] variables = meta.GetVariables(true);
            Assert.Equal(new[] { "IDCNTRY", "IDSTUD", "ASBG01", "IDBID" }, Enumerable.Range(0, variables.GetLength(0)).Select(i => variables[i, 0]));
            Assert.Equal(new[] { "Country ID", "Student ID", "Sex of students", "IDB identifier" }, Enumerable.Range(0, variables.GetLength(0)).Select(i => variables[i, 1]));
            // An absent variable gives null, not an exception.
            Assert.Null(meta.GetVariableInfo("IDSCHOOL"));
            // The lookup ignores case: "idbid" finds IDBID.
            IVariableInfo idbid = meta.GetVariableInfo("idbid");
            // Each package reports string variables with its own type code: "A", "$" or
            // "character".
            Assert.Equal(stringType, idbid.Format.Type);
            if (package != "SAS")   // a .sas7bdat holds no value labels or missing values
            {
                IVariableInfo sex = meta.GetVariableInfo("ASBG01");
                Assert.Equal(new[] { "Girl", "Boy", "Omitted" }, sex.ValueInfo.Labels);
                Assert.Equal(new object[] { 1.0, 2.0, 9.0 }, sex.ValueInfo.Values);
                Assert.Equal(new object[] { 9.0 }, sex.MissingValueInfo.Values);
            }
            Assert.Equal(3, data.GetObservationCount());
            // Case numbers start at 1, and the value is the first element of the returned array.
            Assert.Equal("TIMSS2023", data.GetData(idbid, 1)[0].ToString());
            // Numeric values come back as double, so the expected value is 40102.0, not 40102.
            Assert.Equal(40102.0, data.GetData(meta.GetVariableInfo("IDSTUD"), 3)[0]);
        }

        [Theory]
        [InlineData("SPSS", "students.sav")]
        [InlineData("SAS", "students.sas7bdat")]
        [InlineData("R", "students.RData")]
        public void RefusesAFileItCannotRead(string package, string readable)
        {
            DataProcessingEngine engine = Start(package);
            Assert.ThrowsAny<Exception>(() => ((IMetaDataProvider)engine).TestDataSource(Data("students.R")));
            Assert.ThrowsAny<Exception>(() => ((IMetaDataProvider)engine).TestDataSource(Data("none.sav")));
            // The error stays set after both failing reads.
            Assert.True(((IErrorProvider)engine).HasErrors());

            // the error is that of the last file read: a file read after it clears it
            ((IMetaDataProvider)engine).TestDataSource(Data(readable));
            Assert.False(((IErrorProvider)engine).HasErrors());
        }

        [Fact]
        public void WritesTheCountryLabelsOfEachPackage()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            List<Country> countries = new List<Country> { new Country("AUS", "36", "Australia"), new Country("AUT", "40", "Austria") };
            foreach (string package in new[] { "SPSS", "SAS", "R" })
                ((ICountryScriptFileProvider)Start(package)).WriteCountryListScriptFile(countries, dir);

            // The SPSS text is expected with CRLF line breaks and the SAS text with LF, as exact
            // substrings.
            Assert.Contains("VALUE LABELS IDCNTRY\r\n  36 \"Australia\"\r\n  40 \"Austria\".", File.ReadAllText(Path.Combine(dir, "CountryLabels.sps")));
            Assert.Contains("VALUE CountryID\n    36 = \"Australia\"\n    40 = \"Austria\";", File.ReadAllText(Path.Combine(dir, "CountryLabels.sas")));
            // Labels are looked up by code in the reverse order, c(40, 36). "Austria Australia"
            // shows that match goes by code rather than by row position.
            ProcessStartInfo r = new ProcessStartInfo("Rscript", "-e \"source('Country40.R'); cat(Country40$labels[match(c(40, 36), Country40$code)])\"")
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (Process process = Process.Start(r))
            {
                Assert.Equal("Austria Australia", process.StandardOutput.ReadToEnd());
            }
            // The folder is removed only when every assertion above has passed.
            Directory.Delete(dir, true);
        }
    }
}
