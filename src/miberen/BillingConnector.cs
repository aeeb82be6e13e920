/*
 * Abstract base for billing connectors, holding the purchasable item catalogue of one module.
 * Create fills AvailableItems from the module's backend data by reading numbered keys under the
 * consumable and managed prefixes until a key is missing or empty. Later, fireOnAddItemInformation
 * sets the name and price as item-information callbacks arrive through BillingManager.
 */
using System.Collections.Generic;

using galrerel;

namespace miberen {
	public abstract class BillingConnector: AbstractBackendConnector {

		/// <summary>
		/// BillingManager.OnNativeMessageReceived casts incoming message identifiers to this enum,
		/// so these numeric values must stay as they are.
		/// </summary>
		public enum CallbackMethods {
			CALLBACK_FIRE_ON_COMPLETE_TRANSACTION = 0,
			CALLBACK_FIRE_ON_FAILED_TRANSACTION = 1,
			CALLBACK_FIRE_ON_RESTORE_TRANSACTION = 2,
			CALLBACK_FIRE_ON_INAPP_PURCHASE_SUPPORTED = 3,
			CALLBACK_FIRE_ON_RECEIVED_ITEM_INFORMATION_FINISHED = 4,
			CALLBACK_FIRE_ON_RECEIVED_ITEM_INFORMATION = 5
		}

		public Dictionary<string, BillingManager.PurchaseItem> AvailableItems{get; private set;}

		public abstract void RequestInAppPurchaseAvailable();
		public abstract void RequestItemInformation();
		public abstract void RequestRestoreTransactions();
		public abstract void RequestPurchase( string itemIdentifier );
		public abstract void ConsumePurchase( string itemIdentifier );

		public BillingConnector( string moduleIdentifier, string moduleType, string moduleClass ):base( moduleIdentifier, moduleType, moduleClass ){
			AvailableItems = new Dictionary<string, BillingManager.PurchaseItem> ();
		}

		public override bool Create () {
			int i = 0;
			while(true){
				// For example, if keys "billingmanager.consumable.item.0" and ".1" exist and ".2"
				// does not, two consumable items are added; a gap at ".1" would stop the loop
				// after one item.
				string identifier = Utility.GetStringProperty( BillingManager.BACKEND_KEY_CONSUMABLE_ITEM+"."+i, BillingManager.Instance.GetBackendData( ModuleIdentifier ), null );
				if(string.IsNullOrEmpty(identifier))
					break;
				BillingManager.PurchaseItem item = new BillingManager.PurchaseItem(identifier,true);
				// Add throws if the same identifier appears twice, including across the consumable
				// and managed lists.
				AvailableItems.Add ( identifier , item);
				i++;
			}
			i = 0;
			while(true){
				string identifier = Utility.GetStringProperty( BillingManager.BACKEND_KEY_MANAGED_ITEM+"."+i, BillingManager.Instance.GetBackendData( ModuleIdentifier ), null );
				if(string.IsNullOrEmpty(identifier))
					break;
				BillingManager.PurchaseItem item = new BillingManager.PurchaseItem(identifier,false);
				AvailableItems.Add( identifier , item );
				i++;
			}

			return true;
		}

		public void fireOnAddItemInformation(string itemIdentifier, string itemName, string itemPrice){
			BillingManager.PurchaseItem item = null;
			// Identifiers not in the catalogue are ignored.
			if (AvailableItems.TryGetValue (itemIdentifier, out item)) {
				item.setItemName(itemName);
				item.setItemPrice(itemPrice);
			}
		}
	}

}
