/*
 * Scripts a tutorial level as a per-frame state machine over the Rottweiler's routine. Update
 * watches the dog's velocity, its ActionManager's active index and the LevelScript's action index.
 * At each step it locks or unlocks stairs and transitions, freezes or releases Woody, edits the
 * dog's action list and advances State. In the middle steps a move-only action is inserted or
 * removed at fixed indices to stage the water puddle, buffet and deck rail tricks. LateUpdate
 * keeps the camera on the dog in the watching states, and the LevelScript's completion event
 * reopens the up transition in some states. Once the game ends or the script finishes, it disables
 * itself and the LevelScript after a delay.
 */
using UnityEngine;

public class TutorialScriptCameraNFH2 : MonoBehaviour {

    /// <summary>
    /// Level objects whose Tricked flags drive the state changes; the puddle's priming, use-once
    /// and offset values are also changed along the way.
    /// </summary>
    public TrickItem WaterPuddle;
    public TrickItem Buffet;
    public TrickItem DeckRail;

    public Woody woody;

    public Texture CameraOverlay;
    public Rect CameraOverlayRect;

    public LevelScript LevelScript;

    internal Item aux;
    private bool trickDone = false;

    /// <summary>
    /// Doors this script locks and unlocks directly; most states rewrite their Locked flags every
    /// frame, so changes made elsewhere do not last while those states run.
    /// </summary>
    public Door LeftSideStair;
    public Door RightSideStair;
    public Door UpTransition;
    public Door DownTransition;

    /// <summary>
    /// Update walks these in the order Start, Moving, Hold, Hold2, Moving2, Hold3, Hold4,
    /// TableTrick, TableTrick2, LinkedTrick, LinkedTrick2, End1, End.
    /// </summary>
    protected enum RottweilerState
    {
        Start,
        Moving,
        Moving2,
        Hold2,
        Hold3,
        Hold4,
        FloorTricked,
        Hold,
        TableTrick,
        TableTrick2,
        LinkedTrick,
        LinkedTrick2,
        End1,
        End
    };
    protected RottweilerState State;

    /// <summary>
    /// The up transition starts open and the down one closed; the Start state then locks both side
    /// stairs on every frame until the dog first moves.
    /// </summary>
    void Start()
    {
        State = RottweilerState.Start;

        Helpers.AdjustRectangle(ref CameraOverlayRect);

        UpTransition.Locked =  false;
        DownTransition.Locked = true;
    }

    /// <summary>
    /// Read from GameInfo on every access rather than cached.
    /// </summary>
    private Rottweiler Rottweiler
    {
        get
        {
            return GameInfo.Instance.Rottweiler;
        }
    }

    bool OneTimeInvoke = false;

