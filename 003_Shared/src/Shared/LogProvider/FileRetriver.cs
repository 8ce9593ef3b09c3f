/*
 * Keeps one process-wide set of file type IDs. Add records an ID, Contained tests for it and Clear
 * empties the set. Instance creates the single object on first access.
 */
using System.Collections;

namespace LANTENOR.IDBAnalyzer.Shared.LogProvider
{
    /// <summary>
    /// Keeps which file types have been produced (output files) in the current merge.
    /// </summary>
    public class FileRetriver
    {
        private static FileRetriver _Instance;

        /// <summary>
        /// Each ID is stored as both key and value, so the table serves as a set.
        /// </summary>
        private readonly Hashtable _FileTypes = new Hashtable();

        public static FileRetriver Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new FileRetriver();
                }

                return _Instance;
            }
        }

        public void Add(string fileTypeId)
        {
            // Assigning through the indexer overwrites an existing key, where Hashtable.Add would
            // throw, so adding an ID twice leaves one entry.
            _FileTypes[fileTypeId] = fileTypeId;
        }

        public bool Contained(string fileTypeId)
        {
            return _FileTypes.Contains(fileTypeId);
        }

        public void Clear()
        {
            _FileTypes.Clear();
        }
    }
}
