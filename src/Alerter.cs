/*
 * An alerter item that sleeps on a looping animation and wakes when it sees Woody in its zone.
 * After AlerterDelay seconds it tells the Rottweiler, and it also tells Woody if he is still
 * visible. Start registers it with its Zone and with GameInfo. Update decides when to notice
 * Woody, and WakeUp switches to the alert animation. Each time a sequence ends,
 * OnAnimationSequenceCompleted moves it between alerted, awake and asleep, held in Alert and
 * Awake, while the Rottweiler hooks interrupt that cycle.
 */
using System.Collections;
using UnityEngine;

public class Alerter : Item {
    public ItemAnimationState[] SleepSequence;
    public ItemAnimationState AlertSequenceStart;
    public ItemAnimationState AlertLeft;
    public ItemAnimationState AlertRight;
    public ItemAnimationState[] WakeSequence;
    public ItemAnimationState[] PoorSequence;
    public ItemAnimationState[] PoorSequenceSkates;
    public string BubbleIconMadPath;
    internal Texture BubbleIconMad;
    public float AlerterDelay = 1.0f;
    /// <summary>
    /// Seconds counted down in Update once CanStart is set; reaching zero wakes the alerter with
    /// TriggeredByWoody false, and a value of zero or less leaves this off.
    /// </summary>
    public float AlertOnStartTimer;

    internal bool CanStart;
    protected bool Alert;
    protected bool Awake;
    private bool TriggeredByWoody;
    public bool CanSleepNow;
    /// <summary>
    /// 0 plays only the facing loop and 1 plays AlertSequenceStart first; it keeps its last value,
    /// so the timer wake uses whatever an earlier Woody notice set, or 0 if there was none.
    /// </summary>
    private int AnimationType;


    protected override void Start() {
        base.Start();
        BubbleIconMad = Resources.Load(GetBaseIconPath() + BubbleIconMadPath) as Texture;
        Zone.Alerter = this;
        GameInfo.Instance.Alerter = this;
        Awake = false;
        AnimController.PlayAnimationSequence(SleepSequence, OnAnimationSequenceCompleted);
    }

    protected override void Update() {
        base.Update();
        // Woody visible and moving gives the full alert with its start frame; the next branch
        // covers Woody standing still in the zone once the alerter is already awake, and that
        // branch skips the sneaking test.
        if (CanSeeWoody() && Woody.Velocity.sqrMagnitude > 0f && !Alert) {
            AnimationType = 1;
            TriggeredByWoody = true;
            OnNoticeWoody();
        } else if (Zone == Woody.Zone && !Woody.IsPassingDoor() && !Alert && Awake
            && Woody.Velocity.sqrMagnitude == 0 && !Woody.Hiding) {
            AnimationType = 0;
            TriggeredByWoody = true;// deve ser TRUE para evitar o problema do Alerter acordar rapido demais (rapido demais = quando Woody entra por porta)
            OnNoticeWoody();
        }
        // Runs after the notice branches, and those set Alert, so a notice made this frame keeps
        // TriggeredByWoody.
        if (!CanSeeWoody() && !Alert) {
            TriggeredByWoody = false;
        }
        if (CanStart && AlertOnStartTimer > 0f) {
            AlertOnStartTimer -= Time.deltaTime;
            if (AlertOnStartTimer <= 0) {
                TriggeredByWoody = false;
                OnNoticeWoody();
            }
        }
    }

    /// <summary>
    /// A sneaking Woody is only seen once the alerter is awake.
    /// </summary>
    private bool CanSeeWoody() {
        return Zone == Woody.Zone && !Woody.IsPassingDoor() && !Woody.Hiding && (!Woody.IsSneaking() || Awake);
    }

    internal void OnNoticeWoody() {
        WakeUp();
        StartCoroutine(CoRoutineWoodySeeAlerter());
    }

