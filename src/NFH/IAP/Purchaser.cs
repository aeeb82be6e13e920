/*
 * Bridges BillingManager callbacks to the game through static state. Awake builds the list of pack
 * product ids. Start registers this object as a BillingManager delegate and, outside TestMode,
 * initializes billing for the "BillingModule" module. Purchases and restores both raise
 * OnPurchaseSuccessEv with the product id, which LevelUnlocker uses as its PlayerPrefs key. Static
 * helpers turn PurchasePacks values into product ids and request purchases or restores. TestMode
 * and CleanLevelLocker are global switches that LevelUnlocker reads.
 */
using galrerel;
using System;
using System.Collections.Generic;
using UnityEngine;


#pragma warning disable 0219

namespace NFH.IAP
{
    public class Purchaser :  MonoBehaviour, BillingManager.Delegate
    {

        public delegate void PurchaseSuccessEvent(string PackID);
        public delegate void PurchaseInitEvent();

        /// <summary>
        /// When true, Start skips billing initialization and LevelUnlocker treats every pack as
        /// owned.
        /// </summary>
        public static bool TestMode = false;
        /// <summary>
        /// When true, LevelUnlocker resets all pack flags to 0 on every initialization instead of
        /// only the first.
        /// </summary>
        public static bool CleanLevelLocker = false;

        /// <summary>
        /// Null until Awake runs; readers such as LevelUnlocker.InitializePlayerPrefs depend on
        /// that order.
        /// </summary>
        private static List<string> PurchasePackKeys;
        
        public static event PurchaseSuccessEvent OnPurchaseSuccessEv;
        public static event PurchaseInitEvent OnPurchaseInit;

        /// <summary>
        /// The product id differs by platform only for the second pack; the first pack uses the
        /// same id on every platform. Unknown values give an empty string, which callers then use
        /// as a key or purchase id.
        /// </summary>
        public static string GetPurchasePackName(PurchasePacks Pack)
        {
            switch (Pack)
            {
                case PurchasePacks.NFH_01_PACK_LEVELS_01:
                    if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
                        return "nfh.01pack_levels";
                    else
                        return "nfh.01pack_levels";
                case PurchasePacks.NFH_02_PACK_LEVELS_01:
                    if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
                        return "nfh.2pack_levels";
                    else
                        return "nfh.02pack_levels";
                default:
                    return string.Empty;
            }
        }

        void Awake()
        {
            // Rebuilt on every Awake in PurchasePacks order: index 0 holds pack one and index 1
            // holds pack two.
            PurchasePackKeys = new List<string>();

            PurchasePackKeys.Insert(0, GetPurchasePackName(PurchasePacks.NFH_01_PACK_LEVELS_01));
            PurchasePackKeys.Insert(1, GetPurchasePackName(PurchasePacks.NFH_02_PACK_LEVELS_01));
        }

        // Use this for initialization
        void Start()
        {
            // Delegate registration comes before the TestMode check, so the callbacks below are
            // wired in both modes.
            BillingManager.Instance.AddDelegate(this, null);

            if(TestMode)
            {
                return;
            }

            InitializePurchasing();

        }

        public static List<string> GetPurchasePackKeys()
        {
            return PurchasePackKeys;
        }

        public void InitializePurchasing()
        {
            BillingManager.Instance.Init();
            BillingManager.Instance.RequestInAppPurchaseAvailable("BillingModule");
        }

        /// <summary>
        /// Billing counts as ready once BillingManager reports a module under that name.
        /// </summary>
        private static bool IsInitialized()
        {
            if(BillingManager.Instance.GetModule("BillingModule") != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called from LevelUnlocker.Start; each restored item comes back through
        /// OnPurchaseRestored.
        /// </summary>
        public static void RestorePurchases()
        {
            BillingManager.Instance.RequestRestoreTransactions("BillingModule");
        }

        public static void BuyPurchasePacksById(PurchasePacks PackID)
        {
            BillingManager.Instance.RequestPurchase(GetPurchasePackName(PackID), "BillingModule");
        }

        public void OnInAppPurchaseAvailable(string moduleIdentifier, bool inAppPurchaseAvailable)
        {
        }

        /// <summary>
        /// Null-checked because no handler may be subscribed, for example while LevelUnlocker is
        /// disabled.
        /// </summary>
        public void OnPurchaseSuccess(string moduleIdentifier, string itemIdentifier)
        {
            if (OnPurchaseSuccessEv != null)
                OnPurchaseSuccessEv(itemIdentifier);
        }

        /// <summary>
        /// Restores are reported exactly like new purchases, so subscribers cannot tell the two
        /// apart.
        /// </summary>
        public void OnPurchaseRestored(string moduleIdentifier, string itemIdentifier)
        {
            if (OnPurchaseSuccessEv != null)
                OnPurchaseSuccessEv(itemIdentifier);
        }

        /// <summary>
        /// Failures and product-information replies are accepted but raise no event.
        /// </summary>
        public void OnPurchaseFailure(string moduleIdentifier, string itemIdentifier, BillingManager.Error errorCode)
        {
        }

        public void OnReceivedProductInformation(string moduleIdentifier)
        {
        }
    }
}
