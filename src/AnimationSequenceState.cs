/*
 * Lists the animation sequences as named enum values, numbered from zero in the order they are
 * listed.
 */
using UnityEngine;

public enum AnimationSequenceState
{
    RottweilerUse,
    RottweilerPrimed,
    RottweilerUseTricked,
    MotherUse,
    MotherSecondUse,
    MotherUseTricked,
    RottweilerUseLinkedTricked,
    MotherExtraUse,
    RottweilerExtraAngry,
    RottweilerSurprise,
    MotherRottweilerAngry,
    SupriseLeft,
    SurpriseRight
}
