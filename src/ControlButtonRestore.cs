using UnityEngine;

using NFH.IAP;

/// <summary>
/// Button that serves for navigation through the different windows
/// </summary>
public class ControlButtonRestore : ControlButton
{

    /// <summary>
    /// Frame after the object has been enabled.
    /// </summary>
    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Actually decides what to do with this control
    /// </summary>
    protected override void DoWork()
    {
        // This replaces the whole base behaviour: no confirmation, settings or navigation, only
        // the restore request.
        Purchaser.RestorePurchases();
    }

}
