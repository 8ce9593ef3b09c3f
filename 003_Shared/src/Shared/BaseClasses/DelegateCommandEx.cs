using System;
using System.Windows.Input;

namespace LANTENOR.IDBAnalyzer.Shared.BaseClasses
{
    /// <summary>
    /// A command with a typed parameter (e.g. the selected items of a list).
    /// Note the order of the arguments: execute first, unlike <see cref="DelegateCommand"/>.
    /// </summary>
    public class DelegateCommandEx<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public DelegateCommandEx(Action<T> execute, Func<T, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            _execute((T)parameter);
        }
    }
}
