/*
 * Checks that the shipped study configuration and the merge steps built from it fit together,
 * reading the configuration XML directly through Studies and picking one study by ID through
 * LoadStudy. The first test tries every combination of file types a user can select for each
 * study. It runs the combine, match and parent-child rules over that combination and requires that
 * the saved output covers every selected type. The second runs the PIRLS and ICCS weight filters
 * with one file type removed. The third builds a TIMSS process tree by hand and checks the order
 * of names in the SPSS, SAS and R scripts. The tests share the ProjectManager, FileRetriver and
 * LogService singletons and set or clear the parts they read before building steps.
 */
using LANTENOR.IDBAnalyzer.Contracts.Configuration;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.MergeModule;
using LANTENOR.IDBAnalyzer.MergeModule.MergeContext;
using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.CompositeEnumerators;
using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Processes;
using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.R;
using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Sas;
using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Spss;
using LANTENOR.IDBAnalyzer.MergeModule.Models.FilterWeights;
using LANTENOR.IDBAnalyzer.Shared.LogProvider;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Xunit;

namespace LANTENOR.IDBAnalyzer.Tests
{
    public class MergeTests
    {
        // The shipped configuration, read as ConfigurationManager reads it (which can't be built under Mono).
        private static StudiesConfiguration Studies(out XmlElement root)
        {
            // The root's child node 1 holds the studies section and child node 0 the country list,
            // which the first test reads at its end.
            XmlDocument document = new XmlDocument();
            document.Load(ProjectManager.Instance.GetStudyConfigurationFilename());
            root = document.DocumentElement;
            return new StudiesConfiguration(root.ChildNodes[1]);
        }

        private static Study LoadStudy(StudiesConfiguration configuration, string id)
        {
            // Each row of the table is one study: column 0 is its ID, columns 1 and 2 go to Study
            // as they are, and column 3 must parse as a boolean. Single fails the test when the ID
            // is absent or appears in two rows.
            string[,] studies = configuration.GetStudies();
            int i = Enumerable.Range(0, studies.GetLength(0)).Single(row => studies[row, 0] == id);
            return new Study(studies[i, 0], studies[i, 1], studies[i, 2], bool.Parse(studies[i, 3]), configuration);
        }

