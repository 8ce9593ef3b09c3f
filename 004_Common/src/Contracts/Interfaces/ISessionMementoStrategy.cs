/*
 * Drives a session through Load, Save, CleanUp and Finish, and exposes the session's culture, a
 * national flag and its login strategy.
 */
using System.Globalization;

namespace LANTENOR.IDBAnalyzer.Contracts.Interfaces
{
    public interface ISessionMementoStrategy
    {
        #region Session Handling

        void Load();

        void Save();

        void CleanUp();

        void Finish();

        #endregion

        CultureInfo CultureInfo { get; }

        bool IsNational { get; }

        ISessionLoginStrategy LoginStrategy { get; }
    }
}
