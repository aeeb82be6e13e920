using UnityEngine;

/// <summary>
/// Draws the pawn HUD fill of a progress bar while the in-game menu is closed
/// </summary>
public class HUDProgressBar : MonoBehaviour
{
    [SerializeField]
    private ProgressBar progressBarRef;

    //Track whether the HUD bar may be drawn
    private bool Visible = true;

    private void OnGUI()
    {
        //If the progress bar is visible then draw its remaining part
        if (Visible && progressBarRef.Visible && progressBarRef.IsPawnHUDAnimation)
        {
            GUI.depth = (int)progressBarRef.HUDGUIDepth;
            // The group height shrinks as progress grows, clipping the texture from the bottom; at
            // 0.25 progress 75% of the top shows.
            GUI.BeginGroup(new Rect(progressBarRef.PawnHUDRect.x, progressBarRef.PawnHUDRect.y, progressBarRef.PawnHUDRect.width, (1 - Mathf.Clamp01(progressBarRef.GetProgress())) * progressBarRef.PawnHUDRect.height));
            // Drawn at full size inside the group, so the part outside the group is clipped rather
            // than squashed.
            GUI.DrawTexture(new Rect(0, 0, progressBarRef.PawnHUDRect.width, progressBarRef.PawnHUDRect.height), progressBarRef.SelectedHUDTexture);
            GUI.EndGroup();
        }
    }

    /// <summary>
    /// Unity calls this when the object is activated
    /// </summary>
    private void OnEnable()
    {
        // Subscribed on enable and removed on disable, so a disabled bar keeps the visibility it
        // last had.
        InGameMenu.OnGameMenuEnter += Hide;
        InGameMenu.OnGameMenuExit += Show;
    }

    /// <summary>
    /// Unity calls this when the object is disabled
    /// </summary>
    private void OnDisable()
    {
        InGameMenu.OnGameMenuEnter -= Hide;
        InGameMenu.OnGameMenuExit -= Show;
    }

    /// <summary>
    /// Timer bar will show again
    /// Called when the in-game menu is closed
    /// </summary>
    private void Show()
    {
        Visible = true;
    }

    /// <summary>
    /// Timer bar will hide
    /// Called when the in-game menu is opened
    /// </summary>
    private void Hide()
    {
        Visible = false;
    }
}
