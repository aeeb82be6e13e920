/*
 * Draws a flag drop-down near the right edge of the top of the screen for choosing the game
 * language. Start builds one style for each unselected flag texture and one for the current
 * language's selected flag. OnGUI opens the list when that flag is clicked, and while the list is
 * open it slides the flag buttons down over twenty OnGUI calls before they accept clicks. Choosing
 * a flag swaps the shown texture and passes the matching Language to LocalizationManager.
 * SelectedFlag, UnselectedFlag and LanguageFlagType are read with the same index, so they must
 * line up.
 */
using UnityEngine;

public class LanguageComboBox : MonoBehaviour
{
    public float Flag_Scale = 0.5f;
    public Texture2D[] SelectedFlag;
    public Texture2D[] UnselectedFlag;

    public Language[] LanguageFlagType;


    bool dropedDown = false;
    GUIStyle[] comboButtons;
    GUIStyle currentFlag;

    /// <summary>
    /// Slide-in progress of the open list, from 0 to 10 in steps of 0.5; these steps are exact in
    /// float, so the buttons accept clicks only when counter is exactly 10.
    /// </summary>
    float counter = 0;

    private void Start()
    {
        comboButtons = new GUIStyle[UnselectedFlag.Length];
        for (int i = 0; i < UnselectedFlag.Length; i++)
        {
            comboButtons[i] = new GUIStyle();
            comboButtons[i].normal.background = UnselectedFlag[i];
            // Button size is the texture's pixel size times Flag_Scale, e.g. a 100x60 texture at
            // 0.5 gives a 50x30 button.
            comboButtons[i].fixedWidth = comboButtons[i].normal.background.width * Flag_Scale ;
            comboButtons[i].fixedHeight = comboButtons[i].normal.background.height * Flag_Scale;
        }

        Language lang = LocalizationManager.GetCurrentLanguage();
        // A language with no matching entry falls back to flag index 0.
        int flagIndex = GetLangflagTypeEquivalentToLanguage(lang);

        currentFlag = new GUIStyle();
        currentFlag.normal.background = SelectedFlag[flagIndex];
        currentFlag.fixedWidth = currentFlag.normal.background.width * Flag_Scale;
        currentFlag.fixedHeight = currentFlag.normal.background.height * Flag_Scale;
    }

    void OnDisable()
    {
        // Resetting here makes the list reappear collapsed and replay its slide-in when it is next
        // opened.
        dropedDown = false;
        counter = 0;
    }

    private void Update()
    {
        
    }

    void OnFlagSelected(int flagIndex)
    {
        currentFlag.normal.background = SelectedFlag[flagIndex];
        Language lang = LanguageFlagType[flagIndex];

        // Passing true for reload and selectedByPlayer stores the choice as the player's own and
        // reloads the Entry level if the language actually changed.
        LocalizationManager.SetCurrentLanguage(lang, true, true);
    }

    int GetLangflagTypeEquivalentToLanguage(Language lang)
    {
        for (int i = 0; i < LanguageFlagType.Length; i++)
        {
            if (LanguageFlagType[i] == lang)
            {
                return i;
            }
        }

        return 0;
    }

    void OnGUI()
    {
		GUI.depth = 2;
        float width;
        float height;
        if (Screen.width >= 800)
        {
            // At 800 px or wider the GUI scales uniformly to a virtual height of 648, and width
            // becomes the aspect-matched virtual width, e.g. 1920x1080 gives a scale of about
            // 1.667 and a width of 1152.
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3((float)Screen.height / 648 , (float)Screen.height / 648, 1f) );
            width = (float) Screen.width / Screen.height * 648;
            height = 648;
        }
        else
        {
            // Narrower screens stretch a fixed 760x700 virtual area unevenly.
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / 760.0f, Screen.height / 700.0f, 1f));
            width = 760.0f;
            height = 700.0f;
        }
        
        if (dropedDown)
        {
            if (GUI.Button(new Rect(width * 0.9f, 0, currentFlag.fixedWidth, currentFlag.fixedHeight), string.Empty, currentFlag))
            {
                dropedDown = false;
                counter = 0;
            }

            for (int i = 0; i < UnselectedFlag.Length; i++)
            {
                // Each flag's y is its stacked slot, height*(i+1)+i+0.5, scaled by counter/10 so
                // the buttons slide down from the top; with 30-unit flags, flag 1 ends at 61.5.
                if (GUI.Button(new Rect(width * 0.9f, (comboButtons[i].fixedHeight * (i + 1) + i + .5f) * (counter / 10), comboButtons[i].fixedWidth, comboButtons[i].fixedHeight), string.Empty, comboButtons[i]) && counter == 10)
                {
                    dropedDown = false;
                    counter = 0;
                    OnFlagSelected(i);

                }
            }

            if (counter < 10)
            {
                counter += 0.5f;
            }
        }
        else
        {
            if (GUI.Button(new Rect(width * 0.9f, 0,currentFlag.fixedWidth , currentFlag.fixedHeight ), string.Empty, currentFlag))
            {
                dropedDown = true;
            }
        }

        // Leaves GUI.matrix at the 760x700 mapping after drawing, whichever branch was taken
        // above.
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / 760.0f, Screen.height / 700.0f, 1f));
    }
            
}
