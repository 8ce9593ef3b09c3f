#region Namespaces

using System.Windows.Controls;

using LANTENOR.IDBAnalyzer.MergeModule.Views;

#endregion

namespace LANTENOR.IDBAnalyzer.MergeModule.Services
{
    /// <summary>
    /// Factory class to help creation of views.
    /// </summary>
    public static class ViewFactory
    {
        #region Public Methods

        /// <summary>
        /// Creates the requested view.
        /// </summary>
        /// <typeparam name="T">Keyvalue of the requested view.</typeparam>
        /// <returns>Instance of the requested view.</returns>
        public static Control CreateView<T>()
        {
            // Only MergeModuleService as the type argument produces a view. Any other type gives
            // null, so callers must check the result.
            if (typeof(T).Equals(typeof(MergeModuleService)))
            {
                return new MergeModuleView();
            }
            {
                return null;
            }
        }

        #endregion
    }
}
