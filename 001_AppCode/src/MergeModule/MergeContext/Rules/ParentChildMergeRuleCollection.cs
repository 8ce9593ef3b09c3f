/*
 * Stores ParentChildMergeRule objects in a typed list over CollectionBase and wraps the untyped
 * base List view with casts, so callers see rule objects. Items keep insertion order and
 * duplicates are allowed. The copy constructors fill the new collection through AddRange, which
 * calls Add for each element. Enumeration uses the nested ParentChildMergeRuleEnumerator, which
 * returns typed rules from a cursor over the stored items.
 */
namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Rules
{
    #region Using Directives

    using System;
    using System.Collections;
    using System.Collections.Generic;

    #endregion // Using Directives

    #region Public Classes

    [Serializable()]
    public class ParentChildMergeRuleCollection : System.Collections.CollectionBase
    {
        #region Constructors

        public ParentChildMergeRuleCollection() { }
        public ParentChildMergeRuleCollection(ParentChildMergeRuleCollection value)
        {
            AddRange(value);
        }
        public ParentChildMergeRuleCollection(ParentChildMergeRule[] value)
        {
            AddRange(value);
        }

        #endregion // Constructors

        /// <summary>
        /// An empty collection gives null, not a zero-length array; any other count gives a new
        /// array that holds the rules in list order.
        /// </summary>
        public ParentChildMergeRule[] ToArray()
        {
            ParentChildMergeRule[] arr = null;

            if (this.Count > 0)
            {
                arr = (ParentChildMergeRule[])this.InnerList.ToArray(typeof(ParentChildMergeRule));
            }

            return arr;
        }

        public ParentChildMergeRule this[int index]
        {
            get
            {
                return (ParentChildMergeRule)this.List[index];
            }
            set
            {
                this.List[index] = value;
            }
        }

        /// <summary>
        /// Going through List rather than InnerList lets CollectionBase validate the value, and
        /// that validation rejects null with an ArgumentNullException. The return value is the
        /// index of the new item.
        /// </summary>
        public int Add(ParentChildMergeRule value)
        {
            return (List.Add(value));
        }

        /// <summary>
        /// A null argument throws when Length is read.
        /// </summary>
        public void AddRange(ParentChildMergeRule[] value)
        {
            for (int i = 0; i < value.Length; i++)
            {
                Add(value[i]);
            }
        }

        public void AddRange(ParentChildMergeRuleCollection value)
        {
            for (int i = 0; i < value.Count; i++)
            {
                Add(value[i]);
            }
        }

        public bool Contains(ParentChildMergeRule value)
        {
            return (List.Contains(value));
        }

        public void CopyTo(ParentChildMergeRule[] array, int index)
        {
            List.CopyTo(array, index);
        }

        public int IndexOf(ParentChildMergeRule value)
        {
            return (List.IndexOf(value));
        }

        /// <summary>
        /// Valid positions run from 0 to Count inclusive; inserting at Count appends the rule.
        /// </summary>
        public void Insert(int index, ParentChildMergeRule value)
        {
            List.Insert(index, value);
        }

        public new ParentChildMergeRuleEnumerator GetEnumerator()
        {
            return new ParentChildMergeRuleEnumerator(this);
        }

        /// <summary>
        /// The Contains guard matters because the base List view throws ArgumentException for a
        /// value it does not hold, so an absent rule is skipped without error here. Only the first
        /// equal entry is removed.
        /// </summary>
        public void Remove(ParentChildMergeRule value)
        {
            if (List.Contains(value))
                List.Remove(value);
        }

        public override string ToString()
        {
            return "MergeModule.MergeContext.Rules.ParentChildMergeRuleCollection";
        }

        #region Enumerator Class

        public class ParentChildMergeRuleEnumerator : System.Collections.IEnumerator
        {
            System.Collections.IEnumerator enumerator;
            System.Collections.IEnumerable temp;

            public ParentChildMergeRuleEnumerator(ParentChildMergeRuleCollection mappings)
            {
                // The interface cast binds to CollectionBase's enumerator over the inner items
                // instead of the new GetEnumerator above, so the wrapper gets a real cursor and
                // does not build another wrapper.
                this.temp = (IEnumerable)(mappings);
                this.enumerator = temp.GetEnumerator();
            }

            public ParentChildMergeRule Current
            {
                get
                {
                    return ((ParentChildMergeRule)(enumerator.Current));
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    return (enumerator.Current);
                }
            }

            /// <summary>
            /// The public and explicit MoveNext and Reset members forward to the same inner cursor,
            /// so mixing them moves one shared position.
            /// </summary>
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
