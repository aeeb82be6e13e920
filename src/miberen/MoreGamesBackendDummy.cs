using galrerel;

namespace miberen {
	/// <summary>
	/// Connector used where no real backend exists: it shows nothing and reports the play button
	/// as pressed through the normal callback path.
	/// </summary>
	public class MoreGamesBackendDummy: MoreGamesConnector {

		public MoreGamesBackendDummy( string moduleIdentifier ) : base( moduleIdentifier, "dummy", string.Empty ) {
		}

		public override bool Create() {
			return true;
		}

		public override void Init() {
		}

		public override void Dispose() {
		}

		public override void DisplayMoreGames() {
			NativeMessageHandler.FireNativeCallback(
				MoreGamesManager.Instance.GetReceiverId(),
				(int) CallbackMethods.CALLBACK_FIRE_ON_PLAY_BUTTON_CLICKED,
				ModuleIdentifier
			);
		}

	}

}