        [Fact]
        public void StudyConfiguration_HoldsEveryStudyTheMergeCodeNames_WithFileTypesAndRulesThatMeet()
        {
            XmlElement root;
            StudiesConfiguration configuration = Studies(out root);
            // Each of these studies must have exactly one survey with exactly one population, or
            // Assert.Single fails before any rule is checked.
            string[] ids = { IDBConstants.TIMSSStudyID, IDBConstants.TIMSSAdvancedStudyID, IDBConstants.PIRLSStudyID, IDBConstants.PIRLSPrePIRLS2016StudyID,
                IDBConstants.ICCSStudyID, IDBConstants.ICILSStudyID, IDBConstants.TIPIStudyID, IDBConstants.TALISStudyID, IDBConstants.TEDSStudyID,
                IDBConstants.StartingStrongSurveyStudyID, IDBConstants.REDSStudyID };

            foreach (string id in ids)
            {
                Study study = LoadStudy(configuration, id);
                Survey survey = Assert.Single(study.Surveys);
                Population population = Assert.Single(survey.Populations);
                string[] fileTypes = population.FileTypes.Select(ft => ft.ID).ToArray();
                // As used below, column 1 of a combine or match rule names a file type, and column
                // 2 of a match rule names its second input. Columns 1 and 2 of a parent-child rule
                // name its two input files.
                string[,] combine = configuration.GetCombineRules(id, survey.ID, population.ID);
                string[,] match = configuration.GetAttributeMergeRules(id, survey.ID, population.ID);
                string[,] merge = configuration.GetParentChildMergeRules(id, survey.ID, population.ID);
                // A study with no combine rule would produce no saved file, so at least one is
                // required.
                Assert.True(combine.GetLength(0) > 0, id);
                for (int i = 0; i < combine.GetLength(0); i++)
                {
                    // This fails when a combine rule names a file type that the population lacks
                    // or lists twice.
                    FileType ft = population.FileTypes.Single(f => f.ID == combine[i, 1]);
                    // an IEA data file of the file type is found by its pattern and named so in the syntax
                    string file = ft.ID + "AUT" + survey.ID;
                    Assert.Matches(ft.FilenamePattern, file);
                    Assert.Equal(file, ft.GetFilenameWithoutExtension("AUT"));
                }
                for (int i = 0; i < match.GetLength(0); i++)
                {
                    Assert.Contains(match[i, 1], fileTypes);
                    // The second input of a match rule may be a selectable file type or the output
                    // (column 3) of an earlier match rule. Rules can therefore chain, but only in
                    // order: a rule that reads the output of rule j must come after rule j.
                    Assert.True(fileTypes.Contains(match[i, 2]) || Enumerable.Range(0, i).Any(j => match[j, 3] == match[i, 2]), match[i, 2]);
                }
                // Each set of data file types that the user can select together (visible, enabled; FileType.CanBeSelected: no two
                // list each other as not selectable with; nameid1's file type with it): the steps the rules make for it (match: MatchType
                // selected, MatchStatus selected or produced; parent-child: both files produced; each step registers its output), and the
                // one the scripting processes save (last parent-child step, else last match step, else last combine step) holds them all.
                FileType[] takenIn = population.FileTypes.Where(ft => !ft.IsMergedFileType && ft.Visible && ft.Enabled).ToArray();
                // Each mask from 1 to 2^n − 1 is one non-empty subset, where bit b selects
                // takenIn[b]. With three types, bits = 5 (binary 101) selects takenIn[0] and
                // takenIn[2].
                for (int bits = 1; bits < 1 << takenIn.Length; bits++)
                {
                    FileType[] set = takenIn.Where((ft, b) => (bits >> b & 1) == 1).ToArray();
                    // Because && binds tighter than ||, a set is skipped when one member's
                    // SelectWith names a type outside the set, or when two members each list the
                    // other in NotSelectableWith. A one-sided listing still keeps the set.
                    if (set.Any(a => a.SelectWith != string.Empty && !set.Any(b => b.ID == a.SelectWith) || set.Any(b => a.NotSelectableWith.Contains(b.ID) && b.NotSelectableWith.Contains(a.ID))))
                    {
                        continue;
                    }
                    // Registrations from the previous set are cleared so that Contained, in the
                    // parent-child loop, sees only the outputs of this set's steps.
                    FileRetriver.Instance.Clear();
                    // The map goes from a file name (a file type ID or a step's output) to the
                    // file type IDs whose data that file carries. Each selected type starts by
                    // carrying only itself.
                    var holds = set.ToDictionary(ft => ft.ID, ft => new[] { ft.ID }.AsEnumerable());
                    string saved = null, lastMatch = null, lastParentChild = null;
                    for (int i = 0; i < combine.GetLength(0); i++)
                    {
                        if (holds.ContainsKey(combine[i, 1]))
                        {
                            // The combine output carries the same types as its input, and the
                            // assignment inside the indexer makes it the saved file unless a later
                            // step replaces it.
                            holds[saved = new CombineProcessStep(set.Single(ft => ft.ID == combine[i, 1]), combine[i, 2], combine[i, 3], combine[i, 4], "", null).Outfile] = holds[combine[i, 1]];
                        }
                    }
                    for (int i = 0; i < match.GetLength(0); i++)
                    {
                        // A match rule runs when its first type is selected and its second input
                        // is selected or reported processible by Common. Its output carries the
                        // union of both inputs' types, so chained matches accumulate coverage.
                        if (set.Any(ft => ft.ID == match[i, 1]) && (set.Any(ft => ft.ID == match[i, 2]) || Common.Instance.IsFileProcessible(match[i, 2])))
                        {
                            holds[lastMatch = new AtttributeMergeProcessStep(set.Single(ft => ft.ID == match[i, 1]), match[i, 2], match[i, 3], match[i, 4], match[i, 5], "", null).Outfile] = holds[match[i, 1]].Union(holds[match[i, 2]]);
                        }
                    }
                    for (int i = 0; i < merge.GetLength(0); i++)
                    {
                        // Unlike match rules, parent-child rules are gated on FileRetriver
                        // registration rather than on the selected set. Both inputs must already
                        // have been produced by earlier steps in this set.
                        if (FileRetriver.Instance.Contained(merge[i, 1]) && FileRetriver.Instance.Contained(merge[i, 2]))
                        {
                            holds[lastParentChild = new ParentChildMergeProcessStep(merge[i, 1], merge[i, 2], merge[i, 3], merge[i, 4], merge[i, 5], merge[i, 6], "", null).Outfile] = holds[merge[i, 1]].Union(holds[merge[i, 2]]);
                        }
                    }
                    // The last parent-child output takes precedence over the last match output,
                    // which takes precedence over the last combine output. For example, a set
                    // whose match and parent-child rules never fire saves its last combine output.
                    saved = lastParentChild ?? lastMatch ?? saved;
                    // The failure message names the study, the set joined by "+" and the chosen
                    // file, so the uncovered combination can be found.
                    Assert.True(saved != null && set.All(ft => holds[saved].Contains(ft.ID)), id + ": " + string.Join("+", set.Select(ft => ft.ID)) + " saves " + saved);
                }
            }
            // The merge module's constants for ICCS, ICILS and TIPI must agree with the survey and
            // population IDs in the configuration.
            Assert.Equal(MergeModule.Constants.ICCSPopulationID, LoadStudy(configuration, IDBConstants.ICCSStudyID).Surveys.Single(s => s.ID == MergeModule.Constants.ICCSSurveyID).Populations[0].ID);
            Assert.Equal(MergeModule.Constants.ICILSPopulationID, LoadStudy(configuration, IDBConstants.ICILSStudyID).Surveys.Single(s => s.ID == MergeModule.Constants.ICILSSurveyID).Populations[0].ID);
            Assert.Contains(LoadStudy(configuration, IDBConstants.TIPIStudyID).Surveys, s => s.ID == MergeModule.Constants.TIPISurveyID);
            // The file-name check above builds its names with AUT, so AUT must be the first
            // country the configuration lists.
            Assert.Equal("AUT", new CountryListConfiguration(root.ChildNodes[0]).GetCountries()[0, 0]);
        }

