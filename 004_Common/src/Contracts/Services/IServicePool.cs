/*
 * Registers services and retrieves them by their type parameter.
 */
namespace LANTENOR.IDBAnalyzer.Contracts.Services
{
    public interface IServicePool
    {
        void AddService<T>(T service);
        T GetService<T>();
    }
}
