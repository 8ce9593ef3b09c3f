using System;
using System.Text;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider
{
    /// <summary>
    /// Log text and last error of the data providers, read by the log and error providers of the engines.
    /// </summary>
    public static class ProviderLog
    {
        static readonly StringBuilder _text = new StringBuilder();

        public static event EventHandler ErrorOccurred;
        public static string LastError { get; set; }

        public static string Text
        {
            get { lock (_text) return _text.ToString(); }
        }

        public static void Write(string line)
        {
            lock (_text) _text.AppendLine(line);
        }

        public static void Error(string message)
        {
            Write(message);
            LastError = message;
            if (ErrorOccurred != null)
                ErrorOccurred(null, EventArgs.Empty);
        }
    }
}
