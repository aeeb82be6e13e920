/*
 * Stands the pawn still and shows the description, or the primed description once
 * ItemThatChangesTooltip has been tricked; the use is always refused.
 */
using UnityEngine;

public class InspectItem : Item
{
    protected override bool CanWoodyUse(Pawn pawn)
    {
        pawn.AnimController.SwitchToStandAnimation();
        if (ItemThatChangesTooltip == null)
        {
            ShowItemTooltip(DescriptionString); return false;
        }

        if (!ItemThatChangesTooltip.GotTricked)
            ShowItemTooltip(DescriptionString);
        else
            ShowItemTooltip(DescriptionPrimedString);
        return false;
    }
}
