/*
 * Billing connector that answers requests locally by firing callbacks through NativeMessageHandler
 * back to BillingManager, as a native backend would. It reports in-app purchases as unsupported
 * and sends only the item-information-finished signal. Each purchase fails with
 * ERROR_DEVELOPER_ERROR, while restore and consume do nothing.
 */
using galrerel;

namespace miberen {
	public class BillingBackendDummy: BillingConnector {

		public BillingBackendDummy( string moduleIdentifier ) : base( moduleIdentifier, "dummy", string.Empty ) {
		}

		/// <summary>
		/// This skips the base Create, so AvailableItems stays empty for this connector.
		/// </summary>
		public override bool Create() {
			return true;
		}

		public override void Init() {
		}

		public override void Dispose() {
		}

		public override void RequestInAppPurchaseAvailable() {
			// BillingManager maps "0" to false, so delegates are told purchases are unavailable.
			string[] parameters = new string[] { "0" };
			NativeMessageHandler.FireNativeCallback(
				BillingManager.Instance.GetReceiverId(),
				(int) CallbackMethods.CALLBACK_FIRE_ON_INAPP_PURCHASE_SUPPORTED,
				ModuleIdentifier,
				parameters
			);
		}

		public override void RequestItemInformation() {
			NativeMessageHandler.FireNativeCallback(
				BillingManager.Instance.GetReceiverId(),
				(int) CallbackMethods.CALLBACK_FIRE_ON_RECEIVED_ITEM_INFORMATION_FINISHED,
				ModuleIdentifier
			);
		}

		public override void RequestRestoreTransactions() {
			// no-op!
		}

		public override void RequestPurchase( string itemIdentifier) {
			int errorCode = (int) BillingManager.Error.ERROR_DEVELOPER_ERROR;
			// The order matches what BillingManager reads for a failed transaction: the item
			// identifier first, then the error code as a decimal string.
			string[] parameters = new string[] {
				itemIdentifier,
				errorCode.ToString()
			};
			NativeMessageHandler.FireNativeCallback(
					BillingManager.Instance.GetReceiverId(),
					(int) CallbackMethods.CALLBACK_FIRE_ON_FAILED_TRANSACTION,
					ModuleIdentifier,
					parameters
			);
		}

		public override void ConsumePurchase(string itemIdentifier) {
			// no-op
		}

	}

}
