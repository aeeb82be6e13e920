/*
 * Draws one on-screen IMGUI button or setting control and reacts to touches on it. Start first
 * rescales the Inspector rectangles through Helpers.AdjustRectangle, then picks a per-language
 * text rectangle, then localizes the strings and reads the stored setting. Each OnGUI call draws
 * the texture, then the label, then the optional path overlay, with CheckTextureIndex swapping to
 * the pressed texture while a finger is down. LateUpdate calls DoWork when a single touch is
 * released over the control. DoWork can write IntValue, FloatValue or StringValue to PlayerPrefs
 * and ask the current level to reload its settings. Drawing and clicks are both skipped while the
 * level loader reports a level is loading.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class Control : MonoBehaviour {

	/// <summary>
	/// When true, Start leaves TextRect and TextMobileRect as set in the Inspector instead of
	/// passing them through Helpers.AdjustRectangle.
	/// </summary>
	public bool DontDrawPercentages;

	/// <summary>
	/// Indexed by TextureIndex, which is either TextureIndexDelta (released) or TextureIndexDelta +
	/// 2 (pressed), so the array needs at least TextureIndexDelta + 3 entries.
	/// </summary>
	public Texture[] Textures;

	public bool UseMobileTextures;
	/// <summary>
	/// Used instead of Textures when UseMobileTextures is set, with the same index layout.
	/// </summary>
	public Texture[] MobileTextures;

	public bool OverrideMobileTexturesForIOS;
	public Texture[] IOSMobileTextures;

	protected int TextureIndex;

	public Rect ScreenRect;

	public Texture PathTexture;
	public Rect PathRect;

	public Rect ScreenMobileRect;

	public bool UseMobileText;
	public string TextString;
	public string TextStringMobile;

	public Rect TextRect;
	public Rect TextMobileRect;
	public MultiLangAdjust[] MultiLangTextRect;
	/// <summary>
	/// Holds the default TextRect after adjustment, so SwitchTextRect can restore it when no
	/// MultiLangAdjust entry matches the game language.
	/// </summary>
	private Rect _TextRect;
	private Rect _TextMobileRect;
	
	public GUIStyle TextStyle;
	public GUIStyle HoverTextStyle;

	public string Tooltip;
	public string ToolTipMobile;
    public bool UseMobileToolTip;

	public Rect TooltipRect;
	public Rect TooltipMobileRect;
	public GUIStyle TooltipStyle;

	public bool SettingControl;
	public SettingKey SettingKey;
	public SettingType SettingType;

	public bool Locked;

	public bool ApplySettings;
	
	/// <summary>
	/// Only the field matching SettingType is saved or loaded; subclasses are expected to change it
	/// before DoWork saves it.
	/// </summary>
	protected int IntValue;
	protected float FloatValue;
	protected string StringValue;

	public static SettingKey LastClick;

	/// <summary>
	/// Base texture index: the released image sits at this index and the pressed image two slots
	/// later.
	/// </summary>
	protected int TextureIndexDelta;
	private float FontSize = 16f;
	private float DefaultHeight = 768f;
	private float DefaultWidth = 1024f;
    private float CalculatedtHeight;
	private float CalculatedtWidth;

	public int DefaultInt;

	public bool IsLaguage;
	public Language LanguageType;
	public static int SelectedLang;

    public bool SetLanguage;
    public bool UnsetLanguage;

	private bool HoverAux;
	private bool ClickAux;
	/// <summary>
	/// Seconds a single touch has stayed over the control; the tooltip appears once it reaches 2
	/// and it resets to 0 when the touch leaves.
	/// </summary>
	private float SecondCountAux;
	/// <summary>
	/// While true, IsMouseOverControl returns false for every Control, which blocks both hovering
	/// and clicks.
	/// </summary>
	internal static bool ConfirmOpened;
	/// <summary>
	/// Cleared by SetObjectActive when an object holding a ControlWindow is hidden.
	/// </summary>
	protected static Control TooltipControl;
    public bool CanLaunchApplication;
    public NFH.AppLauncher.AppName AppToLaunch;



    /// <summary>
    /// Passed to Helpers.SetGUIDepth at the start of every OnGUI call so this control's draw order
    /// follows its depth.
    /// </summary>
    public GUIDepth Depth = GUIDepth.MainMenuControl;

	protected virtual void Start() {

		// Keeps the pointer inside the game window and hides the system cursor.
		Cursor.lockState = CursorLockMode.Confined;
		Cursor.visible = false;

		// AdjustRectangle takes each rect by ref, so these fields are rewritten in place once,
		// before any drawing uses them.
		Helpers.AdjustRectangle(ref ScreenRect);
		Helpers.AdjustRectangle(ref ScreenMobileRect);
		Helpers.AdjustRectangle(ref TooltipRect);
		Helpers.AdjustRectangle(ref TooltipMobileRect);
		Helpers.AdjustRectangle(ref PathRect);

		if(!DontDrawPercentages)
		{
			Helpers.AdjustRectangle(ref TextRect);
			Helpers.AdjustRectangle(ref TextMobileRect);

		}

		// Copied after the adjustment above, so the fallback in SwitchTextRect uses the same
		// scaled values as the current rects.
		_TextRect = TextRect;
		_TextMobileRect = TextMobileRect;
		if(MultiLangTextRect.Length > 0)
		{
			// MultiLangAdjust is a class, so passing m.TextRect by ref changes the stored entry
			// and not a copy.
			foreach(MultiLangAdjust m in MultiLangTextRect)
			{
				Helpers.AdjustRectangle(ref m.TextRect);
				Helpers.AdjustRectangle(ref m.TextMobileRect);
			}
			SwitchTextRect();
			
		}

		// After this call the four text fields hold whatever LocalizationManager returned for the
		// keys entered in the Inspector.
		LoadLocalizationData();

		if(SettingControl)
		{
			LoadValue();
		}
        // Example: at 1024x768 the font size is (1 + 1) * 10 = 20; at 2048x1536 it is 40.
        TooltipStyle.fontSize = (int)CalculateFontSize();
	}
    private void Activate()
    {
        if (SettingControl)
        {
            LoadValue();
        }
    }

	protected virtual void LoadLocalizationData()
	{
		TextString = LocalizationManager.GetString(TextString);
        TextStringMobile = LocalizationManager.GetString(TextStringMobile);
        Tooltip = LocalizationManager.GetString(Tooltip);
        ToolTipMobile = LocalizationManager.GetString(ToolTipMobile);
	}

	/// <summary>
	/// The texture is drawn first, so the label and then the path overlay appear on top of it.
	/// </summary>
	protected virtual void OnGUI() {

		if(!CanInput())
		{
			return;
		}

		Helpers.SetGUIDepth(Depth);
        
		CheckTextureIndex();
		DrawTexture();
		DrawText();		
		DrawPath();

	}

	protected virtual void DrawPath()
	{
		// The path image is drawn only on Repaint events; layout and input events skip it.
		if(Event.current.type != EventType.Repaint)
		{
			return;
		}

		if(PathTexture != null)
		{
			GUI.DrawTexture(PathRect, PathTexture);
		}
	}

	/// <summary>
	/// SecondCountAux is increased once per OnGUI call rather than once per frame, and it stops
	/// growing once it reaches the 2 second threshold.
	/// </summary>
	protected virtual void DrawText() {

		if(UseMobileText)
		{
			if(IsMouseHovering())
			{
				Helpers.DrawLabel(TextMobileRect, TextStringMobile, HoverTextStyle);
				
				if(Input.touchCount>0  && SecondCountAux>=2)
				{
					if (UseMobileToolTip)
                    {
                        // In the mobile-text branch the ToolTipMobile text is shown in both cases;
                        // UseMobileToolTip only chooses which rectangle it goes in.
                        Helpers.DrawLabel(TooltipMobileRect, ToolTipMobile, TooltipStyle);
                    }
                    else
                    {
                        Helpers.DrawLabel(TooltipRect, ToolTipMobile, TooltipStyle);
                    }
				} 
				else
				{
					SecondCountAux+=Time.deltaTime;
				}
			}
			else
			{
				Helpers.DrawLabel(TextMobileRect, TextStringMobile, TextStyle);
				SecondCountAux = 0;
			}

		}
		else
		{
			if(IsMouseHovering())
			{
				Helpers.DrawLabel(TextRect, TextString, HoverTextStyle);
				
				if(Input.touchCount>0  && SecondCountAux>=2)
				{
                    if (UseMobileToolTip)
                    {
                        Helpers.DrawLabel(TooltipMobileRect, ToolTipMobile, TooltipStyle);
                    }
                    else
                    {
                        // The desktop branch shows the desktop Tooltip text unless
                        // UseMobileToolTip is set, in which case both the mobile text and the
                        // mobile rectangle are used.
                        Helpers.DrawLabel(TooltipRect, Tooltip, TooltipStyle);
                    }

				}
				else
				{
					SecondCountAux+=Time.deltaTime;
				}
			}
			else
			{
				Helpers.DrawLabel(TextRect, TextString, TextStyle);

				SecondCountAux = 0;

			}
		}


		if(TooltipControl == this)
		{
            return;
		}


	}

    /// <summary>
    /// Scales the font linearly with both axes of a 1024x768 reference. Example: at 1920x1080 the
    /// width ratio is 1.875 and the height ratio is 1.40625, so the result is 32.8125, which Start
    /// casts to 32.
    /// </summary>
    public float CalculateFontSize()
    {
        CalculatedtWidth = Screen.width / DefaultWidth;
        CalculatedtHeight = Screen.height / DefaultHeight;

        FontSize = (CalculatedtWidth + CalculatedtHeight) * 10;

        return FontSize;
    }

	/// <summary>
	/// UseMobileTextures chooses both the texture array and the rectangle. The two arrays must
	/// therefore line up by index.
	/// </summary>
	protected virtual void DrawTexture() {

		if(UseMobileTextures)
		{
			GUI.DrawTexture(ScreenMobileRect, MobileTextures[TextureIndex]);

		}
		else
		{
			GUI.DrawTexture(ScreenRect, Textures[TextureIndex]);
		}
	}

	private bool IsPressed = false;
    private Touch touch;

	/// <summary>
	/// A touch that begins, moves or stays over the control shows the pressed image
	/// (TextureIndexDelta + 2). An ended or cancelled touch, or any touch outside the control,
	/// shows the released image.
	/// </summary>
	protected virtual void CheckTextureIndex() {
        
        if (IsMouseHovering())
        {
            if (Input.touchCount > 0)
            {
                touch = Input.GetTouch(0);
                switch (touch.phase)
                {

                    case TouchPhase.Began:
                        
                        // The click sound plays only on the first touch phase, and only when audio
                        // is on and an intro animation exists and is no longer enabled.
                        if (Level.AudioEnabled && Level.IntroAnim != null && !Level.IntroAnim.enabled)
                        {
                            Level.MusicPlayer.ClickSound.Play();
                        }
                        TextureIndex = TextureIndexDelta + 2;
                        break;

                    case TouchPhase.Moved:
                        TextureIndex = TextureIndexDelta + 2;
                        break;

                    case TouchPhase.Stationary:
                        TextureIndex = TextureIndexDelta + 2;
                        break;

                    case TouchPhase.Canceled:
                        TextureIndex = TextureIndexDelta;
                        break;

                    case TouchPhase.Ended:
                        TextureIndex = TextureIndexDelta;
                        break;

                }

            }
        }
        else
        {
            TextureIndex = TextureIndexDelta;
            IsPressed = false;
		}
	}

	/// <summary>
	/// Exactly one touch is required, so a two-finger touch counts as not hovering even if one
	/// finger is over the control.
	/// </summary>
	protected virtual bool IsMouseHovering() {
		return (Input.touchCount == 1 && IsMouseOverControl());
	}

	protected virtual bool IsMouseOverControl() {
		
		if(UseMobileTextures) 
		{
			return Helpers.PointInRect(Input.mousePosition, ScreenMobileRect) && !ConfirmOpened;
		}
		return Helpers.PointInRect(Input.mousePosition, ScreenRect) && !ConfirmOpened;
		
	}

	
	protected virtual void LateUpdate() {


		#region check_if_window
		if(!CanInput())
		{
			return;
		}
		#endregion

		// Fires once on release, and only when there is a single touch, the pointer is over the
		// control, the control is not Locked and no exit confirmation is showing.
		if(Input.touchCount == 1 && 
		   InputManager.GetMouseButtonUp(0) && 
		   IsMouseOverControl() && !Locked && !Level.CurrentLevel.IsExitConfirmationShown)
		{
			DoWork();
		}
	}

	/// <summary>
	/// SaveValue runs before LoadSettings, so PlayerPrefs already holds the new value by the time
	/// the level reloads its settings.
	/// </summary>
	protected virtual void DoWork() {

		if(!CanInput())
		{
			return;
		}

		if(SettingControl)
		{
			SaveValue();
		}

		if(ApplySettings)
		{
			Level.CurrentLevel.LoadSettings();
		}
    }

	/// <summary>
	/// The PlayerPrefs key is the enum name of SettingKey, so renaming an enum member changes which
	/// stored value is used.
	/// </summary>
	protected void SaveValue() {
		switch(SettingType)
		{
		case SettingType.Int:
			PlayerPrefs.SetInt(SettingKey.ToString(), IntValue);
			break;
		case SettingType.Float:
			PlayerPrefs.SetFloat(SettingKey.ToString(), FloatValue);
			break;
		case SettingType.String:
			PlayerPrefs.SetString(SettingKey.ToString(), StringValue);
			break;
		}
	}

	/// <summary>
	/// The float default comes from DefaultInt converted to float. A string setting that was never
	/// saved reads back as PlayerPrefs' empty default.
	/// </summary>
	protected virtual void LoadValue() {
		switch(SettingType)
		{
		case SettingType.Int:
			IntValue = PlayerPrefs.GetInt(SettingKey.ToString(), DefaultInt);
			break;
		case SettingType.Float:
			FloatValue = PlayerPrefs.GetFloat(SettingKey.ToString(), DefaultInt);
			break;
		case SettingType.String:
			StringValue = PlayerPrefs.GetString(SettingKey.ToString());
			break;
		}
	}

    /// <summary>
    /// Sets the object and its direct children, not grandchildren, to the same active state.
    /// </summary>
    internal static void SetObjectActive(GameObject obj, bool isActive)
    {
        if (obj != null)
        {
            obj.SetActive(isActive);

            // Hiding an object that holds a ControlWindow clears the shared TooltipControl
            // reference.
            if(obj.GetComponentInChildren<ControlWindow>() != null && !isActive)
            {
                TooltipControl = null;
            }

            foreach (Transform t in obj.transform)
            {
                t.gameObject.SetActive(isActive);
            }
        }
    }

	private void SwitchTextRect()
	{
		// Example: if the second MultiLangAdjust entry's language matches Level.GameLanguage,
		// CheckLanguage returns 1 and that entry's rects replace the defaults.
		int langIndex = CheckLanguage();
		if(langIndex != -1)
		{
			TextRect = MultiLangTextRect[langIndex].TextRect;
            TextMobileRect = MultiLangTextRect[langIndex].TextMobileRect;
        }
		else
        {
			TextRect = _TextRect;
			TextMobileRect = _TextMobileRect;
		}
	}

	/// <summary>
	/// Returns the first entry whose language, cast to int, equals Level.GameLanguage. It returns
	/// -1 when none match.
	/// </summary>
	private int CheckLanguage()
	{
		for(int i =0;i<MultiLangTextRect.Length; i++)
		{
			if((int)MultiLangTextRect[i].CurrLanguage == Level.GameLanguage)
			{
				return i;
			}
		}
		return -1;
	}

    /// <summary>
    /// Returns false only while a level is loading; a missing level or loader counts as able to
    /// take input.
    /// </summary>
    private bool CanInput()
    {
        if(Level.CurrentLevel != null && Level.CurrentLevel.LevelLoader != null && Level.CurrentLevel.LevelLoader.IsLoadingLevel)
        {
            return false;
        }
        return true;
    }
}

/// <summary>
/// Serializable so that per-language rectangles can be edited in the Inspector.
/// </summary>
[Serializable]
public class MultiLangAdjust
{
	
	public Language CurrLanguage;
	public Rect TextRect;
	public Rect TextMobileRect;

	public MultiLangAdjust(Language lang, Rect rectText, Rect rectMobileText)
	{
		CurrLanguage = lang;
		TextRect = rectText;
		TextMobileRect = rectMobileText;
	}
}
