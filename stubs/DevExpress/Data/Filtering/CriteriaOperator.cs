// Stand-in replacing DevExpress.Data.Filtering (DevExpress can't be had here): the filter criteria behind
// GridControl.FilterString, in the form Contains([Field], 'text') And Contains([Other], 'it''s').
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace DevExpress.Data.Filtering
{
    /// <summary>
    /// A filter: every condition holds when the row's field value contains the condition's text (case ignored).
    /// </summary>
    public sealed class CriteriaOperator
    {
        private static readonly Regex Condition = new Regex(
            @"\G(?:^\s*|\s+And\s+)Contains\(\s*\[(?<field>[^\]]+)\]\s*,\s*'(?<text>(?:[^']|'')*)'\s*\)",
            RegexOptions.IgnoreCase);

        private readonly List<KeyValuePair<string, string>> conditions;

        internal CriteriaOperator(IEnumerable<KeyValuePair<string, string>> conditions)
        {
            this.conditions = conditions.ToList();
        }

        /// <summary>
        /// Reads a filter string; returns null for an empty one.
        /// </summary>
        public static CriteriaOperator Parse(string criteria)
        {
            if (string.IsNullOrWhiteSpace(criteria))
            {
                return null;
            }

            var conditions = new List<KeyValuePair<string, string>>();
            int end = 0;

            for (Match match = Condition.Match(criteria); match.Success; match = match.NextMatch())
            {
                conditions.Add(new KeyValuePair<string, string>(match.Groups["field"].Value, match.Groups["text"].Value.Replace("''", "'")));
                end = match.Index + match.Length;
            }

            if (criteria.Substring(end).Trim().Length > 0)
            {
                throw new FormatException("Filter criteria not understood: " + criteria);
            }

            return new CriteriaOperator(conditions);
        }

        /// <summary>
        /// Whether the row meets every condition.
        /// </summary>
        public bool Fit(object row)
        {
            return conditions.All(condition =>
                (Convert.ToString(GetFieldValue(row, condition.Key)) ?? string.Empty)
                    .IndexOf(condition.Value, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        public override string ToString()
        {
            return string.Join(" And ", conditions.Select(condition =>
                "Contains([" + condition.Key + "], '" + condition.Value.Replace("'", "''") + "')"));
        }

        /// <summary>
        /// The text the filter asks of the field, or null when it asks nothing of it.
        /// </summary>
        internal string TextFor(string field)
        {
            return conditions.Where(condition => condition.Key == field).Select(condition => condition.Value).FirstOrDefault();
        }

        /// <summary>
        /// The value of the row's property named field, or null when the row has no such property.
        /// </summary>
        private static object GetFieldValue(object row, string field)
        {
            return row == null || string.IsNullOrEmpty(field) ? null : TypeDescriptor.GetProperties(row)[field]?.GetValue(row);
        }
    }
}
