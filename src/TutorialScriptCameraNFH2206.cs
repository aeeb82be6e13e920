/*
 * Runs a second tutorial as a per-frame state machine that coordinates the Rottweiler and the
 * Mother. Start adds in-game actions to the dog. Update then freezes Woody while the dog walks,
 * starts the Mother's pillow sequence when the LevelScript reaches action 4, waits for her to
 * progress, and unfreezes the dog after a short delay. When the pillow is tricked, it rewrites
 * both characters' action and animation data. The last step opens all doors, sets the Mother
 * looping on her fourth action with a sleep animation, releases Woody and disables the
 * LevelScript.
 */
using UnityEngine;

public class TutorialScriptCameraNFH2206 : MonoBehaviour {

    public Woody woody;

    public Texture CameraOverlay;
    public Rect CameraOverlayRect;

    public LevelScript LevelScript;

    /// <summary>
    /// DeckChair supplies the final sleep animation; DeckChairThrow receives the pillow get-up
    /// sequence.
    /// </summary>
    public Item DeckChair;
    public Item DeckChairThrow;

    internal Item aux;
    private bool trickDone = false;

    /// <summary>
    /// Guards the rewrite in Hold2 so it runs only on the first frame its conditions hold.
    /// </summary>
    private bool OneTime = false;

    /// <summary>
    /// Doors this script locks and unlocks; End1 opens all four.
    /// </summary>
    public Door LeftSideStair;
    public Door RightSideStair;
    public Door UpTransition;
    public Door DownTransition;

    /// <summary>
    /// Update visits these in the order Start, Moving, Hold, Moving2, Moving3, Hold2, End1, End;
    /// Moving3 is left only through WaitForMotherCall.
    /// </summary>
    protected enum RottweilerState
    {
        Start,
        Moving,
        Moving2,
        Hold2,
        Hold3,
        FloorTricked,
        Hold,
        TableTrick,
        TableTrick2,
        LinkedTrick,
        LinkedTrick2,
        End1,
        End,
        Moving3
    };
    protected RottweilerState State;

    /// <summary>
    /// Three-step Mother animation (get up, hold, throw) that Hold assigns to the throw item.
    /// </summary>
    AnimationState[] MotherGetUp = new AnimationState[3];

    void Start()
    {
        State = RottweilerState.Start;

        GameInfo.Instance.Rottweiler.ActionManager.AddInGameActions(4);

        Helpers.AdjustRectangle(ref CameraOverlayRect);
    }

    private Rottweiler Rottweiler
    {
        get
        {
            return GameInfo.Instance.Rottweiler;
        }
    }

    private Mother Mother
    {
        get
        {
            return GameInfo.Instance.Mother;
        }
    }

