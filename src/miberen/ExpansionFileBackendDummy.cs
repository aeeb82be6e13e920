using galrerel;

namespace miberen {
	/// <summary>
	/// Connector used where no real backend exists: it reports the expansion files as available
	/// through the normal callback path.
	/// </summary>
	public class ExpansionFileBackendDummy: ExpansionFileConnector {

		public ExpansionFileBackendDummy( string moduleIdentifier ) : base( moduleIdentifier, "dummy", string.Empty ) {
		}

		public override bool Create() {
			return true;
		}

		public override void Init() {
		}

		public override void Dispose() {
		}

		public override void CheckForExpansionFiles() {
			NativeMessageHandler.FireNativeCallback(
				ExpansionFileManager.Instance.GetReceiverId(),
				(int) CallbackMethods.CALLBACK_FIRE_ON_EXPANSION_FILE_AVAILABLE,
				ModuleIdentifier
			);
		}

	}

}
