using System;
using System.Collections.Generic;

using miberen;

namespace galrerel {

	/// <summary>
	/// Billing manager.
	/// 
	/// This manager is responsible for wrapping (native) backend of the billing framework.
	/// It will be instantiated when using this plugin. No additional steps are required
	/// to start using this plugin in Unity code.
	/// 
	/// To use this plugin in Unity code, simply access the Singleton by BillingManager.Instance
	/// </summary>
	[Plugin]
	public class BillingManager: AbstractManager<BillingManager, BillingConnector, BillingManager.Delegate>, INativeMessageReceiver {

		/// <summary>
		/// Possible error codes, which can occurr in the billing framework.
		/// 
		/// These are directly mapped from Google IAB v3 error codes
		/// (see http://developer.android.com/google/play/billing/billing_reference.html )
		/// </summary>
		public enum Error {
			/// <summary>
			/// Values are sent as integers in failure callbacks and cast back, so the order and the
			/// starting value 0 must not change.
			/// </summary>
			ERROR_USER_CANCELED = 0,					// Always available; callback: OnPurchaseFailure
			ERROR_NETWORK_ERROR,						// Always available; callback: OnPurchaseFailure
			ERROR_BILLING_NOT_SUPPORTED,				// Always available; callback OnPurchaseFailure
			ERROR_ITEM_UNAVAILABLE,						// Internal error code; callback: OnPurchaseFailure
			ERROR_DEVELOPER_ERROR,						// Internal error code; callback: OnPurchaseFailure
			ERROR_ITEM_ALREADY_OWNED,					// Internal error code; callback: OnPurchaseFailure
			ERROR_ITEM_NOT_OWNED,						// Internal error code; callback: OnPurchaseFailure
			ERROR_UNKNOWN								// Always available; callback OnPurchaseFailure
		}

		/// <summary>
		/// Delegate interface to react on responses from billing backend.
		/// </summary>
		public interface Delegate {

			/// <summary>
			/// Callback fired when the availability of in app purchases is received.
			/// </summary>
			/// <param name="moduleIdentifier">The module from which the callback came.</param>
			/// <param name="inAppPurchaseAvailable">Whether in app purchases are available or not.</param>
			void OnInAppPurchaseAvailable( string moduleIdentifier, bool inAppPurchaseAvailable );

			/// <summary>
			/// Callback fired whenever an (in-app) purchase has been done successfully by the user.
			/// 
			/// Any kind of visual feedback to the user is only required for purchases, which have been
			/// initiated on the application, but *NOT* for transactions, which are restored from the
			/// billing backend.
			/// </summary>
			/// <param name="moduleIdentifier">The module from which the callback came.</param>
			/// <param name="itemIdentifier">Identifier of the item purchased (as defined on the backend, e.g. Google's play market).</param>
			void OnPurchaseSuccess( string moduleIdentifier, string itemIdentifier );

			/// <summary>
			/// Callback fired whenever a purchase has been restored from backend.
			/// </summary>
			/// <param name="moduleIdentifier">The module from which the callback came.</param>
			/// <param name="itemIdentifier">Identifier of the item purchased (as defined on the backend, e.g. Google's play market).</param>
			void OnPurchaseRestored( string moduleIdentifier, string itemIdentifier );

			/// <summary>
			/// Callback fired whenever a transaction failed on the backend.
			/// </summary>
			/// <param name="moduleIdentifier">The module from which the callback came.</param>
			/// <param name="itemIdentifier">Identifier of the item purchased (as defined on the backend, e.g. Google's play market).</param>
			/// <param name="errorCode">Error code returned by the backend.</param>
			void OnPurchaseFailure( string moduleIdentifier, string itemIdentifier, Error errorCode );

			/// <summary>
			/// Callback fired whenever the information to a product is received.
			/// </summary>
			/// <param name="moduleIdentifier">The module from which the callback came.</param>
			void OnReceivedProductInformation( string moduleIdentifier );

		}

		/// <summary>
		/// Name and price start empty and stay empty until item information for this identifier
		/// arrives from the backend.
		/// </summary>
		public class PurchaseItem{
			private string itemIdentifier_;
			private bool isConsumeable_;
			private string itemName_;
			private string itemPrice_;
			public PurchaseItem(string itemIdentifier, bool isConsumeable){
				itemIdentifier_ = itemIdentifier;
				isConsumeable_ = isConsumeable;
				itemName_ = string.Empty;
				itemPrice_ = string.Empty;
			}

			public string getItemIdentifier(){
				return itemIdentifier_;
			}
	
			public bool getIsConsumeable(){
				return isConsumeable_;
			}
		
