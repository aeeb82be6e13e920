/*
 * Billing connector that forwards each request to static methods of an Android Java class, passing
 * ModuleIdentifier so one Java manager can serve several modules. The Java class handle is shared
 * by all instances. When no connector is counted, the constructor also calls "configure" with
 * BillingManager's receiver id so native results return as messages. Create loads the base
 * catalogue before passing the converted backend data to Java.
 */
using UnityEngine;

using galrerel;

namespace miberen {
	/// <summary>
	/// Any platform dependent Billing backend inherits from this class.
	/// 
	/// For simplicity this class implements the communication with service more or less
	/// completely. However, sub classes are allowed to override every method of the service
	/// </summary>
	internal class BillingConnectorJava: BillingConnector {
			
		// Retain pointer to external class
		private static AndroidJavaClass sManagerClass = null;

		/// <summary>
		/// Counts live connectors; "configure" runs only when this is zero, before the increment.
		/// </summary>
		private static int sConnectorCount = 0;

		public BillingConnectorJava( string moduleIdentifier, string moduleType, string moduleClass )
				:base( moduleIdentifier, moduleType, moduleClass ) {
			ConfigureStaticData();
		}
		
		public static void ConfigureStaticData() {
			if( sManagerClass == null ) {
				sManagerClass = new AndroidJavaClass( "com.hg.framework.BillingManager" );
			}
			
			if( sConnectorCount == 0 ) {
				sManagerClass.CallStatic( "configure",
						new object[] { 
							BillingManager.Instance.GetReceiverId()
						}
				);
			}
			++sConnectorCount;
		}

		public static void DisposeStaticData() {
			// The count drops but the class handle is kept, so a later connector reuses it and
			// configures again if the count is back at zero.
			--sConnectorCount;
	
		}

		public override bool Create() {
			// This fills AvailableItems first; its return value is ignored, and the Java result
			// decides success.
			base.Create();
			// convert to java string:string hashmap
			return sManagerClass.CallStatic<bool>( "create",
				new object[] { 
					ModuleIdentifier, 
					ModuleClass, 
					convertDictionary( 
						BillingManager.Instance.GetBackendData( ModuleIdentifier ) 
					)
				}
			);
		}		

		public override void Init() {
			sManagerClass.CallStatic( "init", new object[] { ModuleIdentifier } );
		}
		
		public override void Dispose() {
			sManagerClass.CallStatic( "dispose", new object[] { ModuleIdentifier } );
			DisposeStaticData();
		}
			
		public override void RequestInAppPurchaseAvailable() {
			sManagerClass.CallStatic( "requestInAppPurchaseSupported",new object[] { ModuleIdentifier  } );
		}

		public override void RequestItemInformation() {
			sManagerClass.CallStatic( "requestItemInformation", new object[] { ModuleIdentifier } );
		}
		
		public override void RequestRestoreTransactions() {
			sManagerClass.CallStatic( "requestRestorePurchases", new object[] { ModuleIdentifier } );
		}
		
		public override void RequestPurchase( string itemIdentifier ) {
			sManagerClass.CallStatic( "requestPurchase", new object[] { ModuleIdentifier, itemIdentifier } );
		}
		
		public override void ConsumePurchase( string itemIdentifier ) {
			sManagerClass.CallStatic( "consumePurchase", new object[] { ModuleIdentifier, itemIdentifier  } );
		}

	}

}
