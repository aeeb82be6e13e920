using miberen;
using galrerel;

namespace miberen {

	/// <summary>
	/// Registers the "googleplay" module type under BillingManager, so modules configured with that
	/// type get a Java-backed connector.
	/// </summary>
	[Plugin]
	public class BillingBackendGooglePlay {

		/// <summary>
		/// Registers this class as a plugin.
		/// </summary>
		public static void RegisterPlugin() {
			PluginRegistry.RegisterModuleType(
				new ModuleDescriptor(
					"googleplay",
					CreateBackend
				),
				typeof( BillingManager )
			);
			PluginRegistry.RegisterPlugin( new PluginDescriptor( "BillingBackend-GooglePlay", "2.0.0", string.Empty ) );
		}

		/// <summary>
		/// Callback to create a module for this plugin.
		/// </summary>
		/// <param name="moduleIdentifier">The module identifier.</param>
		/// <param name="moduleType">Module type.</param>
		/// <returns>The module instance or null, if the backend could not be created.</returns>
		public static BillingConnector CreateBackend( string moduleIdentifier, string moduleType ) {
			// The third argument names the Java class the connector passes on as its module class;
			// it is never null, so callers get an instance rather than null.
			BillingConnector backend = new BillingConnectorJava(
					moduleIdentifier,
					moduleType,
					"com.hg.framework.BillingBackendGooglePlay"
			);

			return backend;
		}

	}

}
