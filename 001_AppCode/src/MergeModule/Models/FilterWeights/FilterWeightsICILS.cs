/*
 * Applies the same selection-driven switching of weight variables as the ICCS strategy, here for
 * ICILS. It works over three file types found by fixed IDs, which the inline comments label as
 * teacher, country and student weights. The constructor stores the study and file types, and
 * RunWeightsFiltering is called with the file type whose selection changed. After checking that
 * the ICILS survey and population exist, it gathers each found type's weight and jackknifing
 * variables once. It then dispatches on whether the changed type carries the first international
 * weight ID, the second, or any other ID, and every path leaves at most one group flagged true.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using LANTENOR.IDBAnalyzer.Contracts;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Enums;

namespace LANTENOR.IDBAnalyzer.MergeModule.Models.FilterWeights
{
    public class FilterWeightsICILS : IFilterWeightsStrategy
    {
        private IList<FileType> _fileTypes;
        private Study _studyType;

        /// <summary>
        /// Stores both values without checks. RunWeightsFiltering returns early on a null FileTypes
        /// list but reads CurrentStudy.Surveys directly, so a study must be supplied.
        /// </summary>
        public FilterWeightsICILS(Study currentStudy, IList<FileType> fileTypes)
        {
            this.FileTypes = fileTypes;
            this.CurrentStudy = currentStudy;
        }

        /// <summary>
        /// Fixed key for this strategy, independent of the held study and file types.
        /// </summary>
        public FilterWeightsStudy ID
        {
            get { return FilterWeightsStudy.ICILS; }
        }

        public IList<FileType> FileTypes
        {
            get
            {
                return this._fileTypes;
            }
            set
            {
                this._fileTypes = value;
            }
        }
        public Study CurrentStudy
        {
            get
            {
                return this._studyType;
            }
            set
            {
                this._studyType = value;
            }
        }
        /// <summary>
        /// Unlike the ICCS strategy, there is no teacher-population check and no national maths
        /// types take part. Only the Selected flags of the changed type and the three weight types
        /// matter.
        /// </summary>
        public void RunWeightsFiltering(FileType selectedFileType)
        {
            // A missing survey or population ends the call with no flag changed, thanks to the
            // null-conditional operator.
            var population = CurrentStudy.Surveys.FirstOrDefault(r => r.ID == Constants.ICILSSurveyID)?.Populations.FirstOrDefault(s => s.ID == Constants.ICILSPopulationID);

            if (population == null)
            {
                return;
            }

            // Each flag is true exactly when the matching file type was not found, in which case
            // its variable list stays null.
            bool countryIsEmpty = false;
            bool teacherIsEmpty = false;
            bool studentIsEmpty = false;

            List<IDBFileVariable> teachertWFilterVariables = null;
            List<IDBFileVariable> countryWFilterVariables = null;
            List<IDBFileVariable> studentWFilterVariables = null;


            if (FileTypes == null)
            {
                return;
            }

            // FirstOrDefault picks the first file type with this exact ID. The three lookups are
            // independent, so any subset of the three types may be present.
            var teacherFileType = FileTypes.FirstOrDefault(r => r.ID.Equals("ICILS181")); //teacher wt

            if (teacherFileType == null)
            {
                teacherIsEmpty = true;
            }
            else
            {
                teachertWFilterVariables = teacherFileType.GetWeightAndJackknifingVariables().ToList();
            }

            var countryFileType = FileTypes.FirstOrDefault(s => s.ID.Equals("ICILS18301")); //country wt

            if (countryFileType == null)
            {
                countryIsEmpty = true;
            }
            else
            {
                countryWFilterVariables = countryFileType.GetWeightAndJackknifingVariables().ToList();
            }

            var studentFileType = FileTypes.FirstOrDefault(s => s.ID.Equals("ICILS182FLTN")); //student wt

            if (studentFileType == null)
            {
                studentIsEmpty = true;
            }
            else
            {
                studentWFilterVariables = studentFileType.GetWeightAndJackknifingVariables().ToList();
            }

            // Dispatch: first international weight ID, second international weight ID, or anything
            // else.
            if (selectedFileType.ID == Constants.InternationalICILSWeight1ID2016)
            {
                // Since && binds tighter than || and countryIsEmpty is true exactly when
                // countryFileType is null, this is taken whenever the country type is missing or
                // unselected, whatever the changed type's own Selected flag.
                if (selectedFileType.Selected && countryIsEmpty || countryFileType == null || !countryFileType.Selected)
                {

                    if (!countryIsEmpty)
                    {
                        countryFileType.SetIsAnalysisVariableFlag(countryWFilterVariables, false);
                    }
                    // A selected teacher type wins: its weights go on and the student weights go
                    // off.
                    if (teacherFileType != null && teacherFileType.Selected)
                    {
                        if (!studentIsEmpty)
                        {
                            studentFileType.SetIsAnalysisVariableFlag(studentWFilterVariables, false);
                        }
                        teacherFileType.SetIsAnalysisVariableFlag(teachertWFilterVariables, true);
                        return;
                    }
                    else
                    {
                        // Without a selected teacher type, the student weights go on only when the
                        // changed weight type itself is selected and a student type exists.
                        // Otherwise they go off, and the teacher weights go off in both cases.
                        if (selectedFileType.Selected && !studentIsEmpty)
                        {
                            studentFileType.SetIsAnalysisVariableFlag(studentWFilterVariables, true);
                        }
                        else
                        {
                            if (!studentIsEmpty)
                                studentFileType.SetIsAnalysisVariableFlag(studentWFilterVariables, false);
                        }
                        if (!teacherIsEmpty)
                        {
                            teacherFileType.SetIsAnalysisVariableFlag(teachertWFilterVariables, false);
                        }
                    }
                }
                else
                {
                    // Reached with a present, selected country type: its weights go on and the
                    // student and teacher weights go off.
                    if ((selectedFileType.Selected || !selectedFileType.Selected) && (countryFileType != null && countryFileType.Selected))
                    {
                        if (!countryIsEmpty)
                            countryFileType.SetIsAnalysisVariableFlag(countryWFilterVariables, true);

                        if (!studentIsEmpty)
                        {
                            studentFileType.SetIsAnalysisVariableFlag(studentWFilterVariables, false);
                        }

                        if (!teacherIsEmpty)
                        {
                            teacherFileType.SetIsAnalysisVariableFlag(teachertWFilterVariables, false);
                        }
                        return;
                    }
                    else
                    {

                        if (teacherFileType != null && teacherFileType.Selected)
                        {
                            if (!countryIsEmpty)
                                countryFileType.SetIsAnalysisVariableFlag(countryWFilterVariables, false);

                            if (!studentIsEmpty)
                            {
                                studentFileType.SetIsAnalysisVariableFlag(studentWFilterVariables, false);
                            }

                            teacherFileType.SetIsAnalysisVariableFlag(teachertWFilterVariables, true);
                            return;
                        }
                        else
                        {
                            if (!countryIsEmpty)
                                countryFileType.SetIsAnalysisVariableFlag(countryWFilterVariables, false);

                            if (!studentIsEmpty)
                            {
                                studentFileType.SetIsAnalysisVariableFlag(studentWFilterVariables, false);
                            }


                            if (!teacherIsEmpty)
                            {
                                teacherFileType.SetIsAnalysisVariableFlag(teachertWFilterVariables, false);
                            }
                        }
                    }
                }
            }
            else if (selectedFileType.ID == Constants.InternationalICILSWeight2ID2016)
            {
                // For the second ID, the changed type's Selected flag decides first: selected
                // gives the teacher weights. Otherwise a selected student type gives the student
                // weights, and otherwise all three groups go off.
                if (selectedFileType.Selected)
                {
                    if (!countryIsEmpty)
                    {
                        countryFileType.SetIsAnalysisVariableFlag(countryWFilterVariables, false);
                    }
                    if (!studentIsEmpty)
                    {
                        studentFileType.SetIsAnalysisVariableFlag(studentWFilterVariables, false);
                    }

                    teacherFileType.SetIsAnalysisVariableFlag(teachertWFilterVariables, true);
                    return;
                }
                else
                {
                    if (studentFileType != null && studentFileType.Selected)
                    {
                        if (!countryIsEmpty)
                        {
                            countryFileType.SetIsAnalysisVariableFlag(countryWFilterVariables, false);
                        }


                        studentFileType.SetIsAnalysisVariableFlag(studentWFilterVariables, true);
                        teacherFileType.SetIsAnalysisVariableFlag(teachertWFilterVariables, false);
                        return;
                    }
                    else
                    {
                        if (!countryIsEmpty)
                        {
                            countryFileType.SetIsAnalysisVariableFlag(countryWFilterVariables, false);
                        }
                        if (!studentIsEmpty)
                            studentFileType.SetIsAnalysisVariableFlag(studentWFilterVariables, false);

                        teacherFileType.SetIsAnalysisVariableFlag(teachertWFilterVariables, false);
                    }
                }
            }
            else
            {
                // For any other ID, selecting the changed type switches the country weights on and
                // the others off. When it is unselected, a selected student type gets its own
                // weights switched on; otherwise all three groups go off.
                if (selectedFileType.Selected)
                {
                    if (!countryIsEmpty)
                    {
                        countryFileType.SetIsAnalysisVariableFlag(countryWFilterVariables, true);
                    }
                    if (!studentIsEmpty)
                    {
                        studentFileType.SetIsAnalysisVariableFlag(studentWFilterVariables, false);
                    }
                    if (!teacherIsEmpty)
                    {
                        teacherFileType.SetIsAnalysisVariableFlag(teachertWFilterVariables, false);
                    }
                }
                else if (studentFileType != null && studentFileType.Selected)
                {
                    countryFileType.SetIsAnalysisVariableFlag(countryWFilterVariables, false);
                    if (!studentIsEmpty)
                    {
                        studentFileType.SetIsAnalysisVariableFlag(studentWFilterVariables, true);
                    }
                    if (!teacherIsEmpty)
                    {
                        teacherFileType.SetIsAnalysisVariableFlag(teachertWFilterVariables, false);
                    }
                }
                else
                {
                    countryFileType.SetIsAnalysisVariableFlag(countryWFilterVariables, false);
                    if (!studentIsEmpty)
                    {
                        studentFileType.SetIsAnalysisVariableFlag(studentWFilterVariables, false);
                    }
                    if (!teacherIsEmpty)
                    {
                        teacherFileType.SetIsAnalysisVariableFlag(teachertWFilterVariables, false);
                    }
                }
            }
        }
    }
}
