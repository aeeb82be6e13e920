/*
 * On enable, finds the child radio group and reads the last saved level index for the chosen
 * season. It falls back to index 0 when that index is out of range or its button is locked, runs
 * that button's work as if it were clicked, and unselects every other button.
 */
using UnityEngine;

public class ControlRadioButtonInitializer : MonoBehaviour
{
    internal ControlRadioButtonGroup RadioGroup;
    public bool OnVacationSeason;

    void OnEnable()
    {
        RadioGroup = gameObject.GetComponentInChildren<ControlRadioButtonGroup>();
        
        if (RadioGroup != null)
        {
            int lastLevel;

            if (OnVacationSeason == false)
            {
                lastLevel = PlayerPrefs.GetInt(SettingKey.LastLoadedLevel.ToString(),0);
                // Stored values out of 0..17 (the first season's 18 levels) or 0..13 (second) fall
                // back to the first level.
                if (lastLevel < 0 || lastLevel > 17)
                    lastLevel = 0;
            }
            else
            {
                lastLevel = PlayerPrefs.GetInt(SettingKey.LastLoadedLevel2.ToString(),0);
                if (lastLevel < 0 || lastLevel > 13)
                    lastLevel = 0;
            }
            // Guards the array access: when the group has too few buttons, no button is triggered,
            // but the loop below still unselects every index but this one.
            if (RadioGroup.RadioButtons.Length > lastLevel)
            {
                if (RadioGroup.RadioButtons[lastLevel].IsLevelLocked())
                    lastLevel = 0;

                RadioGroup.RadioButtons[lastLevel].ForceDoWork();
            }

            for (int i = 0; i < RadioGroup.RadioButtons.Length; i++)
            {
                if (i != lastLevel)
                    RadioGroup.RadioButtons[i].Unselect();
            }
        }
    }
}
