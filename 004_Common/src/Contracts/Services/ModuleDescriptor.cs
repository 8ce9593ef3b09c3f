using LANTENOR.IDBAnalyzer.Contracts.Interfaces;

namespace LANTENOR.IDBAnalyzer.Contracts.Services
{
    /// <summary>
    /// Describes a module that the <see cref="IModuleService" /> can create.
    /// </summary>
    public class ModuleDescriptor
    {
        public ModuleDescriptor(IModuleMetadata metadata)
        {
            Name = metadata.Name;
        }

        public string Name { get; private set; }
    }
}
