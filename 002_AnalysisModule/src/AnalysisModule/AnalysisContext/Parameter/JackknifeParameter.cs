/*
 * Defines the jackknife slot, which holds the zone and replicate variables named by the selected
 * analysis type. Defaults are taken from its Jkzone and JKrep settings when the registry contains
 * them. GetFilter offers no candidates. CheckSelectedParameters skips the count check for the
 * listed study prefixes and otherwise requires exactly two selections.
 */
using System.Collections.ObjectModel;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Exceptions;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Parameter
{
    public class JackknifeParameter : ParameterType
    {
        public JackknifeParameter(EnParameterTypeEnum type, AnalyzeTypeEnum analyzeType) : base(type, analyzeType)
        {
        }

        protected override void CreateDefaultValues()
        {
            // Zone is added before replicate, and each is added only when it is non-null and
            // registered. Between zero and two defaults can therefore result.
            if (ProjectManager.Instance.SelectedAnalysisType.Jkzone != null &&
                IDBMergeFileVariableRegistry.GETINSTANCE().Contains(ProjectManager.Instance.SelectedAnalysisType.Jkzone))
            {
                _DefaultVariables.Add(ProjectManager.Instance.SelectedAnalysisType.Jkzone);
            }

            if (ProjectManager.Instance.SelectedAnalysisType.JKrep != null &&
                IDBMergeFileVariableRegistry.GETINSTANCE().Contains(ProjectManager.Instance.SelectedAnalysisType.JKrep))
            {
                _DefaultVariables.Add(ProjectManager.Instance.SelectedAnalysisType.JKrep);
            }
        }

        public override bool IsValidVariable(IDBFileVariable var)
        {
            return true;
        }

        protected override int GetMinimumCapacity()
        {
            // Minimum and maximum are both 2, so exactly two selections are required.
            return 2;
        }

        protected override int GetMaximumCapacity()
        {
            return 2;
        }

        public override ObservableCollection<IDBFileVariable> GetFilter(IDBMergeFile mergeFile)
        {
            // An empty, non-null collection is returned, so no candidate variables are offered.
            return new ObservableCollection<IDBFileVariable>();
        }

        internal override bool CheckSelectedParameters(IDBMergeFile mergeFile)
        {
            // Files whose IDBID starts with any listed prefix return true at once, whatever the
            // selection count.
            if (mergeFile.IDBID.StartsWith("ICT") || mergeFile.IDBID.StartsWith("TIMSS") ||
                mergeFile.IDBID.StartsWith("PIRLS") || mergeFile.IDBID.StartsWith("PIAAC") ||
                mergeFile.IDBID.StartsWith("PISA") || mergeFile.IDBID.StartsWith("ICCS") ||
                mergeFile.IDBID.StartsWith("PASEC") || mergeFile.IDBID.StartsWith("CIVIC") ||
                mergeFile.IDBID.StartsWith("AES") || mergeFile.IDBID.StartsWith("SACMEQ") ||
                mergeFile.IDBID.StartsWith("PILNA"))
            {
                return true;
            }

            // Files with any other prefix must select exactly two. For example, one selection
            // throws "Please select at least 2 variables" and three selections throw "at most 2".
            int selectedParams = GetNoOfSelectedParameters(mergeFile);
            if (MinimumCapacity > selectedParams)
            {
                throw new InvalidParameterSelectionException(string.Format("Please select at least {0} variables",
                    MinimumCapacity));
            }

            if (MaximumCapacity < selectedParams)
            {
                throw new InvalidParameterSelectionException(string.Format("Please select at most {0} variables",
                    MaximumCapacity));
            }

            return true;
        }
    }
}
