/*
 * Describes a module by its internal name, display name and image path.
 */
using System;
using System.ComponentModel.Composition;

namespace LANTENOR.IDBAnalyzer.Contracts.Interfaces
{
    public interface IModuleMetadata
    {
        String Name { get; }
        String DisplayName { get; }
        String ImagePath { get; }
    }
}
