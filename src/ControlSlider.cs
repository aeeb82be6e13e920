using UnityEngine;
using System;

/// <summary>
/// Class for changing the value of a float or a int between 0 and 1 or 0 and 10
/// </summary>
public class ControlSlider : Control
{
    private Rect ScreenUVRect;
    private Rect CalculatedScreenRect;

    /// <summary>
    /// Texture shown behind the picker
    /// </summary>
    public Texture2D Background;

    /// <summary>
    /// Frame after the object has been enabled.
    /// </summary>
    protected override void Start()
    {
        TextStyle.fontSize = (int)CalculateFontSize();
        HoverTextStyle.fontSize = (int)CalculateFontSize();
        ScreenUVRect = new Rect(0, 0, 1, 1);

        base.Start();
    }

    /// <summary>
    /// Draws the value represented as a bar
    /// </summary>
    protected override void DoWork()
    {
        Control.TooltipControl = this;
        Control.LastClick = SettingKey;

        // Width is the distance of the pointer from the slider's left edge, so values are a
        // fraction of the slider width.
        float width = Mathf.Abs(Input.mousePosition.x - ScreenRect.x);

        if (SettingControl)
        {
            CalculatedScreenRect = ScreenRect;
            switch (SettingType)
            {
                case global::SettingType.Int:
                    // Rounded, so the right half of the slider gives 1 and the left half 0; e.g.
                    // 150 of 200 pixels gives 1.
                    IntValue = Mathf.RoundToInt(width / ScreenRect.width);
                    CalculateIntRect();
                    break;
                case global::SettingType.Float:
                    // A pointer at 150 of a 200-pixel slider gives 0.75; the value is not clamped
                    // past the edge.
                    FloatValue = width / ScreenRect.width;
                    CalculateFloatRect();
                    break;
                case global::SettingType.String:
                    break;
            }           
        }

        base.DoWork();
    }

    /// <summary>
    /// Loads the setting value
    /// </summary>
    protected override void LoadValue()
    {
        base.LoadValue();
        switch (SettingType)
        {
            case global::SettingType.Int:
                CalculateIntRect();
                break;
            case global::SettingType.Float:
                CalculateFloatRect();
                break;
            case global::SettingType.String:
                break;
        }   
    }

    /// <summary>
    /// Calculates the rectangle of the slider when the value is a float
    /// </summary>
    private void CalculateFloatRect()
    {
        // The filled part uses the mobile rect scaled by the value, while UV width crops the
        // texture to match so it is not stretched.
        CalculatedScreenRect = ScreenMobileRect;
        ScreenUVRect.width = FloatValue;
        CalculatedScreenRect.width *= FloatValue;
    }

    /// <summary>
    /// Calculates the rectangle of the slider when the value is an int
    /// </summary>
    private void CalculateIntRect()
    {
        CalculatedScreenRect = ScreenMobileRect;
        ScreenUVRect.width = IntValue;
        CalculatedScreenRect.width *= IntValue;
    }

    /// <summary>
    /// Draws the textures with a custom UV coordinates
    /// </summary>
    protected override void DrawTexture()
    {
        if (Background != null)
            Graphics.DrawTexture(ScreenMobileRect, Background);

        Graphics.DrawTexture(CalculatedScreenRect, Textures[TextureIndex], ScreenUVRect, 0, 0, 0, 0);
    }

    /// <summary>
    /// For moving the slider while changing the values
    /// </summary>
    protected override void LateUpdate()
    {
        // Dragging only works with exactly one touch and while no exit confirmation is open.
        if (Input.touchCount == 1 && Input.GetMouseButton(0) && IsMouseOverControl() && !Locked && !Level.CurrentLevel.IsExitConfirmationShown)
            DoWork();
    }
}
