/*
 * Decides which weight and jackknife variables of a TIMSS Advanced study are flagged for analysis
 * when the selection of one file type changes. RunWeightsFiltering reads the selected survey and
 * population from CurrentStudy. It looks up the related school, weight, school-questionnaire,
 * school-assessment and student file types in FileTypes by Source or ID, and fetches each one's
 * weight variables. It then adjusts which of those variables are Selected and branches on the
 * changed file type's ID and on which related file types are selected. In each branch it calls
 * SetIsAnalysisVariableFlag to switch flags on for one group of variables and off for the others.
 */
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using System.Collections.Generic;
using System.Linq;

namespace LANTENOR.IDBAnalyzer.MergeModule.Models.FilterWeights
{
    /// <summary>
    /// Holds no state besides the two properties the constructor sets; ID marks it as the strategy
    /// for FilterWeightsStudy.TIMSS_Advanced.
    /// </summary>
    public class FilterWeightsTIMSSAdvanced : IFilterWeightsStrategy
    {
        /// <summary>
        /// Stores the study whose selected survey and population steer the filtering, and the file
        /// types searched for the related files; neither argument is checked for null.
        /// </summary>
        public FilterWeightsTIMSSAdvanced(Study currentStudy, IList<FileType> fileTypes)
        {
            FileTypes = fileTypes;
            CurrentStudy = currentStudy;
        }

        #region Public Properties

        public FilterWeightsStudy ID => FilterWeightsStudy.TIMSS_Advanced;

        /// <summary>
        /// Searched by Source and by ID on every call; the list itself is only read here, while
        /// Selected is set on weight variables taken from its items.
        /// </summary>
        public IList<FileType> FileTypes { get; set; }

