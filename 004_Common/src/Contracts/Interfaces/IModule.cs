using System.Windows.Controls;
using LANTENOR.IDBAnalyzer.Contracts;

namespace LANTENOR.IDBAnalyzer.Contracts.Interfaces
{
    public interface IModule
    {
        /// <summary>
        /// Receives the context carrying the shared service pool and message broker.
        /// </summary>
        void Initialize(IApplicationContext context);

        /// <summary>
        /// Returns the WPF control that displays this module.
        /// </summary>
        UserControl GetView();

        /// <summary>
        /// Called when the user request to close the application.
        /// </summary>
        /// <returns>
        /// A boolean value indicating whether this module permit the termination of the application or not.
        /// If false, none of the modules will be closed.
        /// </returns>
        bool Terminate();
    }
}
