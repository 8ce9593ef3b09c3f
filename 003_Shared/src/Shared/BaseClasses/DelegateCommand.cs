using System;
using System.Windows.Input;

namespace LANTENOR.IDBAnalyzer.Shared.BaseClasses
{
    /// <summary>
    /// A command that calls the given delegates. Its state is queried again whenever WPF
    /// suggests a requery (CommandManager.RequerySuggested).
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Func<object, bool> _canExecute;
        private readonly Action<object> _execute;

        public DelegateCommand(Func<object, bool> canExecute, Action<object> execute)
        {
            _canExecute = canExecute;
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
