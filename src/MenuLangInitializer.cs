/*
 * Each time the object is enabled, highlights the child language button that matches
 * Level.GameLanguage. The buttons are collected once in Awake, including inactive ones.
 */
using UnityEngine;

public class MenuLangInitializer : MonoBehaviour {
    ControlButton[] LangButtons;

    void Awake()
    {
        LangButtons = GetComponentsInChildren<ControlButton>(true);
    }

    private void OnEnable()
    {
        int langID = Level.GameLanguage;
        foreach(ControlButton button in LangButtons)
        {
            if(button != null)
            { 
            button.SetButtonSelected((int)button.LanguageType == langID); }
        }
    }
}
