using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine
{
    /// <summary>
    /// The macro engine of a statistical package: a script is written to a syntax file with the
    /// package's extension, which Process.Start opens with the package associated with it.
    /// </summary>
    public class ScriptFileMacroEngine : IMacroEngine
    {
        private readonly string _extension;
        private readonly List<string> _tempFiles = new List<string>();

        public ScriptFileMacroEngine(string extension)
        {
            _extension = extension;
        }

        public void Start()
        {
        }

        public void Stop()
        {
            // nothing to do: the package runs in its own process
        }

        public void StopAndQuit()
        {
            Stop();
        }

        public void Interrupt()
        {
        }

        public void RunScript(string script, bool closeDataDoc)
        {
            string syntaxFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + _extension);
            File.WriteAllText(syntaxFile, script);
            _tempFiles.Add(syntaxFile);
            RunScriptFile(syntaxFile);
        }

        public void RunScriptFile(string filename)
        {
            Process.Start(filename);
        }

        public void RemoveTempFiles()
        {
            foreach (string file in _tempFiles)
            {
                File.Delete(file);
            }
            _tempFiles.Clear();
        }
    }
}
