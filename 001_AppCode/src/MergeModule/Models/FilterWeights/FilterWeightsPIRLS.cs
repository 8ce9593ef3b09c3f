/*
 * Decides which weight and jackknifing variable sets of the PIRLS 2006 file types get their
 * analysis-variable flag set to true or to false, based on one chosen file type and the Selected
 * state of related types. RunWeightsFiltering first stops if no survey of CurrentStudy is
 * selected, or if the chosen type is one of the three PIRLS 2006 school or teacher types.
 * Otherwise it looks up five related file types in FileTypes by ID and reads the weight and
 * jackknifing variables of each one it finds. It then branches on the chosen type's ID (PIRLS
 * 2006, PIRLS 2016 or any other) and calls SetIsAnalysisVariableFlag on the found sets. Every call
 * that flags a teacher set true first filters out the variable named
 * PIRLS_SCHOOLBKGRD_SCHOOL_WEIGHT. The school-teacher type is never flagged itself; only its
 * Selected value steers the outcome.
 */
using System.Collections.Generic;
using System.Linq;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;

namespace LANTENOR.IDBAnalyzer.MergeModule.Models.FilterWeights
{
    /// <summary>
    /// Strategy identified by FilterWeightsStudy.PIRLS. It holds the study and the list of file
    /// types it searches, and both are settable after construction, so RunWeightsFiltering uses
    /// whatever they hold when it is called.
    /// </summary>
    public class FilterWeightsPIRLS : IFilterWeightsStrategy
    {
        /// <summary>
        /// Stores the arguments as given. Neither is checked for null, and RunWeightsFiltering
        /// reads CurrentStudy.Surveys and FileTypes directly.
        /// </summary>
        public FilterWeightsPIRLS(Study currentStudy, IList<FileType> fileTypes)
        {
            FileTypes = fileTypes;
            CurrentStudy = currentStudy;
        }
        /// <summary>
        /// Fixed identifier, the same for every instance.
        /// </summary>
        public FilterWeightsStudy ID => FilterWeightsStudy.PIRLS;
        public IList<FileType> FileTypes { get; set; }
        public Study CurrentStudy { get; set; }
        /// <summary>
        /// selectedFileType picks the branch through its ID, and its Selected value helps decide
        /// the outcome. Each variable set is touched only when its file type was found in
        /// FileTypes.
        /// </summary>
        public void RunWeightsFiltering(FileType selectedFileType)
        {
            // Nothing is done when the study has no selected survey, because FirstOrDefault yields
            // null when nothing matches. Nothing is done either when the chosen type is the PIRLS
            // 2006 school, teacher or school-teacher type itself.
            if (CurrentStudy.Surveys.Where(x => x.Selected).FirstOrDefault() == null ||
                selectedFileType.ID == Constant.TextFileID.PIRLS_2006_SCHOOL ||
                selectedFileType.ID == Constant.TextFileID.PIRLS_2006_TEACHER ||
                selectedFileType.ID == Constant.TextFileID.PIRLS_2006_SCHOOL_TEACHER)
                return;

            // Student-achievement and school-background types form the student side. Each lookup
            // takes the first match by ID and yields null when FileTypes has none.
            var pirls2006StudentAchievementFileType = FileTypes.Where(x => x.ID == Constant.TextFileID.PIRLS_2006_ASSESSMENT).FirstOrDefault();
            var pirls2006SchoolBackgroundFileType = FileTypes.Where(x => x.ID == Constant.TextFileID.PIRLS_2006_SCHOOL_BACKGROUND).FirstOrDefault();

            // Each FoundIndicator here becomes true only when its lookup returned null. Later code
            // tests the negated indicator before using the type, so a missing type is not
            // dereferenced.
            var pirls2006StudentAchievementFileTypeFoundIndicator = false;
            var pirls2006SchoolBackgroundFileTypeFoundIndicator = false;

            // Filled only for found types. They stay null otherwise and are passed on only under
            // the same indicator guard.
            List<IDBFileVariable> pirls2006StudentAchievementVariables = null;
            List<IDBFileVariable> pirls2006SchoolBackgroundVariables = null;

            // School, teacher and school-teacher types. The school-teacher type only contributes
            // its Selected value, while the sets of the other two are flagged.
            var dataAnalysisPirls2006SchoolBackgroundFileType = FileTypes.Where(x => x.ID == Constant.TextFileID.PIRLS_2006_SCHOOL).FirstOrDefault();
            var dataAnalysisPirls2006TeacherFileType = FileTypes.Where(x => x.ID == Constant.TextFileID.PIRLS_2006_TEACHER).FirstOrDefault();
            var dataAnalysisPirls2006SchoolTeacherFileType = FileTypes.Where(x => x.ID == Constant.TextFileID.PIRLS_2006_SCHOOL_TEACHER).FirstOrDefault();

            var dataAnalysisPirls2006SchoolBackgroundFileTypeFoundIndicator = false;
            var dataAnalysisPirls2006TeacherFileTypeFoundIndicator = false;

            List<IDBFileVariable> dataAnalysisPirls2006SchoolBackgroundVariables = null;
            List<IDBFileVariable> dataAnalysisPirls2006TeacherVariables = null;

            // The teacher set is used only when both the teacher and the school-teacher types
            // exist, because later branches read the school-teacher type's Selected whenever the
            // teacher indicator is false. For example, a teacher type with no school-teacher type
            // leaves the teacher set untouched in every branch.
            if (dataAnalysisPirls2006TeacherFileType == null || dataAnalysisPirls2006SchoolTeacherFileType == null)
            {
                dataAnalysisPirls2006TeacherFileTypeFoundIndicator = true;
            }
            else
            {
                // The teacher variables are read once. The same list is reused below, either whole
                // or filtered.
                dataAnalysisPirls2006TeacherVariables = dataAnalysisPirls2006TeacherFileType.GetWeightAndJackknifingVariables().ToList();
                // Clears Selected on the variable named PIRLS_TEACHER_TEACHER_WEIGHT in every run
                // where both teacher-side types exist, before any branch. Only the first match is
                // changed. The Any check keeps FirstOrDefault from yielding null here.
                if (dataAnalysisPirls2006TeacherVariables.Where(x => x.Name == Constant.IDBFileVariableName.PIRLS_TEACHER_TEACHER_WEIGHT).Any())
                {
                    dataAnalysisPirls2006TeacherVariables.Where(x => x.Name == Constant.IDBFileVariableName.PIRLS_TEACHER_TEACHER_WEIGHT)
                        .FirstOrDefault().Selected = false;
                }
            }

            // The school type is handled alone: its set is read whenever the type exists, whether
            // or not the school-teacher type is present.
            if (dataAnalysisPirls2006SchoolBackgroundFileType == null)
            {
                dataAnalysisPirls2006SchoolBackgroundFileTypeFoundIndicator = true;
            }
            else
            {
                dataAnalysisPirls2006SchoolBackgroundVariables = dataAnalysisPirls2006SchoolBackgroundFileType.GetWeightAndJackknifingVariables().ToList();
            }

            // Indicators for missing student-side types are set here. The variable lists for the
            // types that exist are read just below.
            if (pirls2006StudentAchievementFileType == null)
            {
                pirls2006StudentAchievementFileTypeFoundIndicator = true;
            }

            if (pirls2006SchoolBackgroundFileType == null)
            {
                pirls2006SchoolBackgroundFileTypeFoundIndicator = true;
            }

            if (pirls2006StudentAchievementFileType != null)
            {
                pirls2006StudentAchievementVariables = pirls2006StudentAchievementFileType.GetWeightAndJackknifingVariables().ToList();
            }
            if (pirls2006SchoolBackgroundFileType != null)
            {
                pirls2006SchoolBackgroundVariables = pirls2006SchoolBackgroundFileType.GetWeightAndJackknifingVariables().ToList();
            }

            //if the selection is PIRLS 2006
            if (selectedFileType.ID == Constant.TextFileID.PIRLS_2006)
            {
                // Runs when PIRLS 2006 is selected and neither student-side type is selected,
                // where a missing type counts as not selected; both types missing also meets the
                // condition. Example: PIRLS 2006 selected, achievement present but unselected, and
                // background missing gives true.
                if (selectedFileType.Selected
                    && ((pirls2006StudentAchievementFileTypeFoundIndicator && pirls2006SchoolBackgroundFileTypeFoundIndicator)
                        || ((pirls2006StudentAchievementFileType == null || !pirls2006StudentAchievementFileType.Selected)
                            && (pirls2006SchoolBackgroundFileType == null || !pirls2006SchoolBackgroundFileType.Selected))))
                {
                    // Both student-side sets go false first, whatever the school-teacher choice
                    // below.
                    if (!pirls2006StudentAchievementFileTypeFoundIndicator)
                    {
                        pirls2006StudentAchievementFileType.SetIsAnalysisVariableFlag(pirls2006StudentAchievementVariables, false);
                    }
                    if (!pirls2006SchoolBackgroundFileTypeFoundIndicator)
                    {
                        pirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(pirls2006SchoolBackgroundVariables, false);
                    }
                    // A selected school-teacher type flags the teacher set true and the school set
                    // false; otherwise the school set goes true and the teacher set false. At most
                    // one of the two ends up true.
                    if (dataAnalysisPirls2006SchoolTeacherFileType != null && dataAnalysisPirls2006SchoolTeacherFileType.Selected)
                    {
                        if (!dataAnalysisPirls2006SchoolBackgroundFileTypeFoundIndicator)
                        {
                            dataAnalysisPirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006SchoolBackgroundVariables, false);
                        }
                        if (!dataAnalysisPirls2006TeacherFileTypeFoundIndicator)
                        {
                            // The variable named PIRLS_SCHOOLBKGRD_SCHOOL_WEIGHT is filtered out
                            // of the teacher list, so it is not among the variables passed with
                            // true.
                            dataAnalysisPirls2006TeacherFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006TeacherVariables.Where(
                                        x => x.Name != Constant.IDBFileVariableName.PIRLS_SCHOOLBKGRD_SCHOOL_WEIGHT).ToList(), true);
                        }
                    }
                    else
                    {
                        if (!dataAnalysisPirls2006SchoolBackgroundFileTypeFoundIndicator)
                        {
                            dataAnalysisPirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006SchoolBackgroundVariables, true);
                        }
                        if (!dataAnalysisPirls2006TeacherFileTypeFoundIndicator)
                        {
                            dataAnalysisPirls2006TeacherFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006TeacherVariables, false);
                        }
                    }
                    // Returning here keeps the blocks below from overriding these flags.
                    return;
                }

                // Reached when PIRLS 2006 is unselected or at least one student-side type is
                // selected. This block handles the case where at least one of the two is selected.
                if ((pirls2006StudentAchievementFileType != null && pirls2006StudentAchievementFileType.Selected)
                    || (pirls2006SchoolBackgroundFileType != null && pirls2006SchoolBackgroundFileType.Selected))
                {
                    // A selected school-teacher type takes priority over selected student-side
                    // types. The teacher set goes true without the school weight variable, and the
                    // school set and both student-side sets go false.
                    if (dataAnalysisPirls2006SchoolTeacherFileType != null && dataAnalysisPirls2006SchoolTeacherFileType.Selected)
                    {
                        if (!dataAnalysisPirls2006SchoolBackgroundFileTypeFoundIndicator)
                        {
                            dataAnalysisPirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006SchoolBackgroundVariables, false);
                        }
                        if (!dataAnalysisPirls2006TeacherFileTypeFoundIndicator)
                        {
                            dataAnalysisPirls2006TeacherFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006TeacherVariables.Where(x => x.Name != Constant.IDBFileVariableName.PIRLS_SCHOOLBKGRD_SCHOOL_WEIGHT).ToList(),
                                true);
                        }
                        if (!pirls2006StudentAchievementFileTypeFoundIndicator)
                        {
                            pirls2006StudentAchievementFileType.SetIsAnalysisVariableFlag(pirls2006StudentAchievementVariables, false);
                        }
                        if (!pirls2006SchoolBackgroundFileTypeFoundIndicator)
                        {
                            pirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(pirls2006SchoolBackgroundVariables, false);
                        }
                    }
                    else
                    {
                        // Without a selected school-teacher type, the school and teacher sets go
                        // false, and only the student-side sets whose type is selected are flagged
                        // true. An unselected student-side set is not touched here and keeps its
                        // earlier flag.
                        if (!dataAnalysisPirls2006SchoolBackgroundFileTypeFoundIndicator)
                        {
                            dataAnalysisPirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006SchoolBackgroundVariables, false);
                        }
                        if (!dataAnalysisPirls2006TeacherFileTypeFoundIndicator)
                        {
                            dataAnalysisPirls2006TeacherFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006TeacherVariables, false);
                        }
                        if (!pirls2006StudentAchievementFileTypeFoundIndicator && pirls2006StudentAchievementFileType.Selected)
                        {
                            pirls2006StudentAchievementFileType.SetIsAnalysisVariableFlag(pirls2006StudentAchievementVariables, true);
                        }
                        if (!pirls2006SchoolBackgroundFileTypeFoundIndicator && pirls2006SchoolBackgroundFileType.Selected)
                        {
                            pirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(pirls2006SchoolBackgroundVariables, true);
                        }
                    }
                    // Returns so the fallback below does not reset the student-side sets just
                    // flagged.
                    return;
                }

                // Fallback case: PIRLS 2006 is unselected and no student-side type is selected, so
                // both student-side sets and the school set go false.
                if (!pirls2006StudentAchievementFileTypeFoundIndicator)
                {
                    pirls2006StudentAchievementFileType.SetIsAnalysisVariableFlag(pirls2006StudentAchievementVariables, false);
                }
                if (!pirls2006SchoolBackgroundFileTypeFoundIndicator)
                {
                    pirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(pirls2006SchoolBackgroundVariables, false);
                }
                if (!dataAnalysisPirls2006SchoolBackgroundFileTypeFoundIndicator)
                {
                    dataAnalysisPirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006SchoolBackgroundVariables, false);
                }
                // The teacher set follows the school-teacher type: true without the school weight
                // variable when that type is selected, false otherwise. The indicator test runs
                // first and short-circuits, so the school-teacher type is known to exist before
                // its Selected is read.
                if (!dataAnalysisPirls2006TeacherFileTypeFoundIndicator && dataAnalysisPirls2006SchoolTeacherFileType.Selected)
                {
                    dataAnalysisPirls2006TeacherFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006TeacherVariables.Where(x => x.Name != Constant.IDBFileVariableName.PIRLS_SCHOOLBKGRD_SCHOOL_WEIGHT).ToList(), true);
                }
                else if (!dataAnalysisPirls2006TeacherFileTypeFoundIndicator)
                {
                    dataAnalysisPirls2006TeacherFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006TeacherVariables, false);
                }
            }
            else if (selectedFileType.ID == Constant.TextFileID.PIRLS_2016)
            {
                // Selecting PIRLS 2016 turns off both student-side sets and the school set. It
                // turns on the teacher set without checking whether the school-teacher type is
                // selected.
                if (selectedFileType.Selected)
                {
                    if (!pirls2006StudentAchievementFileTypeFoundIndicator)
                    {
                        pirls2006StudentAchievementFileType.SetIsAnalysisVariableFlag(pirls2006StudentAchievementVariables, false);
                    }
                    if (!pirls2006SchoolBackgroundFileTypeFoundIndicator)
                    {
                        pirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(pirls2006SchoolBackgroundVariables, false);
                    }
                    if (!dataAnalysisPirls2006SchoolBackgroundFileTypeFoundIndicator)
                    {
                        dataAnalysisPirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006SchoolBackgroundVariables, false);
                    }
                    if (!dataAnalysisPirls2006TeacherFileTypeFoundIndicator)
                    {
                        dataAnalysisPirls2006TeacherFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006TeacherVariables.Where(x => x.Name != Constant.IDBFileVariableName.PIRLS_SCHOOLBKGRD_SCHOOL_WEIGHT).ToList(), true);
                    }
                }
                else
                {
                    // When PIRLS 2016 is unselected, the teacher set goes false and each found
                    // student-side set takes its own type's Selected value.
                    if (!dataAnalysisPirls2006TeacherFileTypeFoundIndicator)
                    {
                        dataAnalysisPirls2006TeacherFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006TeacherVariables, false);
                    }
                    if (!pirls2006StudentAchievementFileTypeFoundIndicator)
                    {
                        if (pirls2006StudentAchievementFileType.Selected)
                        {
                            pirls2006StudentAchievementFileType.SetIsAnalysisVariableFlag(pirls2006StudentAchievementVariables, true);
                        }
                        else
                        {
                            pirls2006StudentAchievementFileType.SetIsAnalysisVariableFlag(pirls2006StudentAchievementVariables, false);
                        }
                    }
                    if (!pirls2006SchoolBackgroundFileTypeFoundIndicator)
                    {
                        if (pirls2006SchoolBackgroundFileType.Selected)
                        {
                            pirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(pirls2006SchoolBackgroundVariables, true);
                        }
                        else
                        {
                            pirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(pirls2006SchoolBackgroundVariables, false);
                        }
                    }
                    // A selected school type is flagged true only when both student-side types are
                    // missing, or both exist and neither is selected. Any other mix flags it
                    // false. Example: achievement found and unselected, with background missing,
                    // fails both tests and gives false.
                    if (dataAnalysisPirls2006SchoolBackgroundFileType != null && dataAnalysisPirls2006SchoolBackgroundFileType.Selected)
                    {
                        if ((pirls2006StudentAchievementFileTypeFoundIndicator && pirls2006SchoolBackgroundFileTypeFoundIndicator)
                            || (!pirls2006StudentAchievementFileTypeFoundIndicator && !pirls2006StudentAchievementFileType.Selected
                                && !pirls2006SchoolBackgroundFileTypeFoundIndicator && !pirls2006SchoolBackgroundFileType.Selected))
                        {
                            dataAnalysisPirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006SchoolBackgroundVariables, true);
                        }
                        else
                        {
                            dataAnalysisPirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006SchoolBackgroundVariables, false);
                        }
                        if (!dataAnalysisPirls2006TeacherFileTypeFoundIndicator)
                        {
                            dataAnalysisPirls2006TeacherFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006TeacherVariables, false);
                        }
                    }
                    else if (!dataAnalysisPirls2006SchoolBackgroundFileTypeFoundIndicator)
                    {
                        // An unselected school type has its set turned off, as long as the type
                        // exists.
                        dataAnalysisPirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006SchoolBackgroundVariables, false);
                    }
                }
            }
            else
            {
                // Covers any other type ID. The condition holds when the chosen type is selected
                // or when either student-side type is selected.
                if (selectedFileType.Selected
                    || (!selectedFileType.Selected
                        && ((pirls2006StudentAchievementFileType != null && pirls2006StudentAchievementFileType.Selected)
                            || (pirls2006SchoolBackgroundFileType != null && pirls2006SchoolBackgroundFileType.Selected))
                    )
                    )
                {
                    // With the school-teacher type selected, the teacher set goes true without the
                    // school weight variable and both student-side sets go false. A false teacher
                    // indicator means both teacher-side types exist.
                    if (!dataAnalysisPirls2006TeacherFileTypeFoundIndicator && dataAnalysisPirls2006SchoolTeacherFileType.Selected)
                    {
                        dataAnalysisPirls2006TeacherFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006TeacherVariables.Where(x => x.Name != Constant.IDBFileVariableName.PIRLS_SCHOOLBKGRD_SCHOOL_WEIGHT).ToList(), true);
                        if (!pirls2006StudentAchievementFileTypeFoundIndicator)
                        {
                            pirls2006StudentAchievementFileType.SetIsAnalysisVariableFlag(pirls2006StudentAchievementVariables, false);
                        }
                        if (!pirls2006SchoolBackgroundFileTypeFoundIndicator)
                        {
                            pirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(pirls2006SchoolBackgroundVariables, false);
                        }
                    }
                    else
                    {
                        // Otherwise the teacher set goes false and each selected student-side set
                        // is flagged true. Unselected student-side sets keep their earlier flags.
                        if (!dataAnalysisPirls2006TeacherFileTypeFoundIndicator)
                        {
                            dataAnalysisPirls2006TeacherFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006TeacherVariables, false);
                        }
                        if (!pirls2006StudentAchievementFileTypeFoundIndicator
                           && pirls2006StudentAchievementFileType.Selected)
                        {
                            pirls2006StudentAchievementFileType.SetIsAnalysisVariableFlag(pirls2006StudentAchievementVariables,
                                true);
                        }
                        if (!pirls2006SchoolBackgroundFileTypeFoundIndicator && pirls2006SchoolBackgroundFileType.Selected)
                        {
                            pirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(pirls2006SchoolBackgroundVariables, true);
                        }
                    }
                    // The school set is turned off in both sub-cases of this branch.
                    if (!dataAnalysisPirls2006SchoolBackgroundFileTypeFoundIndicator)
                    {
                        dataAnalysisPirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006SchoolBackgroundVariables, false);
                    }
                }
                else
                {
                    // Neither the chosen type nor any student-side type is selected. Both
                    // student-side sets go false, and the school-teacher selection then decides
                    // between the teacher set and the school set.
                    if (!pirls2006StudentAchievementFileTypeFoundIndicator)
                    {
                        pirls2006StudentAchievementFileType.SetIsAnalysisVariableFlag(pirls2006StudentAchievementVariables, false);
                    }
                    if (!pirls2006SchoolBackgroundFileTypeFoundIndicator)
                    {
                        pirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(pirls2006SchoolBackgroundVariables, false);
                    }
                    // Selected school-teacher type: the teacher set goes true without the school
                    // weight variable, and the school set goes false.
                    if (!dataAnalysisPirls2006TeacherFileTypeFoundIndicator && dataAnalysisPirls2006SchoolTeacherFileType.Selected)
                    {
                        dataAnalysisPirls2006TeacherFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006TeacherVariables.Where(x => x.Name != Constant.IDBFileVariableName.PIRLS_SCHOOLBKGRD_SCHOOL_WEIGHT).ToList(), true);
                        if (!dataAnalysisPirls2006SchoolBackgroundFileTypeFoundIndicator)
                        {
                            dataAnalysisPirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006SchoolBackgroundVariables, false);
                        }
                    }
                    else
                    {
                        // Otherwise the teacher set goes false and the school set follows its own
                        // Selected value. The null check on the school type here stands in for its
                        // indicator.
                        if (!dataAnalysisPirls2006TeacherFileTypeFoundIndicator)
                        {
                            dataAnalysisPirls2006TeacherFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006TeacherVariables, false);
                        }
                        if (dataAnalysisPirls2006SchoolBackgroundFileType != null && dataAnalysisPirls2006SchoolBackgroundFileType.Selected)
                        {
                            dataAnalysisPirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006SchoolBackgroundVariables, true);
                        }
                        else if (!dataAnalysisPirls2006SchoolBackgroundFileTypeFoundIndicator)
                        {
                            dataAnalysisPirls2006SchoolBackgroundFileType.SetIsAnalysisVariableFlag(dataAnalysisPirls2006SchoolBackgroundVariables, false);
                        }
                    }
                }
            }
        }
    }
}