        public Study CurrentStudy { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Returns nothing; its effect is the analysis flags and Selected states it sets on the
        /// weight variables of the related file types. A related file that was not found is skipped
        /// through the boolean flags set early in the method.
        /// </summary>
        public void RunWeightsFiltering(FileType selectedFileType)
        {
            // Only the first selected survey counts. With none selected, or for the BTGTKLN and
            // BTGTMLN file types, the method returns before touching any variable.
            var survey = CurrentStudy.Surveys.FirstOrDefault(s => s.Selected);
            if (survey == null || selectedFileType.ID == FileTypeId.BTGTKLN || selectedFileType.ID == FileTypeId.BTGTMLN)
            {
                return;
            }
            var popID = survey.Populations.FirstOrDefault(p => p.Selected);
            if (popID == null)
            {
                return;
            }
            // Despite its name this holds a Source prefix: STU for a TIMSS survey and TCH for any
            // other survey. It is compared with variable Sources further down.
            string fileTypeID = survey.ID == SurveyId.TIMSS ? SurveyLevelPrefix.STU : SurveyLevelPrefix.TCH;

            // Each flag records that a lookup below found no file type, so later steps skip calls
            // on it; the matching variable list stays null in that case.
            bool isQuestionnaireWeightVariablesEmpty = false;
            bool isAssessmentWeightVariablesEmpty = false;
            bool isWeightVariablesIsNullOrCountryReplicate = false;
            bool isSchoolWeightVariablesIsNull = false;
            List<IDBFileVariable> questionnaireWeightVariables = null;
            List<IDBFileVariable> assessmentWeightVariables = null;
            List<IDBFileVariable> weightVariables = null;
            List<IDBFileVariable> scWeightVariables = null;
            FileType scselectedFileType = null;
            // The partner file that decides school-level weighting depends on the population: the
            // SC questionnaire source for students and the CT source otherwise.
            if (popID.ID.Equals(PopulationLevelId.Student))
            {
                scselectedFileType = FileTypes.FirstOrDefault(ftt => ftt.Source.Equals(SchoolLevelQuestionnairePrefix.SC));
            }
            else
            {
                scselectedFileType = FileTypes.FirstOrDefault(ftt => ftt.Source.Equals(EarlyGradeTeacherLevelQuestionnairePrefix.CT));
            }
            // The SW-source file supplies the weight variables whose SF-source subset is flagged
            // whenever the partner school file is selected.
            var wvselectedFileType = FileTypes.FirstOrDefault(ftt => ftt.Source.Equals(CommonSchoolFilesPrefix.SW));

            // The flag is true when either the partner file or the SW weight file is missing, so a
            // false value means both are non-null. Later tests check it before reading
            // scselectedFileType.Selected for this reason.
            if (scselectedFileType == null || wvselectedFileType == null)
            {
                isWeightVariablesIsNullOrCountryReplicate = true;
            }
            else
            {
                weightVariables = wvselectedFileType.GetWeightAndJackknifingVariables().ToList();
                if (popID.ID.Equals(PopulationLevelId.Student))
                {
                    // When a TIMSS_Advanced_QLT file type is present, selection moves from the
                    // first selected weight variable to the one with Source SW. The list is
                    // expected to hold both of these variables.
                    if (FileTypes.Any(f => f.ID == FilterWeightsStudy.TIMSS_Advanced_QLT.ToString()))
                    {
                        weightVariables.FirstOrDefault(f => f.Selected).Selected = false;
                        weightVariables.FirstOrDefault(f => f.Source == SchoolLevelQuestionnairePrefix.SW).Selected = true;
                    }
                }
                else
                {
                    // For other populations, the presence of a TIMSS_Advanced file type moves
                    // selection from the SW-source variable to the SF-source one.
                    if (FileTypes.Any(f => f.ID == FilterWeightsStudy.TIMSS_Advanced.ToString()))
                    {
                        weightVariables.FirstOrDefault(f => f.Source == SchoolLevelQuestionnairePrefix.SW).Selected = false;
                        weightVariables.FirstOrDefault(f => f.Source == CommonSchoolFilesPrefix.SF).Selected = true;
                    }
                }
            }

            // The school-questionnaire file is found by ID rather than by Source, using the enum
            // name TIMSS_Advanced_QLT as the ID string.
            var scQuestionnaireselectedFileType = FileTypes.FirstOrDefault(ftt => ftt.ID == FilterWeightsStudy.TIMSS_Advanced_QLT.ToString());
            if (scQuestionnaireselectedFileType == null)
            {
                isSchoolWeightVariablesIsNull = true;
            }
            else
            {
                scWeightVariables = scQuestionnaireselectedFileType.GetWeightAndJackknifingVariables().ToList();
                // With a TIMSS_Advanced file type also present, the variable whose Source matches
                // fileTypeID is deselected and the SF, SC and SW ones are selected. Each of these
                // variables is expected to exist in the list.
                if (FileTypes.Any(f => f.ID == FilterWeightsStudy.TIMSS_Advanced.ToString()))
                {
                    scWeightVariables.FirstOrDefault(f => f.Source == fileTypeID).Selected = false;
                    scWeightVariables.FirstOrDefault(f => f.Source == CommonSchoolFilesPrefix.SF).Selected = true;
                    scWeightVariables.FirstOrDefault(f => f.Source == SchoolLevelQuestionnairePrefix.SC).Selected = true;
                    scWeightVariables.FirstOrDefault(f => f.Source == CommonSchoolFilesPrefix.SW).Selected = true;
                }
            }

            // The school-assessment and student-questionnaire files are optional: a missing one
            // sets its empty flag and leaves its variable list null.
            var scAssessmentselectedFileType = FileTypes.Where(ftt => ftt.Source.Equals(SchoolLevelAssessmentPrefix.SC)).FirstOrDefault();
            var studentselectedFileType = FileTypes.Where(ftt => ftt.Source.Equals(StudentLevelQuestionnairePrefix.ST)).FirstOrDefault();
            if (scAssessmentselectedFileType == null)
            {
                isAssessmentWeightVariablesEmpty = true;
            }
            if (studentselectedFileType == null)
            {
                isQuestionnaireWeightVariablesEmpty = true;
            }
            if (!isAssessmentWeightVariablesEmpty)
            {
                assessmentWeightVariables = scAssessmentselectedFileType.GetWeightAndJackknifingVariables().ToList();
            }
            if (!isQuestionnaireWeightVariablesEmpty)
            {
                questionnaireWeightVariables = studentselectedFileType.GetWeightAndJackknifingVariables().ToList();
            }

            // The remaining code picks one of four cases by the changed file type. The cases are
            // BTGTKMV or BTGTMMV; QLTKMV or QLTMMV; any other type that is selected or has a
            // selected assessment or student file; and everything else.
            if (selectedFileType.ID == FileTypeId.BTGTKMV || selectedFileType.ID == FileTypeId.BTGTMMV)
            {
                if (selectedFileType.Selected)
                {
                    // A missing file also counts as unselected, so this holds exactly when neither
                    // the school-assessment file nor the student file is both present and
                    // selected. For example, a missing assessment file and a present but
                    // unselected student file give true.
                    if ((isAssessmentWeightVariablesEmpty && isQuestionnaireWeightVariablesEmpty)
                        || ((scAssessmentselectedFileType == null || !scAssessmentselectedFileType.Selected)
                        && (studentselectedFileType == null || !studentselectedFileType.Selected)))
                    {
                        if (!isAssessmentWeightVariablesEmpty)
                        {
                            scAssessmentselectedFileType.SetIsAnalysisVariableFlag(assessmentWeightVariables, false);
                        }
                        if (!isQuestionnaireWeightVariablesEmpty)
                        {
                            studentselectedFileType.SetIsAnalysisVariableFlag(questionnaireWeightVariables, false);
                        }

                        // With the partner school file selected, only the weight file's SF-source
                        // variables get the flag. Otherwise the SD-source school-questionnaire
                        // variables get it and all weight-file variables lose it.
                        if (scselectedFileType != null && scselectedFileType.Selected)
                        {
                            if (!isSchoolWeightVariablesIsNull)
                            {
                                scQuestionnaireselectedFileType.SetIsAnalysisVariableFlag(scWeightVariables, false);
                            }
                            if (!isWeightVariablesIsNullOrCountryReplicate)
                            {
                                wvselectedFileType.SetIsAnalysisVariableFlag(weightVariables.Where(fv => fv.Source.Equals(CommonSchoolFilesPrefix.SF)).ToList(), true);
                            }
                            return;
                        }
                        if (!isSchoolWeightVariablesIsNull)
                        {
                            scQuestionnaireselectedFileType.SetIsAnalysisVariableFlag(scWeightVariables.Where(fv => fv.Source.Equals(StudentLevelQuestionnairePrefix.SD)).ToList(), true);
                        }
                        if (!isWeightVariablesIsNullOrCountryReplicate)
                        {
                            wvselectedFileType.SetIsAnalysisVariableFlag(weightVariables, false);
                        }
                        return;
                    }
                }
                // Reached when the block above did not return: either the changed file is
                // unselected, or an assessment or student file is selected. The outer test is true
                // for either value of Selected, so only the inner test decides.
                if (selectedFileType.Selected || !selectedFileType.Selected)
                {
                    if ((scAssessmentselectedFileType != null && scAssessmentselectedFileType.Selected) || (studentselectedFileType != null && studentselectedFileType.Selected))
                    {
                        // A selected partner school file takes precedence: the SF weight variables
                        // are flagged, and the school-questionnaire, assessment and student
                        // weights are cleared.
                        if (scselectedFileType != null && scselectedFileType.Selected)
                        {
                            if (!isSchoolWeightVariablesIsNull)
                            {
                                scQuestionnaireselectedFileType.SetIsAnalysisVariableFlag(scWeightVariables, false);
                            }
                            if (!isWeightVariablesIsNullOrCountryReplicate)
                            {
                                wvselectedFileType.SetIsAnalysisVariableFlag(weightVariables.Where(fv => fv.Source.Equals(CommonSchoolFilesPrefix.SF)).ToList(), true);
                            }
                            if (!isAssessmentWeightVariablesEmpty)
                            {
                                scAssessmentselectedFileType.SetIsAnalysisVariableFlag(assessmentWeightVariables, false);
                            }
                            if (!isQuestionnaireWeightVariablesEmpty)
                            {
                                studentselectedFileType.SetIsAnalysisVariableFlag(questionnaireWeightVariables, false);
                            }
                            return;
                        }
                        // Without a selected partner file, the school-questionnaire and
                        // weight-file variables are cleared. Assessment and student weights are
                        // flagged only where that file is selected; an unselected one is not
                        // changed here.
                        if (!isSchoolWeightVariablesIsNull)
                        {
                            scQuestionnaireselectedFileType.SetIsAnalysisVariableFlag(scWeightVariables, false);
                        }
                        if (!isWeightVariablesIsNullOrCountryReplicate)
                        {
                            wvselectedFileType.SetIsAnalysisVariableFlag(weightVariables, false);
                        }
                        if (!isAssessmentWeightVariablesEmpty && scAssessmentselectedFileType.Selected)
                        {
                            scAssessmentselectedFileType.SetIsAnalysisVariableFlag(assessmentWeightVariables, true);
                        }
                        if (!isQuestionnaireWeightVariablesEmpty && studentselectedFileType.Selected)
                        {
                            studentselectedFileType.SetIsAnalysisVariableFlag(questionnaireWeightVariables, true);
                        }
                        return;
                    }
                }
                // Falls through only when the changed file is unselected and neither the
                // assessment nor the student file is selected, so all their weights are cleared
                // before the weight-file choice below.
                if (!isAssessmentWeightVariablesEmpty)
                {
                    scAssessmentselectedFileType.SetIsAnalysisVariableFlag(assessmentWeightVariables, false);
                }
                if (!isQuestionnaireWeightVariablesEmpty)
                {
                    studentselectedFileType.SetIsAnalysisVariableFlag(questionnaireWeightVariables, false);
                }
                if (!isSchoolWeightVariablesIsNull)
                {
                    scQuestionnaireselectedFileType.SetIsAnalysisVariableFlag(scWeightVariables, false);
                }
                // The SF variables are flagged only when the partner school file is selected;
                // otherwise every weight-file variable is cleared. With no weight file, the method
                // ends without further changes.
                if (!isWeightVariablesIsNullOrCountryReplicate && scselectedFileType != null && scselectedFileType.Selected)
                {
                    wvselectedFileType.SetIsAnalysisVariableFlag(weightVariables.Where(fv => fv.Source.Equals(CommonSchoolFilesPrefix.SF)).ToList(), true);
                    return;
                }
                if (!isWeightVariablesIsNullOrCountryReplicate)
                {
                    wvselectedFileType.SetIsAnalysisVariableFlag(weightVariables, false);
                    return;
                }
            }
            else if (selectedFileType.ID == FileTypeId.QLTKMV || selectedFileType.ID == FileTypeId.QLTMMV)
            {
                // Selecting a QLT file clears the assessment, student and school-questionnaire
                // weights. The SF weight variables are then flagged if the weight file and partner
                // file both exist.
                if (selectedFileType.Selected)
                {
                    if (!isAssessmentWeightVariablesEmpty)
                    {
                        scAssessmentselectedFileType.SetIsAnalysisVariableFlag(assessmentWeightVariables, false);
                    }
                    if (!isQuestionnaireWeightVariablesEmpty)
                    {
                        studentselectedFileType.SetIsAnalysisVariableFlag(questionnaireWeightVariables, false);
                    }
                    if (!isSchoolWeightVariablesIsNull)
                    {
                        scQuestionnaireselectedFileType.SetIsAnalysisVariableFlag(scWeightVariables, false);
                    }
                    if (!isWeightVariablesIsNullOrCountryReplicate)
                    {
                        wvselectedFileType.SetIsAnalysisVariableFlag(weightVariables.Where(fv => fv.Source.Equals(CommonSchoolFilesPrefix.SF)).ToList(), true);
                        return;
                    }
                }
                else
                {
                    // Deselecting a QLT file clears the weight file first. It then sets each
                    // assessment and student flag to match that file's own Selected value.
                    if (!isWeightVariablesIsNullOrCountryReplicate)
                    {
                        wvselectedFileType.SetIsAnalysisVariableFlag(weightVariables, false);
                    }
                    if (!isAssessmentWeightVariablesEmpty)
                    {
                        if (scAssessmentselectedFileType.Selected)
                        {
                            scAssessmentselectedFileType.SetIsAnalysisVariableFlag(assessmentWeightVariables, true);
                        }
                        else
                        {
                            scAssessmentselectedFileType.SetIsAnalysisVariableFlag(assessmentWeightVariables, false);
                        }
                    }
                    if (!isQuestionnaireWeightVariablesEmpty)
                    {
                        if (studentselectedFileType.Selected)
                        {
                            studentselectedFileType.SetIsAnalysisVariableFlag(questionnaireWeightVariables, true);
                        }
                        else
                        {
                            studentselectedFileType.SetIsAnalysisVariableFlag(questionnaireWeightVariables, false);
                        }
                    }
                    // A selected school-questionnaire file gets only its SD-source variables
                    // flagged when neither the assessment nor the student file is selected.
                    // Otherwise all its weights are cleared.
                    if (scQuestionnaireselectedFileType != null && scQuestionnaireselectedFileType.Selected)
                    {
                        if ((isAssessmentWeightVariablesEmpty && isQuestionnaireWeightVariablesEmpty)
                            || ((scAssessmentselectedFileType == null || !scAssessmentselectedFileType.Selected)
                            && (studentselectedFileType == null || !studentselectedFileType.Selected)))
                        {
                            scQuestionnaireselectedFileType.SetIsAnalysisVariableFlag(scWeightVariables.Where(fv => fv.Source.Equals(StudentLevelQuestionnairePrefix.SD)).ToList(), true);
                        }
                        else
                        {
                            scQuestionnaireselectedFileType.SetIsAnalysisVariableFlag(scWeightVariables, false);
                        }
                        if (!isWeightVariablesIsNullOrCountryReplicate)
                        {
                            wvselectedFileType.SetIsAnalysisVariableFlag(weightVariables, false);
                            return;
                        }
                    }
                    else
                    {
                        // When the school-questionnaire file exists but is unselected, all its
                        // weights are cleared.
                        if (!isSchoolWeightVariablesIsNull)
                        {
                            scQuestionnaireselectedFileType.SetIsAnalysisVariableFlag(scWeightVariables, false);
                            return;
                        }
                    }
                }
            }
            else if ((selectedFileType.Selected) || (!selectedFileType.Selected && ((scAssessmentselectedFileType != null && scAssessmentselectedFileType.Selected) || (studentselectedFileType != null && studentselectedFileType.Selected))))
            {
                // Any other file type lands here when it is selected, or when it is not but an
                // assessment or student file is; the condition reduces to Selected or that partner
                // test. The weight flag is tested first, so scselectedFileType is non-null when
                // its Selected is read.
                if (!isWeightVariablesIsNullOrCountryReplicate && scselectedFileType.Selected)
                {
                    wvselectedFileType.SetIsAnalysisVariableFlag(weightVariables.Where(fv => fv.Source.Equals(CommonSchoolFilesPrefix.SF)).ToList(), true);
                    if (!isAssessmentWeightVariablesEmpty)
                    {
                        scAssessmentselectedFileType.SetIsAnalysisVariableFlag(assessmentWeightVariables, false);
                    }
                    if (!isQuestionnaireWeightVariablesEmpty)
                    {
                        studentselectedFileType.SetIsAnalysisVariableFlag(questionnaireWeightVariables, false);
                    }
                }
                else
                {
                    if (!isWeightVariablesIsNullOrCountryReplicate)
                    {
                        wvselectedFileType.SetIsAnalysisVariableFlag(weightVariables, false);
                    }
                    // Each partner file's weights are flagged only when that file is selected; an
                    // unselected one keeps its current flags.
                    if (!isAssessmentWeightVariablesEmpty && scAssessmentselectedFileType.Selected)
                    {
                        scAssessmentselectedFileType.SetIsAnalysisVariableFlag(assessmentWeightVariables, true);
                    }
                    if (!isQuestionnaireWeightVariablesEmpty && studentselectedFileType.Selected)
                    {
                        studentselectedFileType.SetIsAnalysisVariableFlag(questionnaireWeightVariables, true);
                    }
                }
                // In both sub-cases the school-questionnaire weights end up cleared.
                if (!isSchoolWeightVariablesIsNull)
                {
                    scQuestionnaireselectedFileType.SetIsAnalysisVariableFlag(scWeightVariables, false);
                    return;
                }
            }
            else
            {
                // Final case: the changed file is unselected and neither the assessment nor the
                // student file is selected, so both sets of weights are cleared first.
                if (!isAssessmentWeightVariablesEmpty)
                {
                    scAssessmentselectedFileType.SetIsAnalysisVariableFlag(assessmentWeightVariables, false);
                }
                if (!isQuestionnaireWeightVariablesEmpty)
                {
                    studentselectedFileType.SetIsAnalysisVariableFlag(questionnaireWeightVariables, false);
                }
                // With the weight file present and the partner school file selected, the SF weight
                // variables are flagged and the school-questionnaire weights are cleared.
                if (!isWeightVariablesIsNullOrCountryReplicate && scselectedFileType.Selected)
                {
                    wvselectedFileType.SetIsAnalysisVariableFlag(weightVariables.Where(fv => fv.Source.Equals(CommonSchoolFilesPrefix.SF)).ToList(), true);
                    if (!isSchoolWeightVariablesIsNull)
                    {
                        scQuestionnaireselectedFileType.SetIsAnalysisVariableFlag(scWeightVariables, false);
                    }
                    return;
                }
                else
                {
                    // Otherwise the weight-file variables are cleared. The SD-source
                    // school-questionnaire variables are flagged if that file is present and
                    // selected, or all its weights are cleared if it is present but unselected.
                    if (!isWeightVariablesIsNullOrCountryReplicate)
                    {
                        wvselectedFileType.SetIsAnalysisVariableFlag(weightVariables, false);
                    }
                    if (scQuestionnaireselectedFileType != null && scQuestionnaireselectedFileType.Selected)
                    {
                        scQuestionnaireselectedFileType.SetIsAnalysisVariableFlag(scWeightVariables.Where(fv => fv.Source.Equals(StudentLevelQuestionnairePrefix.SD)).ToList(), true);
                        return;
                    }
                    else
                    {
                        if (!isSchoolWeightVariablesIsNull)
                        {
                            scQuestionnaireselectedFileType.SetIsAnalysisVariableFlag(scWeightVariables, false);
                        }
                    }
                }
            }
        }
        #endregion Public Methods
    }
}
