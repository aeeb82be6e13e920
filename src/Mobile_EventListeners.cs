/*
 * Mutes the attached AudioListener when the app loses focus or pauses, or on call state "1", and
 * turns it back on when focus returns or on call state "0". When Ingame is set, regaining focus
 * also re-enables the in-game menu and stops any running intro animation.
 */
using UnityEngine;

public class Mobile_EventListeners : MonoBehaviour
{
    AudioListener audioListener;
    InGameMenu menu;
    public bool Ingame;

    AndroidJavaObject jc;

    void Awake()
    {
        audioListener = GetComponent<AudioListener>();
    }

    // Use this for initialization
    void Start () 
	{
    }

    public void OnCallStateChange(string state) 
    {
	    // Any other state string is ignored.
	    if (state.Equals("1")) 
	    { 
	    BM_OnMenuMobileFocus(false);
        }
	    else if (state.Equals("0"))
	    {
	    BM_OnMenuMobileFocus(true);
        }
    }
	
    public int CheckCallStatus()
	{
	    return jc.CallStatic<int>("getCallStatus");
	}

	void OnApplicationPause(bool pauseStatus)
	{
        // Pausing counts as losing focus, so pause and focus events drive the same handler.
        BM_OnMenuMobileFocus(!pauseStatus);
    }
    void OnApplicationFocus(bool hasFocus)
    {
        BM_OnMenuMobileFocus(hasFocus);

    }
    private void BM_OnMenuMobileFocus(bool IsFocus) 
    {
        // Without an AudioListener on this object nothing happens, including the menu handling.
        if (audioListener != null)
        {
            if(IsFocus)
            {
                audioListener.enabled = true;

                if(Ingame)
                {
                InGameMenu menu = GameInfo.Instance.Woody.InGameMenu;
                if (menu!=null)
                 {
                    if (!menu.enabled)
                        { menu.Enable(); }
                 }

                if(Level.IntroAnimation != null)
                {
                    Level.IntroAnimation.StopIntroAnimation();
                }
                }
            }
            else
            {
              audioListener.enabled = false;
            }
        }
    }

    void OnGUI()
    {
    }
}
