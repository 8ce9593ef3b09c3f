/*
 * Holds rule-type strings in a single lazily built shared registry, mapping each string to itself
 * so that GetRuleType returns exactly what SetRuleType stored. State persists across all callers
 * of GETINSTANCE until RemoveRuleType or Clear drops entries.
 */
#region

using System.Collections;

#endregion

namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Rules
{
    internal class RuleTypeRegistry
    {
        #region Constructors

        public RuleTypeRegistry()
        {
        }

        #endregion

        #region Instance

        private static RuleTypeRegistry _Instance;

        /// <summary>
        /// Creates the instance on the first call only; the public constructor still allows
        /// separate, unshared registries.
        /// </summary>
        public static RuleTypeRegistry GETINSTANCE()
        {
            if (_Instance == null)
            {
                _Instance = new RuleTypeRegistry();
            }

            return _Instance;
        }

        #endregion

        #region Fields and Properties

        private readonly Hashtable _FileTypeMap = new Hashtable();

        #endregion

        #region Methods

        /// <summary>
        /// Returns null for an unknown rule type instead of throwing.
        /// </summary>
        public string GetRuleType(string key)
        {
            if (_FileTypeMap.Contains(key))
            {
                return (string) _FileTypeMap[key];
            }

            return null;
        }

        public bool Contains(string ruleType)
        {
            return _FileTypeMap.Contains(ruleType);
        }

        public void SetRuleType(string ruleType)
        {
            if (!_FileTypeMap.Contains(ruleType))
            {
                _FileTypeMap[ruleType] = ruleType;
            }
        }

        /// <summary>
        /// Removing a rule type that is absent is skipped without error.
        /// </summary>
        public void RemoveRuleType(string ruleType)
        {
            if (_FileTypeMap.Contains(ruleType))
            {
                _FileTypeMap.Remove(ruleType);
            }
        }


        public void Clear()
        {
            _FileTypeMap.Clear();
        }

        #endregion
    }
}