    void Update()
    {
        // A game ending or ended jumps straight to End and skips End1, so the closing unlocks and
        // puddle changes are not applied in that case.
        if (State != RottweilerState.End)
        {
            //If the game ends for some reason, the state is always set to End
            if (GameInfo.Instance.GameEnding || GameInfo.Instance.GameEnded)
            {
                State = RottweilerState.End;
            }
        }

        switch (State)
        {
            case RottweilerState.Start:
                LeftSideStair.Locked = true;
                RightSideStair.Locked = true;

                // Leaving Start points the puddle's final offset normal to -0.6 on x and freezes
                // Woody while the camera follows the dog.
                if (Rottweiler.Velocity.magnitude > 0.0f)
                {
                    WaterPuddle.FinalDeltaLocationNormal.x = -0.6f;
                    woody.Freeze();
                    State = RottweilerState.Moving;
                }
                break;
            case RottweilerState.Moving:
                
                if (Rottweiler != null && Rottweiler.ActionManager != null &&
                    Rottweiler.ActionManager.Actions != null)
                {
                    // Index 5 of the dog's routine marks the end of the first walk; Woody is
                    // released, the camera jumps back to him and the LevelScript advances.
                    if (Rottweiler.ActionManager.ActiveActionIndex == 5)
                    {
                        woody.UnFreeze();
                        //Snap to camera
                        GameInfo.Instance.GameCamera.SnapToWoodyImmediate();

                        LevelScript.CompleteCurrentAction();

                        State = RottweilerState.Hold;
                    }
                }
                break;
            case RottweilerState.Hold:
                LeftSideStair.Locked = true;
                RightSideStair.Locked = false;
                UpTransition.Locked = true;
                // Once the puddle is tricked, the action at index 5 is removed, and RemoveAction
                // resets the active index to 0; it is then forced to 1 so the dog resumes from its
                // second action.
                if (WaterPuddle.Tricked)
                {
                    RemoveAction(5);

                    WaterPuddle.RottweilerPrimeExitDelta.x = 0.0f;

                    Rottweiler.ActionManager.ActiveActionIndex = 1;

                    State = RottweilerState.Hold2;
                }
                break;
            case RottweilerState.Hold2:
                // Waits until the dog moves again while the LevelScript sits at action index 5.
                if (WaterPuddle.Tricked && Rottweiler.Velocity.magnitude > 0.0f && LevelScript.ActionIndex == 5)
                {
                    State = RottweilerState.Moving2;
                }
                break;
            case RottweilerState.Moving2:
                LeftSideStair.Locked = true;
                RightSideStair.Locked = true;
                // When the dog reaches action 2, a move-only action is inserted at index 5, which
                // shifts the old index 5 and every later action up by one.
                if (Rottweiler.Velocity.magnitude > 0.0f && Rottweiler.ActionManager.ActiveActionIndex == 2)
                {
                    woody.Freeze();

                    AddAction(5);

                    State = RottweilerState.Hold3;
                }
                break;
            case RottweilerState.Hold3:
                if (Rottweiler.Velocity.magnitude > 0.0f && Rottweiler.ActionManager.ActiveActionIndex == 3)
                {
                    WaterPuddle.Primed = false;

                    State = RottweilerState.Hold4;
                }
                break;
            case RottweilerState.Hold4:

                if (Rottweiler != null && Rottweiler.ActionManager != null &&
                    Rottweiler.ActionManager.Actions != null)
                {
                    if (Rottweiler.ActionManager.ActiveActionIndex == 5)
                    {
                        Rottweiler.ActionManager.ActiveActionIndex = -1;

                        woody.UnFreeze();
                        //Snap to camera
                        GameInfo.Instance.GameCamera.SnapToWoodyImmediate();

                        LevelScript.CompleteCurrentAction();

                        State = RottweilerState.TableTrick;
                    }
                }

                break;

            case RottweilerState.TableTrick:
                LeftSideStair.Locked = false;
                RightSideStair.Locked = true;
                UpTransition.Locked = true;
                DownTransition.Locked = false;
                // Needs the buffet tricked, the dog moving and the LevelScript at index 10. The
                // move action at 5 is removed (active index back to 0) and a new one is inserted
                // at index 2.
                if (Buffet.Tricked && Rottweiler.Velocity.magnitude > 0.0f && LevelScript.ActionIndex == 10)
                {


                    RemoveAction(5);

                    woody.Freeze();

                    AddAction(2);

                 

                    State = RottweilerState.TableTrick2;

                }
                break;
            case RottweilerState.TableTrick2:
                LeftSideStair.Locked = false;
                RightSideStair.Locked = false;
                UpTransition.Locked = false;
                if (Rottweiler.ActionManager.ActiveActionIndex == 2)
                {
                    woody.UnFreeze();

                    // The puddle is made reusable and primed again so it can take part in the
                    // linked trick.
                    WaterPuddle.UseOnce = false;
                    WaterPuddle.Primed = true;

                    //Snap to camera
                    GameInfo.Instance.GameCamera.SnapToWoodyImmediate();

                    LevelScript.CompleteCurrentAction();


                    State = RottweilerState.LinkedTrick;
                }
                break;

            case RottweilerState.LinkedTrick:
                LeftSideStair.Locked = true;
                RightSideStair.Locked = false;
                UpTransition.Locked = true;
                // Needs both the puddle and the rail tricked with the LevelScript at 15; the
                // puddle goes back to single use and the move action at 2 is removed.
                if (WaterPuddle.Tricked && DeckRail.Tricked && Rottweiler.Velocity.magnitude > 0.0f && LevelScript.ActionIndex == 15)
                {                   
                    woody.Freeze();
                    WaterPuddle.UseOnce = true;
                    RemoveAction(2);
                    // RemoveAction has just set the index to 0; overwriting it with -1 means
                    // LinkedTrick2 waits until the dog's routine sets it back to 0.
                    Rottweiler.ActionManager.ActiveActionIndex = -1;

                    State = RottweilerState.LinkedTrick2;
                }
                break;
            case RottweilerState.LinkedTrick2:
                UpTransition.Locked = false;
                if (Rottweiler.ActionManager.ActiveActionIndex == 0)
                {
                    State = RottweilerState.End1;
                }
                break;
            // Runs for a single frame. It opens every door, releases Woody, primes the puddle and
            // mirrors its offsets by negating DeltaLocation and the x of its final normal, so the
            // -0.6 set when leaving Start becomes 0.6.
            case RottweilerState.End1:
                LeftSideStair.Locked = false;
                RightSideStair.Locked = false;
                UpTransition.Locked = false;
                DownTransition.Locked = false;
                woody.UnFreeze();

                WaterPuddle.Primed = true;

                WaterPuddle.DeltaLocation = -WaterPuddle.DeltaLocation;
                WaterPuddle.FinalDeltaLocationNormal.x = -WaterPuddle.FinalDeltaLocationNormal.x;

                LevelScript.CompleteCurrentAction();

                State = RottweilerState.End;
                break;

            case RottweilerState.End:
                // OneTimeInvoke keeps Update from scheduling EndMessageDelay again every frame;
                // the call fires 35 seconds later.
                if (!OneTimeInvoke)
                {
                    Invoke("EndMessageDelay", 35);
                    OneTimeInvoke = true;
                }
                
                //Dont do nothing
                break;
        }
    }

