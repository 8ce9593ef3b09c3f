/*
 * Base class for visitors that write script text while walking a process tree. A subclass supplies
 * the script type through Factory and the text for each step through CreateScript. The walk visits
 * sequence children in order and hands each step to CreateScript. A small hash-based Set type is
 * also defined here.
 */
namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext
{
    #region Using Directives

    using System;
    using System.Collections;
    using System.Linq;
        
    using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Processes;
    using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SAS;
    using LANTENOR.IDBAnalyzer.Shared.BaseClasses;

    #endregion // Using Directives

    public abstract class ScriptingProcessVisitor : IProcessVisitor
    {
        #region Private Fields

        private Script script;
        private string outfile = string.Empty;

        #endregion Private Fields

        #region Constructor

        public ScriptingProcessVisitor() { }

        #endregion Construtor

        #region Public Methods

        /// <summary>
        /// Starts a new script from Factory before visiting, while the overload below continues an
        /// existing script, so several visitors can append to one script in turn.
        /// </summary>
        public Script GetSript(ProcessComponent p)
        {
            this.script = this.Factory();
            p.Accept(this);
            return script;
        }

        public Script GetSript(ProcessComponent p, Script script)
        {
            this.script = script;
            p.Accept(this);
            return this.script;
        }

        #endregion Public Methods

        #region IProcessVisitor Members

        /// <summary>
        /// Alternations write nothing, and their branches are not visited.
        /// </summary>
        public void Visit(ProcessAlternation a)
        {
       
        }

        void IProcessVisitor.Visit(ProcessSequence a)
        {
            foreach (object o in a.Children)
            {
                ((ProcessComponent)o).Accept(this);
            }
        }

        void IProcessVisitor.Visit(ProcessStep a)
        {
            this.CreateScript(a);
        }

        #endregion

        protected abstract Script Factory();

        protected abstract void CreateScript(ProcessStep ps);

        protected Script Script
        {
            get
            {
                return this.script;
            }
        }

        protected string Outfile
        {
            get
            {
                return this.outfile;
            }
        }
    }

    public class Set
    {
        Hashtable hashtable = new Hashtable();

        public Set() { }
        public IEnumerator GetEnumerator()
        {
            return hashtable.Keys.GetEnumerator();
        }
        /// <summary>
        /// The object is both key and value, so adding it again overwrites the entry rather than
        /// duplicating it. A null argument makes Hashtable throw, and the enumeration order is not
        /// defined.
        /// </summary>
        public void Add(object o) { hashtable[o] = o; }
        public bool Contains(object o)
        {
            return hashtable.Contains(o);
        }
    }
}
