/*
 * Builds and runs the SAS merge for the study selected in the merge service. BuildProcessModel
 * turns the configured rules into a process tree: an initial step, then a sequence of combine
 * steps, one of attribute merge steps and one of parent-child steps. BuildScript walks that tree
 * and lets a type-specific visitor append SAS code for each step to one shared script. The run,
 * stop, interrupt and text methods all act on that script, so calls must go BuildProcessModel,
 * then BuildScript, then the others.
 */
namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Sas
{
    #region Using Directives

    using System;
    using System.Text;
    using System.Linq;

    using Shared.BaseClasses;
    using Shared.LogProvider;
    using Contracts.Model;
    using Contracts.Model.StudyContext;

    using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Processes;
    using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Rules;
    using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.CompositeEnumerators;
    using LANTENOR.IDBAnalyzer.MergeModule.Services;

    #endregion // Using Directives   

    #region Class Object IMergeScriptingProcess

    public class SasMergeScriptingProcess : IMergeScriptingProcess
    {
        #region Private Fields

        MergeModuleService meregModuleService;
        MergeRules mergeRules;
        ProcessSequence processSequence;
        Script script;

        #endregion

        #region Constructor

        public SasMergeScriptingProcess() { }

        #endregion // Constructor   

        #region Public Methods

        public void BuildProcessModel(MergeModuleService context)
        {
            this.meregModuleService = context;
            ProcessSequence pcsChild;
            ProcessSequence pcsChild2;
            ProcessSequence pcsChild3;
            Study currentStudy = this.meregModuleService.CurrentStudy;
            // The first selected survey is used, and within it the first selected population; with
            // no selection, FirstOrDefault gives null and the next line throws.
            Survey currentSurvey = currentStudy.Surveys.Where(s => s.Selected).FirstOrDefault();
            Population currentPopulation = currentSurvey.Populations.Where(p => p.Selected).FirstOrDefault();

            CombineProcessStep cps;
            AtttributeMergeProcessStep aps;
            ParentChildMergeProcessStep pps;

            mergeRules = new MergeRules(currentStudy.ID, currentSurvey.ID, currentPopulation.ID);
            var fileTypes = this.meregModuleService.GetFileTypes();

            // 1. process beginning
            processSequence = new ProcessSequence(Properties.Resource.Merge_ProcessSequence);
            // The initial step comes from the first combine rule, so at least one combine rule
            // must be configured; with an empty rule table, this index throws.
            processSequence.Add(mergeRules.CombineRules[0].GetProcessStep()); // get beginning process step

            // 2. combine process
            pcsChild = new CombineProcessSequence(Properties.Resource.Merge_CombineProcessSequence);
            // Rules that return null from GetProcessStep are left out, so a sequence can end up
            // empty.
            foreach (CombineRule rule in mergeRules.CombineRules)
            {
                cps = rule.GetProcessStep(fileTypes, this.meregModuleService);
                if (cps != null)
                    pcsChild.Add(cps);
            }

            // 3. attribute process
            pcsChild2 = new AtttributeMergeProcessSequence(Properties.Resource.Merge_AttributeProcessSequence);
            foreach (AttributeMergeRule rule in mergeRules.AttributeMergeRules)
            {
                aps = rule.GetProcessStep(fileTypes, this.meregModuleService);
                if (aps != null)
                    pcsChild2.Add(aps);
            }

            // 4.parent-child process
            pcsChild3 = new ParentChildMergeProcessSequence(Properties.Resource.Merge_ParentChildProcessSequence);
            foreach (ParentChildMergeRule rule in mergeRules.ParentChildRules)
            {
                pps = rule.GetProcessStep(this.meregModuleService);
                if (pps != null)
                    pcsChild3.Add(pps);
            }

            // Only the last step of one sequence is marked as producing the output file and the
            // country labels: the parent-child sequence if it has steps, else the attribute
            // sequence, else the combine sequence. Example: combine and parent-child steps with no
            // attribute steps mark the last parent-child step. An empty combine sequence throws,
            // whatever the other sequences hold.
            if (pcsChild.Children.Count > 0)
            {
                if (pcsChild2.Children.Count > 0)
                {
                    if (pcsChild3.Children.Count > 0)
                    {
                        (pcsChild3.Children[pcsChild3.Children.Count - 1] as ParentChildMergeProcessStep).OutputFileName = context.OutputFile;
                        (pcsChild3.Children[pcsChild3.Children.Count - 1] as ParentChildMergeProcessStep).IncludeCountryLabelSection = true;
                    }
                    else
                    {
                        (pcsChild2.Children[pcsChild2.Children.Count - 1] as AtttributeMergeProcessStep).OutputFileName = context.OutputFile;
                        (pcsChild2.Children[pcsChild2.Children.Count - 1] as AtttributeMergeProcessStep).IncludeCountryLabelSection = true;
                    }
                }
                else
                {
                    if (pcsChild3.Children.Count > 0)
                    {
                        (pcsChild3.Children[pcsChild3.Children.Count - 1] as ParentChildMergeProcessStep).OutputFileName = context.OutputFile;
                        (pcsChild3.Children[pcsChild3.Children.Count - 1] as ParentChildMergeProcessStep).IncludeCountryLabelSection = true;
                    }
                    else
                    {
                        (pcsChild.Children[pcsChild.Children.Count - 1] as CombineProcessStep).OutputFileName = context.OutputFile;
                        (pcsChild.Children[pcsChild.Children.Count - 1] as CombineProcessStep).IncludeCountryLabelSection = true;
                    }
                }
            }
            else
            {
                throw new System.ApplicationException(Properties.Resource.Merge_Exception);
            }

            processSequence.Add(pcsChild);
            processSequence.Add(pcsChild2);
            processSequence.Add(pcsChild3);

            // These singletons hold state read by the rules' checks, such as the types logged by
            // ParentChildMergeRule. They are cleared only after every rule has been evaluated, so
            // nothing is left behind for the next build.
            FileRetriver.Instance.Clear();
            LogService.Instance.Clear();
        }

        /// <summary>
        /// Replaces the caller's builder with a listing of every component in the process tree,
        /// followed by the script text. Both BuildProcessModel and BuildScript must have run first.
        /// </summary>
        public void Debug(ref StringBuilder sb)
        {
            //for debugging
            sb = new StringBuilder();
            ComponentEnumerator enumerator = (processSequence.GetEnumerator() as ComponentEnumerator);
            while (enumerator.MoveNext())
            {
                ProcessComponent p = enumerator.Current as ProcessComponent;
                sb.Append(String.Format("{0}:{1}\r\n", p.GetType().ToString(), p.ToString()));
            }
            sb.Append("\r\n");
            sb.Append(script.ToString());

        }

        /// <summary>
        /// An InitProcessStep starts a new script from its visitor's factory. Every later step
        /// passes the current script to a fresh visitor, which appends to it and returns it, so the
        /// init step must come first in the walk, as BuildProcessModel arranges.
        /// </summary>
        public void BuildScript()
        {
            SasInitProcessVisitor sipv = new SasInitProcessVisitor();
            ComponentEnumerator enumerator = (processSequence.GetEnumerator() as ComponentEnumerator);
            while (enumerator.MoveNext())
            {
                ProcessComponent p = enumerator.Current as ProcessComponent;
                if (p is InitProcessStep)
                {
                    script = sipv.GetSript(p);
                }

                if (p is CombineProcessStep)
                {
                    script = new SasCombineProcessVisitor().GetSript(p, script);
                }

                if (p is AtttributeMergeProcessStep)
                {
                    script = new SasAttributeMergeProcessVisitor().GetSript(p, script);
                }

                if (p is ParentChildMergeProcessStep)
                {
                    script = new SasParentChildMergeProcessVisitor().GetSript(p, script);
                }
            }
        }

        /// <summary>
        /// These members need the script built by BuildScript and simply pass control to it.
        /// </summary>
        public void RunScript()
        {
            script.Run();
        }
        public void StopAndQuitProcess()
        {
            script.StopAndQuit();
        }
        public void InterruptProcess()
        {
            script.Interrupt();
        }

        public string GetScript()
        {
            return script.ToString();
        }

        #endregion // Public Methods   
    }

    #endregion // Class Object IMergeScriptingProcess
}
