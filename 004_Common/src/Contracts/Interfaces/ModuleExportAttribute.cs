/*
 * Marks a class as a MEF export of IModule. Because it is a metadata attribute that implements
 * IModuleMetadata, its Name, DisplayName and ImagePath become the export's metadata.
 */
using System;
using System.ComponentModel.Composition;

namespace LANTENOR.IDBAnalyzer.Contracts.Interfaces
{
    /// <summary>
    /// Exports a module (<see cref="IModule" />) with its <see cref="IModuleMetadata" />.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ModuleExportAttribute : ExportAttribute, IModuleMetadata
    {
        public ModuleExportAttribute(string name, string displayName, string imagePath)
            : base(typeof(IModule))
        {
            Name = name;
            DisplayName = displayName;
            ImagePath = imagePath;
        }

        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public string ImagePath { get; private set; }
    }
}
