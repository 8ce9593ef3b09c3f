/*
 * Pairs an EventOptionsEnum value with a display name, both fixed at construction. It carries two
 * flags, IsSelected and IsEnabled, and each raises ModelBase's change notification when set.
 */
using System;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Enums;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.Model
{
    public class EventValueOption : ModelBase
    {
        #region Fields

        private bool isSelected;
        private EventOptionsEnum type = EventOptionsEnum.UNKNOWN;
        private string name = String.Empty;
        /// <summary>
        /// Starts true, so a new option is enabled until a caller disables it.
        /// </summary>
        private bool isEnabled = true;
        #endregion

        #region Ctor

        public EventValueOption(EventOptionsEnum type, string name)
        {
            this.type = type;
            this.name = name;
        }

        #endregion

        #region Properties

        public EventOptionsEnum Type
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
            set 
            { 
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public bool IsEnabled
        {
            get { return isEnabled; } 
            // Independent of IsSelected: disabling an option does not clear its selection.
            set 
            { 
                isEnabled = value; 
                OnPropertyChanged("IsEnabled"); 
            }
        }

        #endregion
    }
}
