/*
 * Carries several one-animation effects for the rottweiler's cliff and bench animations. It pulls
 * the dog down during the cliff jump and hides the bull, the boat and the parrot crap at set
 * points. It also switches the cigar box exit offsets when the box's trick state changes, and
 * picks the mother's draw depth from what the dog is using. The flags set in PlayAnimation are
 * mostly undone on the next PlayAnimation call, so their effect lasts until the following
 * animation starts.
 */
using UnityEngine;

public class ParrotLedgeJumpBehavior : ActorBehavior
{
    public Rottweiler Rottweiler;
    public Vector3 Acceleration;
    public Item CigarBox;
    public Item Bull;
    public bool OneTime;
    public bool SecondTime;
    public bool BullAux;
    public Item ParrotCrap;
    public Item Boat;
    public Item BoatCoins;
    public bool BoatTricked;

    public Item ParrotLedge;

    public Item SleepBench;

    public string CurrentAnim;

    protected bool IsInJumpAnimation;
    public AnimationState LedgeJumpAnimation = AnimationState.CliffJump;
    public int StartFallIndex = 13;

    /// <summary>
    /// Its effects depend on the order of the blocks below: pending restores run first, then the
    /// new animation is matched.
    /// </summary>
    internal override void PlayAnimation(string currentAnimation)
    {
        base.PlayAnimation(currentAnimation);
        this.IsInJumpAnimation = (currentAnimation == this.LedgeJumpAnimation.ToString());
        CurrentAnim = currentAnimation;
        // BullAux is set at BenchCrash below, so the bull comes back when the animation after
        // BenchCrash starts.
        if (BullAux)
        {
            BullAux = false;
            Bull.SetObjectHidden(false);
        }

        // OneTime and SecondTime make each branch run once per change of CigarBox.Tricked. For
        // example, once the box becomes tricked the tricked offsets are written, and they are
        // written again only after it has been untricked in between.
        if (CigarBox.Tricked && !OneTime)
        {
            OneTime = true;
            SecondTime = false;
            CigarBox.RottweilerUseExitDelta.x = -.4f;
            CigarBox.RottweilerUseExitDelta.y = 0f;
            CigarBox.RottweilerUseItemExitDelta.x = .8f;
            CigarBox.RottweilerUseItemExitDelta.y = -.2f;
        }
        if (!CigarBox.Tricked && !SecondTime)
        {
            SecondTime = true;
            OneTime = false;
            CigarBox.RottweilerUseExitDelta.x = 0f;
            CigarBox.RottweilerUseExitDelta.y = -.2f;
            CigarBox.RottweilerUseItemExitDelta.x = 0f;
            CigarBox.RottweilerUseItemExitDelta.y = 0f;
        }
        // BoatTricked is cleared at the start of every call, so it stays true only from a
        // qualifying CliffBoatCrash until the next animation.
        if (BoatTricked)
        {
            BoatTricked = false;
        }
        if (currentAnimation == AnimationState.BenchCrash.ToString())
        {
            Bull.SetObjectHidden(true);
            BullAux = true;
        }
        else if (currentAnimation == AnimationState.CliffBoatCrash.ToString())
        {
            // Boat is deactivated on every CliffBoatCrash, tricked or not, and nothing in this
            // class activates it again.
            this.Boat.gameObject.SetActive(false);
        }
        if (Boat.Tricked && ParrotLedge.Tricked && currentAnimation == AnimationState.CliffBoatCrash.ToString())
        {
            BoatTricked = true;

        }
        // Mother is checked for null because not every level sets it. The same zone and item test
        // runs in Update every frame with Woody as its depth, so the choice made here holds only
        // until the next Update.
        if (GameInfo.Instance.Mother != null)
        {
            if (GameInfo.Instance.Rottweiler.Zone == GameInfo.Instance.Mother.Zone && GameInfo.Instance.Rottweiler.ActionManager.CurrentAction != null && (GameInfo.Instance.Rottweiler.ActionManager.CurrentAction.Item == SleepBench || GameInfo.Instance.Rottweiler.ActionManager.CurrentAction.Item == CigarBox))
            {
                GameInfo.Instance.Mother.AnimController.AnimationGUIDepth = GUIDepth.Rottweiler;
            }
            else
            {
                GameInfo.Instance.Mother.AnimController.AnimationGUIDepth = GUIDepth.Alerters;
            }
        }
    }

    internal override void OnAdvanceFrame(int frameIndex)
    {
        base.OnAdvanceFrame(frameIndex);
        if (this.IsInJumpAnimation && frameIndex >= this.StartFallIndex)
        {
            // Same fixed target as ParrotLedgeFallBehavior, (5.7, -4.25, -0.05), reached at most
            // Acceleration.magnitude * Time.deltaTime per call.
            this.Rottweiler.transform.position = Vector3.MoveTowards(this.Rottweiler.transform.position, new Vector3(5.7f, -3.6f, -0.05f) + Vector3.up * -0.65f, Acceleration.magnitude * Time.deltaTime);
        }
        // Frame 5 of CliffCrash removes the crap that ParrotLedgeBehavior shows when the ledge is
        // tricked.
        if (CurrentAnim == AnimationState.CliffCrash.ToString() && frameIndex == 5)
        {
            ParrotCrap.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The y component is scaled by Screen.height / 987 once at start; on a 1974-pixel-high screen
    /// y doubles, which raises Acceleration.magnitude and the jump speed.
    /// </summary>
    private void Start()
    {
        Vector3 acc = Acceleration;
        acc.y = Screen.height * acc.y / 987f;
        Acceleration = acc;
    }

    private void Update()
    {
        if (GameInfo.Instance.Mother != null)
        {
            if (GameInfo.Instance.Rottweiler.Zone == GameInfo.Instance.Mother.Zone && GameInfo.Instance.Rottweiler.ActionManager.CurrentAction != null && (GameInfo.Instance.Rottweiler.ActionManager.CurrentAction.Item == SleepBench || GameInfo.Instance.Rottweiler.ActionManager.CurrentAction.Item == CigarBox))
            {
                GameInfo.Instance.Mother.AnimController.AnimationGUIDepth = GUIDepth.Woody;
            }
            else
            {
                GameInfo.Instance.Mother.AnimController.AnimationGUIDepth = GUIDepth.Alerters;
            }
        }
    }
}
