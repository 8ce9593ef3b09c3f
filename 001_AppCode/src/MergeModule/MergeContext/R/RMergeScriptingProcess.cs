/*
 * Drives the R side of a merge. BuildProcessModel turns the current study selection and the merge
 * rules into a tree of process steps: one initialization step, then combine, attribute merge and
 * parent-child sequences, in that order. BuildScript walks that tree depth-first and lets a
 * visitor per step type append R code to one Script. RunScript, StopAndQuitProcess,
 * InterruptProcess, GetScript and Debug all work on that Script, so BuildProcessModel and then
 * BuildScript must run before any of them.
 */
using System.Linq;
using System.Text;

using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Scripting;
using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Processes;
using LANTENOR.IDBAnalyzer.Shared.BaseClasses;
using LANTENOR.IDBAnalyzer.MergeModule.Services;
using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Rules;
using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.CompositeEnumerators;

namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.R
{
    /// <summary>
    /// R implementation of the merge scripting process
    /// </summary>
    /// <seealso cref="LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Scripting.IMergeScriptingProcess"/>
    public class RMergeScriptingProcess : IMergeScriptingProcess
    {
        /// <summary>
        /// These fields are filled by BuildProcessModel and BuildScript and are shared by the other
        /// members.
        /// </summary>
        private MergeModuleService _Context = null;
        private MergeRules _Rules = null;
        private ProcessSequence _ProcessSequence = null;
        /// <summary>
        /// Stays null until BuildScript reaches an InitProcessStep. The run, stop, interrupt and
        /// text members dereference it.
        /// </summary>
        private Script _Script = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public RMergeScriptingProcess()
        {
        }

        /// <summary>
        /// Builds process model
        /// </summary>
        /// <param name="context">Merge Module service</param>
        public void BuildProcessModel(MergeModuleService context)
        {
            _Context = context;

            ProcessSequence parentchildsequence;
            ProcessSequence combinesequence;
            ProcessSequence attributesequence;

            Contracts.Model.StudyContext.Study currentstudy = _Context.CurrentStudy;
            // Takes the first selected survey and the first selected population. If nothing is
            // selected, the result is null and the following member access throws.
            Contracts.Model.StudyContext.Survey currentsurvey = currentstudy.Surveys.Where(s => s.Selected).FirstOrDefault();
            Contracts.Model.StudyContext.Population currentpopulation = currentsurvey.Populations.Where(p => p.Selected).FirstOrDefault();

            // The rules are chosen by the study, survey and population IDs.
            _Rules = new MergeRules(currentstudy.ID, currentsurvey.ID, currentpopulation.ID);
            System.Collections.ObjectModel.ObservableCollection<Contracts.Model.StudyContext.FileType> filetypes = _Context.GetFileTypes();

            // Root of the model. Its first child is the initialization step built from the first
            // combine rule, so at least one combine rule must exist.
            _ProcessSequence = new ProcessSequence(Properties.Resource.Merge_ProcessSequence);

            // initialization step - we do not have a rule for this
            _ProcessSequence.Add(_Rules.CombineRules[0].GetProcessStep());

            // create combine processsequence and adds processsteps to this structure
            combinesequence = new CombineProcessSequence(Properties.Resource.Merge_CombineProcessSequence);
            // A rule whose file type is missing or unselected returns null and adds no step.
            foreach (CombineRule rule in _Rules.CombineRules)
            {
                CombineProcessStep step = rule.GetProcessStep(filetypes, _Context);
                if (step != null)
                    combinesequence.Add(step);
            }

            // create attribute sequence and adds processsteps to the structure
            attributesequence = new AtttributeMergeProcessSequence(Properties.Resource.Merge_AttributeProcessSequence);
            foreach (AttributeMergeRule rule in _Rules.AttributeMergeRules)
            {
                // A rule returns null unless its first file type is selected and its second is
                // either selected or reported as processible.
                AtttributeMergeProcessStep step = rule.GetProcessStep(filetypes, _Context);
                if (step != null)
                    attributesequence.Add(step);
            }

            // create parent child sequence and adds processsteps to this structure
            parentchildsequence = new ParentChildMergeProcessSequence(Properties.Resource.Merge_ParentChildProcessSequence);
            foreach (ParentChildMergeRule rule in _Rules.ParentChildRules)
            {
                // Parent-child rules receive only the context, not the file type list.
                ParentChildMergeProcessStep step = rule.GetProcessStep(_Context);
                if (step != null)
                    parentchildsequence.Add(step);
            }

            // add countrylabels to the last file
             if (combinesequence.Children.Count > 0)
            {
                // The country label goes on the last step of the last non-empty sequence, in the
                // order parent-child, attribute, combine. For example, with combine and
                // parent-child steps but no attribute steps, the last parent-child step is marked.
                // That step also takes context.OutputFile as its output name.
                if (attributesequence.Children.Count > 0)
                {
                    if (parentchildsequence.Children.Count > 0)
                    {
                        (parentchildsequence.Children[parentchildsequence.Children.Count - 1] as ParentChildMergeProcessStep).OutputFileName = context.OutputFile;
                        (parentchildsequence.Children[parentchildsequence.Children.Count - 1] as ParentChildMergeProcessStep).IncludeCountryLabelSection = true;
                    }
                    else
                    {
                        
                            (attributesequence.Children[attributesequence.Children.Count - 1] as AtttributeMergeProcessStep).OutputFileName = context.OutputFile;
                            (attributesequence.Children[attributesequence.Children.Count - 1] as AtttributeMergeProcessStep).IncludeCountryLabelSection = true;
                        
                    }
                }

                else if (parentchildsequence.Children.Count > 0)
                {
                    (parentchildsequence.Children[parentchildsequence.Children.Count - 1] as ParentChildMergeProcessStep).OutputFileName = context.OutputFile;
                    (parentchildsequence.Children[parentchildsequence.Children.Count - 1] as ParentChildMergeProcessStep).IncludeCountryLabelSection = true;
                }
                else
                {
                    (combinesequence.Children[combinesequence.Children.Count - 1] as CombineProcessStep).OutputFileName = context.OutputFile;
                    (combinesequence.Children[combinesequence.Children.Count - 1] as CombineProcessStep).IncludeCountryLabelSection = true;
                }

            }
            else
            {
                // A model with no combine step is rejected, because every later step builds on
                // combined data.
                throw new System.ApplicationException(Properties.Resource.Merge_Exception);
            }

            // add the sequences to the main _ProcessSequence
            _ProcessSequence.Add(combinesequence);
            // The order of these adds is the order in which BuildScript emits the code: combine
            // first, then attribute merges, then parent-child merges.
            _ProcessSequence.Add(attributesequence);
            _ProcessSequence.Add(parentchildsequence);

            Common.Instance.ReportProgress();
            ApplicationLogger.Instance.LogScriptCombine();
        }


        /// <summary>
        /// Creates a string representation of the entire model and the script
        /// </summary>
        /// <param name="sb">string representation of the process model</param>
        public void Debug(ref StringBuilder sb)
        {
            // The caller's builder is replaced, not appended to.
            sb = new StringBuilder();
            ComponentEnumerator enumerator = _ProcessSequence.GetEnumerator() as ComponentEnumerator;
            // Lists each component in enumeration order as its type name, a tab and its ToString
            // text. The finished script follows after the separator, so BuildScript must have run
            // first.
            while (enumerator.MoveNext())
            {
                ProcessComponent tn = enumerator.Current as ProcessComponent;
                sb.Append(string.Format("{0}\t{1}\r\n", tn.GetType().ToString(), tn.ToString()));
                
            }
            sb.Append("\r\n#########\r\n");
            sb.Append(_Script.ToString());
        }

        /// <summary>
        /// Builds the R script
        /// </summary>
        public void BuildScript()
        {
            // Only the init visitor is created once; the other visitors are created fresh for each
            // step.
            RInitProcessVisitor t = new RInitProcessVisitor();

            // perform depth search with end results being the script
            ComponentEnumerator enumerator = _ProcessSequence.GetEnumerator() as ComponentEnumerator;
            // The enumerator yields sequences as well as steps. Only components that match one of
            // the step types below add script text.
            while (enumerator.MoveNext())
            {
                ProcessComponent tn = enumerator.Current as ProcessComponent;
                if (tn is InitProcessStep)
                {
                    // GetSript with only the step starts the Script that later visitors extend.
                    _Script = t.GetSript(tn);
                }
                if (tn is CombineProcessStep)
                {
                    // Passing _Script in lets each visitor add to the script already built and
                    // hand back the result.
                    _Script = new RCombineProcessVisitor().GetSript(tn, _Script);
                }
                if (tn is AtttributeMergeProcessStep)
                {
                    _Script = new RAttributeMergeProcessVisitor().GetSript(tn, _Script);
                }
                if (tn is ParentChildMergeProcessStep)
                {
                    _Script = new RParentChildMergeProcessVisitor().GetSript(tn, _Script);
                }
            }
        }

        /// <summary>
        /// Runs the script produced
        /// </summary>
        public void RunScript()
        {
            // Requires BuildScript to have run; otherwise _Script is null.
            _Script.Run();
        }

        /// <summary>
        /// Quits R session
        /// </summary>
        public void StopAndQuitProcess()
        {
            _Script.StopAndQuit();
        }

        /// <summary>
        /// Interrupts the process
        /// </summary>
        public void InterruptProcess()
        {
            _Script.Interrupt();
        }

        /// <summary>
        /// Returns a string representation of the completion R script
        /// </summary>
        /// <returns>A string representation ofthe completed R script</returns>
        public string GetScript()
        {
            // Returns the text of the script built so far.
            return _Script.ToString();
        }
    }
}
