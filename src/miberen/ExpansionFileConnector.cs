/*
 * Abstract backend for the expansion-file check: subclasses implement CheckForExpansionFiles and
 * answer with callback id 0, which ExpansionFileManager dispatches to delegates.
 */
namespace miberen {
	public abstract class ExpansionFileConnector: AbstractBackendConnector {

		public enum CallbackMethods {
			CALLBACK_FIRE_ON_EXPANSION_FILE_AVAILABLE = 0
		}

		public abstract void CheckForExpansionFiles();

		public ExpansionFileConnector( string moduleIdentifier, string moduleType, string moduleClass ):base( moduleIdentifier, moduleType, moduleClass ){
		}
	}

}
