namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext
{
    using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Processes;
    using LANTENOR.IDBAnalyzer.MergeModule.Services;

    /// <summary>
    /// Visitor over the merge process model (a script is written per visited step)
    /// </summary>
    public interface IProcessVisitor
    {
        void Visit(ProcessAlternation a);
        void Visit(ProcessSequence a);
        void Visit(ProcessStep a);
    }

    /// <summary>
    /// Builds the merge process model of the current selection and turns it into the syntax of a statistical package
    /// </summary>
    public interface IMergeScriptingProcess
    {
        void BuildProcessModel(MergeModuleService context);
        void BuildScript();
        string GetScript();
    }
}