        // The weight filters as SelectedFileType runs them when a file type is picked, for a data folder that lacks a file
        // type (the IDB holds the file types it finds files of): PIRLS without school files, ICCS without country weights.
        [Fact]
        public void WeightFilters_RunForADataFolderThatLacksAFileType()
        {
            XmlElement root;
            StudiesConfiguration configuration = Studies(out root);
            ProjectManager.Instance.DataDirectory = string.Empty;
            Study pirls = LoadStudy(configuration, IDBConstants.PIRLSStudyID);
            pirls.Surveys[0].Selected = true;
            // Without ACG (the school file, per the comment above the test), the PIRLS filters run
            // as for a data folder holding no school files.
            List<FileType> noSchool = pirls.Surveys[0].Populations[0].FileTypes.Where(ft => ft.ID != "ACG").ToList();
            // There is no assertion: the test passes when RunWeightsFiltering returns without
            // throwing.
            new FilterWeightsPIRLS(pirls, noSchool).RunWeightsFiltering(noSchool.Single(ft => ft.ID == "ASG"));

            Study iccs = LoadStudy(configuration, IDBConstants.ICCSStudyID);
            // The ICCS country-weight file type is removed, and filtering starts from the 100
            // weight type.
            List<FileType> noCountryWeights = iccs.Surveys[0].Populations[0].FileTypes.Where(ft => ft.ID != MergeModule.Constants.ICCSHumanWeightCountryID).ToList();
            new FilterWeightsICCS(iccs, noCountryWeights).RunWeightsFiltering(noCountryWeights.Single(ft => ft.ID == MergeModule.Constants.ICCSHumanWeightID100));
        }

