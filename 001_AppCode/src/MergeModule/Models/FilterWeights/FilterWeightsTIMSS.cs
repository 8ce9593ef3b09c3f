/*
 * Decides, for a TIMSS study, which weight and jackknifing variables of the achievement file types
 * are passed true or false to SetIsAnalysisVariableFlag. RunWeightsFiltering reads the first
 * selected survey and population from CurrentStudy and locates these file types in FileTypes: the
 * base Achv type, the Cog_Achv type, the three combined cognitive types and one
 * combinedCogFileType chosen by population. When both combinedCogFileType and Cog_Achv exist, it
 * first rewrites the Selected state of some Cog_Achv variables, matched by description. It then
 * branches on the passed file type's ID and Selected state and on which combined types are
 * selected. In every branch, true is passed to at most one group: the base variables, Cog_Achv
 * variables, or selected combined types.
 */
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.MergeModule.Injection;
using System.Collections.Generic;
using System.Linq;

namespace LANTENOR.IDBAnalyzer.MergeModule.Models.FilterWeights
{
    /// <summary>
    /// Holds only the study and file-type list given to the constructor, both publicly settable, so
    /// a caller can replace either between calls; each call to RunWeightsFiltering recomputes
    /// everything from the current Selected flags.
    /// </summary>
    public class FilterWeightsTIMSS : IFilterWeightsStrategy
    {
        IList<FileType> _fileTypes;
        Study _currentStudy;

        /// <summary>
        /// Stores both arguments through the properties without checking them; RunWeightsFiltering
        /// later reads CurrentStudy.Surveys and enumerates FileTypes, so both must be non-null by
        /// the time it runs.
        /// </summary>
        public FilterWeightsTIMSS(Study currentStudy, IList<FileType> fileTypes)
        {
            FileTypes = fileTypes;
            CurrentStudy = currentStudy;
        }

        public FilterWeightsStudy ID => FilterWeightsStudy.TIMMS;
        public IList<FileType> FileTypes
        {
            get { return _fileTypes; }
            set { _fileTypes = value; }
        }

        public Study CurrentStudy
        {
            get { return _currentStudy; }
            set { _currentStudy = value; }
        }