    /// <summary>
    /// Builds a new action array with a blank RoutineActionUse inserted before position index, or
    /// appended when index equals the length. With 7 actions and index 5, the result has 8: the new
    /// one at 5 and the old fifth-index action at 6. The new action is move-only, unlocks nothing,
    /// freezes after completion and uses the zone of the previous action's item. Index therefore
    /// has to be between 1 and the array length, and actions[index - 1] needs an Item.
    /// </summary>
    internal void AddAction(int index)
    {
        System.Collections.Generic.List<RoutineActionUse> actions = new System.Collections.Generic.List<RoutineActionUse>();

        for (int i = 0; i < Rottweiler.ActionManager.Actions.Length; i++)
        {
            if (i != index)
            {
                actions.Add(Rottweiler.ActionManager.Actions[i]);
            }
            else
            {
                actions.Add(new RoutineActionUse());
                actions.Add(Rottweiler.ActionManager.Actions[i]);
            }
        }

        if (index == Rottweiler.ActionManager.Actions.Length)
        {
            actions.Add(new RoutineActionUse());
        }

        actions[index].Item = null;
        actions[index].DoorsToUnlock = new Door[0];
        actions[index].ItemsToUnlock = new Item[0];
        actions[index].MaximumPawnDistanceToAction = 0.0f;
        actions[index].MoveOnly = true;
        actions[index].MoveZone = actions[index - 1].Item.Zone;
        actions[index].FreezeAfterCompletion = true;
        actions[index].MoveLocation.x = 1.0f;

        Rottweiler.ActionManager.Actions = actions.ToArray();
    }

    /// <summary>
    /// Copies every action except the one at index, so an out-of-range index leaves the contents
    /// unchanged. The active index is always reset to 0, and callers overwrite it when they need
    /// another value.
    /// </summary>
    internal void RemoveAction(int index)
    {
        System.Collections.Generic.List<RoutineActionUse> actions = new System.Collections.Generic.List<RoutineActionUse>();

        for (int i = 0; i < Rottweiler.ActionManager.Actions.Length; i++)
        {
            if (i != index)
            {
                actions.Add(Rottweiler.ActionManager.Actions[i]);
            }
        }

        Rottweiler.ActionManager.Actions = actions.ToArray();
        Rottweiler.ActionManager.ActiveActionIndex = 0;
    }


    /// <summary>
    /// The states snapped here are the same set IsFollowingRottweiler reports, so the two lists
    /// have to change together.
    /// </summary>
    void LateUpdate()
    {
        switch (State)
        {
            case RottweilerState.Moving:
                GameInfo.Instance.GameCamera.SnapToRottweilerImmediate();
                break;
            case RottweilerState.Hold3:
                GameInfo.Instance.GameCamera.SnapToRottweilerImmediate();
                break;
            case RottweilerState.Hold4:
                GameInfo.Instance.GameCamera.SnapToRottweilerImmediate();
                break;
            case RottweilerState.TableTrick2:
                GameInfo.Instance.GameCamera.SnapToRottweilerImmediate();
                break;
            case RottweilerState.LinkedTrick2:
                GameInfo.Instance.GameCamera.SnapToRottweilerImmediate();
                break;
            default:
                break;
        }
    }

    void OnGUI()
    {
        // Only the Repaint pass sets the GUI depth; every other event pass returns early.
        if (Event.current.type != EventType.Repaint)
        {
            return;
        }
        Helpers.SetGUIDepth(GUIDepth.ConfirmMessage);
    }

    public bool IsFollowingRottweiler()
    {
        return State == RottweilerState.Moving || State == RottweilerState.Hold3 || State == RottweilerState.Hold4 || State == RottweilerState.TableTrick2 || State == RottweilerState.LinkedTrick2;
    }

    /// <summary>
    /// Deactivating this object also runs OnDisable, which unsubscribes from the LevelScript event.
    /// </summary>
    private void EndMessageDelay()
    {

        LevelScript.gameObject.SetActive(false);
        this.gameObject.SetActive(false);

    }   

    /// <summary>
    /// Subscribe and unsubscribe are paired so the handler does not outlive the enabled component.
    /// </summary>
    void OnEnable()
    {
        LevelScript.OnCompleteCurrentAction += UnlockTransitions;
    }

    void OnDisable()
    {
        LevelScript.OnCompleteCurrentAction -= UnlockTransitions;
    }
  
    /// <summary>
    /// Reacts to the LevelScript completing an action. In Hold2, TableTrick and LinkedTrick it
    /// opens the up transition, but TableTrick and LinkedTrick lock it again on every Update for as
    /// long as they last.
    /// </summary>
    private void UnlockTransitions()
    {
        switch (State)
        {
            case RottweilerState.Hold2:
                UpTransition.Locked = false;
                break;
            case RottweilerState.TableTrick:
                UpTransition.Locked = false;
                break;

            case RottweilerState.LinkedTrick:
                UpTransition.Locked = false;
               
                break;
            default:
                break;

        }
    }

}
