/*
 * Keeps one process-wide set of type names. Log records a name, Contains tests for it and Clear
 * empties the set. Instance creates the single object on first access.
 */
using System.Collections;

namespace LANTENOR.IDBAnalyzer.Shared.LogProvider
{
    /// <summary>
    /// Keeps which (rule) types have been processed in the current merge.
    /// </summary>
    public class LogService
    {
        private static LogService _Instance;

        private readonly Hashtable _Types = new Hashtable();

        public static LogService Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new LogService();
                }

                return _Instance;
            }
        }

        public void Log(string type)
        {
            // Indexer assignment replaces an existing entry instead of throwing, so logging the
            // same type again is harmless.
            _Types[type] = type;
        }

        public bool Contains(string type)
        {
            // A null type throws here, as it does in Log.
            return _Types.Contains(type);
        }

        public void Clear()
        {
            _Types.Clear();
        }
    }
}
