/*
 * Pairs a module name with a factory delegate; AbstractManager.Init finds descriptors in
 * PluginRegistry templates by module type and calls FactoryFunc to build connectors.
 */
using UnityEngine;

namespace miberen
{
    public class ModuleDescriptor
    {
        public delegate AbstractBackendConnector factoryFunc(string moduleType, string moduleIdentifier);

        public string ModuleName { get; private set; }
        public factoryFunc FactoryFunc { get; private set; }

        public ModuleDescriptor(string moduleName, factoryFunc factoryFunction)
        {
            ModuleName = moduleName;
            FactoryFunc = factoryFunction;
        }
    }
}
