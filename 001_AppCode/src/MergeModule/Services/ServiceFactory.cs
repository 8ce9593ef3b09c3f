#region Namespaces

using LANTENOR.IDBAnalyzer.Contracts.Services;

#endregion

namespace LANTENOR.IDBAnalyzer.MergeModule.Services
{
    /// <summary>
    /// Factory class to help creation of services.
    /// </summary>
    public static class ServiceFactory
    {
        #region Public Fields

        /// <summary>
        /// Checks whether the unit tests using the stub datasets are executed.
        /// </summary>
        public static bool IsInTestMode;

        #endregion

        #region Public Methods

        /// <summary>
        /// Only IMergeModuleService is mapped. Any other type argument returns null, so callers
        /// must handle a null result.
        /// </summary>
        public static T CreateService<T>() where T : class
        {
            if (typeof(T).Equals(typeof(IMergeModuleService)))
            {
                return new MergeModuleService() as T;
            }
            {
                return null;
            }
        }

        #endregion
    }
}
