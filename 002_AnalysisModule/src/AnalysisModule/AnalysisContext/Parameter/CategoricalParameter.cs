/*
 * Defines the parameter rules for a categorical slot that behave the same for every analysis type:
 * from zero up to the registry's variable count, chosen from the merge file's non-plausible
 * values, plausible values and weights. IsValidSelection throws InvalidParameterSelectionException
 * outside the base-class limits and returns true otherwise.
 */
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Exceptions;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using System.Collections.ObjectModel;


namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Parameter
{
    public class CategoricalParameter : ParameterType
    {

        public CategoricalParameter(EnParameterTypeEnum type, AnalyzeTypeEnum analyzeType)
            : base(type, analyzeType)
        {
            
        }

        protected override void CreateDefaultValues()
        {
            
        }

        public override bool IsValidVariable(IDBFileVariable var)
        {
            return true;
        }

        /// <summary>
        /// A minimum of zero lets the slot stay empty for any analysis type.
        /// </summary>
        protected override int GetMinimumCapacity()
        {
           return 0;
        }

        /// <summary>
        /// Follows the IDBMergeFileVariableRegistry singleton's count at the time of the call.
        /// </summary>
        protected override int GetMaximumCapacity()
        {
            return IDBMergeFileVariableRegistry.GETINSTANCE().Count;
        }

        /// <summary>
        /// Unlike the other parameter types, this filter ignores AnalyzeType and never returns
        /// null; a new collection is built on each call.
        /// </summary>
        public override ObservableCollection<Contracts.Model.IDBContext.IDBFileVariable> GetFilter(IDBMergeFile mergeFile)
        {
            ObservableCollection<Contracts.Model.IDBContext.IDBFileVariable> vars = new ObservableCollection<Contracts.Model.IDBContext.IDBFileVariable>();

                foreach (IDBFileVariable v in mergeFile.NonPlausibleValues)
                {
                    vars.Add(v);
                }

                foreach (IDBFileVariable v in mergeFile.PlausibleValues)
                {
                    vars.Add(v);
                }
                foreach (IDBFileVariable v in mergeFile.Weights)
                {
                    vars.Add(v);
                }        
                
            return vars;
            
        }

        /// <summary>
        /// Returns true whenever the count from GetNoOfSelectedParameters lies within the
        /// base-class limits, inclusive, and too few is checked before too many.
        /// </summary>
        internal override bool IsValidSelection(IDBMergeFile _mergfile)
        {
            // instance variables contain selected parameters only
            int capacity = GetNoOfSelectedParameters(_mergfile);

            if (MinimumCapacity > capacity)
            {
                throw new InvalidParameterSelectionException("Not enough parameters selected. Select at least "+MinimumCapacity+ " variables");
            }
            else if (MaximumCapacity < capacity)
            {
                throw new InvalidParameterSelectionException("Too many parameters selected. Select not more than "+MaximumCapacity+ " variables");
            }
            return true;
        }
    }
}
