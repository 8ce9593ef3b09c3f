/*
 * Reports errors in two ways: through an event, and through polling HasErrors and GetErrorMessage.
 */
using System;

namespace LANTENOR.IDBAnalyzer.Contracts.Interfaces
{
    public interface IErrorProvider
    {
        event EventHandler ErrorOccurred;
        bool HasErrors();
        string GetErrorMessage();
    }
}
