/*
 * Keeps one shared set of IDBFileVariable objects in a Hashtable, keyed by the variable name in
 * lower case. GETINSTANCE creates the shared instance on first use. The constructor is public, so
 * separate instances with their own tables can also exist. Every lookup, insert and removal
 * lowercases the name first, so names that differ only in case refer to the same entry.
 */
using System;
using System.Collections.Generic;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using System.Collections;
namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext
{
    public class IDBMergeFileVariableRegistry
    {
        private static IDBMergeFileVariableRegistry _Registry;
        private Hashtable _IDBMergeFileVariables = new Hashtable();

        public IDBMergeFileVariableRegistry()
        {
        }
        public static IDBMergeFileVariableRegistry GETINSTANCE()
        {
            if (_Registry == null)
            {
                _Registry = new IDBMergeFileVariableRegistry();
            }
            return _Registry;
        }

        /// <summary>
        /// Returns null when no entry matches. A null key throws NullReferenceException from
        /// ToLower before the table is consulted.
        /// </summary>
        public IDBFileVariable GetVariable(string key)
        {
            if (_IDBMergeFileVariables.Contains(key.ToLower()))
            {
                return (IDBFileVariable)_IDBMergeFileVariables[key.ToLower()];
            }
            return null;
        }

        public bool Contains(string variablename)
        {
            return _IDBMergeFileVariables.Contains(variablename.ToLower());
        }
        public void SetVariable(IDBFileVariable variable)
        {
            // The first variable stored under a name wins, and a later one with the same name is
            // ignored. To replace an entry, call RemoveVariable first.
            if (!Contains(variable.Name.ToLower()))
            {
                _IDBMergeFileVariables[variable.Name.ToLower()] = variable;
            }
        }
        public void RemoveVariable(string variablename)
        {
            if (Contains(variablename.ToLower()))
            {
                _IDBMergeFileVariables.Remove(variablename.ToLower());
            }
        }
        public void Clear()
        {
            _IDBMergeFileVariables.Clear();
        }
        public int Count
        {
            get { return _IDBMergeFileVariables.Count; }
        }

    }
}
