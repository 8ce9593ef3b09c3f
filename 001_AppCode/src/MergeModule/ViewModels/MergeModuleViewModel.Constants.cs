/*
 * Holds the string constants the merge view model compares the selected study and data provider
 * with, and the endings it adds to base names to build merge output, syntax and report file names.
 */
namespace LANTENOR.IDBAnalyzer.MergeModule.ViewModels
{
    /// <summary>
    /// Study IDs, data provider names and file name endings the merge view model compares and builds with.
    /// </summary>
    public partial class MergeModuleViewModel
    {
        /// <summary>
        /// Study names compared with the selected study; the last of them comes from IDBConstants
        /// rather than from a literal.
        /// </summary>
        private const string ASStudy_Name = "ASPIRE";
        private const string MSStudy_Name = "MELSAREL";
        private const string DeStudy_Name = "DEEP";
        private const string CycleStudy_Name = "CYCLE";
        private const string LSStudy_Name = "LONGSTUDY";
        private const string LSSurvyLongitudinal_Name = "LONGITUDINAL";
        private const string CcStudy_Name = "CIVIC";
        private const string PIStudy_Name = "PIAAC";
        private const string PISAStudy_Name = "PISA";
        private const string ERCStudy_Name = "ERCE";
        private const string PILStudy_Name = "PILOT";
        private const string CivEdStudy_Name = "CIVED";
        private const string TIPIDataExplorer_Name = Contracts.Model.IDBConstants.TIPIStudyID;

        /// <summary>
        /// The two folder constants equal the SPSS and SAS data provider names of IDBConstants.
        /// </summary>
        private const string SPSSFolder = Contracts.Model.IDBConstants.SPSSDataProviderName;
        private const string SASFolder = Contracts.Model.IDBConstants.SASDataProviderName;
        private const string Report = DataProviderType.R;

        // The merged data file is named "{syntax name}{Definition_Output}{.sav|.sas7bdat|.rda}" (MergeModuleService.SelectOutputFile),
        // the merge syntax "{syntax name}{Macro}".
        private const string SPSS_Definition_Output_Syntax_FileExtension = "_merged";
        private const string SAS_Definition_Output_Syntax_FileExtension = "_merged";
        private const string R_Definition_Output_Syntax_FileExtension = "_merged";
        /// <summary>
        /// Evaluated on each read, so it follows the data provider selected at that moment: ".sps"
        /// for the SPSS provider, ".sas" for any other.
        /// </summary>
        private string ExtendedMergeSyntaxMacro_FileExtension => Contracts.Model.ProjectManager.Instance.SelectedDataProvider.DataProviderName == SPSSFolder ? ".sps" : ".sas";
        private const string MergeSyntaxMacro_FileExtension = ".R";
        /// <summary>
        /// Added to a base name for the report text file, e.g. "x" becomes "x_report.txt".
        /// </summary>
        private const string REPORT_FileExtension = "_report.txt";
    }
}
