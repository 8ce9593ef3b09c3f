using System.Diagnostics;
using System.IO;
using System.Text;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model;

namespace LANTENOR.IDBAnalyzer.Shared.BaseClasses
{
    /// <summary>
    /// The text of a generated syntax (SPSS, SAS or R): one line per Append.
    /// Run writes it to a syntax file and hands that to the statistical package (Process.Start).
    /// </summary>
    public abstract class Script
    {
        private readonly StringBuilder _text = new StringBuilder();

        /// <summary>The extension of the package's syntax files, e.g. ".sps".</summary>
        protected abstract string FileExtension { get; }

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
            string syntaxFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + FileExtension);
            File.WriteAllText(syntaxFile, ToString());
            Process.Start(syntaxFile);
        }

        public void StopAndQuit()
        {
            ISPSSDataProcessingEngine engine = SelectedEngine;
            if (engine != null)
            {
                engine.Stop();
            }
        }

        public void Interrupt()
        {
            ISPSSDataProcessingEngine engine = SelectedEngine;
            if (engine != null)
            {
                engine.Interrupt();
            }
        }

        private static ISPSSDataProcessingEngine SelectedEngine
        {
            get
            {
                IDataProviderEngine provider = ProjectManager.Instance.SelectedDataProvider;
                return provider == null ? null : provider.DataProviderEngine as ISPSSDataProcessingEngine;
            }
        }
    }
}
