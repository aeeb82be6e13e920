using UnityEngine;

/// <summary>
/// Class used as a toggle swich that changes the value of an int between 0 and 1 
/// </summary>
public class ControlToggle : Control
{
    private void Awake()
    {
        TextStyle.fontSize = (int)CalculateFontSize();
        HoverTextStyle.fontSize = (int)CalculateFontSize();
    }
	/// <summary>
    /// Checks if the mouse is on either the button texture or the text
    /// </summary>
    protected override bool IsMouseOverControl()
    {
        // Clicking the label text toggles as well as clicking the box.
        return  (Helpers.PointInRect(Input.mousePosition, UseMobileTextures ? ScreenMobileRect: ScreenRect) ||  Helpers.PointInRect(Input.mousePosition, UseMobileText ? TextMobileRect: TextRect));
    }

    /// <summary>
    /// Changes value on click
    /// </summary>
    protected override void DoWork()
    {
        Control.TooltipControl = this;

        if (SettingControl && SettingType == global::SettingType.Int)
            IntValue = 1 - IntValue;
        
        UpdateTextureIndexDelta();
        base.DoWork();
    }

    protected override void LoadValue()
    {
        base.LoadValue();
        UpdateTextureIndexDelta();
    }

    /// <summary>
    /// Updates the offset for changing the textures
    /// </summary>
    private void UpdateTextureIndexDelta()
    {
        // A value of 1 shifts to the second set of three textures (on state).
        if (SettingControl && SettingType == global::SettingType.Int && IntValue == 1)
            TextureIndexDelta = 3;
        else
            TextureIndexDelta = 0;
    }
}
