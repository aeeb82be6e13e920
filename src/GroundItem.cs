/*
 * Stops the pawn in a standing pose, shows the description and always refuses the use.
 */
using UnityEngine;

public class GroundItem : Item
{
    protected override bool CanWoodyUse(Pawn pawn)
    {
        pawn.AnimController.SwitchToStandAnimation();
        ShowItemTooltip(DescriptionString);
        return false;
    }
}
