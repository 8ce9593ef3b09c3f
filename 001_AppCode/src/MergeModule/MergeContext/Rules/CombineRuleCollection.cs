/*
 * Keeps CombineRule objects in a typed list built on CollectionBase, so every add, insert, set and
 * remove goes through the base List view with typed wrappers around it. The copy constructors and
 * both AddRange overloads add items one at a time through Add, so source order and duplicates are
 * kept. GetEnumerator hides the base method and returns a CombineRuleEnumerator whose Current is
 * already typed, and foreach over this collection uses that enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.MergeModule.Services;

namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Rules
{
    #region Public Classes

    [Serializable()]
    public class CombineRuleCollection : System.Collections.CollectionBase
    {
        #region Constructors

        public CombineRuleCollection() { }
        public CombineRuleCollection(CombineRuleCollection value)
        {
            AddRange(value);
        }
        public CombineRuleCollection(CombineRule[] value)
        {
            AddRange(value);
        }

        #endregion // Constructors

        /// <summary>
        /// Returns null rather than an empty array when the collection has no items, so callers
        /// must check the result before using it; otherwise the inner list is copied into a new
        /// CombineRule array in list order.
        /// </summary>
        public CombineRule[] ToArray()
        {
            CombineRule[] arr = null;

            if (this.Count > 0)
            {
                arr = (CombineRule[])this.InnerList.ToArray(typeof(CombineRule));
            }

            return arr;
        }

        public CombineRule this[int index]
        {
            get
            {
                return (CombineRule)this.List[index];
            }
            set
            {
                this.List[index] = value;
            }
        }

        public int Add(CombineRule value)
        {
            return (List.Add(value));
        }
        /// <summary>
        /// A null array throws when value.Length is read; items are appended in array order and
        /// duplicates are kept.
        /// </summary>
        public void AddRange(CombineRule[] value)
        {
            for (int i = 0; i < value.Length; i++)
                Add(value[i]);
        }
        public void AddRange(CombineRuleCollection value)
        {
            for (int i = 0; i < value.Count; i++)
                Add(value[i]);
        }

        public bool Contains(CombineRule value)
        {
            return (List.Contains(value));
        }
        public void CopyTo(CombineRule[] array, int index)
        {
            List.CopyTo(array, index);
        }
        public int IndexOf(CombineRule value)
        {
            return (List.IndexOf(value));
        }
        public void Insert(int index, CombineRule value)
        {
            List.Insert(index, value);
        }
        public new CombineRuleEnumerator GetEnumerator()
        {
            return new CombineRuleEnumerator(this);
        }
        /// <summary>
        /// The Contains guard is needed because removing an absent value through the base List view
        /// raises an ArgumentException; with the guard, an absent value is ignored. Only the first
        /// equal item is removed.
        /// </summary>
        public void Remove(CombineRule value)
        {
            if (List.Contains(value))
                List.Remove(value);
        }

        public override string ToString()
        {
            return "MergeModule.MergeContext.Rules.CombineRuleCollection";
        }

        #region Enumerator Class

        public class CombineRuleEnumerator : System.Collections.IEnumerator
        {
            System.Collections.IEnumerator enumerator;
	        System.Collections.IEnumerable temp;

            public CombineRuleEnumerator(CombineRuleCollection mappings)
            {
                // Casting to IEnumerable binds the call to CollectionBase's own enumerator over
                // the stored items rather than to the hiding GetEnumerator above, which would only
                // build another wrapper instead of a list cursor.
                this.temp = (IEnumerable)(mappings);
                this.enumerator = temp.GetEnumerator();
            }

            public CombineRule Current
            {
                get
                {
                    return ((CombineRule)(enumerator.Current));
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    return (enumerator.Current);
                }
            }

            public bool MoveNext()
            {
                return (enumerator.MoveNext());
            }

            bool IEnumerator.MoveNext()
            {
                return (enumerator.MoveNext());
            }

            public void Reset()
            {
                enumerator.Reset();
            }

            void IEnumerator.Reset()
            {
                enumerator.Reset();
            }
        }

        #endregion // Enumerator Class
    }

    #endregion // Public Classes
}
