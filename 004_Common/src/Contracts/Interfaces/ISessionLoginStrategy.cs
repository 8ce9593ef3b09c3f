/*
 * Logs a user in with a name and password, logs them out, and reports whether they are
 * authenticated.
 */
namespace LANTENOR.IDBAnalyzer.Contracts.Interfaces
{
    public interface ISessionLoginStrategy
    {
        void Login(string user, string password);

        void Logout();

        bool IsAuthenticated { get; }
    }
}