    void Update()
    {
        Debug.Log("State - " + State);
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

                // Start only freezes Woody and moves on to Moving on the first frame, whatever the
                // dog is doing.
                woody.Freeze();
                State = RottweilerState.Moving;
             
                break;
            case RottweilerState.Moving:

                if (Rottweiler != null && Rottweiler.ActionManager != null &&
                    Rottweiler.ActionManager.Actions != null)
                {
                    // The dog reaching action 4 ends the first walk: Woody is released, the camera
                    // jumps to him and the LevelScript advances.
                    if (Rottweiler.ActionManager.ActiveActionIndex == 4)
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
                UpTransition.Locked = true;
                DownTransition.Locked = true;
                // Waits for LevelScript index 4, then freezes Woody, gives the throw item the
                // three-step pillow animation and restarts the Mother from her first action.
                if (LevelScript.ActionIndex == 4)
                {

                    woody.Freeze();

                    //Set mother animation to MotherGetUpPillow
                    MotherGetUp[0] = AnimationState.MotherGetUpPillow;
                    MotherGetUp[1] = AnimationState.MotherHoldPillow;
                    MotherGetUp[2] = AnimationState.MotherThrowPillow;
                    DeckChairThrow.MotherUseAnimation = MotherGetUp;
                    GameInfo.Instance.Mother.ActionManager.ActiveActionIndex = 0;
                    GameInfo.Instance.Mother.ActionManager.StartAction(GameInfo.Instance.Mother.ActionManager.Actions[GameInfo.Instance.Mother.ActionManager.ActiveActionIndex]);
                    
                    State = RottweilerState.Moving2;

                }
                break;

            case RottweilerState.Moving2:
                // Both transitions are opened here, and no later state locks them again.
                UpTransition.Locked = false;
                DownTransition.Locked = false;
                if (Mother != null && Mother.ActionManager != null &&
                     Mother.ActionManager.Actions != null)
                {
                    // Hold has just set her index to 0, so this normally passes on the next frame.
                    if (Mother.ActionManager.ActiveActionIndex == 0)
                    {
                        
                        State = RottweilerState.Moving3;
                    }
                }

                break;

            case RottweilerState.Moving3:

                if (Mother != null && Mother.ActionManager != null &&
                    Mother.ActionManager.Actions != null)
                {
                    // Invoke is queued again on every frame while her index stays at 1;
                    // WaitForMotherCall runs CancelInvoke, which drops the remaining queued calls.
                    if (Mother.ActionManager.ActiveActionIndex == 1)
                    {
                        Invoke("WaitForMotherCall", 2.0f);
                    }
                }

                break;
            case RottweilerState.Hold2:
                // On the first frame the dog is on action 2 with a tricked item named Pillows,
                // this removes action 4, clears the trick, stops action 3 from chaining onward and
                // sets DeckChairAux. It also swaps the Mother's animations for her actions 0 and
                // 3.
                if (Rottweiler.ActionManager.ActiveActionIndex == 2 && Rottweiler.ActionManager.Actions[2].Item.name.Equals("Pillows") 
                    && Rottweiler.ActionManager.Actions[2].Item.Tricked && !OneTime)
                {
                    Rottweiler.ActionManager.RemoveActionByIndex(4);
                    OneTime = true;
                    Rottweiler.ActionManager.Actions[2].Item.Tricked = false;
                    Rottweiler.ActionManager.Actions[3].ContinueToNextAfterFinished = false;
                    Rottweiler.DeckChairAux = true;

                    // Action 0 gets eight repeats of the single stand-down animation as its
                    // sequence.
                    Mother.ActionManager.Actions[0].Item.MotherUseAnimation = new AnimationState[8] { AnimationState.MotherStandDownSingle, 
                                                                                                        AnimationState.MotherStandDownSingle,
                                                                                                            AnimationState.MotherStandDownSingle,
                                                                                                                AnimationState.MotherStandDownSingle,
                                                                                                                    AnimationState.MotherStandDownSingle,
                                                                                                                        AnimationState.MotherStandDownSingle,
                                                                                                                            AnimationState.MotherStandDownSingle,
                                                                                                                                AnimationState.MotherStandDownSingle};

                    Mother.ActionManager.Actions[3].Item.MotherUseAnimation = new AnimationState[2] { AnimationState.MotherSitPillow, AnimationState.MotherLook };
                }

                if (Rottweiler != null && Rottweiler.ActionManager != null &&
                    Rottweiler.ActionManager.Actions != null)
                {
                    // Exits to End1 once the dog's active index reaches 4; this check runs on
                    // every Hold2 frame, including the one that did the rewrite.
                    if (Rottweiler.ActionManager.ActiveActionIndex == 4)
                    {
                        State = RottweilerState.End1;
                    }
                }
                break;

            case RottweilerState.End1:
                LeftSideStair.Locked = false;
                RightSideStair.Locked = false;
                UpTransition.Locked = false;
                DownTransition.Locked = false;

                // Starts the Mother on action 3 and loops from there; ForceMotherSleep then plays
                // the deck chair's second-use animation on her.
                Mother.ActionManager.ActiveActionIndex = 3;
                Mother.ActionManager.StartAction(Mother.ActionManager.Actions[3]);
                Mother.ActionManager.LoopFromSelectedIndex = true;

                ForceMotherSleep();


                woody.UnFreeze();

                // The LevelScript is disabled at once, while this component stays active and idles
                // in End.
                LevelScript.gameObject.SetActive(false);

                State = RottweilerState.End;
                break;

            case RottweilerState.End:
                //Dont do nothing
                break;
        }
    }

    /// <summary>
    /// Fires 2 seconds after the Mother reaches action 1. It unfreezes the dog's routine, cancels
    /// every pending Invoke on this component, including the copies queued by Moving3, and moves to
    /// Hold2.
    /// </summary>
    private void WaitForMotherCall()
    {
        GameInfo.Instance.Rottweiler.ActionManager.Unfreeze(true, true, 1);
        CancelInvoke();
        State = RottweilerState.Hold2;
    }

    /// <summary>
    /// The camera follows the dog in Moving, Moving2, Moving3 and Hold2, and snaps to Woody on the
    /// End1 frame.
    /// </summary>
    void LateUpdate()
    {
        switch (State)
        {
            case RottweilerState.Moving:
                GameInfo.Instance.GameCamera.SnapToRottweilerImmediate();
                break;
            case RottweilerState.Moving2:
                GameInfo.Instance.GameCamera.SnapToRottweilerImmediate();
                break;
            case RottweilerState.Moving3:
                GameInfo.Instance.GameCamera.SnapToRottweilerImmediate();
                break;
            case RottweilerState.Hold2:
                GameInfo.Instance.GameCamera.SnapToRottweilerImmediate();
                break;
            case RottweilerState.End1:
                GameInfo.Instance.GameCamera.SnapToWoodyImmediate();
                break;
            default:
                break;
        }
    }

    void OnGUI()
    {
        if (Event.current.type != EventType.Repaint)
        {
            return;
        }
        Helpers.SetGUIDepth(GUIDepth.ConfirmMessage);
    }

    public bool IsFollowingRottweiler()
    {
        return State == RottweilerState.LinkedTrick || State == RottweilerState.FloorTricked;
    }

    /// <summary>
    /// Uses the deck chair's second-use sequence as the Mother's sleep animation.
    /// </summary>
    private void ForceMotherSleep()
    {
        GameInfo.Instance.Mother.AnimController.PlayAnimationSequence(DeckChair.GetMotherSecondUseAnimation());
    }

    void OnEnable()
    {
        LevelScript.OnCompleteCurrentAction += UnlockTransitions;
    }

    void OnDisable()
    {
        LevelScript.OnCompleteCurrentAction -= UnlockTransitions;
    }

    /// <summary>
    /// In Hold, a completed LevelScript action reopens both transitions; Hold locks them again on
    /// its next frame unless the state has moved on.
    /// </summary>
    private void UnlockTransitions()
    {
        switch (State)
        {
            case RottweilerState.Hold:
                UpTransition.Locked = false;
                DownTransition.Locked = false;
                break;

            default:
                break;

        }
    }

}
