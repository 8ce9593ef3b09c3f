using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Services;

namespace LANTENOR.IDBAnalyzer.Shell
{
    /// <summary>
    /// The modules that MEF found, described by their metadata and created on demand.
    /// </summary>
    public class ModuleService : IModuleService
    {
        private readonly IEnumerable<Lazy<IModule, IModuleMetadata>> _modules;

        public ModuleService(IEnumerable<Lazy<IModule, IModuleMetadata>> modules)
        {
            _modules = modules;
        }

        /// <summary>
        /// Gets the module that the descriptor names.
        /// </summary>
        public IModule CreateModule(ModuleDescriptor descriptor)
        {
            return _modules.First(module => module.Metadata.Name == descriptor.Name).Value;
        }

        /// <summary>
        /// Gets the descriptors of all modules.
        /// </summary>
        public ObservableCollection<ModuleDescriptor> GetModulesMetadata()
        {
            return new ObservableCollection<ModuleDescriptor>(_modules.Select(module => new ModuleDescriptor(module.Metadata)));
        }
    }
}
