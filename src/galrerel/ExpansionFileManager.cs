using System.Collections.Generic;

using miberen;

namespace galrerel {

	/// <summary>
	/// Expansion file manager.
	/// 
	/// This manager is responsible for wrapping the (native) backend which checks that the
	/// expansion files of the application are present. It will be instantiated when using this
	/// plugin.
	/// 
	/// To use this plugin in Unity code, simply access the Singleton by ExpansionFileManager.Instance
	/// </summary>
	[Plugin]
	public class ExpansionFileManager: AbstractManager<ExpansionFileManager, ExpansionFileConnector, ExpansionFileManager.Delegate>, INativeMessageReceiver {

		/// <summary>
		/// Delegate interface to react on responses from expansion file backend.
		/// </summary>
		public interface Delegate {

			/// <summary>
			/// Callback fired when the expansion files are available.
			/// </summary>
			/// <param name="moduleIdentifier">The module from which the callback came.</param>
			void OnExpansionFileAvailable( string moduleIdentifier );

		}

		/// <summary>
		/// Requests a check for the expansion files from backend.
		/// 
		/// Response is fired in Delegate.OnExpansionFileAvailable
		/// </summary>
		/// <param name="moduleIdentifier">Identifier of the module to perform the query on.</param>
		public void CheckForExpansionFiles( string moduleIdentifier ) {
			if( IsInitialized ) {
				ExpansionFileConnector expansionFileBackend = GetModule( moduleIdentifier );
				if( expansionFileBackend != null ) {
					expansionFileBackend.CheckForExpansionFiles();
				}
			}
		}

		#region internal functionality

		/// <summary>
		/// Registers this class as a plugin.
		/// </summary>
		public static void RegisterPlugin() {
			PluginRegistry.RegisterPlugin( new PluginDescriptor( "ExpansionFileManager", "2.0.0", string.Empty ) );
		}

		/// <summary>
		/// Callback fired from backend
		/// </summary>
		/// <param name="messageIdentifier">Identifier of fired callback</param>
		/// <param name="moduleIdentifier">Identifier of backend which fired</param>
		/// <param name="messageArguments">Arguments of callback (excluding receiver identifier which has been truncated by message dispatcher)</param>
		public override void OnNativeMessageReceived( int messageIdentifier,
													  string moduleIdentifier,
													  string[] messageArguments,
													  byte[] binaryData ) {
			if( (ExpansionFileConnector.CallbackMethods) messageIdentifier == ExpansionFileConnector.CallbackMethods.CALLBACK_FIRE_ON_EXPANSION_FILE_AVAILABLE ) {
				List<Delegate> delegates = GetDelegates( moduleIdentifier );
				for( int i = 0, iMax = delegates.Count; i < iMax; i++ ) {
					delegates[ i ].OnExpansionFileAvailable( moduleIdentifier );
				}
			}
		}

		#endregion internal functionality
		#region dummy module

		protected override ExpansionFileConnector CreateDummyConnector( string moduleIdentifier ) {
			return new ExpansionFileBackendDummy( moduleIdentifier );
		}

		#endregion dummy module

	}

}
