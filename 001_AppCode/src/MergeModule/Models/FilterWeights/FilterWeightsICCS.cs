/*
 * Decides which of three groups of weight and jackknifing variables in an ICCS study are flagged
 * as analysis variables after a weight file type is toggled. The study and the file type list come
 * in through the constructor and are read by RunWeightsFiltering. That method finds the country,
 * country-target-citizenship (student) and international weight file types and collects each one's
 * variables. It then calls SetIsAnalysisVariableFlag on each group that is present. Which group
 * ends up true depends on the toggled type's ID and Selected state and on the Selected state of
 * the other weight file types.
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
    /// <summary>
    /// Keeps no state besides the study and the file type list, both replaceable through public
    /// setters, so each RunWeightsFiltering call reads their current values.
    /// </summary>
    public class FilterWeightsICCS : IFilterWeightsStrategy
    {
        /// <summary>
        /// Backing field for FileTypes; when it is null, RunWeightsFiltering returns before
        /// changing any flag.
        /// </summary>
        private IList<FileType> _fileTypes;
        /// <summary>
        /// Backing field for CurrentStudy; RunWeightsFiltering reads its Surveys without a null
        /// check.
        /// </summary>
        private Study _studyType;

        /// <summary>
        /// Assigns through the public properties without checking either argument, so a null study
        /// only fails once RunWeightsFiltering runs.
        /// </summary>
        public FilterWeightsICCS(Study currentStudy, IList<FileType> fileTypes)
        {
            this.FileTypes = fileTypes;
            this.CurrentStudy = currentStudy;
        }

        /// <summary>
        /// Fixed identifier of this strategy, independent of the study or file types passed in.
        /// </summary>
        public FilterWeightsStudy ID
        {
            get { return FilterWeightsStudy.ICCS; }
        }

        /// <summary>
        /// Searched by ID in RunWeightsFiltering; every lookup takes the first match, so later
        /// entries with a duplicate ID are ignored.
        /// </summary>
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
        /// <summary>
        /// The study whose surveys are searched for the ICCS survey and population.
        /// </summary>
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
        /// Called with the file type whose selection changed; its ID picks one of three branches
        /// (ICCSHumanWeightID101, ICCSHumanWeightID100, or any other ID), and in every branch at
        /// most one of the three groups is left flagged true.
        /// </summary>
        public void RunWeightsFiltering(FileType selectedFileType)
        {
            // Takes the first survey with the ICCS survey ID and, inside it, the first population
            // with the ICCS population ID; the null-conditional operator yields null when that
            // survey is absent.
            var population = CurrentStudy.Surveys.Where(r => r.ID == Constants.ICCSSurveyID).FirstOrDefault()?.Populations.Where(s => s.ID == Constants.ICCSPopulationID).FirstOrDefault();

            // Without the expected survey or population, no flags change.
            if (population == null)
            {
                return;
            }

            // A population whose ID equals the teacher ID leaves all flags untouched.
            if (population.ID.Equals(Constants.TeacherID))
            {
                return;
            }

            // Record which groups have no file type in FileTypes, so later steps skip the flag
            // call for a missing one.
            bool countryIsEmpty = false;
            bool studentIsEmpty = false;
            bool internationalIsEmpty = false;

            // Each list stays null when its group's file type is absent and is only passed along
            // with that file type.
            List<IDBFileVariable> countryWFilterVariables = null;
            List<IDBFileVariable> studentWFilterVariables = null;
            List<IDBFileVariable> intWFilterVariables = null;

            // Comes after the population lookup, so a null CurrentStudy throws there before this
            // check is reached.
            if (FileTypes == null)
            {
                return;
            }

            // First file type with the country weight ID, or null.
            var countryFileType = FileTypes.Where(r => r.ID.Equals(Constants.ICCSHumanWeightCountryID)).FirstOrDefault();
            
            if (countryFileType == null)
            {
                countryIsEmpty = true;
            }
            else
            {
                // Copied into a list once, so every later flag call on the country file type gets
                // the same collection.
                countryWFilterVariables = countryFileType.GetWeightAndJackknifingVariables().ToList();
            }

            // The student file type is found by trying five IDs in order: the main
            // target-citizenship ID, then the Alt, Food, Rules and Other IDs; the first ID with a
            // match wins, so when both the main and Alt IDs are present, only the main one is
            // used.
            var countryTargetCitizenshipFileType = FileTypes.Where(r => r.ID.Equals(Constants.ICCSHumanWeightCountryTargetCitizenshipID)).FirstOrDefault();

            if (countryTargetCitizenshipFileType==null)
            {
                countryTargetCitizenshipFileType= FileTypes.Where(r => r.ID.Equals(Constants.ICCSHumanWeightCountryTargetCitizenshipAltID)).FirstOrDefault();
                
                if (countryTargetCitizenshipFileType==null)
                {
                    countryTargetCitizenshipFileType = FileTypes.Where(r => r.ID.Equals(Constants.ICCSHumanWeightCountryTargetCitizenshipFoodID)).FirstOrDefault();

                    if (countryTargetCitizenshipFileType == null)
                    {
                        countryTargetCitizenshipFileType = FileTypes.Where(r => r.ID.Equals(Constants.ICCSHumanWeightCountryTargetCitizenshipRulesID)).FirstOrDefault();

                        if (countryTargetCitizenshipFileType == null)
                        {
                            countryTargetCitizenshipFileType = FileTypes.Where(r => r.ID.Equals(Constants.ICCSHumanWeightCountryTargetCitizenshipOtherID)).FirstOrDefault();

                            if (countryTargetCitizenshipFileType == null)
                            {
                                // The student group counts as absent only when none of the five
                                // IDs matches.
                                studentIsEmpty = true;
                            }
                        }
                    }
                }
            }

            // Guarded because countryTargetCitizenshipFileType is null exactly when studentIsEmpty
            // is true.
            if (!studentIsEmpty)
            {
                studentWFilterVariables = countryTargetCitizenshipFileType.GetWeightAndJackknifingVariables().ToList();
            }

            // First file type with the international weight ID; internationalIsEmpty is true
            // exactly when it is null.
            var internationalFileType = FileTypes.Where(s => s.ID.Equals(Constants.ICCSHumanWeightInternationalID)).FirstOrDefault();

            if (internationalFileType == null)
            {
                internationalIsEmpty = true;
            }
            else
            {
                intWFilterVariables = internationalFileType.GetWeightAndJackknifingVariables().ToList();
            }


            // Five national maths file types, each possibly null; only their Selected state is
            // read, to tell whether any of them is chosen.
            var nationalMathTargetCitizenshipFileType = FileTypes.Where(s => s.ID.Equals(Constants.ICCSHumanWeightNationalMathsTargetID)).FirstOrDefault();

            var nationalMathCitizenshipEmojiFileType = FileTypes.Where(s => s.ID.Equals(Constants.ICCSHumanWeightNationalMathsCitizenshipEmojiID)).FirstOrDefault();

            var nationalMathCitizenshipTopicYoungChildrenFileType = FileTypes.Where(s => s.ID.Equals(Constants.ICCSHumanWeightNationalMathsCitizenshipTopicYoungchildrenID)).FirstOrDefault();

            var nationalMathCitizenshipYoungScientistsFileType = FileTypes.Where(s => s.ID.Equals(Constants.ICCSHumanWeightNationalMathsCitizenshipYoungScientistsID)).FirstOrDefault();

            var nationalMathCitizenshipSocialMobilityFileType = FileTypes.Where(s => s.ID.Equals(Constants.ICCSHumanWeightNationalMathsCitizenshipSocialMobilityID)).FirstOrDefault();

            // ID101 branch: four cases checked in order.
            if (selectedFileType.ID==Constants.ICCSHumanWeightID101)
            {
                // Taken when the toggled type is selected and either the student group is absent
                // or none of the five national types is selected; && binds tighter than ||, so the
                // five checks form one group. Example: toggled selected, country selected, no
                // national type selected gives student false, international false, country true.
                if (selectedFileType.Selected && (studentIsEmpty ||
                    (nationalMathTargetCitizenshipFileType == null || !nationalMathTargetCitizenshipFileType.Selected) &&
                    (nationalMathCitizenshipEmojiFileType == null || !nationalMathCitizenshipEmojiFileType.Selected) &&
                    (nationalMathCitizenshipTopicYoungChildrenFileType == null || !nationalMathCitizenshipTopicYoungChildrenFileType.Selected) &&
                    (nationalMathCitizenshipYoungScientistsFileType == null || !nationalMathCitizenshipYoungScientistsFileType.Selected) &&
                    (nationalMathCitizenshipSocialMobilityFileType == null || !nationalMathCitizenshipSocialMobilityFileType.Selected)))
                {
                    // The student group is off in this case.
                    if (!studentIsEmpty)
                        countryTargetCitizenshipFileType.SetIsAnalysisVariableFlag(studentWFilterVariables, false);

                    // A selected country type wins over international; otherwise international is
                    // flagged true and country false.
                    if (countryFileType != null && countryFileType.Selected)
                    {
                        internationalFileType?.SetIsAnalysisVariableFlag(intWFilterVariables, false);
                        countryFileType.SetIsAnalysisVariableFlag(countryWFilterVariables, true);
                    }
                    else
                    {
                        internationalFileType?.SetIsAnalysisVariableFlag(intWFilterVariables, true);
                        if (!countryIsEmpty)
                        {
                            countryFileType.SetIsAnalysisVariableFlag(countryWFilterVariables, false);
                        }
                    }
                }
                else if ((selectedFileType.Selected || !selectedFileType.Selected) &&
                    (nationalMathTargetCitizenshipFileType != null && nationalMathTargetCitizenshipFileType.Selected ||
                     nationalMathCitizenshipEmojiFileType != null && nationalMathCitizenshipEmojiFileType.Selected ||
                     nationalMathCitizenshipTopicYoungChildrenFileType != null && nationalMathCitizenshipTopicYoungChildrenFileType.Selected ||
                     nationalMathCitizenshipYoungScientistsFileType != null && nationalMathCitizenshipYoungScientistsFileType.Selected ||
                     nationalMathCitizenshipSocialMobilityFileType != null && nationalMathCitizenshipSocialMobilityFileType.Selected))
                {
                    // Reached whenever any of the five national types is selected, whatever the
                    // toggled type's Selected state; the student group becomes the only group
                    // flagged true.
                    if (!studentIsEmpty)
                        countryTargetCitizenshipFileType.SetIsAnalysisVariableFlag(studentWFilterVariables, true);

                    internationalFileType?.SetIsAnalysisVariableFlag(intWFilterVariables, false);
                    if (!countryIsEmpty)
                    {
                        countryFileType.SetIsAnalysisVariableFlag(countryWFilterVariables, false);
                    }
                }
                else if (countryFileType != null && countryFileType.Selected)
                {
                    // No national type selected, the toggled type not selected, but country
                    // selected: country alone is flagged true.
                    if (!studentIsEmpty)
                        countryTargetCitizenshipFileType.SetIsAnalysisVariableFlag(studentWFilterVariables, false);

                    internationalFileType?.SetIsAnalysisVariableFlag(intWFilterVariables, false);
                    countryFileType.SetIsAnalysisVariableFlag(countryWFilterVariables, true);
                }
                else
                {
                    // None of these selections applies, so all present groups are turned off.
                    if (!studentIsEmpty)
                        countryTargetCitizenshipFileType.SetIsAnalysisVariableFlag(studentWFilterVariables, false);

                    internationalFileType?.SetIsAnalysisVariableFlag(intWFilterVariables, false);
                    if (!countryIsEmpty)
                    {
                        countryFileType.SetIsAnalysisVariableFlag(countryWFilterVariables, false);
                    }
                }
            }
            else if (selectedFileType.ID == Constants.ICCSHumanWeightID100)
            {
                // ID100 branch: a selected toggled type makes country the only group flagged true.
                if (selectedFileType.Selected)
                {
                    if (!studentIsEmpty)
                        countryTargetCitizenshipFileType.SetIsAnalysisVariableFlag(studentWFilterVariables, false);

                    if (!internationalIsEmpty)
                        internationalFileType.SetIsAnalysisVariableFlag(intWFilterVariables, false);

                    if (!countryIsEmpty)
                        countryFileType.SetIsAnalysisVariableFlag(countryWFilterVariables, true);
                    return;
                }
                else if (internationalFileType != null && internationalFileType.Selected)
                {
                    // Toggled type not selected but international selected: international alone is
                    // flagged true.
                    if (!studentIsEmpty)
                        countryTargetCitizenshipFileType.SetIsAnalysisVariableFlag(studentWFilterVariables, false);

                    internationalFileType.SetIsAnalysisVariableFlag(intWFilterVariables, true);
                    if (!countryIsEmpty)
                        countryFileType.SetIsAnalysisVariableFlag(countryWFilterVariables, false);
                    return;
                }
                else
                {
                    // Neither selected: every present group is turned off.
                    if (!studentIsEmpty)
                        countryTargetCitizenshipFileType.SetIsAnalysisVariableFlag(studentWFilterVariables, false);

                    if (!internationalIsEmpty)
                        internationalFileType.SetIsAnalysisVariableFlag(intWFilterVariables, false);

                    if (!countryIsEmpty)
                        countryFileType.SetIsAnalysisVariableFlag(countryWFilterVariables, false);
                    return;
                }
            }
            else
            {
                // For any other ID, the toggled type being selected with an ID other than the
                // country ID, or being unselected while any national type is selected, puts the
                // student group alone to true; the two conditions here and below cover every case
                // between them. The ?. covers an absent student file type, whose variable list is
                // then null.
                if (selectedFileType.Selected && selectedFileType.ID != Constants.ICCSHumanWeightCountryID ||
                   (!selectedFileType.Selected && (nationalMathTargetCitizenshipFileType != null && nationalMathTargetCitizenshipFileType.Selected || nationalMathCitizenshipEmojiFileType != null && nationalMathCitizenshipEmojiFileType.Selected || nationalMathCitizenshipTopicYoungChildrenFileType != null && nationalMathCitizenshipTopicYoungChildrenFileType.Selected || nationalMathCitizenshipYoungScientistsFileType != null && nationalMathCitizenshipYoungScientistsFileType.Selected || nationalMathCitizenshipSocialMobilityFileType != null && nationalMathCitizenshipSocialMobilityFileType.Selected)))
                {
                    countryTargetCitizenshipFileType?.SetIsAnalysisVariableFlag(studentWFilterVariables, true);
                    if (!internationalIsEmpty)
                    {
                        internationalFileType.SetIsAnalysisVariableFlag(intWFilterVariables, false);
                    }
                    if (!countryIsEmpty)
                        countryFileType.SetIsAnalysisVariableFlag(countryWFilterVariables, false);
                }
                
                else if (selectedFileType.Selected && selectedFileType.ID == Constants.ICCSHumanWeightCountryID ||
                        (!selectedFileType.Selected && (nationalMathTargetCitizenshipFileType == null || !nationalMathTargetCitizenshipFileType.Selected) && (nationalMathCitizenshipEmojiFileType == null || !nationalMathCitizenshipEmojiFileType.Selected) && (nationalMathCitizenshipTopicYoungChildrenFileType == null || !nationalMathCitizenshipTopicYoungChildrenFileType.Selected) && (nationalMathCitizenshipYoungScientistsFileType == null || !nationalMathCitizenshipYoungScientistsFileType.Selected) && (nationalMathCitizenshipSocialMobilityFileType == null || !nationalMathCitizenshipSocialMobilityFileType.Selected)))
                {
                    // Reached when the toggled type is the selected country type, or when neither
                    // it nor any national type is selected; a selected international type then
                    // makes international the only group flagged true.
                    if (internationalFileType != null && internationalFileType.Selected)
                    {
                        countryTargetCitizenshipFileType?.SetIsAnalysisVariableFlag(studentWFilterVariables, false);
                        if (!internationalIsEmpty)
                        {
                            internationalFileType.SetIsAnalysisVariableFlag(intWFilterVariables, true);
                        }
                        if (!countryIsEmpty)
                            countryFileType.SetIsAnalysisVariableFlag(countryWFilterVariables, false);
                    }
                    else
                    {
                        // Otherwise all three groups are turned off. Example: toggled country type
                        // selected and international not selected gives student, international and
                        // country all false.
                        countryTargetCitizenshipFileType?.SetIsAnalysisVariableFlag(studentWFilterVariables, false);
                        if (!internationalIsEmpty)
                        {
                            internationalFileType.SetIsAnalysisVariableFlag(intWFilterVariables, false);
                        }
                        if (!countryIsEmpty)
                            countryFileType.SetIsAnalysisVariableFlag(countryWFilterVariables, false);
                    }
                }
            }
        }
    }
}
