/*
 * Walks a process tree depth first, keeping one child enumerator per open sequence on a stack.
 * Each component is returned before the children of a sequence, which are pushed so they come
 * next. A level that runs out is popped so its parent level resumes.
 */
namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.CompositeEnumerators
{
    using System.Collections;
    using System.Collections.Generic;

    using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Processes;

    /// <summary>
    /// Depth-first walk of a process sequence in insertion order: each component, then the components of a sequence
    /// </summary>
    public class ComponentEnumerator : IEnumerator
    {
        private readonly ProcessSequence _root;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _current;

        public ComponentEnumerator(ProcessSequence root)
        {
            _root = root;
            Reset();
        }

        public object Current
        {
            get { return _current; }
        }

        public bool MoveNext()
        {
            while (_stack.Count > 0)
            {
                if (_stack.Peek().MoveNext())
                {
                    _current = _stack.Peek().Current;
                    ProcessSequence sequence = _current as ProcessSequence;
                    if (sequence != null)
                    {
                        // This is pushed after the sequence itself is returned, so its children
                        // follow it before its later siblings; e.g. root [A, S[B], C] yields A, S,
                        // B, C. Children must not change during the walk, since an ArrayList
                        // enumerator throws once its list is modified.
                        _stack.Push(sequence.Children.GetEnumerator());
                    }
                    return true;
                }
                _stack.Pop();
            }
            _current = null;
            return false;
        }

        public void Reset()
        {
            _stack.Clear();
            // The root itself is never returned, only what lies under it.
            _stack.Push(_root.Children.GetEnumerator());
            _current = null;
        }
    }
}
