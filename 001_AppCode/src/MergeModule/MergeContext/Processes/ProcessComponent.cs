/*
 * Models a merge process as a composite tree: steps are leaves and sequences hold ordered
 * children. Every node passes itself to the matching Visit overload of an IProcessVisitor, so a
 * visitor handles each node type in its own method. The three sequence subclasses add no members
 * and differ from ProcessSequence only in their runtime type.
 */
namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Processes
{
    using System.Collections;

    using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.CompositeEnumerators;

    /// <summary>
    /// Node of the merge process model (composite)
    /// </summary>
    public abstract class ProcessComponent
    {
        public abstract void Accept(IProcessVisitor v);
    }

    /// <summary>
    /// Leaf of the merge process model
    /// </summary>
    public class ProcessStep : ProcessComponent
    {
        public override void Accept(IProcessVisitor v)
        {
            // Here "this" is typed ProcessStep, so Visit(ProcessStep) is chosen for this class and
            // for any subclass that doesn't override Accept.
            v.Visit(this);
        }
    }

    /// <summary>
    /// Alternative between process components
    /// </summary>
    public class ProcessAlternation : ProcessComponent
    {
        public override void Accept(IProcessVisitor v)
        {
            v.Visit(this);
        }
    }

    /// <summary>
    /// Ordered list of process components
    /// </summary>
    public class ProcessSequence : ProcessComponent
    {
        /// <summary>
        /// Add accepts only a ProcessComponent, while Children exposes the same list as a writable,
        /// untyped IList.
        /// </summary>
        private readonly ArrayList _children = new ArrayList();

        public ProcessSequence(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public IList Children
        {
            get { return _children; }
        }

        public void Add(ProcessComponent component)
        {
            _children.Add(component);
        }

        public IEnumerator GetEnumerator()
        {
            // Unlike Children, this enumerator returns every descendant, including the children of
            // nested sequences.
            return new ComponentEnumerator(this);
        }

        public override void Accept(IProcessVisitor v)
        {
            // Accept visits only this node; it doesn't pass the visitor on to the children, which
            // is left to the visitor or to the enumerator.
            v.Visit(this);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class CombineProcessSequence : ProcessSequence
    {
        public CombineProcessSequence(string name) : base(name) { }
    }

    public class AtttributeMergeProcessSequence : ProcessSequence
    {
        public AtttributeMergeProcessSequence(string name) : base(name) { }
    }

    public class ParentChildMergeProcessSequence : ProcessSequence
    {
        public ParentChildMergeProcessSequence(string name) : base(name) { }
    }
}
