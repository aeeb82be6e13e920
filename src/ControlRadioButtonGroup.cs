/*
 * Holds the level radio buttons, reloads every button's textures on request and, when one is
 * pressed, unselects all the others; it draws nothing itself.
 */
using UnityEngine;

public class ControlRadioButtonGroup : Control {

    public ControlRadioButton[] RadioButtons;

    internal void LoadTextures()
    {
        foreach (ControlRadioButton button in RadioButtons)
        {
            button.LoadTextures();
        }
    }
    
    internal void RadioButtonPressed(ControlRadioButton controlRadioButton)
    {
        foreach (ControlRadioButton button in RadioButtons)
        {
            // Skipped, since the pressed button has already marked itself selected.
            if (button != controlRadioButton)
                button.Unselect();
        }
        
    }

    protected override void OnGUI() { } // Does nothing so we avoid create a RadioControler Gameobject
}