    internal IEnumerator CoRoutineWoodySeeAlerter() {
        // Visibility is checked again after the delay, so a Woody who hid, left or went through a
        // door meanwhile is not reported.
        yield return new WaitForSeconds(AlerterDelay);
        if (CanSeeWoody()) {
            Woody.SeeAlerter(this);
        }
    }

    internal void WakeUp() {
        // The coroutine reads TriggeredByWoody when its delay ends, not at this call.
        StartCoroutine(CoRoutineRottweilerHearAlerter());
        Awake = true;
        Alert = true;
        if (AnimationType == 1) {
            AnimController.PlayAnimationSequence(GetAlertSequence(), OnAnimationSequenceCompleted);
        } else if (AnimationType == 0) {
            AnimController.PlayAnimationSequence(GetAlertSequenceRepeat(), OnAnimationSequenceCompleted);
        }
    }

    IEnumerator CoRoutineRottweilerHearAlerter() {
        yield return new WaitForSeconds(AlerterDelay);
        Rottweiler.HearAlerter(this, TriggeredByWoody);
    }




    internal void OnRottweilerEnter() {
        Awake = true;
        // No completion callback is passed here, unlike the other sequences.
        AnimController.PlayAnimationSequence(PoorSequence);
    }

    internal void OnRottweilerLeave() {
        if (Awake) {
            AnimController.PlayAnimationSequence(WakeSequence, OnAnimationSequenceCompleted);
            // Clearing Alert makes the end of WakeSequence fall into the Awake branch, which
            // decides whether to go back to sleep.
            Alert = false;
        }
    }

    internal override bool OnAnimationSequenceCompleted() {
        // Each finished sequence chooses the next one: while alerted it keeps facing Woody as long
        // as he stays uncovered in the zone, otherwise it drops to awake; awake goes to sleep only
        // when the Rottweiler is in another zone and Woody is not visible, otherwise nothing new
        // starts; asleep replays SleepSequence once if CanSleepNow is set.
        if (Alert) {
            //Verify to see if Woody is close to alerter...
            if (Woody.Zone == Zone && !Woody.Hiding && !Woody.IsPassingDoor())
                AnimController.PlayAnimationSequence(GetAlertSequenceRepeat(), OnAnimationSequenceCompleted);
            else {
                Alert = false;
                AnimController.PlayAnimationSequence(WakeSequence, OnAnimationSequenceCompleted);
            }
        }
        else if (Awake) {
            if (Rottweiler.Zone != Zone && !CanSeeWoody()) {
                Awake = false;
                Alert = false;
                AnimController.PlayAnimationSequence(SleepSequence, OnAnimationSequenceCompleted);
            }
        } else if (CanSleepNow) {
            CanSleepNow = false;
            AnimController.PlayAnimationSequence(SleepSequence, OnAnimationSequenceCompleted);
        }
        return base.OnAnimationSequenceCompleted();
    }

    private ItemAnimationState[] GetAlertSequence() {
        // Faces Woody by x: Woody at x 2 with the alerter at x 5 gives the left loop, and equal x
        // picks the right one.
        if (Woody.transform.position.x < transform.position.x)
            return new ItemAnimationState[] { AlertSequenceStart, AlertLeft, AlertLeft };
        return new ItemAnimationState[] { AlertSequenceStart, AlertRight, AlertRight };
    }

    private ItemAnimationState[] GetAlertSequenceRepeat() {
        if (Woody.transform.position.x < transform.position.x)
            return new ItemAnimationState[] { AlertLeft, AlertLeft };
        return new ItemAnimationState[] { AlertRight, AlertRight };
    }

    internal override void OnTrickDone(Rottweiler rt) {
    }

    internal void WakeAnimation() {
        AnimController.PlayAnimationSequence(PoorSequenceSkates, OnAnimationSequenceCompleted);
        // Lets the next completion while not awake replay SleepSequence once.
        CanSleepNow = true;
    }


}