        /// <summary>
        /// The passed file type's ID picks one of four branches, and its Selected state, together
        /// with that of the combined types, picks the values passed to SetIsAnalysisVariableFlag;
        /// nothing is returned, all effects are on the file types and their variables.
        /// </summary>
        public void RunWeightsFiltering(FileType selectedFileType)
        {
            // Only the first selected survey counts; any further selected surveys are ignored.
            var survey = CurrentStudy.Surveys.Where(s => s.Selected).FirstOrDefault();
            // Passing a combined cognitive type changes nothing; the Selected state of those types
            // is only read when another type is passed in.
            if (survey == null || selectedFileType.ID == SpecialFileTypeIDs.Combined_Cog_Achv
                || selectedFileType.ID == SpecialFileTypeIDs.Combined_Cog_Npa
                || selectedFileType.ID == SpecialFileTypeIDs.Combined_Cog_Reas)
            {
                return;
            }
            // As with surveys, only the first selected population is used, and with none the
            // method stops before touching any variable.
            var population = survey.Populations.Where(p => p.Selected).FirstOrDefault();
            if (population == null)
            {
                return;
            }
            // A survey name containing the text TIMSS 07 switches the Cog_Achv variable
            // adjustments below to the generation-prefixed rules; any other name uses the
            // unprefixed rules.
            var allGenerationTimss07 = false;
            if (survey.Name.Contains("TIMSS 07"))
            {
                allGenerationTimss07 = true;
            }
            // The radio option is read only for a selected Cog_Achv, Cog_Npa or Cog_Reas type; in
            // every other case it stays null, which later picks the GE03 prefixes.
            var selectedRadioVariable = (selectedFileType.Selected &&
                (selectedFileType.ID == SpecialFileTypeIDs.Cog_Achv || selectedFileType.ID == SpecialFileTypeIDs.Cog_Npa
                || selectedFileType.ID == SpecialFileTypeIDs.Cog_Reas))
                ? selectedFileType.RadioOptions.Where(o => o.Selected).FirstOrDefault() : null;
            // noResult records that combinedCogFileType or the Cog_Achv type is missing; each
            // *FlagSetToNone records a missing combined or base type, and these flags guard most
            // later uses of the matching file type and its null variable list.
            var noResult = false;
            var achvFlagSetToNone = false;
            var npaFlagSetToNone = false;
            var reasFlagSetToNone = false;
            var baseFlagSetToNone = false;
            List<IDBFileVariable> file07AchvVariables = null;
            List<IDBFileVariable> achvVariablesSelected = null;
            List<IDBFileVariable> npaVariablesSelected = null;
            List<IDBFileVariable> reasVariablesSelected = null;
            List<IDBFileVariable> baseVariables = null;
            FileType combinedCogFileType = null;
            // Its Selected state later decides whether Cog_Achv variables receive true. For
            // Students it is Combined_Cog_Npa when present, else Combined_Cog_Achv, each found by
            // the same query as npaFileType and achvFileType below, so it is the same object as
            // one of them.
            if (population.ID.Equals(SupportedDataMergePopulationIDs.Students))
            {
                combinedCogFileType = FileTypes
                       .Where(ft => ft.ID == SpecialFileTypeIDs.Combined_Cog_Npa).FirstOrDefault();
                if (combinedCogFileType == null)
                {
                    combinedCogFileType = FileTypes
                       .Where(ft => ft.ID == SpecialFileTypeIDs.Combined_Cog_Achv).FirstOrDefault();
                }
            }
            else
            {
                // Other populations take the first file type whose NumericPopulation is
                // StudentsImpactedBycurriculum, whatever its ID.
                combinedCogFileType = FileTypes
                    .Where(ft => ft.NumericPopulation == DataMergePopulationEnum.StudentsImpactedBycurriculum).FirstOrDefault();
            }
            var file07AchvFileType = FileTypes
                .Where(ft => ft.ID == SpecialFileTypeIDs.Cog_Achv).FirstOrDefault();
            // Without both file types the Cog_Achv adjustments are skipped and noResult keeps
            // later branches from using file07AchvFileType or its null list.
            if (combinedCogFileType == null || file07AchvFileType == null)
            {
                noResult = true;
            }
            else
            {
                // This list is built once here; the Selected changes below and every later
                // SetIsAnalysisVariableFlag call on Cog_Achv work on its elements.
                file07AchvVariables = file07AchvFileType.GetWeightAndJackknifingVariables().
                    ToList<IDBFileVariable>();
                // The four prefixes stay empty unless the survey is TIMSS 07, and are only read in
                // branches that run in that case.
                var achvPrefix = string.Empty;
                var otherAchvPrefix = string.Empty;
                var reasPrefix = string.Empty;
                var otherReasPrefix = string.Empty;
                // A null radio option or one labelled Generation.GE03 makes the GENERATION03
                // constants the primary prefixes and the GENERATION07 ones the other prefixes; any
                // other label swaps them. Example: label GE07 gives achvPrefix =
                // IMP_ACHIVE_SCORES_GENERATION07, otherAchvPrefix =
                // IMP_ACHIVE_SCORES_GENERATION03, reasPrefix = IMP_REASONING_SCORES_GENERATION07.
                if (allGenerationTimss07)
                {
                    achvPrefix =
                        (selectedRadioVariable == null || selectedRadioVariable.Label == Generation.GE03
                            ? ImputationConstants.IMP_ACHIVE_SCORES_GENERATION03
                            : ImputationConstants.IMP_ACHIVE_SCORES_GENERATION07);
                    otherAchvPrefix =
                        (selectedRadioVariable == null || selectedRadioVariable.Label == Generation.GE03
                            ? ImputationConstants.IMP_ACHIVE_SCORES_GENERATION07
                            : ImputationConstants.IMP_ACHIVE_SCORES_GENERATION03);
                    reasPrefix =
                        (selectedRadioVariable == null || selectedRadioVariable.Label == Generation.GE03
                            ? ImputationConstants.IMP_REASONING_SCORES_GENERATION03
                            : ImputationConstants.IMP_REASONING_SCORES_GENERATION07);
                    otherReasPrefix =
                        (selectedRadioVariable == null || selectedRadioVariable.Label == Generation.GE03
                            ? ImputationConstants.IMP_REASONING_SCORES_GENERATION07
                            : ImputationConstants.IMP_REASONING_SCORES_GENERATION03);
                }
                // For Students the changes depend on which cognitive types exist in FileTypes,
                // checked in order Cog_Npa then Cog_Reas, so Cog_Npa wins when both exist; when
                // neither exists no variable is changed.
                if (population.ID.Equals(SupportedDataMergePopulationIDs.Students))
                {
                    if (FileTypes.Any(ft => ft.ID == SpecialFileTypeIDs.Cog_Npa))
                    {
                        if (!allGenerationTimss07)
                        {
                            // Outside TIMSS 07 this deselects the first achievement
                            // plausible-value variable whose description lacks IMP_REASONING and
                            // the first reasoning-score achievement variable; only the non-public
                            // scale-score lookup is null-checked, so the other two matches must
                            // exist.
                            file07AchvVariables.Where(v => v.Description.Contains(ImputationConstants.IMP_PLAUSIBLE_VALUE_ACHIEVEMENT)
                                && !v.Description.Contains(ImputationConstants.IMP_REASONING)).FirstOrDefault().Selected = false;
                            file07AchvVariables.Where(v => v.Description.Contains(ImputationConstants.IMP_REASONING_SCORE_ACHIEVEMENT)).FirstOrDefault().Selected = false;
                            if (file07AchvVariables.Where(v => v.Description.Contains(ImputationConstants.PLAUSIBLE_SCALE_SCORE_IN_NON_PUBLIC_ACHIEVEMENT)).FirstOrDefault() != null)
                            {
                                file07AchvVariables.Where(v => v.Description.Contains(ImputationConstants.PLAUSIBLE_SCALE_SCORE_IN_NON_PUBLIC_ACHIEVEMENT)).FirstOrDefault().Selected = false;
                            }
                        }
                        else
                        {
                            // Each line writes Selected on the first match only, and if two
                            // filters hit the same variable the later write wins. Here the primary
                            // achievement variable with IMP_REASONING is selected; the primary one
                            // without it, the primary reasoning variable, the other-generation
                            // achievement variable, the reasoning-score one and the non-public one
                            // are deselected.
                            file07AchvVariables.Where(v => v.Description.Contains(achvPrefix)
                            && !v.Description.Contains(ImputationConstants.IMP_REASONING)).FirstOrDefault().Selected = false;
                            file07AchvVariables.Where(v => v.Description.Contains(achvPrefix)
                            && v.Description.Contains(ImputationConstants.IMP_REASONING)).FirstOrDefault().Selected = true;
                            file07AchvVariables.Where(v => v.Description.Contains(reasPrefix)).FirstOrDefault().Selected = false;
                            file07AchvVariables.Where(v => v.Description.Contains(otherAchvPrefix)).FirstOrDefault().Selected = false;
                            file07AchvVariables.Where(v => v.Description.Contains(ImputationConstants.IMP_REASONING_SCORE_ACHIEVEMENT)).FirstOrDefault().Selected = false;
                            file07AchvVariables.Where(v => v.Description.Contains(ImputationConstants.PLAUSIBLE_SCALE_SCORE_IN_NON_PUBLIC_ACHIEVEMENT)).FirstOrDefault().Selected = false;
                        }
                    }
                    else if (FileTypes.Any(ft => ft.ID == SpecialFileTypeIDs.Cog_Reas))
                    {
                        if (!allGenerationTimss07)
                        {
                            // Unlike the Cog_Npa case, the first IMP_PLAUSIBLE_VALUE_ACHIEVEMENT
                            // match is deselected whether or not its description also contains
                            // IMP_REASONING.
                            file07AchvVariables.Where(v => v.Description.Contains(ImputationConstants.IMP_PLAUSIBLE_VALUE_ACHIEVEMENT)).FirstOrDefault().Selected = false;
                            file07AchvVariables.Where(v => v.Description.Contains(ImputationConstants.IMP_REASONING_SCORE_ACHIEVEMENT)).FirstOrDefault().Selected = false;
                            if (file07AchvVariables.Where(v => v.Description.Contains(ImputationConstants.PLAUSIBLE_SCALE_SCORE_IN_NON_PUBLIC_ACHIEVEMENT)).FirstOrDefault() != null)
                            {
                                file07AchvVariables.Where(v => v.Description.Contains(ImputationConstants.PLAUSIBLE_SCALE_SCORE_IN_NON_PUBLIC_ACHIEVEMENT)).FirstOrDefault().Selected = false;
                            }
                        }
                        else
                        {
                            // The reverse of the TIMSS 07 Cog_Npa case: both primary achievement
                            // variables are deselected, the other-generation reasoning variable is
                            // deselected and the primary reasoning variable is selected, together
                            // with the usual reasoning-score and non-public deselections.
                            file07AchvVariables.Where(v => v.Description.Contains(achvPrefix)
                            && !v.Description.Contains(ImputationConstants.IMP_REASONING)).FirstOrDefault().Selected = false;
                            file07AchvVariables.Where(v => v.Description.Contains(achvPrefix)
                            && v.Description.Contains(ImputationConstants.IMP_REASONING)).FirstOrDefault().Selected = false;
                            file07AchvVariables.Where(v => v.Description.Contains(otherReasPrefix)).FirstOrDefault().Selected = false;
                            file07AchvVariables.Where(v => v.Description.Contains(reasPrefix)).FirstOrDefault().Selected = true;
                            file07AchvVariables.Where(v => v.Description.Contains(ImputationConstants.IMP_REASONING_SCORE_ACHIEVEMENT)).FirstOrDefault().Selected = false;
                            file07AchvVariables.Where(v => v.Description.Contains(ImputationConstants.PLAUSIBLE_SCALE_SCORE_IN_NON_PUBLIC_ACHIEVEMENT)).FirstOrDefault().Selected = false;
                        }
                    }
                }
                else if (!allGenerationTimss07)
                {
                    // Other populations outside TIMSS 07 only deselect the reasoning-score and
                    // non-public scale-score variables, and both lookups are null-checked, so
                    // either may be absent.
                    if (file07AchvVariables.Where(v => v.Description.Contains(ImputationConstants.IMP_REASONING_SCORE_ACHIEVEMENT)).FirstOrDefault() != null)
                    {
                        file07AchvVariables.Where(v => v.Description.Contains(ImputationConstants.IMP_REASONING_SCORE_ACHIEVEMENT)).FirstOrDefault().Selected = false;
                    }
                    if (file07AchvVariables.Where(v => v.Description.Contains(ImputationConstants.PLAUSIBLE_SCALE_SCORE_IN_NON_PUBLIC_ACHIEVEMENT)).FirstOrDefault() != null)
                    {
                        file07AchvVariables.Where(v => v.Description.Contains(ImputationConstants.PLAUSIBLE_SCALE_SCORE_IN_NON_PUBLIC_ACHIEVEMENT)).FirstOrDefault().Selected = false;
                    }
                }
                else
                {
                    // Other populations in TIMSS 07 select the primary achievement variable
                    // without IMP_REASONING and the primary reasoning variable, and deselect the
                    // primary achievement one with IMP_REASONING, the other-generation reasoning
                    // one, the reasoning-score one and the non-public one; the other-generation
                    // achievement variable is left as it is.
                    file07AchvVariables.Where(v => v.Description.Contains(achvPrefix)
                    && v.Description.Contains(ImputationConstants.IMP_REASONING)).FirstOrDefault().Selected = false;
                    file07AchvVariables.Where(v => v.Description.Contains(achvPrefix)
                    && !v.Description.Contains(ImputationConstants.IMP_REASONING)).FirstOrDefault().Selected = true;
                    file07AchvVariables.Where(v => v.Description.Contains(otherReasPrefix)).FirstOrDefault().Selected = false;
                    file07AchvVariables.Where(v => v.Description.Contains(reasPrefix)).FirstOrDefault().Selected = true;
                    file07AchvVariables.Where(v => v.Description.Contains(ImputationConstants.IMP_REASONING_SCORE_ACHIEVEMENT)).FirstOrDefault().Selected = false;
                    file07AchvVariables.Where(v => v.Description.Contains(ImputationConstants.PLAUSIBLE_SCALE_SCORE_IN_NON_PUBLIC_ACHIEVEMENT)).FirstOrDefault().Selected = false;
                }
            }
            // baseVariables stays null when no Achv type exists, and baseFlagSetToNone records
            // that.
            var baseFileType = FileTypes
                .Where(ft => ft.ID == SpecialFileTypeIDs.Achv).FirstOrDefault();
            if (baseFileType == null)
            {
                baseFlagSetToNone = true;
            }
            else
            {
                baseVariables = baseFileType.GetWeightAndJackknifingVariables().
                    ToList<IDBFileVariable>();
            }
            // Each combined type is looked up separately, a missing one sets its flag and leaves
            // its list null, and each list is fetched once here so every branch below passes the
            // same list for that type.
            var achvFileType = FileTypes
                .Where(ft => ft.ID == SpecialFileTypeIDs.Combined_Cog_Achv).FirstOrDefault();
            var npaFileType = FileTypes
                .Where(ft => ft.ID == SpecialFileTypeIDs.Combined_Cog_Npa).FirstOrDefault();
            var reasFileType = FileTypes
                .Where(ft => ft.ID == SpecialFileTypeIDs.Combined_Cog_Reas).FirstOrDefault();
            if (achvFileType == null)
            {
                achvFlagSetToNone = true;
            }
            if (npaFileType == null)
            {
                npaFlagSetToNone = true;
            }
            if (reasFileType == null)
            {
                reasFlagSetToNone = true;
            }
            if (!achvFlagSetToNone)
            {
                achvVariablesSelected = achvFileType.GetWeightAndJackknifingVariables().
                    ToList<IDBFileVariable>();
            }
            if (!npaFlagSetToNone)
            {
                npaVariablesSelected = npaFileType.GetWeightAndJackknifingVariables().
                    ToList<IDBFileVariable>();
            }
            if (!reasFlagSetToNone)
            {
                reasVariablesSelected = reasFileType.GetWeightAndJackknifingVariables().
                    ToList<IDBFileVariable>();
            }
            // For Achv or Reas three cases follow: the passed type is selected and no combined
            // type is; some combined type is selected; or neither holds.
            if (selectedFileType.ID == SpecialFileTypeIDs.Achv || selectedFileType.ID == SpecialFileTypeIDs.Reas)
            {
                // The first disjunct, all combined types missing, is already covered by the
                // second, since a missing type counts as unselected there.
                if (selectedFileType.Selected == true &&
                    (achvFlagSetToNone && npaFlagSetToNone && reasFlagSetToNone ||
                    (achvFileType == null || !achvFileType.Selected) && (npaFileType == null || !npaFileType.Selected) &&
                    (reasFileType == null || !reasFileType.Selected)))
                {
                    // In this case every existing combined type gets false before base and
                    // Cog_Achv are decided.
                    if (!achvFlagSetToNone)
                    {
                        achvFileType.SetIsAnalysisVariableFlag(achvVariablesSelected, false);
                    }
                    if (!npaFlagSetToNone)
                    {
                        npaFileType.SetIsAnalysisVariableFlag(npaVariablesSelected, false);
                    }
                    if (!reasFlagSetToNone)
                    {
                        reasFileType.SetIsAnalysisVariableFlag(reasVariablesSelected, false);
                    }
                    // For Students, combinedCogFileType is one of the combined types this case
                    // requires to be unselected, so only other populations can take the true
                    // branch here.
                    if (combinedCogFileType != null && combinedCogFileType.Selected == true)
                    {
                        baseFileType.SetIsAnalysisVariableFlag(baseVariables, false);
                        if (!noResult)
                        {
                            // Passes true for every Cog_Achv weight and jackknifing variable
                            // except those named Variables.WGT, WGTADJ and TOTWGT, the complement
                            // of the three-variable subset the other branches pass.
                            file07AchvFileType.SetIsAnalysisVariableFlag(file07AchvVariables.Where(v => !(v.NAME.Equals(Variables.WGT) || v.NAME.Equals(Variables.WGTADJ) || v.NAME.Equals(Variables.TOTWGT))).ToList<IDBFileVariable>(), true);
                        }
                    }
                    else
                    {
                        // Otherwise the base variables get true and all Cog_Achv variables get
                        // false, so only the base group is flagged.
                        baseFileType.SetIsAnalysisVariableFlag(baseVariables, true);
                        if (!noResult)
                        {
                            file07AchvFileType.SetIsAnalysisVariableFlag(file07AchvVariables, false);
                        }
                    }
                }
                else if ((achvFileType != null && achvFileType.Selected) || (npaFileType != null && npaFileType.Selected)
                    || (reasFileType != null && reasFileType.Selected))
                {
                    // Reached when at least one combined type is selected, whatever the passed
                    // type's Selected state. With combinedCogFileType selected, only the three
                    // weight variables of Cog_Achv get true while base and every combined type get
                    // false.
                    if (combinedCogFileType != null && combinedCogFileType.Selected == true)
                    {
                        baseFileType.SetIsAnalysisVariableFlag(baseVariables, false);
                        if (!noResult)
                        {
                            file07AchvFileType.SetIsAnalysisVariableFlag(file07AchvVariables.Where(v => v.NAME.Equals(Variables.WGT) || v.NAME.Equals(Variables.WGTADJ) || v.NAME.Equals(Variables.TOTWGT)).ToList<IDBFileVariable>(), true);
                        }
                        if (!achvFlagSetToNone)
                        {
                            achvFileType.SetIsAnalysisVariableFlag(achvVariablesSelected, false);
                        }
                        if (!npaFlagSetToNone)
                        {
                            npaFileType.SetIsAnalysisVariableFlag(npaVariablesSelected, false);
                        }
                        if (!reasFlagSetToNone)
                        {
                            reasFileType.SetIsAnalysisVariableFlag(reasVariablesSelected, false);
                        }
                    }
                    else
                    {
                        // Otherwise base and Cog_Achv get false and each selected combined type
                        // gets true; unselected combined types are not passed to
                        // SetIsAnalysisVariableFlag in this branch.
                        baseFileType.SetIsAnalysisVariableFlag(baseVariables, false);
                        if (!noResult)
                        {
                            file07AchvFileType.SetIsAnalysisVariableFlag(file07AchvVariables, false);
                        }
                        if (!achvFlagSetToNone && achvFileType.Selected)
                        {
                            achvFileType.SetIsAnalysisVariableFlag(achvVariablesSelected, true);
                        }
                        if (!npaFlagSetToNone && npaFileType.Selected)
                        {
                            npaFileType.SetIsAnalysisVariableFlag(npaVariablesSelected, true);
                        }
                        if (!reasFlagSetToNone && reasFileType.Selected)
                        {
                            reasFileType.SetIsAnalysisVariableFlag(reasVariablesSelected, true);
                        }
                    }
                }
                else
                {
                    // Passed type unselected and no combined type selected: combined types and
                    // base get false, and Cog_Achv gets true for its three weight variables only
                    // when combinedCogFileType is selected, false for all of them otherwise.
                    if (!achvFlagSetToNone)
                    {
                        achvFileType.SetIsAnalysisVariableFlag(achvVariablesSelected, false);
                    }
                    if (!npaFlagSetToNone)
                    {
                        npaFileType.SetIsAnalysisVariableFlag(npaVariablesSelected, false);
                    }
                    if (!reasFlagSetToNone)
                    {
                        reasFileType.SetIsAnalysisVariableFlag(reasVariablesSelected, false);
                    }
                    baseFileType.SetIsAnalysisVariableFlag(baseVariables, false);
                    if (combinedCogFileType != null && combinedCogFileType.Selected)
                    {
                        file07AchvFileType.SetIsAnalysisVariableFlag(file07AchvVariables.Where(v => v.NAME.Equals(Variables.WGT) || v.NAME.Equals(Variables.WGTADJ) || v.NAME.Equals(Variables.TOTWGT)).ToList<IDBFileVariable>(), true);
                    }
                    else
                    {
                        if (!noResult)
                        {
                            file07AchvFileType.SetIsAnalysisVariableFlag(file07AchvVariables, false);
                        }
                    }
                }
            }
            else if (selectedFileType.ID == SpecialFileTypeIDs.Cog_Achv || selectedFileType.ID == SpecialFileTypeIDs.Cog_Npa
                || selectedFileType.ID == SpecialFileTypeIDs.Cog_Reas)
            {
                // For a cognitive type, selecting it passes true for the three Cog_Achv weight
                // variables and false for every existing combined type and the base type;
                // combinedCogFileType is not consulted here.
                if (selectedFileType.Selected == true)
                {
                    if (!achvFlagSetToNone)
                    {
                        achvFileType.SetIsAnalysisVariableFlag(achvVariablesSelected, false);
                    }
                    if (!npaFlagSetToNone)
                    {
                        npaFileType.SetIsAnalysisVariableFlag(npaVariablesSelected, false);
                    }
                    if (!reasFlagSetToNone)
                    {
                        reasFileType.SetIsAnalysisVariableFlag(reasVariablesSelected, false);
                    }
                    if (!baseFlagSetToNone)
                    {
                        baseFileType.SetIsAnalysisVariableFlag(baseVariables, false);
                    }
                    if (!noResult)
                    {
                        file07AchvFileType.SetIsAnalysisVariableFlag(file07AchvVariables.Where(v => v.NAME.Equals(Variables.WGT) || v.NAME.Equals(Variables.WGTADJ) || v.NAME.Equals(Variables.TOTWGT)).ToList<IDBFileVariable>(), true);
                    }
                }
                else
                {
                    // Deselecting a cognitive type gives all Cog_Achv variables false and sets
                    // each existing combined type's flag to match its own Selected state.
                    if (!noResult)
                    {
                        file07AchvFileType.SetIsAnalysisVariableFlag(file07AchvVariables, false);
                    }
                    if (!achvFlagSetToNone)
                    {
                        if (achvFileType.Selected)
                        {
                            achvFileType.SetIsAnalysisVariableFlag(achvVariablesSelected, true);
                        }
                        else
                        {
                            achvFileType.SetIsAnalysisVariableFlag(achvVariablesSelected, false);
                        }
                    }
                    if (!npaFlagSetToNone)
                    {
                        if (npaFileType.Selected)
                        {
                            npaFileType.SetIsAnalysisVariableFlag(npaVariablesSelected, true);
                        }
                        else
                        {
                            npaFileType.SetIsAnalysisVariableFlag(npaVariablesSelected, false);
                        }
                    }
                    if (!reasFlagSetToNone)
                    {
                        if (reasFileType.Selected)
                        {
                            reasFileType.SetIsAnalysisVariableFlag(reasVariablesSelected, true);
                        }
                        else
                        {
                            reasFileType.SetIsAnalysisVariableFlag(reasVariablesSelected, false);
                        }
                    }
                    // A selected base type gets true only when no combined type is selected.
                    // Example: Achv selected and Combined_Cog_Npa selected gives base false and
                    // Combined_Cog_Npa true; with Combined_Cog_Npa unselected too, base gets true.
                    if (baseFileType != null && baseFileType.Selected)
                    {
                        if ((achvFlagSetToNone && npaFlagSetToNone && reasFlagSetToNone) ||
                            ((achvFlagSetToNone || !achvFileType.Selected) && (npaFlagSetToNone || !npaFileType.Selected) &&
                            (reasFlagSetToNone || !reasFileType.Selected)))
                        {
                            baseFileType.SetIsAnalysisVariableFlag(baseVariables, true);
                        }
                        else
                        {
                            baseFileType.SetIsAnalysisVariableFlag(baseVariables, false);
                        }
                        if (!noResult)
                        {
                            file07AchvFileType.SetIsAnalysisVariableFlag(file07AchvVariables, false);
                        }
                    }
                    else
                    {
                        if (!baseFlagSetToNone)
                        {
                            baseFileType.SetIsAnalysisVariableFlag(baseVariables, false);
                        }

                    }
                }
            }
            else if (selectedFileType.Selected == true || (selectedFileType.Selected == false &&
                ((achvFileType != null && achvFileType.Selected) ||
                (npaFileType != null && npaFileType.Selected) || (reasFileType != null && reasFileType.Selected))))
            {
                // Any other passed type lands here when it is selected or some combined type is
                // selected; the Selected == false test only restates the negation of the first
                // disjunct. Testing noResult first matters: noResult false guarantees
                // combinedCogFileType is non-null before its Selected is read.
                if (!noResult && combinedCogFileType.Selected)
                {
                    file07AchvFileType.SetIsAnalysisVariableFlag(file07AchvVariables.Where(v => v.NAME.Equals(Variables.WGT) || v.NAME.Equals(Variables.WGTADJ) || v.NAME.Equals(Variables.TOTWGT)).ToList<IDBFileVariable>(), true);
                    if (!achvFlagSetToNone)
                    {
                        achvFileType.SetIsAnalysisVariableFlag(achvVariablesSelected, false);
                    }
                    if (!npaFlagSetToNone)
                    {
                        npaFileType.SetIsAnalysisVariableFlag(npaVariablesSelected, false);
                    }
                    if (!reasFlagSetToNone)
                    {
                        reasFileType.SetIsAnalysisVariableFlag(reasVariablesSelected, false);
                    }
                }
                else
                {
                    // Without a selected combinedCogFileType, Cog_Achv gets false and each
                    // selected combined type true, leaving unselected ones untouched.
                    if (!noResult)
                    {
                        file07AchvFileType.SetIsAnalysisVariableFlag(file07AchvVariables, false);
                    }
                    if (!achvFlagSetToNone && achvFileType.Selected)
                    {
                        achvFileType.SetIsAnalysisVariableFlag(achvVariablesSelected, true);
                    }
                    if (!npaFlagSetToNone && npaFileType.Selected)
                    {
                        npaFileType.SetIsAnalysisVariableFlag(npaVariablesSelected, true);
                    }
                    if (!reasFlagSetToNone && reasFileType.Selected)
                    {
                        reasFileType.SetIsAnalysisVariableFlag(reasVariablesSelected, true);
                    }
                }
                // In both cases above the base type ends with false, so base is never flagged in
                // this branch.
                if (!baseFlagSetToNone)
                {
                    baseFileType.SetIsAnalysisVariableFlag(baseVariables, false);
                }
            }
            else
            {
                // Passed type and every combined type unselected: combined types get false first,
                // then either the three Cog_Achv weight variables get true and base false, or
                // Cog_Achv gets false and base follows its own Selected state.
                if (!achvFlagSetToNone)
                {
                    achvFileType.SetIsAnalysisVariableFlag(achvVariablesSelected, false);
                }
                if (!npaFlagSetToNone)
                {
                    npaFileType.SetIsAnalysisVariableFlag(npaVariablesSelected, false);
                }
                if (!reasFlagSetToNone)
                {
                    reasFileType.SetIsAnalysisVariableFlag(reasVariablesSelected, false);
                }
                // The same noResult-first order as above keeps combinedCogFileType non-null when
                // its Selected is read.
                if (!noResult && combinedCogFileType.Selected)
                {
                    file07AchvFileType.SetIsAnalysisVariableFlag(file07AchvVariables.Where(v => v.NAME.Equals(Variables.WGT) || v.NAME.Equals(Variables.WGTADJ) || v.NAME.Equals(Variables.TOTWGT)).ToList<IDBFileVariable>(), true);
                    if (!baseFlagSetToNone)
                    {
                        baseFileType.SetIsAnalysisVariableFlag(baseVariables, false);
                    }
                }
                else
                {
                    if (!noResult)
                    {
                        file07AchvFileType.SetIsAnalysisVariableFlag(file07AchvVariables, false);
                    }
                    // Example: with nothing else selected and the base Achv type selected, base
                    // receives true here; an unselected base type receives false.
                    if (!baseFlagSetToNone && baseFileType.Selected)
                    {
                        baseFileType.SetIsAnalysisVariableFlag(baseVariables, true);
                    }
                    else if (!baseFlagSetToNone)
                    {
                        baseFileType.SetIsAnalysisVariableFlag(baseVariables, false);
                    }
                }
            }
        }
    }
}