			public string getItemName(){
				return itemName_;
			}
		
			public void setItemName(string itemName){
				itemName_ = itemName;
			}
		
			public string getItemPrice(){
				return itemPrice_;
			}
		
			public void setItemPrice(string itemPrice){
				itemPrice_ = itemPrice;
			}

		}

		/// <summary>
		/// Key which is used for consumeable item name in backend data store (see AbstractManager)
		/// </summary>
		public const string BACKEND_KEY_CONSUMABLE_ITEM = "billingmanager.consumable.item";

		/// <summary>
		/// Key which is used for managed item name in backend data store (see AbstractManager)
		/// </summary>
		public const string BACKEND_KEY_MANAGED_ITEM = "billingmanager.managed.item";

		/// <summary>
		/// Requests the in app purchase availability form backend.
		/// 
		/// Response is fired in Delegate.OnInAppPurchaseAvailable
		/// </summary>
		/// <param name="moduleIdentifier">Optional identifier of the module to perform the query on.</param>
		public void RequestInAppPurchaseAvailable( string moduleIdentifier = null ) {
			// Every request method silently does nothing if the manager is not initialized or the
			// module is not found; no callback fires in that case.
			if( IsInitialized ) {
				BillingConnector billingBackend = GetModule( moduleIdentifier );
				if( billingBackend != null ) {
					billingBackend.RequestInAppPurchaseAvailable();
				}
			}
		}

		/// <summary>
		/// Requests restoration of transactions from backend.
		/// </summary>
		/// <param name="moduleIdentifier">Optional identifier of the module to perform the query on.</param>
		public void RequestRestoreTransactions( string moduleIdentifier = null ) {
			if( IsInitialized ) {
				BillingConnector billingBackend = GetModule( moduleIdentifier );
				if( billingBackend != null ) {
					billingBackend.RequestRestoreTransactions();
				}
			}
		}

		/// <summary>
		/// Requests an (in app)purchase result from backend.
		/// 
		/// Kind of behaviour after a success is defined in BillingBackend- properties
		/// </summary>
		/// <param name="itemId">Item identifier of the item to be purchased. This string must match an item from developer's backend</param>
		/// <param name="moduleIdentifier">Optional identifier of the module to perform the query on.</param>
		public void RequestPurchase( string itemId, string moduleIdentifier = null ) {
			if( IsInitialized ) {
				BillingConnector billingBackend = GetModule( moduleIdentifier );
				if( billingBackend != null ) {
					billingBackend.RequestPurchase( itemId );
				}
			}
		}

		/// <summary>
		/// Requests detailed item information (localized name, localized price)
		/// for the available items.
		/// </summary>
		/// <param name="moduleIdentifier">Optional identifier of the module to perform the query on.</param>
		public void RequestItemInformation( string moduleIdentifier = null ) {
			if( IsInitialized ) {
				BillingConnector billingBackend = GetModule( moduleIdentifier );
				if( billingBackend != null ) {
					billingBackend.RequestItemInformation();
				}
			}
		}

		/// <summary>
		/// Gets all available items from backend.
		/// </summary>
		/// <returns>The available items.</returns>
		/// <param name="moduleIdentifier">Module identifier.</param>
		public Dictionary<string, PurchaseItem> GetAvailableItems( string moduleIdentifier = null) {
			// Returns the connector's own dictionary, not a copy, so changes made by callers
			// affect the connector's items.
			if( IsInitialized ) {
				BillingConnector billingBackend = GetModule( moduleIdentifier );
				if( billingBackend != null ) {
					return billingBackend.AvailableItems;
				}
			}

			// An uninitialized manager or unknown module yields a new empty dictionary instead of
			// null.
			return new Dictionary<string, PurchaseItem>();
		}

		#region internal functionality
		
