/*
 * Decides which of three file types has its weight and jackknifing variables flagged as analysis
 * variables after a file type's selection changes. It looks up the survey "0000000" and its
 * population "2000000", then builds three IDs by adding "0000", "ADA0000" or "A0000" to the
 * population ID. It collects each existing type's variables, then branches on which of those IDs
 * was toggled and on the Selected flags as they stand at call time. Each path sets the flag to
 * true on at most one of the three types and to false on the others that exist. The shared state
 * is the FileTypes list and CurrentStudy, both given to the constructor.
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
    /// Strategy selected by FilterWeightsStudy.REDS; it keeps no state between calls beyond the
    /// study and file-type list it searches each time.
    /// </summary>
    public class FilterWeightsREDS : IFilterWeightsStrategy
    {
        #region Public Properties
        public FilterWeightsStudy ID => FilterWeightsStudy.REDS;

        /// <summary>
        /// Searched by ID on every call; when it is null, RunWeightsFiltering returns before
        /// touching any flag.
        /// </summary>
        public IList<FileType> FileTypes { get; set; }
        
        public Study CurrentStudy { get; set; }
        #endregion

        #region Constructor
        public FilterWeightsREDS(Study currentStudy, IList<FileType> fileTypes)
        {
            FileTypes = fileTypes;
            CurrentStudy = currentStudy;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Reads the selection state of the toggled type and of the three related types, and writes
        /// analysis flags through SetIsAnalysisVariableFlag only; it returns nothing and throws
        /// nothing of its own.
        /// </summary>
        public void RunWeightsFiltering(FileType selectedFileType)
        {
            // If the survey "0000000" or its population "2000000" is missing, the method returns
            // with every flag left as it was.
            var indops = CurrentStudy.Surveys.FirstOrDefault(x => x.ID == "0000000");
            if (indops == null)
            {
                return;
            }
            var indPop = indops.Populations.FirstOrDefault(x => x.ID == "2000000");
            if (indPop == null)
            {
                return;
            }
            // Each of these flags records that a related file type is missing, so later branches
            // skip it; its variable list then stays null and is never passed on.
            var isDataFilesFileTypeNull = false;
            var isDataWeightsFileTypeNull = false;
            var isRespondentFileTypeNull = false;
            List<IDBFileVariable> dataFileADAWeightVariables = null;
            List<IDBFileVariable> dataWeightsVariables = null;
            List<IDBFileVariable> respondentWeightVariables = null;
            if (FileTypes == null)
            {
                return;
            }
            // IDs are built by concatenation: "2000000" + "0000" gives "20000000000", and the next
            // lookups use "2000000ADA0000" and "2000000A0000".
            var dataFileFileType = FileTypes.FirstOrDefault(x => x.ID == indPop.ID + "0000");
            if (dataFileFileType == null)
            {
                isDataFilesFileTypeNull = true;
            }
            else
            {
                // ToList builds the list once here, and that same list is handed to every later
                // SetIsAnalysisVariableFlag call for this type.
                dataFileADAWeightVariables = dataFileFileType.GetWeightAndJackknifingVariables().ToList();
            }
            var dataWeightsFileType = FileTypes.FirstOrDefault(x => x.ID == indPop.ID + "ADA0000");
            if (dataWeightsFileType == null)
            {
                isDataWeightsFileTypeNull = true;
            }
            else
            {
                dataWeightsVariables = dataWeightsFileType.GetWeightAndJackknifingVariables().ToList();
            }

            var respondentFileType = FileTypes.FirstOrDefault(x => x.ID == indPop.ID + "A0000");
            if (respondentFileType == null)
            {
                isRespondentFileTypeNull = true;
            }
            else
            {
                respondentWeightVariables = respondentFileType.GetWeightAndJackknifingVariables().ToList();
            }
            
            
            
            // Branch for when the toggled type is the population's "0000" data file type.
            if (selectedFileType.ID == indPop.ID + "0000")
            {
                // Because && binds before ||, this branch runs whenever the ADA0000 type is
                // missing or not selected, whatever the toggled type's own Selected value.
                if (selectedFileType.Selected && isDataWeightsFileTypeNull || dataWeightsFileType == null || !dataWeightsFileType.Selected)
                {
                    if (!isDataWeightsFileTypeNull)
                    {
                        dataWeightsFileType.SetIsAnalysisVariableFlag(dataWeightsVariables, false);
                    }
                    // When the data file type is selected, its own weights become the analysis
                    // variables and the respondent weights are cleared; the return skips the
                    // respondent logic below.
                    if (dataFileFileType != null && dataFileFileType.Selected)
                    {
                        if (!isRespondentFileTypeNull)
                        {
                            respondentFileType.SetIsAnalysisVariableFlag(respondentWeightVariables,false);
                        }
                        
                        dataFileFileType.SetIsAnalysisVariableFlag(dataFileADAWeightVariables,true);
                        return;
                    }
                    // Otherwise the respondent type's flag follows the toggled type's Selected
                    // value: selected gives true, deselected gives false; the data file weights
                    // are then cleared.
                    if (selectedFileType.Selected && !isRespondentFileTypeNull)
                    {
                        respondentFileType.SetIsAnalysisVariableFlag(respondentWeightVariables, true);
                    }
                    else if(!isRespondentFileTypeNull)
                    {
                        respondentFileType.SetIsAnalysisVariableFlag(respondentWeightVariables, false);
                    }

                    if (!isDataFilesFileTypeNull)
                    {
                        dataFileFileType.SetIsAnalysisVariableFlag(dataFileADAWeightVariables, false);
                    }
                    return;
                }
                // Runs when the ADA0000 type exists and is selected: its weights are turned on and
                // both other types are cleared.
                if (dataWeightsFileType != null && dataWeightsFileType.Selected)
                {
                    if (!isDataWeightsFileTypeNull)
                    {
                        dataWeightsFileType.SetIsAnalysisVariableFlag(dataWeightsVariables, true);
                    }
                    if (!isRespondentFileTypeNull)
                    {
                        respondentFileType.SetIsAnalysisVariableFlag(respondentWeightVariables, false);
                    }
                    if (!isDataFilesFileTypeNull)
                    {
                        dataFileFileType.SetIsAnalysisVariableFlag(dataFileADAWeightVariables, false);
                    }
                    return;
                }
                else if (dataFileFileType != null && dataFileFileType.Selected)
                {
                    if (!isDataWeightsFileTypeNull)
                    {
                        dataWeightsFileType.SetIsAnalysisVariableFlag(dataWeightsVariables, false);
                    }
                    if (!isRespondentFileTypeNull)
                    {
                        respondentFileType.SetIsAnalysisVariableFlag(respondentWeightVariables, false);
                    }
                    
                    dataFileFileType.SetIsAnalysisVariableFlag(dataFileADAWeightVariables, true);
                    return;
                }
                if (!isDataWeightsFileTypeNull)
                {
                    dataWeightsFileType.SetIsAnalysisVariableFlag(dataWeightsVariables, false);
                }
                if (!isRespondentFileTypeNull)
                {
                    respondentFileType.SetIsAnalysisVariableFlag(respondentWeightVariables, false);
                }
                
                if (!isDataFilesFileTypeNull)
                {
                    dataFileFileType.SetIsAnalysisVariableFlag(dataFileADAWeightVariables, false);
                }
                
            }
            else if (selectedFileType.ID == indPop.ID + "ADA0000")
            {
                // When the ADA0000 type becomes selected, the flags on its own weights and on the
                // respondent's are cleared, and the data file type's weights are turned on.
                if(selectedFileType.Selected)
                {
                    if (!isDataWeightsFileTypeNull)
                    {
                        dataWeightsFileType.SetIsAnalysisVariableFlag(dataWeightsVariables, false);
                    }
                    if (!isRespondentFileTypeNull)
                    {
                        respondentFileType.SetIsAnalysisVariableFlag(respondentWeightVariables, false);
                    }
                    
                    if (!isDataFilesFileTypeNull)
                    {
                        dataFileFileType.SetIsAnalysisVariableFlag(dataFileADAWeightVariables, true);
                    }

                    return;
                }
                // When ADA0000 is deselected, the respondent weights take over if the respondent
                // type is selected; otherwise all three are cleared below.
                if(respondentFileType != null && respondentFileType.Selected)
                {
                    if (!isDataWeightsFileTypeNull)
                    {
                        dataWeightsFileType.SetIsAnalysisVariableFlag(dataWeightsVariables, false);
                    }
                    respondentFileType.SetIsAnalysisVariableFlag(respondentWeightVariables, true);
                    if (!isDataFilesFileTypeNull)
                    {
                        dataFileFileType.SetIsAnalysisVariableFlag(dataFileADAWeightVariables, false);
                    }
                    
                    return;
                }
                
                if (!isDataWeightsFileTypeNull)
                {
                    dataWeightsFileType.SetIsAnalysisVariableFlag(dataWeightsVariables, false);
                }
                if (!isRespondentFileTypeNull)
                {
                    respondentFileType.SetIsAnalysisVariableFlag(respondentWeightVariables, false);
                }
                if (!isDataFilesFileTypeNull)
                {
                    dataFileFileType.SetIsAnalysisVariableFlag(dataFileADAWeightVariables, false);
                }
                
                return;
            }
            
            // Any other toggled ID, such as "2000000A0000", ends here: if it is selected, the
            // ADA0000 type's weights are turned on rather than its own, and the other two are
            // cleared.
            if (selectedFileType.Selected)
            {
                if (!isDataWeightsFileTypeNull)
                {
                    dataWeightsFileType.SetIsAnalysisVariableFlag(dataWeightsVariables, true);
                }
                if (!isRespondentFileTypeNull)
                {
                    respondentFileType.SetIsAnalysisVariableFlag(respondentWeightVariables, false);
                }
                
                if (!isDataFilesFileTypeNull)
                {
                    dataFileFileType.SetIsAnalysisVariableFlag(dataFileADAWeightVariables, false);
                }
                
            }
            else if (respondentFileType != null && respondentFileType.Selected)
            {
                if (!isDataWeightsFileTypeNull)
                {
                    dataWeightsFileType.SetIsAnalysisVariableFlag(dataWeightsVariables, false);
                }
                if (!isRespondentFileTypeNull)
                {
                    respondentFileType.SetIsAnalysisVariableFlag(respondentWeightVariables, true);
                }
                if (!isDataFilesFileTypeNull)
                {
                    dataFileFileType.SetIsAnalysisVariableFlag(dataFileADAWeightVariables, false);
                }
                
            }
            else
            {
                if (!isDataWeightsFileTypeNull)
                {
                    dataWeightsFileType.SetIsAnalysisVariableFlag(dataWeightsVariables, false);
                }
                if (!isRespondentFileTypeNull)
                {
                    respondentFileType.SetIsAnalysisVariableFlag(respondentWeightVariables, false);
                }
                if (!isDataFilesFileTypeNull)
                {
                    dataFileFileType.SetIsAnalysisVariableFlag(dataFileADAWeightVariables, false);
                }
            }

        }
        #endregion
    }
}
