/*
 * Controls a script engine's lifecycle, runs scripts given as text or by file name, and removes
 * temporary files.
 */
using System;

namespace LANTENOR.IDBAnalyzer.Contracts.Interfaces
{
    public interface IMacroEngine
    {
        void Start();
        void Stop();
        void StopAndQuit();
        void Interrupt();
        void RunScript(String script, bool closeDataDoc);
        void RunScriptFile(string filename);
        void RemoveTempFiles();
    }
}
