using System;

namespace LANTENOR.IDBAnalyzer.Shared.BaseClasses
{
    /// <summary>
    /// A command with a typed parameter (e.g. the selected items of a list).
    /// Note the order of the arguments: execute first, unlike <see cref="DelegateCommand"/>.
    /// </summary>
    public class DelegateCommandEx<T> : DelegateCommand
    {
        public DelegateCommandEx(Action<T> execute, Func<T, bool> canExecute)
            : base(parameter => canExecute((T)parameter), parameter => execute((T)parameter))
        {
        }
    }
}
