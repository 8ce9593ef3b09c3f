/*
 * Builds a new analysis module view when asked with the service class; any other type gets null.
 */
using LANTENOR.IDBAnalyzer.AnalysisModule.Views;
using System.Windows.Controls;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.Services
{
    public static class ViewFactory
    {
        public static Control CreateView<T>()
        {
            // The key is the concrete service class, not its interface.
            if (typeof(T).Equals(typeof(AnalysisModuleService)))
            {
                return new AnalysisModuleView();
            }
            return null;
        }
    }
}
