using LANTENOR.IDBAnalyzer.Contracts.Enums;
using System;
using System.Text.RegularExpressions;

namespace LANTENOR.IDBAnalyzer.Contracts.Validators
{
    /// <summary>
    /// Classifies variable names by the variable type patterns of a study (rows: id, code = regular expression, name, type).
    /// </summary>
    public class VariableTypeValidator
    {
        private static VariableTypeValidator _instance;
        private readonly string[,] _variableTypePattern;

        private VariableTypeValidator(string[,] variableTypePattern)
        {
            _variableTypePattern = variableTypePattern;
        }

        /// <summary>
        /// The validator of the given patterns (null: one that knows no type).
        /// </summary>
        public static VariableTypeValidator GetInstance(string[,] variableTypePattern)
        {
            if (_instance == null || _instance._variableTypePattern != variableTypePattern)
            {
                _instance = new VariableTypeValidator(variableTypePattern);
            }
            return _instance;
        }

        /// <summary>
        /// The type of the first pattern that the name matches (ignoring case), else Unknown.
        /// </summary>
        public EnIDBFileVariableTypes GetVariableType(string variableName)
        {
            if (_variableTypePattern != null && variableName != null)
            {
                for (int i = 0; i < _variableTypePattern.GetLength(0); i++)
                {
                    if (Regex.IsMatch(variableName, _variableTypePattern[i, 1], RegexOptions.IgnoreCase | RegexOptions.CultureInvariant))
                    {
                        return (EnIDBFileVariableTypes)Enum.Parse(typeof(EnIDBFileVariableTypes), _variableTypePattern[i, 3], true);
                    }
                }
            }
            return EnIDBFileVariableTypes.Unknown;
        }
    }
}
