/*
 * Abstract backend for the more games screen: subclasses implement DisplayMoreGames and report a
 * play press as callback id 0.
 */
namespace miberen {
	public abstract class MoreGamesConnector: AbstractBackendConnector {

		public enum CallbackMethods {
			CALLBACK_FIRE_ON_PLAY_BUTTON_CLICKED = 0
		}

		public abstract void DisplayMoreGames();

		public MoreGamesConnector( string moduleIdentifier, string moduleType, string moduleClass ):base( moduleIdentifier, moduleType, moduleClass ){
		}
	}

}
