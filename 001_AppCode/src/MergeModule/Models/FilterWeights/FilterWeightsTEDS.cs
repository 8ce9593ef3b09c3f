/*
 * Turns the analysis flag on or off for the weight variables of the "HTTADA0000" file type when
 * one of three specific file types changes selection. Nothing happens if FileTypes is null or
 * HTTADA0000 is absent. "CRHTT2DAA" and "HTTCJADA" follow one rule that compares the changed type
 * with HTTADA0000. "HTTDDADA" instead looks at whether "HTTCJADA0000" and "CRHTT2DAADA0000" exist
 * and are selected. No flag is written on any type other than HTTADA0000.
 */
using System.Collections.Generic;
using System.Linq;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;

namespace LANTENOR.IDBAnalyzer.MergeModule.Models.FilterWeights
{
    public class FilterWeightsTEDS : IFilterWeightsStrategy
    {
        #region Public Properties
        public FilterWeightsStudy ID => FilterWeightsStudy.TEDS;
        
        public IList<FileType> FileTypes { get; set; }
        
        public Study CurrentStudy { get; set; }
        #endregion

        #region Constructor
        public FilterWeightsTEDS(Study currentStudy, IList<FileType> fileTypes)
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
            // Every branch writes only to this type's weight variables, so a missing HTTADA0000
            // makes the method return.
            var dataWeightsFileType = FileTypes.Where(x => x.ID == "HTTADA0000").FirstOrDefault();
            if (dataWeightsFileType == null)
            {
                return;
            }
            var dataWeightsVariables = dataWeightsFileType.GetWeightVariables().ToList();

            // For CRHTT2DAA, the flag is true only when the changed type is deselected and
            // HTTADA0000 is selected; both selected, or HTTADA0000 unselected, gives false.
            if (selectedFileType.ID == "CRHTT2DAA")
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
            else if (selectedFileType.ID == "HTTCJADA")
            {
                // Same rule as the CRHTT2DAA branch, applied when HTTCJADA changes.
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
            else if (selectedFileType.ID == "HTTDDADA")
            {
                // For HTTDDADA, the decision depends on whether these two other types exist and
                // whether they are selected.
                var fileTypeHTTCJ = FileTypes.Where(x => x.ID == "HTTCJADA0000").FirstOrDefault();
                var fileTypeHTT2D = FileTypes.Where(x => x.ID == "CRHTT2DAADA0000").FirstOrDefault();

                if (selectedFileType.Selected && fileTypeHTTCJ == null && fileTypeHTT2D == null)
                {
                    // Selected with neither of the two types present turns the weights on.
                    dataWeightsFileType.SetIsAnalysisVariableFlag(dataWeightsVariables, true);
                }
                else if (selectedFileType.Selected && (fileTypeHTTCJ != null && fileTypeHTTCJ.Selected || fileTypeHTT2D != null && fileTypeHTT2D.Selected))
                {
                    // If HTTDDADA is selected and either type exists and is selected, the weights
                    // are turned off; this test comes before the one that turns them on.
                    dataWeightsFileType.SetIsAnalysisVariableFlag(dataWeightsVariables, false);
                }
                else if (selectedFileType.Selected && ((fileTypeHTTCJ != null && !fileTypeHTTCJ.Selected && fileTypeHTT2D != null && !fileTypeHTT2D.Selected) || (fileTypeHTTCJ != null && !fileTypeHTTCJ.Selected && fileTypeHTT2D == null || (fileTypeHTT2D != null && !fileTypeHTT2D.Selected && fileTypeHTTCJ == null))))
                {
                    // Selected while every existing one of the two is unselected turns the weights
                    // on. This holds whether both exist or just one: for example, HTTCJADA0000
                    // present and unselected with CRHTT2DAADA0000 absent.
                    dataWeightsFileType.SetIsAnalysisVariableFlag(dataWeightsVariables, true);
                }
                else
                {
                    // A deselected HTTDDADA always reaches this branch and clears the weights.
                    dataWeightsFileType.SetIsAnalysisVariableFlag(dataWeightsVariables, false);
                }
            }
        }
        #endregion
    }
}
