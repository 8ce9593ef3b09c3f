using LANTENOR.IDBAnalyzer.Contracts.Enums;
using System.Windows;
using System.Windows.Controls;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.Model
{
    /// <summary>
    /// Class that derives from DataTemplateSelector meant to expose DataTemplate for every Parameter Type
    /// </summary>
    public class VariableGroupTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Data template for the Grid Type
        /// </summary>
        private DataTemplate _variableGroupGridTemplate; 
        /// <summary>
        /// Data template for the Dependent Log Reg Type
        /// </summary>
        private DataTemplate _variableGroupDependentLogRegTemplate;
        /// <summary>
        /// Data template for the Dependent Log Reg WithOut Expander Type
        /// </summary>
        private DataTemplate _variableGroupDependentLogRegWithoutExpanderTemplate;
        /// <summary>
        /// Data template for the Grid with CheckBox Type
        /// </summary>
        private DataTemplate _variableGroupCheckBoxGridTemplate;
        /// <summary>
        /// Data template for the Nested Grid Type
        /// </summary>
        private DataTemplate _variableGroupNestedGridTemplate;
        /// <summary>
        /// Data template for the Nested Grid  Dependent Type
        /// </summary>
        private DataTemplate _variableGroupNestedDependentGridTemplate;
        /// <summary>
        /// Data template for the Grid WithOut Expander Type
        /// </summary>
        private DataTemplate _variableGroupGridWithoutExpanderTemplate;
        /// <summary>
        /// Data template for the textbox input Type
        /// </summary>
        private DataTemplate _variableGroupTextboxTemplate;
        /// <summary>
        /// Data template for the Categorical Type
        /// </summary>
        private DataTemplate _variableGroupCategoricalTemplate;
        /// <summary>
        /// Data template for the Interaction Type
        /// </summary>
        private DataTemplate _variableGroupInteractionTemplate;
        /// <summary>
        /// Data template for the Interaction Pred_Val Type
        /// </summary>
        private DataTemplate _variableGroupInteractionPVTemplate;

        /// <summary>
        /// Gets or sets the variable group grid template.
        /// </summary>
        /// <value>
        /// The variable group grid template.
        /// </value>
        public DataTemplate VariableGroupGridTemplate
        {
            get { return _variableGroupGridTemplate; }
            set
            {
                // None of these setters raise change notification. The templates must be assigned
                // before the first selection, normally where the selector is declared; an
                // unassigned one makes SelectTemplate return null for the matching types.
                _variableGroupGridTemplate = value; 
            }
        }
        /// <summary>
        /// Gets or sets the variable group dependent log reg template.
        /// </summary>
        /// <value>
        /// The variable group dependent log reg template.
        /// </value>
        public DataTemplate VariableGroupDependentLogRegTemplate
        {
            get { return _variableGroupDependentLogRegTemplate; }
            set
            {
                _variableGroupDependentLogRegTemplate = value;
            }
        }
        /// <summary>
        /// Gets or sets the variable group dependent log reg without expander template.
        /// </summary>
        /// <value>
        /// The variable group dependent log reg without expander template.
        /// </value>
        public DataTemplate VariableGroupDependentLogRegWithoutExpanderTemplate
        {
            get { return _variableGroupDependentLogRegWithoutExpanderTemplate; }
            set
            {
                _variableGroupDependentLogRegWithoutExpanderTemplate = value;
            }
        }
        /// <summary>
        /// Gets or sets the variable group check box grid template.
        /// </summary>
        /// <value>
        /// The variable group check box grid template.
        /// </value>
        public DataTemplate VariableGroupCheckBoxGridTemplate
        {
            get { return _variableGroupCheckBoxGridTemplate; }
            set
            {
                _variableGroupCheckBoxGridTemplate = value;
            }
        }
        /// <summary>
        /// Gets or sets the variable group nested grid template.
        /// </summary>
        /// <value>
        /// The variable group nested grid template.
        /// </value>
        public DataTemplate VariableGroupNestedGridTemplate
        {
            get { return _variableGroupNestedGridTemplate; }
            set
            {
                _variableGroupNestedGridTemplate = value;
            }
        }

        /// <summary>
        /// Gets or sets the variable group nested dependent grid template.
        /// </summary>
        /// <value>
        /// The variable group nested dependent grid template.
        /// </value>
        public DataTemplate VariableGroupNestedDependentGridTemplate
        {
            get { return _variableGroupNestedDependentGridTemplate; }
            set
            {
                _variableGroupNestedDependentGridTemplate = value;
            }
        }
        /// <summary>
        /// Gets or sets the variable group without expander grid template.
        /// </summary>
        /// <value>
        /// The variable group without expander grid template.
        /// </value>
        public DataTemplate VariableGroupGridWithoutExpanderTemplate
        {
            get { return _variableGroupGridWithoutExpanderTemplate; }
            set
            {
                _variableGroupGridWithoutExpanderTemplate = value;
            }
        }

        /// <summary>
        /// Gets or sets the variable group textbox template.
        /// </summary>
        /// <value>
        /// The variable group textbox template.
        /// </value>
        public DataTemplate VariableGroupTextboxTemplate
        {
            get { return _variableGroupTextboxTemplate; }
            set
            {
                _variableGroupTextboxTemplate = value;
            }
        }
        /// <summary>
        /// Gets or sets the variable group categorical template.
        /// </summary>
        /// <value>
        /// The variable group categorical template.
        /// </value>
        public DataTemplate VariableGroupCategoricalTemplate
        {
            get { return _variableGroupCategoricalTemplate; }
            set
            {
                _variableGroupCategoricalTemplate = value;
            }
        }
        /// <summary>
        /// Gets or sets the variable group interaction template.
        /// </summary>
        /// <value>
        /// The variable group have interaction template.
        /// </value>
        public DataTemplate VariableGroupInteractionTemplate
        {
            get { return _variableGroupInteractionTemplate; }
            set
            {
                _variableGroupInteractionTemplate = value;
            }
        }

        /// <summary>
        /// Gets or sets the variable group interaction pv template.
        /// </summary>
        /// <value>
        /// The variable group have interaction pv template.
        /// </value>
        public DataTemplate VariableGroupInteractionPVTemplate
        {
            get { return _variableGroupInteractionPVTemplate; }
            set
            {
                _variableGroupInteractionPVTemplate = value;
            }
        }

        /// <summary>
        ///  Selects a template based on the object's Type and the Data Template set
        /// </summary>
        /// <param name="item">new Template item</param>
        /// <param name="container">new Template container</param>
        /// <returns>
        /// A <see cref="T:System.Windows.DataTemplate" /> or null. The default value is null.
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The selector handles only VariableGroup items. Anything else, including null, gets
            // no template from here.
            VariableGroup asIt = item as VariableGroup;

            // Returning null leaves the choice to WPF's default behaviour for items that are not
            // variable groups.
            if (asIt == null)
            {
                return null;
            }

            // Each parameter type maps to exactly one template property. Several types share a
            // template, and a few choose between two depending on how the group is nested. A new
            // enum member that is not listed here falls through to the default.
            switch(asIt.Type)
            {
                // Grid groups are shown as text input, not with the grid template despite the
                // name.
                case EnParameterTypeEnum.Grid:
                    return VariableGroupTextboxTemplate;
                // All covariate kinds share the grid with check boxes.
                case EnParameterTypeEnum.Covariate:
                case EnParameterTypeEnum.CovariateGroup:
                case EnParameterTypeEnum.CovariateGroupWithDependents:
                    return VariableGroupCheckBoxGridTemplate;                   
                case EnParameterTypeEnum.SingleControl:
                    return VariableGroupGridTemplate;
                case EnParameterTypeEnum.ParametersGroup:
                    // A parameters group gets the check-box grid at the top level and the
                    // expander-less grid when it sits inside another group.
                    if (!asIt.IsVariableGroupSubGroup)
                    {
                        return VariableGroupCheckBoxGridTemplate;
                    }
                    return VariableGroupGridWithoutExpanderTemplate;

                case EnParameterTypeEnum.VariableGroup:
                    // Groups without sub-groups use the plain grid. Groups with sub-groups need
                    // the nested template so their children are shown.
                    if (!asIt.HasSubGroups)
                    {
                        return VariableGroupGridTemplate;
                    }
                    return VariableGroupNestedGridTemplate;

                // Same split as VariableGroup, but the nested form uses the dependent-variable
                // layout.
                case EnParameterTypeEnum.VariableGroupWithDependents:
                    if (!asIt.HasSubGroups)
                    {
                        return VariableGroupGridTemplate;
                    }
                    return VariableGroupNestedDependentGridTemplate;
                // Without sub-groups this type uses the dependent log-reg layout, and with
                // sub-groups the nested dependent grid.
                case EnParameterTypeEnum.VariableGroupWithDependentsWithPriority:
                    if (!asIt.HasSubGroups)
                    {
                        return VariableGroupDependentLogRegTemplate;
                    }
                    return VariableGroupNestedDependentGridTemplate;
                // Fixed-priority dependent groups never use an expander, whether or not they have
                // sub-groups.
                case EnParameterTypeEnum.VariableGroupWithDependentsFixedPriority:
                case EnParameterTypeEnum.ProteinVariableGroupWithDependentsFixedPriority:                    
                    return VariableGroupDependentLogRegWithoutExpanderTemplate;
                 
                // These types always get the expander-less grid and never look at HasSubGroups.
                case EnParameterTypeEnum.VariableGroupCheckPickOne:
                case EnParameterTypeEnum.DataFilter:
                case EnParameterTypeEnum.VariableGroupFixPriorityDate:
                case EnParameterTypeEnum.DevelopmentTime:
                    return VariableGroupGridWithoutExpanderTemplate;
                // Always nested, even when the group has no sub-groups.
                case EnParameterTypeEnum.VariableGroupWithoutDependents:
                    return VariableGroupNestedGridTemplate;
                  case EnParameterTypeEnum.CategoricalVariable:
                    return VariableGroupCategoricalTemplate;
                // Kept apart from the group above but resolves to the same expander-less grid.
                case EnParameterTypeEnum.VariableGroupFixPriorityThreshold:
                    return VariableGroupGridWithoutExpanderTemplate;                
                case EnParameterTypeEnum.Interaction:
                    return VariableGroupInteractionTemplate;
                case EnParameterTypeEnum.InteractionPV:
                    return VariableGroupInteractionPVTemplate;
                // Unlisted types, including any added to the enum later, get the plain grid rather
                // than null.
                default:
                    return VariableGroupGridTemplate;
            }
        }


    }
}
