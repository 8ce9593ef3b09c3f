/*
 * Hands out a new service object for the one interface type it recognises.
 */
using LANTENOR.IDBAnalyzer.Contracts.Services;
using System;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.Services
{
    public static class ServiceFactory
    {
        public static bool IsInTestMode;

        public static T CreateService<T>() where T : class 
        {
            // Exact type equality: asking for AnalysisModuleService itself, rather than its
            // interface, returns null.
            if (typeof(T).Equals(typeof(IAnalysisModuleService)))
            {
                return new AnalysisModuleService() as T;
            }            
            return null;
        }
    }
}
