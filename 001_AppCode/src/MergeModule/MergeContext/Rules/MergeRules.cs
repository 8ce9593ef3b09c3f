/*
 * Loads the three kinds of merge rules configured for one study, survey and population, once at
 * construction, and exposes each kind as its own collection. Rule data come from the studies
 * configuration as two-dimensional string tables: each row becomes one rule object, and each
 * column is passed by position to that rule's constructor. The properties return the same
 * collection instances every time, so a change made by one caller is seen by every later reader.
 */
namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Rules
{
    #region Using Directives

    using System;

    using Contracts.Model.StudyContext;

    #endregion // Using Directives

    #region Public Classes

    public class MergeRules
    {
        CombineRuleCollection combineRuleCollection = new CombineRuleCollection();
        AttributeMergeRuleCollection attributeMergeRuleCollection = new AttributeMergeRuleCollection();
        ParentChildMergeRuleCollection _ParentChildMergeRuleCollection = new ParentChildMergeRuleCollection();

        #region Constructor

        /// <summary>
        /// Rules are read here and never reloaded; other identifiers need a new instance.
        /// </summary>
        public MergeRules(string StudyID, string SurveyID, string PopID)
        {
            loadMergeRules(StudyID, SurveyID, PopID);
        }

        #endregion // Constructor

        #region Private Methods

        /// <summary>
        /// GetLength(0) is the row count, so a table with zero rows leaves that collection empty.
        /// Column positions are fixed: five for combine rules, six for attribute rules and nine for
        /// parent-child rules. The last two parent-child columns must hold integer text, because
        /// that constructor parses them.
        /// </summary>
        private void loadMergeRules(string projectId, string surveyId, string populationId)
        {
            // get configuration
            Contracts.Configuration.StudiesConfiguration studiesConfig = Contracts.Configuration.ConfigurationManager.Instance.StudiesConfiguration;

            // get CombineRules
            String[,] combineRuleData = studiesConfig.GetCombineRules(projectId, surveyId, populationId);
            for (int i = 0; i < combineRuleData.GetLength(0); i++)
                this.combineRuleCollection.Add(new CombineRule(combineRuleData[i, 0], combineRuleData[i, 1], combineRuleData[i, 2], combineRuleData[i, 3], combineRuleData[i, 4]));

            // get AttributeMergeRules
            String[,] attributeMergeRuleData = studiesConfig.GetAttributeMergeRules(projectId, surveyId, populationId);
            for (int i = 0; i < attributeMergeRuleData.GetLength(0); i++)
                this.attributeMergeRuleCollection.Add(new AttributeMergeRule(attributeMergeRuleData[i, 0], attributeMergeRuleData[i, 1], attributeMergeRuleData[i, 2], attributeMergeRuleData[i, 3], attributeMergeRuleData[i, 4], attributeMergeRuleData[i, 5]));

            // get ParentChildMergeRules
            String[,] parentChildMergeRuleData = studiesConfig.GetParentChildMergeRules(projectId, surveyId, populationId);
            for (int i = 0; i < parentChildMergeRuleData.GetLength(0); i++)
                this._ParentChildMergeRuleCollection.Add(new ParentChildMergeRule(parentChildMergeRuleData[i, 0], parentChildMergeRuleData[i, 1], parentChildMergeRuleData[i, 2], parentChildMergeRuleData[i, 3], parentChildMergeRuleData[i, 4], parentChildMergeRuleData[i, 5], parentChildMergeRuleData[i, 6], parentChildMergeRuleData[i, 7], parentChildMergeRuleData[i, 8]));
        }

        #endregion // Private Methods

        #region Properties

        public CombineRuleCollection CombineRules
        {
            get
            {
                return this.combineRuleCollection;
            }
        }
        public AttributeMergeRuleCollection AttributeMergeRules
        {
            get
            {
                return this.attributeMergeRuleCollection;
            }
        }
        public ParentChildMergeRuleCollection ParentChildRules
        {
            get
            {
                return this._ParentChildMergeRuleCollection;
            }
        }

        #endregion // Properties
    }

    #endregion // Public Classes
}
