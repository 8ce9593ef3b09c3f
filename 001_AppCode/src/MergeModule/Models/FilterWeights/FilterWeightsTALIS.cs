/*
 * Sets the analysis flag on the weight variables of the file type a TALIS selection change
 * concerns. It takes the first survey that has populations. It then picks a weight-type ID and a
 * data-files ID: for TALIS2018 with the teacher weight type selected, these are fixed; otherwise
 * they are built from the first character of the changed type's ID. If the weight type is not in
 * FileTypes, nothing changes. The two IDs then apply the same truth tables as the other
 * single-weight strategies.
 */
using System.Collections.Generic;
using System.Linq;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;

namespace LANTENOR.IDBAnalyzer.MergeModule.Models.FilterWeights
{
    public class FilterWeightsTALIS : IFilterWeightsStrategy
    {
        #region Public Properties
        public FilterWeightsStudy ID => FilterWeightsStudy.TALIS;
        
        public IList<FileType> FileTypes { get; set; }
        
        public Study CurrentStudy { get; set; }
        #endregion

        #region Constructor
        public FilterWeightsTALIS(Study currentStudy, IList<FileType> fileTypes)
        {
            FileTypes = fileTypes;
            CurrentStudy = currentStudy;
        }
        #endregion

        #region Public Methods
        public void RunWeightsFiltering(FileType selectedFileType)
        {
            if (FileTypes == null)
            {
                return;
            }

            // Uses the first survey whose Populations list is non-null and non-empty; with none,
            // the method returns without changes.
            var survey = CurrentStudy.Surveys.Where(x => x.Populations != null && x.Populations.Any()).FirstOrDefault();
            if (survey == null)
            {
                return;
            }

            var population = string.Empty;
            var weightADAType = string.Empty;
            var dataFilesType = string.Empty;

            if (survey.ID == "TALIS2018")
            {
                // Only in TALIS2018 is the teacher weight type used, either when it is the changed
                // type and now selected, or when it exists in FileTypes and is selected.
                if ((selectedFileType.ID == "TCHINTCHAPESPAET_WVARADA0000" && selectedFileType.Selected)
                    || (FileTypes.Any(x => x.ID == "TCHINTCHAPESPAET_WVARADA0000")
                        && FileTypes.FirstOrDefault(x => x.ID == "TCHINTCHAPESPAET_WVARADA0000").Selected))
                {
                    // This requires a population whose Configuration is "TEACHER"; without one,
                    // FirstOrDefault yields null and reading .ID throws. The data-files ID becomes
                    // that population's ID + "INTCHAPESPAET".
                    population = survey.Populations.FirstOrDefault(x => x.Configuration == "TEACHER").ID;
                    weightADAType = "TCHINTCHAPESPAET_WVARADA0000";
                    dataFilesType = population + "INTCHAPESPAET";
                }
                else
                {
                    // The prefix comes from the first character of the changed ID, and an empty ID
                    // throws. Example: prefix "X" gives weight type "XSCHINTCHAPESPAET" and data
                    // type "XINTCHAPESPAET".
                    population = selectedFileType.ID.Substring(0, 1);
                    weightADAType = population + "SCHINTCHAPESPAET";
                    dataFilesType = population + "INTCHAPESPAET";
                }

            }
            else
            {
                population = selectedFileType.ID.Substring(0, 1);
                weightADAType = population + "SCHINTCHAPESPAET";
                dataFilesType = population + "INTCHAPESPAET";
            }

            var dataWeightsFileType = FileTypes.FirstOrDefault(x => x.ID == weightADAType);
            if (dataWeightsFileType == null)
            {
                return;
            }
            // Only weight variables are collected; this one list is used whichever of the two file
            // types receives the flag.
            var dataWeightsVariables = dataWeightsFileType.GetWeightVariables().ToList();

            // When the weight type itself changes, the flag is true only if it is deselected while
            // the stored weight type is selected; otherwise it is false.
            if (selectedFileType.ID == weightADAType)
            {
                if (selectedFileType.Selected && dataWeightsFileType.Selected)
                {
                    dataWeightsFileType.SetIsAnalysisVariableFlag(dataWeightsVariables, false);
                }
                else if (!selectedFileType.Selected && dataWeightsFileType.Selected)
                {
                    dataWeightsFileType.SetIsAnalysisVariableFlag(dataWeightsVariables, true);
                }
                else
                {
                    dataWeightsFileType.SetIsAnalysisVariableFlag(dataWeightsVariables, false);
                }
            }
            else if (selectedFileType.ID == dataFilesType)
            {
                // The data-files type is compared with the weight type found above. It gets true
                // when it is selected and the weight type is not, and false otherwise, always
                // using the weight type's variable list.
                var respondentFileType = dataWeightsFileType;
                if (respondentFileType == null && selectedFileType.Selected)
                {
                    selectedFileType.SetIsAnalysisVariableFlag(dataWeightsVariables, true);
                }
                else if (selectedFileType.Selected && respondentFileType.Selected)
                {
                    selectedFileType.SetIsAnalysisVariableFlag(dataWeightsVariables, false);
                }
                else if (selectedFileType.Selected && !respondentFileType.Selected)
                {
                    selectedFileType.SetIsAnalysisVariableFlag(dataWeightsVariables, true);
                }
                else
                {
                    selectedFileType.SetIsAnalysisVariableFlag(dataWeightsVariables, false);
                }
            }
        }
        #endregion
    }
}