        // The TIMSS merge as BuildProcessModel builds it for ASG, ACG and ATG of two of three countries: the init step, a combine
        // step per file type (each registers its output; ATG with no selected variable), the shipped match rule's step and the
        // shipped parent-child rule's step.
        // Each package's scripting process walks it (the rules themselves need a MergeModuleService, which Mono can't build).
        [Theory]
        [InlineData(typeof(SpssMergeScriptingProcess), "File Name(s) : ASGAUTM7 ASGBFLM7*/", "\\ASGALL\".", "/DROP=IDSTUD", "\\ACGALL\".", "\\ATGALL\".", "\\ASGACG\".", "SORT CASES BY IDCNTRY IDSCHOOL.", "/FILE=\"", "\\ATGALL\"", "\\ATGACG\".", "timss_merged.sav")]
        [InlineData(typeof(SasMergeScriptingProcess), "OPTIONS MERGENOBY = WARN;", "set ASGAUTM7 ASGBFLM7;run;", "'ASGALL'", ";by IDSTUD", "'ACGALL'", "'ATGALL'", "'ASG'))) end=flag;", "'ASGACG'", ";by IDCNTRY IDSCHOOL;run;", "proc contents data=", "('ACGALL'))) end=flag;", "'ATGALL'", "'ATGACG'", "%IELOADLABEL(timss_merged")]
        [InlineData(typeof(RMergeScriptingProcess), "lapply(temp, data.io::read_sas), c(\"ASGAUTM7\", \"ASGBFLM7\"))", "\"ASGALL\" <- merge_sas(", "TYPE=IDSTUD", "\"ACGALL\"", "\"ATGALL\"", "\"ASGACG\" <- merge(", "by=c(\"IDCNTRY\", \"IDSCHOOL\")", "infiles <- \"ACGALL\"", "\"ATGALL\"", "\"ATGACG\" <- merge(", "timss_merged <- ATGACG", "timss_merged$COUNTRYLABEL")]
        public void MergeSyntax_NamesTheSelectedCountriesFilesVariablesAndOutputsInStepOrder(Type package, params string[] inOrder)
        {
            XmlElement root;
            StudiesConfiguration configuration = Studies(out root);
            // The file types are taken from the first survey and population. The parent-child
            // rules below are read with survey "M7" and population "4".
            Population population = LoadStudy(configuration, "TIMSS").Surveys[0].Populations[0];
            // The unique temporary path names the merged output and, for R, the script file
            // written at outDir + ".R".
            string outDir = Path.Combine(Path.GetTempPath(), "idb-merge-" + Guid.NewGuid().ToString("N"));
            ProjectManager.Instance.DataDirectory = string.Empty;
            ProjectManager.Instance.MergeOutputDirectory = outDir;
            ProjectManager.Instance.SelectedStudy = "TIMSS";
            // Clearing FileRetriver leaves only the outputs registered by the steps built here
            // when Contained is checked.
            FileRetriver.Instance.Clear();
            LogService.Instance.Clear();

            // Each file type gets AUT and BFL selected and DEU not selected, plus an ID variable
            // that is selected except for ATG and a background variable that is never selected.
            // The script must leave out DEU and BG01. The FileType objects are changed in place,
            // so calling this twice for one ID adds duplicates.
            Func<string, FileType> fileType = id =>
            {
                FileType ft = population.FileTypes.Single(f => f.ID == id);
                ft.Countries.Add(new Country("AUT", "40", "Austria") { Selected = true });
                ft.Countries.Add(new Country("DEU", "276", "Germany"));
                ft.Countries.Add(new Country("BFL", "956", "Belgium (Flemish)") { Selected = true });
                ft.GetVariables().Add(new IDBFileVariable(id == "ASG" ? "IDSTUD" : "IDSCHOOL", string.Empty, 0, EnIDBFileVariableTypes.ID, ft) { Selected = id != "ATG" });
                ft.GetVariables().Add(new IDBFileVariable(id + "BG01", string.Empty, 1, EnIDBFileVariableTypes.Background, ft));
                return ft;
            };
            FileType asg = fileType("ASG"), acg = fileType("ACG"), atg = fileType("ATG");

            // Row 0 of these rules is the one that builds the parent-child step below.
            string[,] merge = configuration.GetParentChildMergeRules("TIMSS", "M7", "4");
            var root1 = new ProcessSequence("Merge");
            root1.Add(new InitProcessStep("IDBMerge.sps", "IDB_COMBINE"));
            var combine = new CombineProcessSequence("Combine");
            foreach (FileType ft in new[] { asg, acg, atg })
            {
                // Each output is named after its type plus "ALL", e.g. "ASGALL", which every
                // package's expected strings contain.
                combine.Add(new CombineProcessStep(ft, ft.ID + "ALL", "IDBMerge.sps", "IDB_COMBINE", @"C:\IDB", null));
            }
            var attribute = new AtttributeMergeProcessSequence("Attribute");
            // ACG is matched onto ASG into "ASGACG", which the parent-child step can then take as
            // an input.
            attribute.Add(new AtttributeMergeProcessStep(acg, asg, "ASGACG", "IDBMerge.sps", "IDB_MATCH", @"C:\IDB", null));
            var parentChild = new ParentChildMergeProcessSequence("Parent-child");
            // the shipped parent-child rule fires once the steps have produced both its files (ParentChildMergeRule.GetProcessStep)
            Assert.True(FileRetriver.Instance.Contained(merge[0, 1]) && FileRetriver.Instance.Contained(merge[0, 2]));
            // The step is built only after the assertion confirms that the combine and match steps
            // registered both of its inputs.
            var pc = new ParentChildMergeProcessStep(merge[0, 1], merge[0, 2], merge[0, 3], merge[0, 4], merge[0, 5], merge[0, 6], @"C:\IDB", null);
            parentChild.Add(pc);
            // The package scripts derive the name timss_merged from this file name
            // (timss_merged.sav, %IELOADLABEL(timss_merged, timss_merged <- ATGACG).
            pc.OutputFileName = Path.Combine(outDir, "timss_merged.sav");
            // This yields the country label part, e.g. timss_merged$COUNTRYLABEL in R.
            pc.IncludeCountryLabelSection = true;
            root1.Add(combine);
            root1.Add(attribute);
            root1.Add(parentChild);

            var walked = new List<object>();
            // The enumerator yields each sequence before its children, depth first, as the
            // expected list shows.
            for (var e = root1.GetEnumerator() as ComponentEnumerator; e.MoveNext();)
            {
                walked.Add(e.Current);
            }
            Assert.Equal(new object[] { root1.Children[0], combine, combine.Children[0], combine.Children[1], combine.Children[2], attribute, attribute.Children[0], parentChild, pc }, walked);

            var process = (IMergeScriptingProcess)Activator.CreateInstance(package);
            package.GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Single(f => f.FieldType == typeof(ProcessSequence)).SetValue(process, root1);
            process.BuildScript();
            string script = process.GetScript();

            // DEU is an unselected country, BG01 an unselected variable, and C:\IDB is the data
            // path given to the steps.
            Assert.DoesNotContain("DEU", script);
            Assert.DoesNotContain("BG01", script);
            Assert.DoesNotContain(@"C:\IDB*/", script);
            Assert.DoesNotContain("_keepcase_", script);
            // Each part is searched from one character past the previous match, so parts must
            // appear in the listed order. For example, a part found at 120 makes the next search
            // start at 121.
            int at = -1;
            foreach (string part in inOrder)
            {
                int next = script.IndexOf(part, at + 1, StringComparison.Ordinal);
                Assert.True(next > at, part + " after " + at + " in\n" + script);
                at = next;
            }
            if (package == typeof(RMergeScriptingProcess))
            {
                // the R syntax parses in R
                File.WriteAllText(outDir + ".R", script);
                // Rscript must be on the PATH; R only parses the file and does not run it.
                ProcessStartInfo start = new ProcessStartInfo("Rscript", "-e \"invisible(parse(file='" + outDir + ".R'))\"") { UseShellExecute = false, RedirectStandardError = true };
                using (Process r = Process.Start(start))
                {
                    // Standard error is read to the end before WaitForExit so that a full error
                    // pipe cannot block the child process.
                    string errors = r.StandardError.ReadToEnd();
                    r.WaitForExit();
                    Assert.True(r.ExitCode == 0, errors);
                }
                // This line runs only after the exit-code assertion passes.
                File.Delete(outDir + ".R");
            }
        }
    }
}
