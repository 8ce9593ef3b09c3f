/*
 * Assembles and drives the SPSS merge for the current study selection. BuildProcessModel turns the
 * merge rules of the selected study, survey and population into a tree of process steps. The tree
 * holds a leading step, then sequences of combine, attribute-merge and parent-child steps, and one
 * of these steps is marked to write the final output file. BuildScript walks that tree, and a
 * visitor for each step type adds SPSS syntax to a single Script. Run, StopAndQuit, Interrupt,
 * GetScript and Debug all use that Script, so BuildProcessModel and then BuildScript must be
 * called first.
 */
using System.Linq;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.CompositeEnumerators;
using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Processes;
using LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Rules;
using LANTENOR.IDBAnalyzer.MergeModule.Properties;
using LANTENOR.IDBAnalyzer.MergeModule.Services;
using System;
using System.Text;
using LANTENOR.IDBAnalyzer.Shared.BaseClasses;
using LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS;

namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Spss
{
    public class SpssMergeScriptingProcess : IMergeScriptingProcess
    {
        private MergeModuleService _context;
        private MergeRules _mergeRules;
        /// <summary>
        /// The step tree built by BuildProcessModel; it is null before that call.
        /// </summary>
        private ProcessSequence _root;
        /// <summary>
        /// The script produced by BuildScript and used by every later method; it is null until
        /// then.
        /// </summary>
        private Script _script;

        public SpssMergeScriptingProcess()
        { }

        public void BuildProcessModel(MergeModuleService context)
        {
            _context = context;
            var CurrentStudy = _context.CurrentStudy;
            // Only the first selected survey and the first selected population are used; one of
            // each must be selected or the following lines fail.
            var CurrentSurvey = CurrentStudy.Surveys.Where(m => m.Selected).FirstOrDefault();
            var CurrentPop = CurrentSurvey.Populations.Where(m => m.Selected).FirstOrDefault();

            _mergeRules = new MergeRules(CurrentStudy.ID, CurrentSurvey.ID, CurrentPop.ID);

            var fileTypes = _context.GetFileTypes();

            _root = new ProcessSequence(Resource.Merge_ProcessSequence);
            // The first combine rule also supplies the leading step through its parameterless
            // GetProcessStep, placed in the root ahead of every sequence; at least one combine
            // rule must exist.
            _root.Add(_mergeRules.CombineRules[0].GetProcessStep());
            //next we add all the combine rule process steps to root
            var combineProcessSequence = new CombineProcessSequence(Resource.Merge_CombineProcessSequence);
            foreach (var rule in _mergeRules.CombineRules)
            {
                // Rules whose step is null or of another type are left out of the sequence.
                var step = rule.GetProcessStep(fileTypes, _context) as CombineProcessStep;
                if (step != null)
                {
                    combineProcessSequence.Add(step);
                }
            }
            //next we add all the attribute process steps to root
            var attrProcessSequence = new AtttributeMergeProcessSequence(Resource.Merge_AttributeProcessSequence);
            foreach (var rule in _mergeRules.AttributeMergeRules)
            {
                var step = rule.GetProcessStep(fileTypes, _context) as AtttributeMergeProcessStep;
                if (step != null)
                {
                    attrProcessSequence.Add(step);
                }
            }
            //next we add all the parent-child process steps to root
            var pcProcessSequence = new ParentChildMergeProcessSequence(Resource.Merge_ParentChildProcessSequence);
            foreach (var rule in _mergeRules.ParentChildRules)
            {
                var step = rule.GetProcessStep(_context) as ParentChildMergeProcessStep;
                if (step != null)
                {
                    pcProcessSequence.Add(step);
                }
            }

            // Chooses which step writes context.OutputFile: the last parent-child step if any,
            // otherwise the last attribute step if any, otherwise the last combine step. Without
            // any combine step the merge is refused with an exception.
            if (combineProcessSequence.Children.Count > 0)
            {
                if (attrProcessSequence.Children.Count > 0)
                {
                    if (pcProcessSequence.Children.Count > 0)
                    {
                        (pcProcessSequence.Children[pcProcessSequence.Children.Count - 1] as
                            ParentChildMergeProcessStep).OutputFileName = context.OutputFile;
                        (pcProcessSequence.Children[pcProcessSequence.Children.Count - 1] as
                            ParentChildMergeProcessStep).IncludeCountryLabelSection = true;
                    }
                    else
                    {
                        (attrProcessSequence.Children[attrProcessSequence.Children.Count - 1] as
                            AtttributeMergeProcessStep).OutputFileName = context.OutputFile;
                        (attrProcessSequence.Children[attrProcessSequence.Children.Count - 1] as
                            AtttributeMergeProcessStep).IncludeCountryLabelSection = true;
                    }
                }
                else if (pcProcessSequence.Children.Count > 0)
                {
                    (pcProcessSequence.Children[pcProcessSequence.Children.Count - 1] as
                        ParentChildMergeProcessStep).OutputFileName = context.OutputFile;
                    (pcProcessSequence.Children[pcProcessSequence.Children.Count - 1] as
                        ParentChildMergeProcessStep).IncludeCountryLabelSection = true;
                }
                else
                {
                    (combineProcessSequence.Children[combineProcessSequence.Children.Count - 1] as
                        CombineProcessStep).OutputFileName = context.OutputFile;
                    (combineProcessSequence.Children[combineProcessSequence.Children.Count - 1] as
                        CombineProcessStep).IncludeCountryLabelSection = true;
                }
            }
            else
            {
                throw new ApplicationException(Resource.Merge_Exception);
            }
            _root.Add(combineProcessSequence);
            _root.Add(attrProcessSequence);
            _root.Add(pcProcessSequence);
        }
        /// <summary>
        /// Replaces the caller's builder with a new one that lists each component's type name and
        /// ToString text, followed by the generated script; BuildScript must have run first.
        /// </summary>
        public void Debug(ref StringBuilder sb)
        {
            sb = new StringBuilder();
            var enumerator = _root.GetEnumerator() as ComponentEnumerator;
            while (enumerator.MoveNext())
            {
                var processStep = enumerator.Current as ProcessComponent;
                sb.Append(string.Format("\r\n {0}\r\n {1}", processStep.GetType().ToString(),
                                        processStep.ToString()));
            }
            sb.Append("\r\n ");
            sb.Append(_script.ToString());
        }
        /// <summary>
        /// The init step's visitor starts a new script. Each combine, attribute or parent-child
        /// step's visitor is handed the script built so far, and its result becomes _script.
        /// Components of any other type add nothing.
        /// </summary>
        public void BuildScript()
        {
            // One init visitor serves the whole walk, while a new visitor is created for each
            // other step.
            var iv = new SpssInitProcessVisitor();
            var enumerator = _root.GetEnumerator() as ComponentEnumerator;
            while (enumerator.MoveNext())
            {
                var processStep = enumerator.Current as ProcessComponent;
                if (processStep is InitProcessStep)
                {
                    _script = iv.GetSript(processStep);
                }
                if (processStep is CombineProcessStep)
                {
                    var cpv = new SpssCombineProcessVisitor();
                    _script = cpv.GetSript(processStep, _script);
                }
                if (processStep is AtttributeMergeProcessStep)
                {
                    var amv = new SpssAttributeMergeProcessVisitor();
                    _script = amv.GetSript(processStep, _script);
                }
                if (processStep is ParentChildMergeProcessStep)
                {
                    var pcv = new SpssParentChildMergeProcessVisitor();
                    _script = pcv.GetSript(processStep, _script);
                }
            }
        }
        public void RunScript()
        {
            _script.Run();
        }
        public void StopAndQuitProcess()
        {
            _script.StopAndQuit();
        }

        public void InterruptProcess()
        {
            _script.Interrupt();
        }

        /// <summary>
        /// Returns the generated syntax text and needs BuildScript to have run.
        /// </summary>
        public string GetScript()
        {
            return _script.ToString();
        }

    }
}
