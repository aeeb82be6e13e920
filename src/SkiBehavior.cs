/*
 * Enables itself on a ski animation and moves the Rottweiler from StartX rightward, then back. It
 * stops and restores the starting position on a return animation or once the Rottweiler passes
 * StartX again. Nail-variant animations toggle SkiiAux and move the Rottweiler through flags that
 * take effect on later PlayAnimation calls.
 */
using UnityEngine;

public class SkiBehavior : ActorBehavior {
    public Item Skii;
    public Item SkiiAux;
    private Vector3 Velocity;
    private Vector3 OriginalPosition;
    private Rottweiler Rottweiler;

    public AnimationState SkiNormal = AnimationState.Ski;
    public AnimationState SkiTricked = AnimationState.SkiNail;
    public AnimationState SkiReturn = AnimationState.SkiHandleReturn;
    public AnimationState SkiReturnNail = AnimationState.SkiHandleReturnNail;
    /// <summary>
    /// At 2.4 units per second, the 17.5 units from StartX to EndX take about 7.3 seconds each way.
    /// </summary>
    protected float StartX = -10.5f;
    protected float EndX = 7f;
    protected Vector3 RightVelocity = new Vector3(2.4f, 0, 0);
    protected Vector3 LeftVelocity = new Vector3(-2.4f, 0, 0);

    private Vector3 RottPosAux = new Vector3(-5.745195f, -1.984f, -0.01f);
    private bool SkiAux;
    private bool SkiAux1;
    private bool SkyNail;

    internal override void PlayAnimation(string currentAnimation)
    {
        base.PlayAnimation(currentAnimation);
        if (currentAnimation == SkiNormal.ToString() || currentAnimation == SkiTricked.ToString())
        {
            StartBehavior();
        }
        else if (currentAnimation == SkiReturn.ToString() || currentAnimation == SkiReturnNail.ToString())
        {
            StopBehavior();
        }

        // These flags are checked before the current animation sets them, so each one acts on a
        // later call. SkiStartNail sets SkiAux and SkyNail, and the next call shows SkiiAux. If
        // that next animation is FixMid, SkiAux1 is set, and the call after it moves the
        // Rottweiler to RottPosAux and hides SkiiAux.
        if (SkiAux1)
        {
            SkiAux1 = false;
            Rottweiler.transform.position = RottPosAux;
            SkiiAux.gameObject.SetActive(false);
        }

        if (SkyNail)
        {
            SkyNail = false;
            SkiiAux.gameObject.SetActive(true);
        }

        if (currentAnimation == AnimationState.SkiStartNail.ToString())
        {
            SkiAux = true;
        }
        if (currentAnimation == AnimationState.FixMid.ToString() && SkiAux)
        {
            SkiAux = false;
            SkiAux1 = true;
        }
        if (currentAnimation == AnimationState.SkiStartNail.ToString())
        {
            SkyNail = true;
        }
    }

    private void StopBehavior()
    {
        // Disabling the component stops Update; the Rottweiler is put back where it was when
        // StartBehavior ran.
        this.enabled = false;
        Rottweiler.transform.position = OriginalPosition;

       
    }

    private void StartBehavior()
    {
        this.enabled = true;
        // OriginalPosition is captured here, so StopBehavior restores the position from the start
        // of the last ski run.
        Rottweiler = GameInfo.Instance.Rottweiler;
        OriginalPosition = Rottweiler.transform.position;
        Rottweiler.transform.position = new Vector3(StartX, Rottweiler.transform.position.y, Rottweiler.transform.position.z);
        Velocity = RightVelocity;
        
    }
    private void Update()
    {
        Rottweiler.transform.position += Velocity * Time.deltaTime;
        // Crossing EndX reverses the direction once. Dropping below StartX ends the run, which is
        // only possible after the reversal because the run starts exactly at StartX.
        if (Rottweiler.transform.position.x > EndX)
        {
            Velocity = LeftVelocity;
        }
        else if(Rottweiler.transform.position.x < StartX)
        {
            StopBehavior();
        }
    }

}
