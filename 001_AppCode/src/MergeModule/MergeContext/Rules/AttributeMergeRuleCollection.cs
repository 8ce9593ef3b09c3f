using System;
using System.Collections;
namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Rules
{
    /// <summary>
    /// Collection of Attribute mergerule
    /// </summary>
    /// <seealso cref="LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Rules.AttributeMergeRule"/>
    [Serializable()]
    public class AttributeMergeRuleCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AttributeMergeRuleCollection()
        {
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value">Collection of AttributeMergeRule</param>
        public AttributeMergeRuleCollection(AttributeMergeRuleCollection value)
        {
            // A null collection throws NullReferenceException. Only the rule references are
            // copied, so both collections share the same rule instances.
            this.AddRange(value);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value">Array of AttributeMergeRule</param>
        public AttributeMergeRuleCollection(AttributeMergeRule[] value)
        {
            // A null array throws NullReferenceException. The rules are added in array order.
            this.AddRange(value);
        }

        /// <summary>
        /// Returns an array of AttributeMergeRule from the collection
        /// </summary>
        /// <returns>Array of AttributeMergeRule</returns>
        public AttributeMergeRule[] ToArray()
        {
            // An empty collection returns null rather than an empty array, so callers must check
            // for null.
            if (Count > 0)
            {
                return (AttributeMergeRule[])InnerList.ToArray(typeof(AttributeMergeRule));
            }
            return null;
        }

        /// <summary>
        /// Indexer
        /// </summary>
        /// <param name="index"></param>
        /// <returns>AttributeMergeRule at the index</returns>
        public AttributeMergeRule this[int index]
        {
            // An index outside 0 to Count-1 throws ArgumentOutOfRangeException.
            get { return (AttributeMergeRule)this.List[index]; }
            set { this.List[index] = value; }
        }

        /// <summary>
        /// Appends value to the collection
        /// </summary>
        /// <param name="value">AttributeMergeRule</param>
        /// <returns>Index to the added AttributeMergeRule</returns>
        public int Add(AttributeMergeRule value)
        {
            // Duplicates are accepted, and the returned index is the new last position.
            // CollectionBase rejects null values with ArgumentNullException.
            return (this.List.Add(value));
        }

        /// <summary>
        /// Appends the array of AttributeMergeRule to the collection
        /// </summary>
        /// <param name="value">Array of AttributeMergeRule</param>
        public void AddRange(AttributeMergeRule[] value)
        {
            // Appends one rule at a time, so a failure part way leaves the earlier rules already
            // added.
            for (int i = 0; (i < value.Length); i = (i + 1))
            {
                this.Add(value[i]);
            }
        }

        /// <summary>
        /// Appends a collection to the collection
        /// </summary>
        /// <param name="value">AttributeMergeRuleCollection</param>
        public void AddRange(AttributeMergeRuleCollection value)
        {
            for (int i = 0; (i < value.Count); i = (i + 1))
            {
                this.Add(value[i]);
            }
        }

        /// <summary>
        /// Checks whether the collection contains the AttributeMergeRule
        /// </summary>
        /// <param name="value">AttributeMergeRule</param>
        /// <returns>True if contained else false</returns>
        public bool Contains(AttributeMergeRule value)
        {
            // AttributeMergeRule does not override Equals, so this matches by reference. A
            // separate rule with the same settings is not found.
            return (this.List.Contains(value));
        }

        /// <summary>
        /// Copies the collection to an array starting at the index
        /// </summary>
        /// <param name="array">Target array</param>
        /// <param name="index">Start index in the target array</param>
        public void CopyTo(AttributeMergeRule[] array, int index)
        {
            // Throws if the array is null, or if it lacks room for Count items from index onward.
            this.List.CopyTo(array, index);
        }

        /// <summary>
        /// Gets the index of AttributeMergeRule
        /// </summary>
        /// <param name="value">AttributeMergeRule</param>
        /// <returns>index to the AttributeMergeRule</returns>
        public int IndexOf(AttributeMergeRule value)
        {
            // Returns -1 when the rule is absent. The comparison is by reference, as in Contains.
            return (this.List.IndexOf(value));
        }
        /// <summary>
        /// Inserts the AttributeMergeRule to indexth position on the collection
        /// and shifting values to the right from the position
        /// </summary>
        /// <param name="index">position</param>
        /// <param name="value">AttributeMergeRule</param>
        public void Insert(int index, AttributeMergeRule value)
        {
            // An index equal to Count appends. A larger or negative index throws
            // ArgumentOutOfRangeException.
            this.List.Insert(index, value);
        }
        /// <summary>
        /// Custom AttributeMergeRule enumerator
        /// </summary>
        /// <returns>AttributeMergeRuleEnumerator</returns>
        /// <seealso cref="LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Rules.AttributeMergeRuleCollection.AttributeMergeRuleEnumerator"/>
        public AttributeMergeRuleEnumerator GetEnumerator()
        {
            // foreach binds to this typed enumerator and yields AttributeMergeRule without a cast.
            // Changing the collection during enumeration makes the next MoveNext throw
            // InvalidOperationException.
            return new AttributeMergeRuleEnumerator(this);
        }

        /// <summary>
        /// Removes the AttributeMergeRule from the collection
        /// </summary>
        /// <param name="value">AttributeMergeRule to be removed</param>
        public void Remove(AttributeMergeRule value)
        {
            // The Contains check is needed because CollectionBase throws ArgumentException when
            // removing an absent value. With it, an absent rule is a no-op, and only the first
            // occurrence is removed.
            if (this.List.Contains(value))
            {
                this.List.Remove(value);
            }
        }

        /// <summary>
        /// Returs the string representation of the collection
        /// </summary>
        /// <returns>String representation of the collection</returns>
        public override string ToString()
        {
            // Returns a fixed label, not the contents or the count.
            return "AttribtueMergeRuleCollection";
        }
        /// <summary>
        /// Custom AttribteMergeRuleEnumerator. Implements IEnumerator and iterates through
        /// AttributeMergeRuleCollection
        /// </summary>
        /// <seealso cref="LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Rules.AttributeMergeRuleCollection"/>
        public class AttributeMergeRuleEnumerator : IEnumerator
        {
            /// <summary>
            /// IEnumerator
            /// </summary>
            private IEnumerator enumerator;
            /// <summary>
            /// IEnumerable
            /// </summary>
            private IEnumerable temp;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="mappings">AttributeMergeRuleCollection</param>
            public AttributeMergeRuleEnumerator(AttributeMergeRuleCollection mappings)
            {
                this.temp = mappings;
                // The inner enumerator is taken once here, so it follows the underlying list and
                // is subject to its modification checks.
                this.enumerator = temp.GetEnumerator();
            }

            /// <summary>
            /// Custom Current enumerator property
            /// </summary>
            /// <returns>Next (Curr(ent)) AttributeMergeRule</returns>
            public AttributeMergeRule Current
            {
                get
                {
                    // Reading before the first MoveNext or after it returns false throws
                    // InvalidOperationException.
                    return ((AttributeMergeRule)(enumerator.Current));
                }
            }
            /// <summary>
            /// IEnumerator implementation
            /// </summary>
            object IEnumerator.Current
            {
                get
                {
                    return enumerator.Current;
                }
            }
            /// <summary>
            /// Advances to the next AttributeMergeRule
            /// </summary>
            /// <returns>True if there is a next element else false</returns>
            public bool MoveNext()
            {
                // Returns false once past the last rule. The typed members and the interface
                // members share the same inner enumerator.
                return enumerator.MoveNext();
            }
            /// <summary>
            /// IEnumerator implementation
            /// </summary>
            /// <returns>True if there is a next element else false</returns>
            bool IEnumerator.MoveNext()
            {
                return enumerator.MoveNext();
            }
            /// <summary>
            /// Sets the enumerator to its initial position
            /// </summary>
            public void Reset()
            {
                enumerator.Reset();
            }
            /// <summary>
            /// IEnumerator implementation
            /// </summary>
            void IEnumerator.Reset()
            {
                enumerator.Reset();
            }
        }
    }
}
