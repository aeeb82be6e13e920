using System.Collections.Generic;

using miberen;

namespace galrerel {

	/// <summary>
	/// More games manager.
	/// 
	/// This manager is responsible for wrapping the (native) backend which displays the more games
	/// screen, whose play button starts the game. It will be instantiated when using this plugin.
	/// 
	/// To use this plugin in Unity code, simply access the Singleton by MoreGamesManager.Instance
	/// </summary>
	[Plugin]
	public class MoreGamesManager: AbstractManager<MoreGamesManager, MoreGamesConnector, MoreGamesManager.Delegate>, INativeMessageReceiver {

		/// <summary>
		/// Delegate interface to react on responses from more games backend.
		/// </summary>
		public interface Delegate {

			/// <summary>
			/// Callback fired when the user pressed the play button of the more games screen.
			/// </summary>
			/// <param name="moduleIdentifier">The module from which the callback came.</param>
			void OnPlayButtonClicked( string moduleIdentifier );

		}

		/// <summary>
		/// Displays the more games screen.
		/// 
		/// A press of its play button is fired in Delegate.OnPlayButtonClicked
		/// </summary>
		/// <param name="moduleIdentifier">Identifier of the module to display.</param>
		public void DisplayMoreGames( string moduleIdentifier ) {
			if( IsInitialized ) {
				MoreGamesConnector moreGamesBackend = GetModule( moduleIdentifier );
				if( moreGamesBackend != null ) {
					moreGamesBackend.DisplayMoreGames();
				}
			}
		}

		#region internal functionality

		/// <summary>
		/// Registers this class as a plugin.
		/// </summary>
		public static void RegisterPlugin() {
			PluginRegistry.RegisterPlugin( new PluginDescriptor( "MoreGamesManager", "2.0.0", string.Empty ) );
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
			if( (MoreGamesConnector.CallbackMethods) messageIdentifier == MoreGamesConnector.CallbackMethods.CALLBACK_FIRE_ON_PLAY_BUTTON_CLICKED ) {
				List<Delegate> delegates = GetDelegates( moduleIdentifier );
				for( int i = 0, iMax = delegates.Count; i < iMax; i++ ) {
					delegates[ i ].OnPlayButtonClicked( moduleIdentifier );
				}
			}
		}

		#endregion internal functionality
		#region dummy module

		protected override MoreGamesConnector CreateDummyConnector( string moduleIdentifier ) {
			return new MoreGamesBackendDummy( moduleIdentifier );
		}

		#endregion dummy module

	}

}
