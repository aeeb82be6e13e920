/*
 * Sets the locked state of each pack's buttons: a pack with no UnlockProductID unlocks its
 * buttons, and any other pack locks them. The check runs on enable and, through the static
 * Instance set in Awake, on ForceCheckUnlockables.
 */
using UnityEngine;

[System.Serializable]
public class LevelPackData
{
	public string UnlockProductID;
	public ControlRadioButton[] Unlockables;
}

public class LevelPackUnlocker : MonoBehaviour
{
	static LevelPackUnlocker Instance;
	public LevelPackData[] LevelPacks;

	void Awake()
	{
		Instance = this;
	}

	void OnEnable()
	{
		CheckUnlockables();
	}

	public static void ForceCheckUnlockables()
	{
		Instance.CheckUnlockables();
	}

	void CheckUnlockables()
	{
		for (int pack = 0; pack < LevelPacks.Length; pack ++)
		{
			bool enable = false;

			//Games which don't have an unlock product set in the editor always enable the buttons
			if (string.IsNullOrEmpty(LevelPacks[pack].UnlockProductID))
				enable = true;

			for (int l = 0; l < LevelPacks[pack].Unlockables.Length; l ++)
			{
				LevelPacks[pack].Unlockables[l].SetLocked(!enable);
			}
		}
	}
}
