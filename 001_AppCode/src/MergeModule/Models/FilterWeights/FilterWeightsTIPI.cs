/*
 * Decides which weight and jackknifing variables of the TIPI-related file types are flagged as
 * analysis variables, based on which of those file types are selected. RunWeightsFiltering finds
 * the access weights, IND, PUF, UPB weights and VI file types by ID in the shared FileTypes list.
 * It collects each file type's weight and jackknifing variables, then sets their flags through
 * SetIsAnalysisVariableFlag on the file type objects themselves. The rule set depends on whether
 * the file type passed in is PUF, IND or another type, and on the Selected state of the rest.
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
    /// Strategy reported as FilterWeightsStudy.TIPI. It holds the study and file list that callers
    /// may replace through the properties before calling RunWeightsFiltering.
    /// </summary>
    public class FilterWeightsTIPI : IFilterWeightsStrategy
    {
        /// <summary>
        /// File types that the filtering reads and updates; each lookup takes only the first entry
        /// with a given ID.
        /// </summary>
        private IList<FileType> _fileTypes;
        /// <summary>
        /// Only its Surveys are read, to check that the TIPI survey belongs to the study.
        /// </summary>
        private Study _currentStudy;

        /// <summary>
        /// Neither argument is checked, so a null study only fails once RunWeightsFiltering reads
        /// its Surveys.
        /// </summary>
        public FilterWeightsTIPI(Study currentStudy, IList<FileType> fileTypes)
        {
            FileTypes = fileTypes;
            _currentStudy = currentStudy;
        }

        public FilterWeightsStudy ID => FilterWeightsStudy.TIPI;
        public IList<FileType> FileTypes { get => _fileTypes; set => _fileTypes = value; }
        public Study CurrentStudy { get => _currentStudy; set => _currentStudy = value; }

        /// <summary>
        /// The ID of selectedFileType picks the rule set, and its Selected value is read along with
        /// the Selected state of the others; results are written onto the file types, and nothing
        /// is returned.
        /// </summary>
        public void RunWeightsFiltering(FileType selectedFileType)
        {
            // Studies without the TIPI survey are left untouched.
            if (_currentStudy.Surveys.Where(s => s.ID == Constants.TIPISurveyID).FirstOrDefault() == null)
            {
                return;
            }

            // do not apply business rule if file selection is VI or UPB
            if (selectedFileType.ID == Constants.TIPIViFileTypeID || selectedFileType.ID == Constants.TIPIUpbFileTypeID)
            {
                return;
            }

            // Each is* flag records that a file type is missing from FileTypes, so later steps
            // skip it. isAccessNull is set when either the access weights type or the IND file is
            // missing.
            var isAccessNull = false;
            var isUPBNull = false; 
            var isVINull = false;
            var isPUFNull = false;

            List<IDBFileVariable> accessFileVariables = null;
            List<IDBFileVariable> upbVariables = null;
            List<IDBFileVariable> viVariables = null;
            List<IDBFileVariable> pufVariables = null;

            // The access weights type only supplies a Selected check; the variables whose flags
            // change come from the IND file, held in accessFile.
            var accessFileWeightVariables = this.FileTypes.Where(ft => ft.ID == Constants.TIPIAccessWeightsFileTypeID).FirstOrDefault();
            var accessFile = this.FileTypes.Where(ft => ft.ID == Constants.TIPIIndFileTypeID).FirstOrDefault();

            if (accessFileWeightVariables == null || accessFile == null)
            {
                isAccessNull = true;
            }
            else
            {
                accessFileVariables = accessFile.GetWeightAndJackknifingVariables().ToList();

                // Remove WeightingMethod and jackknifing from analysis variable flag
                if (accessFileVariables.Any(ifv => ifv.ID == Constants.TIPIWeightingMethodVariable))
                {
                    // Any guarantees a match, so FirstOrDefault cannot return null here; only that
                    // first matching variable is deselected.
                    accessFileVariables.Where(ifv => ifv.ID == Constants.TIPIWeightingMethodVariable).FirstOrDefault().Selected = false;
                }
                if (accessFileVariables.Any(ifv => ifv.ID == Constants.TIPIJackknifeVariable))
                {
                    accessFileVariables.Where(ifv => ifv.ID == Constants.TIPIJackknifeVariable).FirstOrDefault().Selected = false;
                }
            }

            var puf = this.FileTypes.Where(ft => ft.ID == Constants.TIPIPufFileTypeID).FirstOrDefault();

            if (puf == null)
            {
                isPUFNull = true;
            }
            else
            {
                pufVariables = puf.GetWeightAndJackknifingVariables().ToList();
            }

            var upb = this.FileTypes.Where(ft => ft.ID == Constants.TIPIUpbWeightsFileTypeID).FirstOrDefault();
            var vi = this.FileTypes.Where(ft => ft.ID == Constants.TIPIViFileTypeID).FirstOrDefault();

            if (upb == null)
            {
                isUPBNull = true;
            }

            if (vi == null)
            {
                isVINull = true;
            }

            // Lists stay null for missing files, and each later use of upbVariables or viVariables
            // is guarded by the matching is* flag.
            if (!isUPBNull)
            {
                upbVariables = upb.GetWeightAndJackknifingVariables().ToList();
            }

            if (!isVINull)
            {
                viVariables = vi.GetWeightAndJackknifingVariables().ToList();
            }

            // PUF triggered. A selected PUF with no selected UPB or VI gets its own variables
            // flagged unless access weights is selected; otherwise flags go to access, then to
            // selected UPB or VI.
            if (selectedFileType.ID == Constants.TIPIPufFileTypeID) // PUF Selected
            {
                if (selectedFileType.Selected)
                {
                    // The second clause alone also counts a missing file as unselected, so the
                    // test means no UPB or VI file is selected.
                    if ((isUPBNull && isVINull) ||
                        ((upb == null || !upb.Selected) && (vi == null || !vi.Selected)))
                    {
                        if (!isUPBNull)
                        {
                            upb.SetIsAnalysisVariableFlag(upbVariables, false);
                        }

                        if (!isVINull)
                        {
                            vi.SetIsAnalysisVariableFlag(viVariables, false);
                        }

                        // Example: with PUF and access weights selected and UPB and VI not, PUF is
                        // cleared and the IND variables other than weighting method and jackknife
                        // are flagged.
                        if (accessFileWeightVariables != null && accessFileWeightVariables.Selected)
                        {
                            puf.SetIsAnalysisVariableFlag(pufVariables, false);

                            if (!isAccessNull)
                            {
                                accessFile.SetIsAnalysisVariableFlag(accessFileVariables.Where(idv => idv.ID != Constants.TIPIWeightingMethodVariable && idv.ID != Constants.TIPIJackknifeVariable).ToList(), true);
                            }

                            // Returning keeps the PUF assignment below from overwriting these
                            // flags.
                            return;
                        }

                        puf.SetIsAnalysisVariableFlag(pufVariables, true);

                        if (!isAccessNull)
                        {
                            accessFile.SetIsAnalysisVariableFlag(accessFileVariables, false);
                        }

                        return;
                    }
                }

                // Reached when PUF is unselected, or when PUF is selected and UPB or VI is too.
                if ((upb != null && upb.Selected) || (vi != null && vi.Selected))
                {
                    if (accessFileWeightVariables != null && accessFileWeightVariables.Selected)
                    {
                        puf.SetIsAnalysisVariableFlag(pufVariables, false);

                        if (!isAccessNull)
                        {
                            accessFile.SetIsAnalysisVariableFlag(accessFileVariables.Where(idv => idv.ID != Constants.TIPIWeightingMethodVariable && idv.ID != Constants.TIPIJackknifeVariable).ToList(), true);
                        }

                        if (!isUPBNull)
                        {
                            upb.SetIsAnalysisVariableFlag(upbVariables, false);
                        }

                        if (!isVINull)
                        {
                            vi.SetIsAnalysisVariableFlag(viVariables, false);
                        }

                        return;
                    }

                    puf.SetIsAnalysisVariableFlag(pufVariables, false);

                    if (!isAccessNull)
                    {
                        accessFile.SetIsAnalysisVariableFlag(accessFileVariables, false);
                    }

                    // An existing but unselected UPB or VI keeps whatever flags it had; only
                    // selected ones are set here.
                    if (!isUPBNull && upb.Selected)
                    {
                        upb.SetIsAnalysisVariableFlag(upbVariables, true);
                    }

                    if (!isVINull && vi.Selected)
                    {
                        vi.SetIsAnalysisVariableFlag(viVariables, true);
                    }

                    return;
                }

                // PUF, UPB and VI are all unselected here, so all three are cleared and only the
                // access weights selection matters.
                if (!isUPBNull)
                {
                    upb.SetIsAnalysisVariableFlag(upbVariables, false);
                }

                if (!isVINull)
                {
                    vi.SetIsAnalysisVariableFlag(viVariables, false);
                }

                puf.SetIsAnalysisVariableFlag(pufVariables, false);

                if (accessFileWeightVariables != null && accessFileWeightVariables.Selected)
                {
                    // Unlike the other access cases in this branch, the final weight variable is
                    // also left out of the list flagged true.
                    accessFile.SetIsAnalysisVariableFlag(accessFileVariables.Where(idv => idv.ID != Constants.TIPIWeightingMethodVariable && idv.ID != Constants.TIPIJackknifeVariable && idv.ID != Constants.TIPIFinalWeightVariable).ToList(), true);
                    return;
                }

                if (!isAccessNull)
                {
                    accessFile.SetIsAnalysisVariableFlag(accessFileVariables, false);
                }
            }
            else if (selectedFileType.ID == Constants.TIPIIndFileTypeID) // IND Selected
            {
                // IND triggered and selected: every other source is cleared and only the IND
                // jackknife and final weight variables are flagged, whatever the access weights
                // selection.
                if (selectedFileType.Selected)
                {
                    if (!isUPBNull)
                    {
                        upb.SetIsAnalysisVariableFlag(upbVariables, false);
                    }

                    if (!isVINull)
                    {
                        vi.SetIsAnalysisVariableFlag(viVariables, false);
                    }

                    if (!isPUFNull)
                    {
                        puf.SetIsAnalysisVariableFlag(pufVariables, false);
                    }

                    if (!isAccessNull)
                    {
                        // The jackknife test is repeated, so the filter keeps exactly the
                        // jackknife and final weight variables.
                        accessFile.SetIsAnalysisVariableFlag(accessFileVariables.Where(idv => idv.ID == Constants.TIPIJackknifeVariable || idv.ID == Constants.TIPIJackknifeVariable || idv.ID == Constants.TIPIFinalWeightVariable).ToList(), true);
                    }
                }
                else
                {
                    // IND deselected: its flags are cleared and the UPB and VI flags follow their
                    // own Selected state.
                    if (!isAccessNull)
                    {
                        accessFile.SetIsAnalysisVariableFlag(accessFileVariables, false);
                    }

                    if (!isUPBNull)
                    {
                        if (upb.Selected)
                        {
                            upb.SetIsAnalysisVariableFlag(upbVariables, true);
                        }
                        else
                        {
                            upb.SetIsAnalysisVariableFlag(upbVariables, false);
                        }
                    }

                    if (!isVINull)
                    {
                        if (vi.Selected)
                        {
                            vi.SetIsAnalysisVariableFlag(viVariables, true);
                        }
                        else
                        {
                            vi.SetIsAnalysisVariableFlag(viVariables, false);
                        }
                    }

                    // A selected PUF is flagged only if neither UPB nor VI is selected; for
                    // example, with PUF and VI selected, VI is set true and PUF false.
                    if (puf != null && puf.Selected)
                    {
                        if ((isUPBNull && isVINull) ||
                            ((upb == null || !upb.Selected) && (vi == null || !vi.Selected)))
                        {
                            puf.SetIsAnalysisVariableFlag(pufVariables, true);
                        }
                        else
                        {
                            puf.SetIsAnalysisVariableFlag(pufVariables, false);
                        }

                        if (!isAccessNull)
                        {
                            accessFile.SetIsAnalysisVariableFlag(accessFileVariables, false);
                        }
                    }
                    else if (!isPUFNull)
                    {
                        puf.SetIsAnalysisVariableFlag(pufVariables, false);
                    }
                }
            }
            else if ((selectedFileType.Selected) || (!selectedFileType.Selected && ((upb != null && upb.Selected) || (vi != null && vi.Selected))))
            {
                // Any other trigger, when it is selected or UPB or VI still is. A selected access
                // weights file takes the jackknife and final weight flags and clears UPB and VI.
                // Otherwise, selected UPB or VI files are flagged.
                if (!isAccessNull && accessFileWeightVariables.Selected)
                {
                    accessFile.SetIsAnalysisVariableFlag(accessFileVariables.Where(idv => idv.ID == Constants.TIPIJackknifeVariable || idv.ID == Constants.TIPIJackknifeVariable || idv.ID == Constants.TIPIFinalWeightVariable).ToList(), true);

                    if (!isUPBNull)
                    {                           
                        upb.SetIsAnalysisVariableFlag(upbVariables, false);
                    }

                    if (!isVINull)
                    {
                        vi.SetIsAnalysisVariableFlag(viVariables, false);
                    }
                }
                else
                {
                    if (!isAccessNull)
                    {
                        accessFile.SetIsAnalysisVariableFlag(accessFileVariables, false);
                    }

                    if (!isUPBNull && upb.Selected)
                    {
                        upb.SetIsAnalysisVariableFlag(upbVariables, true);
                    }

                    if (!isVINull && vi.Selected)
                    {
                        vi.SetIsAnalysisVariableFlag(viVariables, true);
                    }
                }

                // PUF is cleared on both paths of this branch, even when PUF itself is selected.
                if (!isPUFNull)
                {
                    puf.SetIsAnalysisVariableFlag(pufVariables, false);
                }
            }
            else
            {
                // The trigger is unselected and neither UPB nor VI is selected, so both are
                // cleared and the choice falls to access weights first, then PUF.
                if (!isUPBNull)
                {
                    upb.SetIsAnalysisVariableFlag(upbVariables, false);
                }

                if (!isVINull)
                {
                    vi.SetIsAnalysisVariableFlag(viVariables, false);
                }

                if (!isAccessNull && accessFileWeightVariables.Selected)
                {
                    accessFile.SetIsAnalysisVariableFlag(accessFileVariables.Where(idv => idv.ID == Constants.TIPIJackknifeVariable || idv.ID == Constants.TIPIJackknifeVariable || idv.ID == Constants.TIPIFinalWeightVariable).ToList(), true);

                    if (!isPUFNull)
                    {
                        puf.SetIsAnalysisVariableFlag(pufVariables, false);
                    }
                }
                else
                {
                    if (!isAccessNull)
                    {
                        accessFile.SetIsAnalysisVariableFlag(accessFileVariables, false);
                    }

                    if (puf != null && puf.Selected)
                    {
                        puf.SetIsAnalysisVariableFlag(pufVariables, true);
                        // Returning stops the clear just below from undoing this flag.
                        return;
                    }

                    if (!isPUFNull)
                    {
                        puf.SetIsAnalysisVariableFlag(pufVariables, false);
                    }
                }
            }
        }
    }
}
