/*
 * Keeps a set of file-type strings in one lazily created shared registry, storing each as both key
 * and value so that a lookup hands back the registered string. Entries added through SetFileType
 * stay until they are removed or cleared, and every caller of GETINSTANCE sees the same state.
 */
#region

using System.Collections;

#endregion

namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext
{
    internal class OutputFileTypeRegistry
    {
        #region Constructors

        public OutputFileTypeRegistry()
        {
        }

        #endregion

        #region Instance

        private static OutputFileTypeRegistry _Instance;

        public static OutputFileTypeRegistry GETINSTANCE()
        {
            if (_Instance == null)
            {
                _Instance = new OutputFileTypeRegistry();
            }

            return _Instance;
        }

        #endregion

        #region Fields and Properties

        private readonly Hashtable _FileTypeMap = new Hashtable();

        #endregion

        #region Methods

        /// <summary>
        /// Yields null for an unregistered key, so callers can treat null as absent; a null key
        /// makes Hashtable.Contains throw.
        /// </summary>
        public string GetFileType(string key)
        {
            if (_FileTypeMap.Contains(key))
            {
                return (string) _FileTypeMap[key];
            }

            return null;
        }

        public bool Contains(string filetypeID)
        {
            return _FileTypeMap.Contains(filetypeID);
        }

        /// <summary>
        /// Adding a string that is already present changes nothing.
        /// </summary>
        public void SetFileType(string filetype)
        {
            if (!_FileTypeMap.Contains(filetype))
            {
                _FileTypeMap[filetype] = filetype;
            }
        }

        public void RemoveFileType(string filetypeID)
        {
            if (_FileTypeMap.Contains(filetypeID))
            {
                _FileTypeMap.Remove(filetypeID);
            }
        }


        public void Clear()
        {
            _FileTypeMap.Clear();
        }

        #endregion
    }
}
