using System;
using System.Collections.Generic;
using UnityEngine;

using miberen;

namespace galrerel {

	/// <summary>
	/// Plugin registry.
	/// 
	/// Holds the plugins and the module types which the plugins register. Every class marked with
	/// [Plugin] registers itself from its static RegisterPlugin method, which Startup calls.
	/// </summary>
	public static class PluginRegistry {

		private static bool sIsStarted = false;
		private static GameObject sFrameworkObject = null;
		private static List<PluginDescriptor> sPlugins = new List<PluginDescriptor>();
		private static Dictionary<Type, Dictionary<string, ModuleDescriptor>> sModuleTemplates = new Dictionary<Type, Dictionary<string, ModuleDescriptor>>();

		/// <summary>
		/// Registers all plugins and starts the native framework on the first call, and creates the
		/// object which delivers native messages every frame whenever it does not exist.
		/// </summary>
		public static void Startup() {
			if( !sIsStarted ) {
				sIsStarted = true;
				PluginRegistrySupport.RegisterPluginTypes( typeof( PluginAttribute ), "RegisterPlugin" );
				Framework.Startup();
			}
			if( sFrameworkObject == null ) {
				sFrameworkObject = new GameObject( "galrerel::CoreFrameworkObject" );
				sFrameworkObject.AddComponent<CoreFrameworkObject>();
				UnityEngine.Object.DontDestroyOnLoad( sFrameworkObject );
			}
		}

		/// <summary>
		/// Registers a plugin.
		/// </summary>
		/// <param name="plugin">Descriptor of the plugin.</param>
		public static void RegisterPlugin( PluginDescriptor plugin ) {
			sPlugins.Add( plugin );
		}

		/// <summary>
		/// Registers a module type for a manager; a later registration of the same type replaces
		/// the earlier one.
		/// </summary>
		/// <param name="module">Descriptor of the module type, with the factory of its connectors.</param>
		/// <param name="managerType">Type of the manager which creates modules of this type.</param>
		public static void RegisterModuleType( ModuleDescriptor module, Type managerType ) {
			Dictionary<string, ModuleDescriptor> templates;
			if( !sModuleTemplates.TryGetValue( managerType, out templates ) ) {
				templates = new Dictionary<string, ModuleDescriptor>();
				sModuleTemplates.Add( managerType, templates );
			}
			templates[ module.ModuleName ] = module;
		}

		/// <summary>
		/// Gets the module types registered for a manager.
		/// </summary>
		/// <returns>The module descriptors keyed by module type, or null if none is registered.</returns>
		/// <param name="managerType">Type of the manager.</param>
		public static Dictionary<string, ModuleDescriptor> GetModuleTemplates( Type managerType ) {
			Dictionary<string, ModuleDescriptor> templates;
			sModuleTemplates.TryGetValue( managerType, out templates );
			return templates;
		}

		/// <summary>
		/// Gets the registered plugins, in the order of registration.
		/// </summary>
		/// <returns>The registered plugins.</returns>
		public static List<PluginDescriptor> GetRegisteredPlugins() {
			return sPlugins;
		}

	}

}
