/*
 * Turns the analysis flag on or off for the weight variables of a prefix + "ADA0000" file type
 * when either that type or its prefix + "FSADA0000" counterpart changes selection. The prefix is
 * the first character of the changed type's ID, so each call covers one prefix group. If FileTypes
 * is null or the ADA0000 type is absent, nothing changes. Only weight variables are used, not
 * jackknifing ones, and the ADA0000 type's list is reused even when the flag is written on the
 * FSADA0000 type.
 */
using System.Collections.Generic;
using System.Linq;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;

namespace LANTENOR.IDBAnalyzer.MergeModule.Models.FilterWeights
{
    public class FilterWeightsStartingStrongSurvey : IFilterWeightsStrategy
    {
        #region Public Properties
        public FilterWeightsStudy ID => FilterWeightsStudy.STARTINGSTRONGSURVEY;
        
        public IList<FileType> FileTypes { get; set; }
        
        public Study CurrentStudy { get; set; }
        #endregion

        #region Constructor
        public FilterWeightsStartingStrongSurvey(Study currentStudy, IList<FileType> fileTypes)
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

            // The prefix is the first character, and an empty ID makes Substring throw
            // ArgumentOutOfRangeException. Example: ID "XADA0000" gives prefix "X", so the two
            // targets are "XADA0000" and "XFSADA0000".
            var p = selectedFileType.ID.Substring(0, 1);
            var dataFilesADA0000 = p + "ADA0000";
            var respondentADA0000 = p + "FSADA0000";

            var dataWeightsFileType = FileTypes.FirstOrDefault(x => x.ID == dataFilesADA0000);
            if (dataWeightsFileType == null)
            {
                return;
            }

            var dataWeightsVariables = dataWeightsFileType.GetWeightVariables().ToList();
            // For the ADA0000 type itself, the flag is true only when the changed type is
            // deselected while the ADA0000 type found in FileTypes is selected; every other
            // combination sets false.
            if (selectedFileType.ID == dataFilesADA0000)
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
            else if (selectedFileType.ID == respondentADA0000)
            {
                // The ID searched for here is the same prefix + "ADA0000" ID as above, so the
                // FSADA0000 decision compares against the ADA0000 type's selection.
                var respondentFileType = FileTypes.FirstOrDefault(x => x.ID == p + "ADA0000");
                if (respondentFileType == null && selectedFileType.Selected)
                {
                    selectedFileType.SetIsAnalysisVariableFlag(dataWeightsVariables, true);
                }
                else if (selectedFileType.Selected && respondentFileType.Selected)
                {
                    // Both selected: the flag on the FSADA0000 type is cleared. It is true only
                    // when the FSADA0000 type is selected and the ADA0000 type is not.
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
