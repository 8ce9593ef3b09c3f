using System.Windows;

namespace LANTENOR.IDBAnalyzer.Shell
{
    /// <summary>
    /// The IDB Analyzer application: opens the main window, which starts the modules.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            ShellWindow window = new ShellWindow();
            MainWindow = window;
            window.Show();
            window.Start();
        }
    }
}
