using System.Text;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model;

namespace LANTENOR.IDBAnalyzer.Shared.BaseClasses
{
    /// <summary>
    /// The text of a generated syntax (SPSS, SAS or R): one line per Append.
    /// Run hands it to the macro engine of the selected statistical package.
    /// </summary>
    public abstract class Script
    {
        private readonly StringBuilder _text = new StringBuilder();

        /// <summary>Adds one line.</summary>
        public Script Append(string line)
        {
            _text.AppendLine(line);
            return this;
        }

        /// <summary>Adds one line made from a format.</summary>
        public Script AppendFormat(string format, params object[] args)
        {
            return Append(string.Format(format, args));
        }

        public override string ToString()
        {
            return _text.ToString();
        }

        public void Run()
        {
            Run(false);
        }

        public void Run(bool suppressDisplay)
        {
            MacroEngine.RunScript(ToString(), suppressDisplay);
        }

        public void StopAndQuit()
        {
            MacroEngine.StopAndQuit();
        }

        public void Interrupt()
        {
            MacroEngine.Interrupt();
        }

        /// <summary>The macro engine of the statistical package selected on the start screen.</summary>
        private static IMacroEngine MacroEngine
        {
            get { return (IMacroEngine)ProjectManager.Instance.SelectedDataProvider.DataProviderEngine; }
        }
    }
}
