/*
 * Gives model classes INotifyPropertyChanged; OnPropertyChanged raises the event with the given
 * property name and does nothing while no handler is attached.
 */
using System.ComponentModel;

namespace LANTENOR.IDBAnalyzer.Contracts.Model
{
    public class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
