/*
 * Holds one configured parent-child merge rule and decides, when asked, whether it produces a
 * process step. A step is produced only when no earlier rule of the same type has already been
 * accepted, as recorded in the shared LogService, and FileRetriver reports both the parent and the
 * child as contained. Accepting a rule logs its type, so later rules of that type return null
 * until LogService is cleared.
 */
namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Rules
{
    #region Using Directives

    using System;

    using MergeModule.Services;
    using Shared.LogProvider;
    using MergeContext.CompositeEnumerators;
    using MergeContext.Processes;

    #endregion // Using Directives

    #region Public Classes

    public class ParentChildMergeRule
    {
        #region Constructor

        public ParentChildMergeRule(string type, string parent, string child,
            string outfile, string mergeby, string macrofile, string macro, string ruleorder, string typeorder)
        {
            this.sasType = type;
            this.sasParent = parent;
            this.sasChild = child;
            this.sasOutfile = outfile;
            this.sasMergeby = mergeby;
            this.sasMacrofile = macrofile;
            this.sasMacro = macro;
            // Int32.Parse throws for null, empty or non-integer text, so a bad order column stops
            // the whole rule load.
            this.sasOrderby = Int32.Parse(ruleorder);
            this.sasOrderTypeby = Int32.Parse(typeorder);
        }

        #endregion // Constructor

        #region Public Methods

        public ParentChildMergeProcessStep GetProcessStep(MergeModuleService context)
        {
            // Example: for two rules of type T whose parent and child files are both contained,
            // the first passes, logs T and returns a step; the second then finds T in the log and
            // returns null.
            if (this.typeChildCheck() && this.typeParentCheck())
            {
                LogService.Instance.Log(this.sasType);

                return new ParentChildMergeProcessStep(this.sasParent, this.sasChild, this.sasOutfile,
                    this.sasMergeby, this.sasMacrofile, this.sasMacro, context.DataSourceDirectory, context);
            }
            return null;
        }

        #endregion // Public Methods

        #region Private Methods

        private bool typeChildCheck()
        {
            return LogService.Instance.Contains(this.sasType) ? false : true;
        }

        private bool typeParentCheck()
        {
            return FileRetriver.Instance.Contained(this.sasParent) && FileRetriver.Instance.Contained(this.sasChild) ? true : false;
        }

        #endregion // Private Methods

        #region Private Fields

        private string sasType = string.Empty;
        private string sasParent = string.Empty;
        private string sasChild = string.Empty;
        private string sasOutfile = string.Empty;
        private string sasMergeby = string.Empty;
        private string sasMacrofile = string.Empty;
        private string sasMacro = string.Empty;
        private int sasOrderby;
        private int sasOrderTypeby;

        #endregion // Private Fields
    }

    #endregion // Public Classes
}
