/*
 * Keeps purchased level packs and the UI controls they gate in step, using PlayerPrefs integers (1
 * or 0) keyed by each pack's store product id. On enable and on start it first makes sure the
 * flags exist, then locks or unlocks every listed control. A purchase or restore reported through
 * Purchaser's static event sets a pack's flag and re-runs that lock pass. Start also requests a
 * restore, so restored packs arrive through the same event. The static IsApplicationUnlocked reads
 * the flag for the running app's first pack without needing an instance.
 */
using NFH.AppLauncher;
using NFH.IAP;
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Inspector-editable pairing of one purchasable pack with the radio-button controls that stay
/// locked until that pack is owned; the getters expose the private serialized fields.
/// </summary>
[Serializable()]
public struct LevelPackDetails
{
    [SerializeField]
    private PurchasePacks PackID;

    [SerializeField]
    private List<ControlRadioButton> Unlockables;

    public LevelPackDetails(PurchasePacks pack_id, List<ControlRadioButton> unlockables)
    {
        PackID = pack_id;
        Unlockables = unlockables;
    }

    public PurchasePacks Get_PackID()
    {
        return PackID;
    }

    public List<ControlRadioButton> Get_Unlockables()
    {
        return Unlockables;
    }

}


[SerializeField]
public class LevelUnlocker : MonoBehaviour {

    /// <summary>
    /// PlayerPrefs key recording that the per-pack flags have been reset once; while it holds 1 the
    /// reset is skipped unless Purchaser.CleanLevelLocker forces it.
    /// </summary>
    const string INIT_FLAG = "nfh_levelpack_initialized";
    const int TRUE = 1;
    const int FALSE = 0;

    /// <summary>
    /// One entry per pack; CheckUnlockedLevels walks it, so each entry's controls follow only that
    /// entry's pack flag.
    /// </summary>
    [SerializeField]
    public List<LevelPackDetails> LevelPackDetails;

    void Start()
    {
        InitializePlayerPrefs();
        CheckUnlockedLevels();

        //Starting Restore
        Purchaser.RestorePurchases();
    }

    void OnEnable()
    {
        InitializePlayerPrefs();
       
        // Subscribed here and removed in OnDisable, so a disabled unlocker receives no purchase
        // events.
        Purchaser.OnPurchaseSuccessEv += UnlockLevel;

        CheckUnlockedLevels();
    }

    void OnDisable()
    {
        Purchaser.OnPurchaseSuccessEv -= UnlockLevel;
    }

    /// <summary>
    /// Runs from both OnEnable and Start, but once INIT_FLAG is 1 later calls return early, so
    /// owned flags are not wiped. With CleanLevelLocker set, every call zeroes all pack keys again,
    /// relocking everything until a restore or purchase reports the packs.
    /// </summary>
    private void InitializePlayerPrefs()
    {
        if(!Purchaser.CleanLevelLocker && PlayerPrefs.GetInt(INIT_FLAG, FALSE) == TRUE)
        {
            return;
        }

        //Cleaning data
        List<string> PackKeyList = Purchaser.GetPurchasePackKeys();
        // The keys come from Purchaser's static list, which is filled in Purchaser.Awake, so that
        // Awake has to run before this loop; null entries are skipped.
        foreach(string key in PackKeyList)
        {
            if(key != null)
                PlayerPrefs.SetInt(key, FALSE);
        }

        // Saved straight away so the init flag and zeroed keys reach disk together.
        PlayerPrefs.SetInt(INIT_FLAG, TRUE);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Handler for Purchaser.OnPurchaseSuccessEv; the argument is a store product id, which is also
    /// the PlayerPrefs key. Packs already at 1 are ignored, so repeated restore callbacks cause no
    /// extra saving or relocking pass.
    /// </summary>
    private void UnlockLevel(string PackID)
    {
        if (PlayerPrefs.GetInt(PackID, FALSE) == FALSE)
        {
            PlayerPrefs.SetInt(PackID, TRUE);
            PlayerPrefs.Save();

            CheckUnlockedLevels();
        }
    }

    private bool CheckIfPackIsUnlocked(string PackID)
    {
        return PlayerPrefs.GetInt(PackID, FALSE) == TRUE;
    }

    private static bool CheckIfPackIsUnlocked_StaticMethod(string PackID)
    {
        return PlayerPrefs.GetInt(PackID, FALSE) == TRUE;
    }


    /// <summary>
    /// For each configured pack, TestMode counts it as owned; otherwise the pack's product id is
    /// looked up as a flag. Every control of an unowned pack gets SetLocked(true), and every
    /// control of an owned one gets SetLocked(false).
    /// </summary>
    private void CheckUnlockedLevels()
    {
        
        foreach (LevelPackDetails packDetails in this.LevelPackDetails)
        {
            PurchasePacks PackID = packDetails.Get_PackID();

            bool is_unlocked = false;
            if(Purchaser.TestMode)
            {
                is_unlocked = true;
            }else
            {
                is_unlocked = CheckIfPackIsUnlocked(Purchaser.GetPurchasePackName(PackID));
            }
            

            foreach(ControlRadioButton unlockable in packDetails.Get_Unlockables())
            {
                unlockable.SetLocked(!is_unlocked);
            }
        }


    }


    /// <summary>
    /// Maps the current app to its first level pack, falling back to the NFH1 pack for any other
    /// app name, and reports whether that pack's flag is 1.
    /// </summary>
    public static bool IsApplicationUnlocked()
    {
        NFH.AppLauncher.AppName appname = BuildSettings.Instance.GetCurrentAppName();
        PurchasePacks pack = PurchasePacks.NFH_01_PACK_LEVELS_01;
        switch (appname)
        {
            case NFH.AppLauncher.AppName.NFH1:
                pack = PurchasePacks.NFH_01_PACK_LEVELS_01;
                    break;
                case NFH.AppLauncher.AppName.NFH2:
                pack = PurchasePacks.NFH_02_PACK_LEVELS_01;
                break;
       }

        string PPackID = Purchaser.GetPurchasePackName(pack);
        bool is_unlocked = CheckIfPackIsUnlocked_StaticMethod(PPackID);

        if (is_unlocked)
        {
            return true; 
        }

        return false;
    }
}