		/// <summary>
		/// Registers this class as a plugin.
		/// </summary>
		public static void RegisterPlugin() {
			PluginRegistry.RegisterPlugin( new PluginDescriptor( "BillingManager", "2.0.0", string.Empty ) );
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
			// The integer must match a BillingConnector.CallbackMethods value; unknown values fall
			// through the switch and are ignored.
			BillingConnector.CallbackMethods method = (BillingConnector.CallbackMethods) messageIdentifier;
			switch( method ) {
				case BillingConnector.CallbackMethods.CALLBACK_FIRE_ON_COMPLETE_TRANSACTION:
					// IN: 
					//  0: String, item identifier
					// OUT: void
					string receivedItemIdentifier = messageArguments[0];
					// Listeners are told of success before the purchase is consumed, so they see
					// the item even if consuming it later fails.
					BillingConnector productionBillingBackend = GetModule( moduleIdentifier );
					List<Delegate> delegates = GetDelegates( moduleIdentifier );
					if( productionBillingBackend != null ) {
						for( int i = 0, iMax = delegates.Count; i < iMax; i++ ) {
							delegates[ i ].OnPurchaseSuccess(
								moduleIdentifier,
								receivedItemIdentifier
							);
						}
						// Every completed purchase is consumed here, whether the item is
						// consumable or managed.
						productionBillingBackend.ConsumePurchase( receivedItemIdentifier );
					} else {
						// Should not happen, but who knows:
						for( int i = 0, iMax = delegates.Count; i < iMax; i++ ) {
							delegates[ i ].OnPurchaseFailure(
								moduleIdentifier,
								receivedItemIdentifier,
								Error.ERROR_DEVELOPER_ERROR
							);
						}
					}
					break;

				case BillingConnector.CallbackMethods.CALLBACK_FIRE_ON_FAILED_TRANSACTION:
					// IN: 
					//  0: String, item identifier
					//  1: Integer, error code
					// OUT: void
					string failedItemIdentifier = messageArguments[0];
					// Throws if the argument is not an integer; an integer outside the Error range
					// is passed on unchanged as an undefined Error value.
					Error errorCode = (Error) int.Parse( messageArguments[1] );
					List<Delegate> eDelegates = GetDelegates( moduleIdentifier );
					for( int i = 0, iMax = eDelegates.Count; i < iMax; i++ ) {
						eDelegates[ i ].OnPurchaseFailure(
							moduleIdentifier,
							failedItemIdentifier,
							errorCode
						);
					}
					break;

				case BillingConnector.CallbackMethods.CALLBACK_FIRE_ON_RESTORE_TRANSACTION:
					// IN: 
					//  0: String, item identifier
					// OUT: void
					string restoredItemIdentifier = messageArguments[0];
					BillingConnector rBillingBackend = GetModule( moduleIdentifier );
					// Without a module, a restored transaction is dropped without telling any
					// listener.
					if( rBillingBackend != null ) {
						List<Delegate> rDelegates = GetDelegates( moduleIdentifier );
						for( int i = 0, iMax = rDelegates.Count; i < iMax; i++ ) {
							rDelegates[ i ].OnPurchaseRestored(
								moduleIdentifier,
								restoredItemIdentifier
							);
						}
						// Restored items are consumed right after listeners are told, the same as
						// new purchases.
						rBillingBackend.ConsumePurchase( restoredItemIdentifier );
					}
					break;

				case BillingConnector.CallbackMethods.CALLBACK_FIRE_ON_INAPP_PURCHASE_SUPPORTED:
					// IN:
					//  0: Integer, 0=not supported 
					// OUT: void
					bool isIapAvailable = int.Parse( messageArguments[0] ) == 0 ? false : true;
					List<Delegate> iapDelegates = GetDelegates( moduleIdentifier );
					for( int i = 0, iMax = iapDelegates.Count; i < iMax; i++ ) {
						iapDelegates[ i ].OnInAppPurchaseAvailable( moduleIdentifier, isIapAvailable );
					}
					break;
                // Arguments are item identifier, localized name and localized price; this message
                // updates stored data only and does not notify listeners.
                case BillingConnector.CallbackMethods.CALLBACK_FIRE_ON_RECEIVED_ITEM_INFORMATION:
					string identifier = messageArguments[0];
					string itemName = messageArguments[1];
					string itemPrice = messageArguments[2];

					BillingConnector cBillingBackend = GetModule( moduleIdentifier );
					if( cBillingBackend != null ) {
						// Identifiers not in the configured item list are ignored by the
						// connector.
						cBillingBackend.fireOnAddItemInformation( identifier, itemName, itemPrice);
					}
                    break;
                // Marks the end of item information; listeners read names and prices from
                // GetAvailableItems after this.
                case BillingConnector.CallbackMethods.CALLBACK_FIRE_ON_RECEIVED_ITEM_INFORMATION_FINISHED:
					// IN: void
					// OUT: void
					List<Delegate> riiDelegates = GetDelegates( moduleIdentifier );
					for( int i = 0, iMax = riiDelegates.Count; i < iMax; i++ ) {
						riiDelegates[ i ].OnReceivedProductInformation( moduleIdentifier );
					}
                    break;
			}
		}

		#endregion internal functionality
		#region dummy module

		protected override BillingConnector CreateDummyConnector( string moduleIdentifier ) {
			return new BillingBackendDummy( moduleIdentifier );
		}

		#endregion dummy module

	}

}
