/*
 * Turns a variable and its optional metadata into display strings for the details dialog. Name and
 * label always come from the variable. Format, measurement level, value-label lines and
 * missing-value lines come from info. The constructor sets every property once.
 */
using System.Collections.Generic;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;

namespace LANTENOR.IDBAnalyzer.Shared.ViewModels
{
    /// <summary>
    /// What the variable details dialog shows: name, label, format, value labels and missing values
    /// of a variable (info is null when the data file does not describe the variable).
    /// </summary>
    public class VariableDetailsDialogViewModel
    {
        public VariableDetailsDialogViewModel(IDBFileVariable variable, IVariableInfo info)
        {
            Name = variable.Name;
            Label = variable.Label;
            // The lists are created before the null check, so they are empty rather than null when
            // info is missing. Format and MeasurementLevel stay null in that case.
            ValueLabels = new List<string>();
            MissingValues = new List<string>();
            if (info == null)
            {
                return;
            }

            // For example, width 8 and 2 decimals give "<type> 8.2".
            Format = string.Format("{0} {1}.{2}", info.Type, info.Width, info.Decimals);
            MeasurementLevel = info.MeasurementLevel;
            IVariableValueInfo valueInfo = info.ValueInfo;
            if (valueInfo != null && valueInfo.Values != null)
            {
                // The loop is bounded by Values while Labels is read at the same index, so Labels
                // needs at least as many entries. Value 1 with label "Yes" gives "1 = Yes".
                for (int i = 0; i < valueInfo.Values.Length; i++)
                {
                    ValueLabels.Add(string.Format("{0} = {1}", valueInfo.Values[i], valueInfo.Labels[i]));
                }
            }

            IVariableMissingValues missingValueInfo = info.MissingValueInfo;
            if (missingValueInfo != null && missingValueInfo.Values != null)
            {
                foreach (object value in missingValueInfo.Values)
                {
                    // A null value formats as an empty string.
                    MissingValues.Add(string.Format("{0}", value));
                }
            }
        }

        public string Name { get; private set; }

        public string Label { get; private set; }

        public string Format { get; private set; }

        public string MeasurementLevel { get; private set; }

        public List<string> ValueLabels { get; private set; }

        public List<string> MissingValues { get; private set; }
    }
}
