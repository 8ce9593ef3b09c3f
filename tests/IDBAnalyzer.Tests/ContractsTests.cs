/*
 * Tests the contracts library against the shipped study configuration and a temporary file tree.
 * It reads studies, surveys, populations, file types, rules and countries, finds data files by
 * name pattern, classifies variables by the study's patterns, and saves and re-reads user
 * settings. The study configuration is loaded as an XmlDocument and its sections are picked by
 * position: child node 0 goes to CountryListConfiguration and child node 1 to
 * StudiesConfiguration. The first study row is expected to be TIMSS.
 */
using LANTENOR.IDBAnalyzer.Contracts.Configuration;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Helper;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.Contracts.Properties;
using LANTENOR.IDBAnalyzer.Contracts.Validators;
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace LANTENOR.IDBAnalyzer.Tests
{
    public class ContractsTests
    {
        // The shipped configuration, read as ConfigurationManager reads it (which can't be built under Mono).
        private static XmlElement LoadStudyConfiguration()
        {
            XmlDocument document = new XmlDocument();
            document.Load(ProjectManager.Instance.GetStudyConfigurationFilename());
            // Callers index the root's child nodes by position, so a comment node placed before
            // the sections would shift ChildNodes[0] and ChildNodes[1].
            return document.DocumentElement;
        }

        private static Study LoadTimss(StudiesConfiguration configuration)
        {
            // GetStudies gives one row per study, and columns 0 to 3 of row 0 build the Study.
            // bool.Parse throws on anything but "true" or "false" (case ignored).
            string[,] studies = configuration.GetStudies();
            return new Study(studies[0, 0], studies[0, 1], studies[0, 2], bool.Parse(studies[0, 3]), configuration);
        }

        private static string NewDirectory()
        {
            // The GUID in "N" format, 32 hex digits with no dashes, keeps repeated or parallel
            // runs from sharing a directory.
            string dir = Path.Combine(Path.GetTempPath(), "idb-contracts-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void StudyConfiguration_ReadsStudiesSurveysPopulationsFileTypesAndRules()
        {
            XmlElement root = LoadStudyConfiguration();
            StudiesConfiguration configuration = new StudiesConfiguration(root.ChildNodes[1]);
            Study study = LoadTimss(configuration);

            Assert.Equal("TIMSS", study.ID);
            Assert.Equal("M", study.AnalysisTypesAbbreviation);
            // CutPoints is a two-dimensional table, and cell [0,0] holds the cut points as one
            // space-separated string.
            Assert.Equal("400 475 550 625", study.CutPoints[0, 0]);
            // Assert.Single checks that there is exactly one survey and returns it for the checks
            // that follow.
            Survey survey = Assert.Single(study.Surveys);
            Assert.Equal("M7", survey.ID);
            Assert.Equal(string.Empty, survey.IDAlt);
            Population population = Assert.Single(survey.Populations);
            // Assert.Same requires the population to link back through its survey to this very
            // Study object, not to an equal copy.
            Assert.Same(study, population.Survey.Study);
            Assert.Equal(new[] { "ASG", "ASA", "ACG", "ATG" }, population.FileTypes.Select(ft => ft.ID));
            FileType asg = population.FileTypes[0];
            // The named group CNT takes the three-character country code, so "ASGAUTM7" matches
            // with CNT = "AUT".
            Assert.Equal("^ASG(?<CNT>[A-Z0-9]{3})M7$", asg.FilenamePattern);
            Assert.Equal(new object[] { "IDCNTRY", "IDSCHOOL", "IDCLASS", "IDSTUD" }, asg.MappingVariables.ToArray());
            Assert.True(asg.Visible && asg.Enabled);
            Assert.Equal(1, asg.Index);

            // Rules are tables selected by study, survey and population IDs. Here the first
            // combine rule names ASG in column 1, the first attribute-merge rule names ASG in
            // column 2, and there is exactly one parent-child rule.
            Assert.Equal("ASG", configuration.GetCombineRules("TIMSS", "M7", "4")[0, 1]);
            Assert.Equal("ASG", configuration.GetAttributeMergeRules("TIMSS", "M7", "4")[0, 2]);
            Assert.Equal(1, configuration.GetParentChildMergeRules("TIMSS", "M7", "4").GetLength(0));

            string[,] countries = new CountryListConfiguration(root.ChildNodes[0]).GetCountries();
            // Row 0 of the country table holds the code, the numeric ID and the name.
            Assert.Equal(new[] { "AUT", "40", "Austria" }, new[] { countries[0, 0], countries[0, 1], countries[0, 2] });
        }

        [Fact]
        public void FileUtility_FindsTheDataFilesOfAFileTypeByTheNamesTheScriptsUse()
        {
            string dir = NewDirectory();
            // The files mix extension case and file types, and notes.txt is not a data file, so
            // the searches below must filter by extension regardless of case.
            foreach (string name in new[] { "ASGAUTM7.sav", "ASGBFLM7.SAV", "ACGAUTM7.sav", "ASGAUTM7.sas7bdat", "notes.txt" })
            {
                File.WriteAllText(Path.Combine(dir, name), string.Empty);
            }

            Assert.True(FileUtility.IsDirectory(dir));
            Assert.False(FileUtility.IsDirectory(Path.Combine(dir, "notes.txt")));
            // ".SAV" finds files written with ".sav", so the extension check ignores case.
            Assert.True(FileUtility.DirContainsFileExtension(dir, ".SAV"));
            Assert.False(FileUtility.DirContainsFileExtension(dir, ".RDATA"));
            // The sequence comparison is ordered, so the names must come back alphabetically;
            // ASGBFLM7.SAV is included despite its upper-case extension.
            Assert.Equal(new[] { "ACGAUTM7", "ASGAUTM7", "ASGBFLM7" },
                FileUtility.SearchDirectory(dir, ".sav", false, SearchResult.FilenameWithoutExtensions).Cast<string>());
            // Only the SAS file matches ".sas7bdat", and the Filename mode keeps its extension.
            Assert.Equal(new[] { "ASGAUTM7.sas7bdat" },
                FileUtility.SearchDirectory(dir, ".sas7bdat", false, SearchResult.Filename).Cast<string>());

            // FileType.LoadData searches "{file type}_{survey}{extension}" ("_": any country).
            string[] paths = FileUtility.SearchDirectory(dir, "ASG_M7.sav", false, SearchResult.Path).Cast<string>().ToArray();
            // Path results are full paths, so only the file names are compared; ACGAUTM7.sav and
            // the .sas7bdat file drop out.
            Assert.Equal(new[] { "ASGAUTM7.sav", "ASGBFLM7.SAV" }, paths.Select(Path.GetFileName));

            // A name containing a path separator or an empty name is rejected.
            Assert.True(FileUtility.CheckFilename("merge_timss"));
            Assert.False(FileUtility.CheckFilename("merge/timss"));
            Assert.False(FileUtility.CheckFilename(string.Empty));
        }

        [Fact]
        public void VariableTypeValidator_ClassifiesVariablesByTheStudyPatterns()
        {
            Study study = LoadTimss(new StudiesConfiguration(LoadStudyConfiguration().ChildNodes[1]));
            // The validator is built from the study's pattern, and the null-pattern validator at
            // the end classifies even an ID name as Unknown.
            VariableTypeValidator validator = VariableTypeValidator.GetInstance(study.VariableTypePattern);

            // With the bool argument true and the validator given, the variable's Type is derived
            // from its name; lower-case "idstud" is still classed as ID.
            Assert.Equal(EnIDBFileVariableTypes.ID, new IDBFileVariable("idstud", "Student ID", 0, true, validator).Type);
            Assert.Equal(EnIDBFileVariableTypes.Weight, validator.GetVariableType("TOTWGT"));
            Assert.Equal(EnIDBFileVariableTypes.Jacknife, validator.GetVariableType("JKZONE"));
            Assert.Equal(EnIDBFileVariableTypes.Score, validator.GetVariableType("ASMMAT01"));
            Assert.Equal(EnIDBFileVariableTypes.Background, validator.GetVariableType("ASBG01"));
            Assert.Equal(EnIDBFileVariableTypes.Unknown, VariableTypeValidator.GetInstance(null).GetVariableType("IDSTUD"));
        }

        [Fact]
        public void UserReferenceContext_SavesTheUserSettingsAndReadsThemBack()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", NewDirectory());
            UserReferenceContext settings = UserReferenceContext.GetInstance();
            // The backslashes, spaces and "&" check that the saved form keeps such characters
            // intact when read back.
            settings.LastIDBPath = @"C:\IDB & data";
            settings.LastAnalyzeFile = @"C:\out\merged.sav";
            settings.LastAnalyzeFilesSurvey = "M7";
            // This is read back as "R/R_DATA" below, so the test also fixes the value of
            // Resource.DataProvider_R.
            settings.SelectedStatisticalSoftware = Resource.DataProvider_R;
            settings.LastConversionScriptFile = "convert.R";
            settings.SaveUserConfiguration();

            // Activator with nonPublic true calls the non-public constructor, giving a second
            // instance that must obtain the values from what was saved instead of from the
            // GetInstance object.
            UserReferenceContext read = (UserReferenceContext)Activator.CreateInstance(typeof(UserReferenceContext), true);
            Assert.Equal(@"C:\IDB & data", read.LastIDBPath);
            Assert.Equal(@"C:\out\merged.sav", read.LastAnalyzeFile);
            Assert.Equal("M7", read.LastAnalyzeFilesSurvey);
            Assert.Equal("R/R_DATA", read.SelectedStatisticalSoftware);
            Assert.Equal("convert.R", read.LastConversionScriptFile);
        }
    }
}
