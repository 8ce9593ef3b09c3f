/*
 * Pairs a ContrastTypeOptionsEnum value with a display name, both fixed at construction and
 * read-only afterwards, and adds a selectable flag. The flag raises ModelBase's change
 * notification when set.
 */
using System;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Enums;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.Model
{
    public class ContrastTypeOption : ModelBase
    {
        #region Fields

        private bool isSelected;
        private ContrastTypeOptionsEnum type = ContrastTypeOptionsEnum.UNKNOWN;
        private string name = String.Empty;

        #endregion

        #region Ctor

        public ContrastTypeOption(ContrastTypeOptionsEnum type, string name)
        {
            this.type = type;
            this.name = name;
        }

        #endregion

        #region Properties

        public ContrastTypeOptionsEnum Type
        {
            get { return type; }
        }

        public string Name
        {
            get { return name; }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            // Raises the notification on every assignment, even when the value does not change.
            set 
            { 
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        #endregion
    }
}
