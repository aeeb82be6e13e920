/*
 * Represents an interactive scene object that the player pawn (Woody) and the scripted pawns
 * (Rottweiler, Olga, Mother) use, prime, trick and fix. Use(pawn) dispatches on the pawn's type.
 * Woody goes through WoodyUse and CanWoodyUse, a long first-match chain that may prime, start a
 * dexterity step, show a tooltip or refuse, and then through PreUse or UseItem. The other pawns
 * get animation sequences picked from the Tricked and Primed state. Shared flags such as Primed,
 * Tricked, GotTricked, AlreadyTricked, Used and DeltaLocation tie priming, scoring (OnTrickDone),
 * fixing (Fix) and tooltip text together, and many special cases key on the GameObject name. Start
 * must run first, because it caches the pawns, the animation controller, the collider and the
 * icons that nearly every other method reads.
 */
using UnityEngine;
using System;

public class Item : Actor {
    /// <summary>
    /// Prefix joined with the icon-name fields for Resources.Load; a MouseOverIconName of "Hand"
    /// loads "Textures/GUI/cursor/Hand", and an empty name skips loading and leaves MouseOverIcon
    /// as it was.
    /// </summary>
    private static readonly string MouseOverBasePath = "Textures/GUI/cursor/";

    /// <summary>
    /// WoodyUse clears this at the start of every attempt, and CanWoodyUse sets it on the refusal
    /// branches where Woody offered the wrong inventory or a wrong item, so it describes only the
    /// latest attempt.
    /// </summary>
    public bool WrongTrick;

    /// <summary>
    /// Per-item defaults for pawn animation states; each instance can override them in the
    /// Inspector.
    /// </summary>
    public AnimationState TakeAnimation = AnimationState.TakeInventory;
    public AnimationState SurpriseFarRight = AnimationState.FindRightFar;
    public AnimationState SurpriseFarLeft = AnimationState.FindLeftFar;
    public AnimationState AnimationAngryEasyUp = AnimationState.AngryEasyUp;
    public AnimationState AnimationAngryEasyDown = AnimationState.AngryEasyDown;
    public AnimationState AnimationAngryHard = AnimationState.AngryHard;
    public AnimationState AnimationAngryCollapse = AnimationState.AngryCollapse;
    public AnimationState FixAnimation = AnimationState.FixMid;
    public AnimationState FixAnimationExtra = AnimationState.Desperate;

    /// <summary>
    /// These fields start out holding localization keys. LoadLocalizationData replaces each one
    /// with the text LocalizationManager returns for it, so any later read sees display text.
    /// GetNameString chooses among them by state.
    /// </summary>
    [Header("Localization String Name")]
    public string NameString;
    public string NamePrimedString;
    public string NameTrickedString;
    public string NameCompoundString;
    public string NameCompoundTrickedString;
    public string NameFuckedupString;
    public string NameFixedString;

    /// <summary>
    /// GetWithString returns WithTrickedString when Tricked, else WithPrimedString when Primed,
    /// else WithString; the compound and fixed variants are swapped in or copied over by
    /// DoubleRequiredItemsBehavior and Fix.
    /// </summary>
    [Header("Localization String With")]
    public string WithString;
    public string WithPrimedString;
    public string WithTrickedString;
    public string WithCompoundString;
    public string WithCompoundTrickedString;
    public string WithFuckedupString;
    public string WithFixedString;
    public string HideString;

    /// <summary>
    /// GetDescriptionString checks linked-trick first (this item and LinkedItemTrick both tricked),
    /// then tricked, then primed, then the base text. NotPrimedTooltip and MultipleItemsString are
    /// shown directly by CanWoodyUse paths, and SecondRequiredItemString trades places with
    /// DescriptionTrickedString when the second required inventory is used.
    /// </summary>
    [Header("Localization String Description")]
    public string DescriptionString;
    public string DescriptionPrimedString;
    public string DescriptionTrickedString;
    public string DescriptionCompoundString;
    public string DescriptionLinkedTrickString;
    public string DescriptionCompoundTrickedString;
    public string DescriptionFuckedupString;
    public string DescriptionFixedString;
    public string NotPrimedTooltip;
    public string MultipleItemsString;
    public string SecondRequiredItemString;

    /// <summary>
    /// When set, Fix copies the three Fixed strings over the base Name, With and Description
    /// strings, so the untricked, unprimed text shows the fixed wording from then on.
    /// </summary>
    public bool UseFixedStrings;
    public bool LongDescription;
    public bool CheckDependsOnTricked;
    /// <summary>
    /// Returned by GetTrickScore and handed to GameInfo.TrickDone each time a trick or extra coin
    /// is awarded.
    /// </summary>
    public int TrickScore;
    public int CompoundTrickScore;
    /// <summary>
    /// Added to transform.position to place the tooltip that ShowItemTooltip opens over this item.
    /// </summary>
    public Vector3 DeltaDescriptionLocation;

    
    /// <summary>
    /// Start calls Initialize(false) on every entry. ShowWrongInventoryTooltip shows the
    /// DescriptionString of the first entry whose Type matches the inventory Woody holds.
    /// </summary>
    public Inventory[] InventoryTooltips;

    public AnimationState Animation;
    public bool UseWoodyAnimationSequence;
    public AnimationState[] AnimationSequence;

    public bool UseTakeAnimationSequence;
    public AnimationState[] TakeAnimationSequence;

    /// <summary>
    /// Offset from the item's transform to the spot pawns walk to, read through TargetLocation.
    /// SetPrimed adds DeltaPrimedLocation on each prime and subtracts it on each unprime, so the
    /// value drifts if SetPrimed is called repeatedly with the same argument.
    /// </summary>
    public Vector3 DeltaLocation;
    public Vector3 DeltaPrimedLocation;
    public Vector3 DeltaFixLocation;

    /// <summary>
    /// HatchFixBehavior rewrites the x of this field on the first Hatch fix.
    /// </summary>
    [Header("Woody Deltas")]
    public Vector3 DeltaWoodyLocation = Vector3.zero;
    
    /// <summary>
    /// Added on top of TargetLocation by GetMoveLocation for Olga and for Mother respectively;
    /// Woody and Rottweiler use TargetLocation unchanged.
    /// </summary>
    public Vector3 DeltaOlgaLocation = Vector3.zero;
    public Vector3 DeltaMotherLocation = Vector3.zero;

    public float ItemUseHeight = 0.01f;
    public Vector3 RottweilerPrimeExitDelta = Vector3.zero;
    public Vector3 RottweilerUseExitDelta = Vector3.zero;
    public Vector3 RottweilerUseItemExitDelta = Vector3.zero;
    public Vector3 RottweilerUseItemNotTrickedExitDelta = Vector3.zero;
    internal bool RottweilerUseItemNotTrickedExitDeltaAux = false;
    internal bool RottweilerUseItemExitDeltaAux = false;

    public Vector3 SurpriseDeltaLocation = Vector3.zero;
    public Vector3 FinalDeltaLocationNormal = Vector3.zero;
    public Vector3 FinalDeltaLocationAfterTrick = Vector3.zero;
    public Vector3 FinalDeltaLocationAfterLinkedTrick = Vector3.zero;
    public bool ExactPositionNormal;
    public bool ExactPositionNormalTricked;
    public bool ExactPositionLinkedTricked;
    /// <summary>
    /// Per-pawn extras that GetTargetLocation adds to transform.position plus DeltaLocation; a pawn
    /// of any other type gets no extra.
    /// </summary>
    public Vector3 DeltaWoodyDoorLocation = Vector3.zero;
    public Vector3 DeltaRottweilerDoorLocation = Vector3.zero;
    public Vector3 DeltaOlgaDoorLocation = Vector3.zero;
    public Vector3 DeltaMotherDoorLocation = Vector3.zero;
    public bool StillUseItemNotTrickedExitDeltaAfterTrick = false;

    /// <summary>
    /// Several of these arrays are edited in place at runtime (for example element 0 replaced by
    /// Coal, LiveBull, Hatch and BeerMat logic, and the whole RottweilerUseTrickedAnimation
    /// reference swapped), so an edit persists for every later use of the same item.
    /// </summary>
    public AnimationState[] RottweilerUseAnimation;
    public AnimationState[] RottweilerUseTrickedAnimation;
    public AnimationState[] RottweilerUseSecondTrickedAnimation;
    public AnimationState[] RottweilerUseTrickedLinkedAnimation;
    public AnimationState[] RottweilerUseFuckedUp;
    public AnimationState[] RottweilerCustomTricked;
    public AnimationState[] OlgaUseAnimation;
    public AnimationState[] OlgaUseTrickedAnimation;
    public bool UseOlgaTrickedAnim;
    public AnimationState[] OlgaUseFuckedUp;
    public AnimationState[] OlgaCustomTricked;
    public bool PlayCustomTrickedSequence;
    public bool ShouldPlayRottweilerFuckedUpAnim;
    public AnimationState[] RottweilerPrimeAnimation;
    public AnimationState[] RottweilerUnprimeAnimation;

    public AnimationState[] WoodyPrimeAnimation;
    public AnimationState[] RottweilerSurpriseAnimation;
    public AnimationState[] SurpriseSequenceLeft;
    public AnimationState[] SurpriseSequenceRight;
    public AnimationState[] RottweilerExtraAngryAnimation;

    public bool SandCastleBehavior = false;
    public bool UseFixSequence = false;
    public AnimationState[] FixSequence;

    public AnimationState[] MotherUseAnimation;
    public bool IsMotherSecondUseAnimation;
    public AnimationState[] MotherSecondUseAnimation;
    public AnimationState[] MotherExtraUseAnimation;
    public AnimationState[] MotherUseTrickedAnimation;
    public AnimationState[] MotherRottweilerAngryAnimation;

    /// <summary>
    /// When the Rottweiler uses this item while it is tricked, an Olga here gets the tricked Olga
    /// sequence played at once and a Mother here is only flagged; OnUseEnded clears both flags
    /// after the Rottweiler's use ends.
    /// </summary>
    public Pawn PawnToAffectWhenTricked;
    public bool ShowItemWhenAffected;
    public bool PawnToAffectOnlyWhenLinked;

    /// <summary>
    /// ShouldWalkUp makes IsAtUseRange also require vertical closeness; without it only horizontal
    /// distance counts.
    /// </summary>
    public bool ShouldWalkUp = false;
    public bool ShouldWalkDown = false;
    public bool ComplexMove = false;

    /// <summary>
    /// Set in Start, in SetPrimed (primed icon), after a successful Woody use
    /// (ChangeMouseOverAfterTrick) and by SetMouseOverNotLocked; it stays null when the matching
    /// name is empty.
    /// </summary>
    internal Texture MouseOverIcon;
    public string MouseOverIconName;
    public string PrimedMouseOverIconName;
    public string MouseOverLockedIconName;

    /// <summary>
    /// Tip icon drawn by OnGUI. The rect and ratio fields below are scratch values that OnGUI
    /// recomputes each frame.
    /// </summary>
    public GUIDepth ItemTipIconDepth = GUIDepth.ItemsFront;
    public Texture ItemTipIcon;
    public Vector2 ItemTipDeltaPosition = Vector2.zero;
    public bool AlwaysShowTipIcon = false;
    private Rect ItemTipRect;
    private float ImageWidth;
    private float ImageHeight;
    private float WidthRatio;
    private float HeightRatio;
    /// <summary>
    /// TipIconDimentions scales the icon's pixel size before the screen ratio is applied.
    /// UseDistance is the horizontal tolerance in IsAtUseRange: with 0.03, a pawn 0.02 units from
    /// the target is in range and one 0.04 away is not.
    /// </summary>
    public float TipIconDimentions = 0.7f;
    public float UseDistance = 0.03f;

    /// <summary>
    /// IT_NONE means nothing is required. In that case CanWoodyUse refuses Woody whenever he holds
    /// any inventory, unless an earlier branch in the chain handled the use.
    /// </summary>
    public InventoryType RequiredInventory = InventoryType.IT_NONE;
    /// <summary>
    /// When Woody uses the item while holding this type, DoubleRequiredItemsBehavior swaps it with
    /// RequiredInventory together with the paired animations, idles, flags and strings.
    /// </summary>
    public InventoryType SecondRequiredInventory = InventoryType.IT_NONE;

    public bool CanFix = true;
    public bool CanUse = true;

    public bool ChangeMouseOverAfterTrick = false;
    public string MouseOverAfterTrickIconName;

    public bool TeleportWoodyOnUse = false;
    public bool TeleportRottweilerOnUse = false;
    public Vector3 RottweilerTeleportOffset = Vector3.zero;

    /// <summary>
    /// Once CanWoodyUse gets past the inventory checks, a locked item refuses Woody and shows its
    /// description.
    /// </summary>
    public bool Locked = false;
    public bool IgnoreRequiredInventoryForDescription = false;
    /// <summary>
    /// UseOnce together with Used blocks a second Woody use. UseItem sets Used, and SetUnUsed, Fix
    /// (through UseItemMultipleTimes) and the throne logic can re-arm it.
    /// </summary>
    public bool UseOnce = false;
    public bool UseItemMultipleTimes = false;
    protected bool Used = false;
    public bool SearchingItem = false;
    protected Rottweiler Rottweiler;
    protected Woody Woody;
    protected bool UseOlgaTrickedAnimation = false;
    protected bool UseMotherTrickedAnimation = false;
    /// <summary>
    /// Tricked is the trick state itself. GotTricked records that the Rottweiler has sprung the
    /// trick (set in RottweilerUse) or mirrors Tricked when GetTrickedAtOnce is set. The UseOnce
    /// branch of CanWoodyUse compares the two.
    /// </summary>
    public bool Tricked;
    public bool CanUndoTrick;

    public bool CauseSicknessWhenTricked = false;
    public bool DontShowOnFix = false;
    public bool BlockAfterFix = false;
    public bool ReuseAfterFix = false;
    /// <summary>
    /// When tricked and this is set, the Rottweiler must first fetch this item before the trick is
    /// fixed (see RottweilerUse).
    /// </summary>
    public Item FixingItem = null;
    public bool ForceUseFixingItem = false;
    public bool ForceFixOriginal = false;
    /// <summary>
    /// Guards scoring in OnTrickDone so each item, or linked pair, awards its trick once.
    /// HatchFixBehavior clears it to allow a second award.
    /// </summary>
    internal bool AlreadyTricked;
    internal bool SecondAlreadyTricked;
    public bool GotTricked;
    public bool GetTrickedAtOnce;

    public bool RushToToilet = false;
    public Item LinkedTrickRushToilet;
    public Item LinkedTrickRushToiletTarget;

    public bool CauseSlip = false;
    public bool GrabDirectly = false;
    public bool IsFloor = false;
    public bool WakeAlerter = false;
    public bool CauseAlarm = false;
    /// <summary>
    /// OnIconPressed and PhoneBehavior raise an alarm only if more than CauseAlarmInterval seconds
    /// passed since LastCauseAlarmTime. With the default 2, presses at 10.0 s and 11.5 s trigger
    /// one alarm, and a third press at 12.1 s triggers another.
    /// </summary>
    private float LastCauseAlarmTime;
    public float CauseAlarmInterval = 2;
    public bool CauseAlarmWhenTrickItem = false;
    public AnimationState DirectUse;
    public Item AlarmItem;

    /// <summary>
    /// When not IT_NONE, WoodyPrime changes the type of the inventory Woody holds to this type,
    /// both right away and again once the prime animation ends.
    /// </summary>
    public InventoryType PrimedInventoryType = InventoryType.IT_NONE;
    public bool RequirePriming = false;
    public bool RemoveInventoryAfterRequirePriming;

    public InventoryType PrimeWithInventory = InventoryType.IT_NONE;

    public bool RequirePrimingOnlyWhenTricked = false;

    public Item ObjectToPrimeWhenPrimed;
    public bool UnlockObjectToPrime = false;
    public bool DisableColliderWhenPrimed = false;

    /// <summary>
    /// SetPrimed is the normal writer and applies offsets, scale, icon and visibility. Several
    /// special cases assign Primed directly, which changes only the flag.
    /// </summary>
    public bool Primed;

    public bool IsUsing = false;

    public bool RequireUnprime = false;
    public bool RottweilerUseTogglesPrime = false;

    public bool ShowOnlyWhenPrimed;
    public bool HideWhenPrimed;
    public GameObject ObjectToHideWhenPrimed;

    /// <summary>
    /// CanWoodyUse primes the held item only when the item Woody clicks on is that held item's
    /// PrimingItem.
    /// </summary>
    public Item PrimingItem;
    public bool DoublePrimingItem = false;

    public ItemAnimationState PrimeOther;
    public bool ForceWhatsUpAnimWhenNotPrimed = false;

    public bool HideDuringWoodyAnim = false;
    public bool HideDuringWoodyUseAnim = false;
    public Item HideOtherObjectDuringWoodyAnim;

    public bool HideBeforeUse = false;
    public bool HideAfterUse = false;
    public bool ShowAfterUse = false;

    public bool HideDuringRottAnimation = false;
    public TrickItem HideObjectDuringAnimation;

    public GameObject ObjectToShowBeforeAngryAnimation;
    public GUIDepth LayerDepth = GUIDepth.Alerters;

    /// <summary>
    /// Found among children in Start and may be null. Branches that call PlayAnimationDirectly on
    /// it (PrimeOther, angry and Fifi animations) need one present.
    /// </summary>
    internal ItemAnimationController AnimController;

    public WoodyAction WoodyAction;
    internal bool WasPriming = false;
    public bool FixDirectly = false;

    public bool AngryWithoutAnimations = false;
    public bool DontPrimeWhileTricked = false;
    internal GUIDepth OriginalLayer = GUIDepth.Woody;

    public GameObject[] ChildRenderers;
    public Material PrimedMaterial = null;
    public bool ChangeScaleWhenPrimed;
    public Vector3 PrimedScale;
    public Vector3 PrimedOffset;
    public float DeltaUseHeight;
    public float WoodyDeltaUseHeight;
    public Pawn DontUseOn;
    public bool SetWoodyXOnUse;
    public float WoodyTargetY;
    public bool UseWoodyExtraDeltaHeight;
    public bool EnableColliderAfterPrime;
    public bool SetOlgaXOnUse;

    /// <summary>
    /// Makes LoadRottweilerAnimations run once until UnloadRottweilerAnimations clears it.
    /// </summary>
    private bool RottweilerAnimationsLoaded;

    internal bool SignalScript = false;
    internal bool SignalOnLookAt = false;
    protected Inventory UsedInventory;

    public float ActionDuration;

    public bool MouseOverSystemForTutorial = false;
    public bool TutorialDrawers = false;
    public bool IsGroundTrick = false;
    public bool ChangeIronRoutineLastPath = false;
    public bool ChangeIronRoutine = false;
    public Item ItemThatChangesTooltip;

    /// <summary>
    /// Set by WoodyPrime only when there is no prime animation, and consumed in the same call to
    /// apply PrimedInventoryType immediately.
    /// </summary>
    private bool PrimedItem = false;

    internal bool ItemRemoved;
    public bool DontChangeTextTooltipWhenTricked = false;
    public bool GoNextAction = false;
    public bool MainValveOpen = false;
    public bool DisableMesh = false;
    public bool DoNothingWhileBeeingUsed = false;

    internal bool NextActionAfterGramaphoneTricked = false;
    public TrickItem Drawing;

    internal bool SkipAction = false;
    public bool ChangeToolTipWhenTricked = false;
    public bool Dexterity = false;
    public bool DexterityTrickItem = false;
    public bool ActivateTrickItemIfSearchItem = false;
    public bool DexterityRunOtherAnimationWhenFinished = false;
    public ItemAnimationState DexterityOtherAnimation;
    public InventoryType DexterityUnlocker = InventoryType.IT_NONE;
    public AnimationState DexterityAnimation;
    public bool PlayDexterityAnimationSequence = false;

    public AnimationState[] DexterityAnimationSequence;

    public bool DexterityCannotLose = false;
    public Item LinkedItemTrick;
    public bool DoNothingLinkedTrick;
    internal bool AlreadyTrickedOnce;
    public bool ExtraCoinLinkedTrick = false;
    public float ExtraCoinAngerAmount;
    public Item ActivateItemTrick;
    public Item ActivateUseItemTrick;
    public TrickItem FixItemTrick;
    public TrickItem FixItemTrickLinked;
    public bool DontGetAngry = false;
    public bool NFH2Tutorial = false;

    /// <summary>
    /// OnSequenceIndexChanged compares the configured start and end indices of AnimationsToControl
    /// with this value minus one.
    /// </summary>
    internal int CurrentSequenceIndex;

    public TrickItem Kid;

    internal bool TrickedItem;

    public bool ChefAnimations;
    public AnimationState[] RottweilerUseOlgaAnimationSequence;
    public AnimationState[] RottweilerUseTrickedOlgaAnimationSequence;

    public ItemAnimationState[] ExtraAnimation1;
    public ItemAnimationState[] ExtraAnimation2;
    public Item ItemExtra;

    internal bool PrimeItemAux = false;

    internal bool ExecuteOnceAnimationMother206 = false;

    /// <summary>
    /// Written as a side effect by most Get...Animation methods (not by the Olga getters).
    /// SearchAnim matches it against AnimationsToControl entries to decide which hide and show
    /// rules apply.
    /// </summary>
    internal AnimationSequenceState CurrentAnimationSequence;

    public bool DexterityKeepItem = false;
    public bool DexterityKeepUseItem = false;

    public int TakeItemCount = 0;

    public Item ActivateItemAfterFix;
    public Item ActivateItemAfterUsingObject;
    public float DelayActivateItemAfterUsingObject;

    public bool ProgressBarAnimation;
    public GameObject ProgressBarObject;

    private bool SnakePrimed = false;

    public SearchItem InventoryToAdd;

    internal bool ElephantBehaviorAux;

    public bool PickUpObjectWithoutGameObject;
    public Item CowBehaviorFlowers;
    public SearchItem CowBehaviorCrap;
    public TrickItem CrapBehaviorCow;

    public bool TakeItemMultipleTimes;
    public bool ChangeActionsWhenTricked208;

    internal bool PlayAngryAnimationAfterGoingToiletNFH2;
    internal bool ExtraCoinLinkedTrickToiletBehavior211;

    public bool Throne212Behavior;

    public bool FixWithoutAnimations;
    public bool IgnoreWoodyWhenUse;

    public bool CompoundExtraCoin;

    public bool ChangeItemAnimationWhenAngry;
    public ItemAnimationState ItemAnimationWhenAngry;
    public bool ChangeItemAnimationWhenAffected;
    public ItemAnimationState ItemAnimationWhenAffected;

    public bool DontLaughWhenTrickItem;

    internal bool harpoonAux;

    public Item Rabbit206;

    public bool EnableAnimIndexControl;
    /// <summary>
    /// Snapshot of EnableAnimIndexControl taken in OnEnable, so OnDisable unsubscribes exactly when
    /// OnEnable subscribed, even if the public flag changes in between.
    /// </summary>
    private bool _enableAnimIndexControl;
    /// <summary>
    /// Recorded by Use; OnSequenceIndexChanged uses it to check that the pawn's active action is on
    /// this item.
    /// </summary>
    private Pawn LastPawnUse;
    public AnimationSequenceControl[] AnimationsToControl;

    public bool IgnoreTrickedExitDelta;

    public Pawn PawnToChangeLayerDuringHide;

    public bool RestartCurrentActionAfterTricked;

    public bool UseFinalPositionsInBeginning;

    /// <summary>
    /// Read by OnGUI; the tip icon is drawn only while the item is not hidden, unless
    /// AlwaysShowTipIcon is set.
    /// </summary>
    protected bool IsHidden = false;
    private Collider ItemCollider;

    /// <summary>
    /// Inventory Woody held when a dexterity sequence began; its type is removed from his inventory
    /// when the sequence completes, unless the keep flags say otherwise.
    /// </summary>
    private Inventory InvUsed;
    public bool BlockWhenItemPick;
    internal bool TrickCamera;

    public bool HideInDexterity;

    
    public bool ExtraCoin206;

    public bool Level210;
    internal Vector3 FirstAidPos;

    public Item ExtraItemAux;

    public bool PlantCarnivoreExtraAnger;

    public bool ExtraCoin210;
    public bool DontShowTrickCamera;

    public bool BlockWhenUsingPickupItem;

    public int AngerAmount = 20;
    public bool Passable = true;

    /// <summary>
    /// Start combines these three into FirstAidPos, and CanWoodyUse moves the FirstAid item there
    /// when Woody uses a key on it.
    /// </summary>
    internal float FirstAidX = -5.98f;
    internal float FirstAidY = -2.544f;
    internal float FirstAidZ = -0.001f;

    #region Initialization
    /// <summary>
    /// Order matters: the pawns and the controller are cached before SetPrimed and the icon loads,
    /// which may touch the AnimController, and the collider is fetched last for OnGUI.
    /// </summary>
    protected override void Start() {
        base.Start();

        FirstAidPos = new Vector3(FirstAidX, FirstAidY, FirstAidZ);

        // Cached from the GameInfo singleton. Most methods dereference these without null checks,
        // so GameInfo must have both pawns set before this Start runs.
        Rottweiler = GameInfo.Instance.Rottweiler;
        Woody = GameInfo.Instance.Woody;

        AnimController = GetComponentInChildren<ItemAnimationController>();

        // The single-animation-ended delegate routes item animation endings to
        // OnItemAnimationCompleted, which subclasses override.
        if(AnimController != null) {
            AnimController.Owner = this;
            AnimController.SetSingleAnimationEndedDelegate(OnItemAnimationCompleted);
        }

        // Re-applies the serialized Primed value so primed offsets, scale, material, icon and
        // visibility match it at load. SetPrimed adds or subtracts DeltaPrimedLocation on every
        // call, so calling it again elsewhere shifts DeltaLocation again; unprimed, the serialized
        // DeltaLocation is kept as the base.
        Vector3 deltaLocation = DeltaLocation;
        SetPrimed(Primed);
        // WaterPuddle is excluded from the restore. For it SetPrimed negates DeltaLocation and
        // FinalDeltaLocationNormal instead of using DeltaPrimedLocation, so a serialized (1,0,0)
        // leaves Start as (-1,0,0). Primed items keep the added DeltaPrimedLocation.
        if (!Primed && !name.Equals("WaterPuddle")) {
            DeltaLocation = deltaLocation;
        }

        // In tutorial mode a locked item shows MouseOverLockedIconName until SetMouseOverNotLocked
        // switches it; outside tutorial mode the normal icon is used whatever Locked says.
        if(MouseOverSystemForTutorial) {
            if(!Locked) {
                if (!string.IsNullOrEmpty(MouseOverIconName)) {
                    MouseOverIcon = (Texture)Resources.Load(MouseOverBasePath + MouseOverIconName);
                }
            } else {
                if (!string.IsNullOrEmpty(MouseOverLockedIconName)) {
                    MouseOverIcon = (Texture)Resources.Load(MouseOverBasePath + MouseOverLockedIconName);
                }
            }
        } else {
            if (!string.IsNullOrEmpty(MouseOverIconName)) {
                MouseOverIcon = (Texture)Resources.Load(MouseOverBasePath + MouseOverIconName);
            }
        }

        // Loads only Woody's prime animations here; Rottweiler animations are loaded on demand by
        // LoadRottweilerAnimations.
        LoadCharacterAnimations();

        InitializeInventoryTooltips();

        ItemCollider = GetComponent<Collider>();
    }
    /// <summary>
    /// Calls Initialize(false) on every tooltip entry; the array must be non-null because its
    /// Length is read directly.
    /// </summary>
    private void InitializeInventoryTooltips() {
        for (int i = 0; i < InventoryTooltips.Length; i++) {
            InventoryTooltips[i].Initialize(false);
        }
    }
    /// <summary>
    /// Each field is looked up using its own current value as the key, so this must run once per
    /// instance: a second pass would look up display text as if it were a key.
    /// </summary>
    protected override void LoadLocalizationData() {
        NameString = LocalizationManager.GetString(NameString);
        NamePrimedString = LocalizationManager.GetString(NamePrimedString);
        NameTrickedString = LocalizationManager.GetString(NameTrickedString);
        NameCompoundString = LocalizationManager.GetString(NameCompoundString);
        NameCompoundTrickedString = LocalizationManager.GetString(NameCompoundTrickedString);
        NameFuckedupString = LocalizationManager.GetString(NameFuckedupString);
        NameFixedString = LocalizationManager.GetString(NameFixedString);
        WithString = LocalizationManager.GetString(WithString);
        WithPrimedString = LocalizationManager.GetString(WithPrimedString);
        WithTrickedString = LocalizationManager.GetString(WithTrickedString);
        WithCompoundString = LocalizationManager.GetString(WithCompoundString);
        WithCompoundTrickedString = LocalizationManager.GetString(WithCompoundTrickedString);
        WithFuckedupString = LocalizationManager.GetString(WithFuckedupString);
        WithFixedString = LocalizationManager.GetString(WithFixedString);
        HideString = LocalizationManager.GetString(HideString);
        DescriptionString = LocalizationManager.GetString(DescriptionString);
        DescriptionPrimedString = LocalizationManager.GetString(DescriptionPrimedString);
        DescriptionTrickedString = LocalizationManager.GetString(DescriptionTrickedString);
        DescriptionCompoundString = LocalizationManager.GetString(DescriptionCompoundString);
        DescriptionCompoundTrickedString = LocalizationManager.GetString(DescriptionCompoundTrickedString);
        DescriptionFuckedupString = LocalizationManager.GetString(DescriptionFuckedupString);
        DescriptionFixedString = LocalizationManager.GetString(DescriptionFixedString);
        NotPrimedTooltip = LocalizationManager.GetString(NotPrimedTooltip);
        MultipleItemsString = LocalizationManager.GetString(MultipleItemsString);
        DescriptionLinkedTrickString = LocalizationManager.GetString(DescriptionLinkedTrickString);
        SecondRequiredItemString = LocalizationManager.GetString(SecondRequiredItemString);
    }
    #endregion

    #region Characters Animations
    private void LoadCharacterAnimations() {
        LoadWoodyAnimations();
    }

    private void LoadWoodyAnimations() {
        LoadPawnAnimations(Woody, WoodyPrimeAnimation);
    }

    /// <summary>
    /// Clears the loaded flag first so the next LoadRottweilerAnimations call loads textures again,
    /// then unloads the use, tricked-use and prime sets.
    /// </summary>
    internal void UnloadRottweilerAnimations() {
        RottweilerAnimationsLoaded = false;

        UnloadPawnAnimations(Rottweiler, RottweilerUseAnimation);
        UnloadPawnAnimations(Rottweiler, RottweilerUseTrickedAnimation);
        UnloadPawnAnimations(Rottweiler, RottweilerPrimeAnimation);
    }

    private void UnloadPawnAnimations(Pawn pawn, AnimationState[] animations) {
        for (int i = 0; i < animations.Length; i++) {
            pawn.AnimController.UnloadAnimationTexture(animations[i]);
        }
    }

    /// <summary>
    /// The use set chosen (normal or tricked) depends on IsTricked at load time. If the trick state
    /// changes afterwards, the other set is not loaded until an unload and reload cycle.
    /// </summary>
    internal void LoadRottweilerAnimations() {
        if(RottweilerAnimationsLoaded) {
            return;
        }

        RottweilerAnimationsLoaded = true;

        LoadPawnAnimations(Rottweiler, RottweilerPrimeAnimation);
        LoadRottweilerUseAnimations();
    }

    private void LoadRottweilerUseAnimations() {
        if(!IsTricked()) {
            LoadPawnAnimations(Rottweiler, RottweilerUseAnimation);
        } else {
            LoadPawnAnimations(Rottweiler, RottweilerUseTrickedAnimation);
        }
    }

    /// <summary>
    /// Asks the pawn's animation controller to load each state's texture asynchronously; the array
    /// must be non-null.
    /// </summary>
    private void LoadPawnAnimations(Pawn pawn, AnimationState[] animations) {
        for (int i = 0; i < animations.Length; i++) {
            pawn.AnimController.LoadAnimationTextureAsync(animations[i]);
        }
    }
    #endregion

    #region Item Animation Notifications
    protected override void Update() {
        base.Update();
    }
    /// <summary>
    /// Base hook for the item animation end delegate; it returns false and does nothing.
    /// </summary>
    protected virtual bool OnItemAnimationCompleted(ItemAnimationState anim) {
        return false;
    }
    #endregion

    #region UseMethods
    /// <summary>
    /// Rottweiler's normal use path. When the item is tricked it marks GotTricked, may start the
    /// trick camera and affect another pawn, and may route the Rottweiler to FixingItem: it returns
    /// false while he is sent to fetch it, and calls Fix and then FixingItem.Use once he carries
    /// it. Otherwise the use or tricked-use sequence plays.
    /// </summary>
    public virtual bool RottweilerUse(Pawn pawn) {
        if(IgnoreWoodyWhenUse) {
            GameInfo.Instance.Rottweiler.IgnoreWoody = true;
        }

        // Shows the progress bar only when its ProgressBar component names the Rottweiler as its
        // actor; the object must carry a ProgressBar component.
        if (ProgressBarAnimation && ProgressBarObject != null && ProgressBarObject.GetComponent<ProgressBar>().Actor == Pawns.Rottweiler) {
             ProgressBarObject.SetActive(true);
        }

        // Marks this call as a use rather than a prime; RottweilerPrime and RottweilerUnprime set
        // it back to true.
        WasPriming = false;
        if (Tricked) {
            GotTricked = true;
            
            if(!DontShowTrickCamera) {
                GameInfo.Instance.StartTrickCamera = true;
            }

            if(PawnToAffectWhenTricked != null) {
                UpdatePawnToAffectAnimation();
            }
            // The detour to FixingItem happens only when the Rottweiler holds no fixing item yet,
            // and only if IsNeutral or ForceUseFixingItem allows it. In the base class IsNeutral
            // is false, so only ForceUseFixingItem triggers it.
            if (FixingItem != null) {
                if(Rottweiler.FixingItem == null) {
                    if(IsNeutral() || ForceUseFixingItem) {
                        Rottweiler.RunToFixingItem(FixingItem, this.GetTrickedItemToFix());
                        return false;
                    }
                }

                // The Rottweiler has already brought the fixing item: the trick is fixed, and the
                // use is handed to the fixing item, whose return value becomes the result.
                if(Rottweiler.FixingItem == FixingItem) {
                    Fix();
                    return FixingItem.Use(pawn);
                }
            }
        } 
        // A progress bar assigned to Mother is also shown on this Rottweiler path, after the trick
        // handling.
        if (ProgressBarAnimation && ProgressBarObject != null && ProgressBarObject.GetComponent<ProgressBar>().Actor == Pawns.Mother) {
            ProgressBarObject.SetActive(true);
        }
        return PlayAnimation(pawn);
    }
    /// <summary>
    /// An Olga target plays her tricked sequence at once, except for the item named SandCastle, and
    /// is flagged so PlayOlgaAnimation picks tricked sequences. A Mother target is only flagged.
    /// </summary>
    private void UpdatePawnToAffectAnimation() {
        if(PawnToAffectWhenTricked is Olga) {
            UseOlgaTrickedAnimation = true;
            if (!name.Equals("SandCastle")) {
                PlayAnimation(PawnToAffectWhenTricked);
            }
        } else if(PawnToAffectWhenTricked is Mother) {
            UseMotherTrickedAnimation = true;
        }
    }
    /// <summary>
    /// Item passed to RunToFixingItem as the thing to fix; subclasses may return a different item.
    /// </summary>
    protected virtual Item GetTrickedItemToFix() {
        return this;
    }
    /// <summary>
    /// Default false, so only ForceUseFixingItem sends the Rottweiler for a fixing item unless a
    /// subclass overrides this.
    /// </summary>
    protected virtual bool IsNeutral() {
        return false;
    }
    /// <summary>
    /// Chooses the normal or tricked sequence from Tricked alone. For a pawn type that has no
    /// getter case (Woody, for instance) the getters return null, and null is what gets passed on.
    /// Always returns true.
    /// </summary>
    protected virtual bool PlayAnimation(Pawn pawn) {
        if (!Tricked) {
            pawn.AnimController.PlayAnimationSequence(GetUseAnimation(pawn));
        } else {
            pawn.AnimController.PlayAnimationSequence(GetUseTrickedAnimation(pawn));
        }
        
        return true;
    }

    /// <summary>
    /// These getters record which sequence is playing in CurrentAnimationSequence before returning
    /// it, so AnimationsToControl rules can match it. The Olga getters leave it unchanged.
    /// </summary>
    protected AnimationState[] GetMotherUseTrickedAnimation() {
        CurrentAnimationSequence = AnimationSequenceState.MotherUseTricked;
        return MotherUseTrickedAnimation;
    }
    internal AnimationState[] GetRottweilerExtraAngryAnimation() {
        CurrentAnimationSequence = AnimationSequenceState.RottweilerExtraAngry;
        return RottweilerExtraAngryAnimation;
    }
    internal AnimationState[] GetSurpriseSequenceLeft() {
        CurrentAnimationSequence = AnimationSequenceState.SupriseLeft;
        return SurpriseSequenceLeft;
    }
    internal AnimationState[] GetSurpriseSequenceRight() {
        CurrentAnimationSequence = AnimationSequenceState.SurpriseRight;
        return SurpriseSequenceRight;
    }
    protected AnimationState[] GetOlgaUseTrickedAnimation() {
        return OlgaUseTrickedAnimation;
    }
    public AnimationState[] GetMotherSecondUseAnimation() {
        CurrentAnimationSequence = AnimationSequenceState.MotherSecondUse;
        return MotherSecondUseAnimation;
    }
    protected AnimationState[] GetRottweilerUseTrickedAnimation() {
        CurrentAnimationSequence = AnimationSequenceState.RottweilerUseTricked;
        return RottweilerUseTrickedAnimation;
    }
    protected AnimationState[] GetRottweilerPrimedAnimation() {
        CurrentAnimationSequence = AnimationSequenceState.RottweilerPrimed;
        return RottweilerPrimeAnimation;
    }
    /// <summary>
    /// Dispatches to the tricked getter for Rottweiler, Olga or Mother and returns null for any
    /// other pawn.
    /// </summary>
    internal AnimationState[] GetUseTrickedAnimation(Pawn pawn) {
        if(pawn is Rottweiler) {
            return GetRottweilerUseTrickedAnimation();
        } else if(pawn is Olga) {
            return GetOlgaUseTrickedAnimation();
        } else if(pawn is Mother) {
            return GetMotherUseTrickedAnimation();
        }
        return null;
    }
    protected AnimationState[] GetMotherUseAnimation() {
        CurrentAnimationSequence = AnimationSequenceState.MotherUse;
        return MotherUseAnimation;
    }
    internal AnimationState[] GetMotherExtraUseAnimation() {
        CurrentAnimationSequence = AnimationSequenceState.MotherExtraUse;
        return MotherExtraUseAnimation;
    }
    
    protected AnimationState[] GetOlgaUseAnimation() {
        return OlgaUseAnimation;
    }
    
    /// <summary>
    /// For the item named Coal with a linked trick, element 0 of the serialized array is
    /// overwritten depending on whether the linked item is tricked, and CurrentAnimationSequence
    /// keeps its previous value. Every other item records RottweilerUse. Coal needs at least one
    /// element.
    /// </summary>
    protected AnimationState[] GetRottweilerUseAnimation() {
        if(LinkedItemTrick != null && LinkedItemTrick.Tricked && name.Equals("Coal")) {
            RottweilerUseAnimation[0] = AnimationState.CoalFuelWalk;
        } else if(LinkedItemTrick != null && !LinkedItemTrick.Tricked && name.Equals("Coal")) {
            RottweilerUseAnimation[0] = AnimationState.CoalWalk;
        } else {
            CurrentAnimationSequence = AnimationSequenceState.RottweilerUse;
        }
        
        return RottweilerUseAnimation;
    }

    protected AnimationState[] GetRottweilerSurpriseAnimation() {
        CurrentAnimationSequence = AnimationSequenceState.RottweilerSurprise;
        return RottweilerSurpriseAnimation;
    }
    /// <summary>
    /// Returns the surprise sequence only for the Rottweiler; any other pawn gets null.
    /// </summary>
    internal AnimationState[] GetRottSurpriseAnimation(Pawn pawn) {
        if(pawn is Rottweiler) {
            return GetRottweilerSurpriseAnimation();
        }
        return null;
    }
    /// <summary>
    /// Normal-use counterpart of GetUseTrickedAnimation, with the same dispatch by pawn type and
    /// null for any other pawn.
    /// </summary>
    internal AnimationState[] GetUseAnimation(Pawn pawn) {
        if(pawn is Rottweiler) {
            return GetRottweilerUseAnimation();
        } else if(pawn is Olga) {
            return GetOlgaUseAnimation();
        } else if(pawn is Mother) {
            return GetMotherUseAnimation();
        }
        return null;
    }
    internal AnimationState[] GetMotherRottweilerAngryAnimation() {
        CurrentAnimationSequence = AnimationSequenceState.MotherRottweilerAngry;
        return MotherRottweilerAngryAnimation;
    }

    public virtual bool IsTricked() {
        return Tricked;
    }
    /// <summary>
    /// Entry point for all pawns. It records LastPawnUse before dispatching by concrete type and
    /// returns false for a pawn type it does not know.
    /// </summary>
    public bool Use(Pawn pawn) {
        LastPawnUse = pawn;

        if(pawn is Woody) {
            return WoodyUse(pawn);
        } else if(pawn is Rottweiler) {
            // PigKeys tracks removal from its priming: an unprimed, untricked use clears
            // ItemRemoved and a primed, untricked use sets it. While set, CanWoodyUse answers
            // Woody with the WhatsUp animation.
            if(ItemRemoved && name.Equals("PigKeys") && !Primed && !Tricked) {
                ItemRemoved = false;
            } else if(!ItemRemoved && name.Equals("PigKeys") && Primed && !Tricked) {
                ItemRemoved = true;
            }

            // Two toggling modes. With RequireUnprime, successive Rottweiler uses cycle through
            // prime, use and unprime, with IsUsing marking the middle step. Without it, each use
            // flips Primed and then primes if the item was unprimed or uses it if it was primed.
            if (RottweilerUseTogglesPrime) {
                if (RequireUnprime) {
                    if (!Primed) {
                        SetPrimed(true);
                        return RottweilerPrime(pawn);
                    } else {
                        if (!IsUsing) {
                            IsUsing = true;
                            return RottweilerUse(pawn);
                        } else {
                            SetPrimed(false);
                            IsUsing = false;
                            return RottweilerUnprime(pawn);

                        }
                    }
                } else {
                    // The branch below depends on the state before the flip. SetPrimed returns
                    // early for a tricked item with DontPrimeWhileTricked, leaving Primed
                    // unchanged while lastPrimed still decides between prime and use.
                    bool lastPrimed = Primed;
                    SetPrimed(!Primed);

                    // The Pipe collider goes off when the Pipe becomes unprimed; RottweilerPrime
                    // turns it back on when the Pipe is primed.
                    if (name.Equals("Pipe") && !Primed) {
                        GetComponent<Collider>().enabled = false;
                    }

                    if (!lastPrimed) {
                        return RottweilerPrime(pawn);
                    } else {
                        return RottweilerUse(pawn);
                    }
                }
            } else {
                return RottweilerUse(pawn);
            }
        } else if(pawn is Mother) {
            return MotherUse((Mother)pawn);
        } else if(pawn is Olga) {
            return OlgaUse((Olga)pawn);
        }
        return false;
    }
    /// <summary>
    /// Shows the progress bar when it belongs to Mother, then plays her sequence.
    /// </summary>
    protected virtual bool MotherUse(Mother mother) {
        if (ProgressBarAnimation && ProgressBarObject != null && ProgressBarObject.GetComponent<ProgressBar>().Actor == Pawns.Mother) {
            ProgressBarObject.SetActive(true);
        }
        return PlayMotherAnimation(mother);
    }
    /// <summary>
    /// Untricked uses play MotherUse the first time and set ExecuteOnceAnimationMother206. Only the
    /// item named DeckChair with IsMotherSecondUseAnimation then plays the second-use sequence on
    /// later untricked uses. A tricked use resets the flag, so the next untricked DeckChair use
    /// starts again with MotherUse.
    /// </summary>
    protected virtual bool PlayMotherAnimation(Mother mother) {
        if (!Tricked) {
            if(IsMotherSecondUseAnimation && ExecuteOnceAnimationMother206 && name.Equals("DeckChair")) {
                mother.AnimController.PlayAnimationSequence(GetMotherSecondUseAnimation());
            } else {
                mother.AnimController.PlayAnimationSequence(GetMotherUseAnimation());
                ExecuteOnceAnimationMother206 = true;
            }
        } else {
            ExecuteOnceAnimationMother206 = false;
            mother.AnimController.PlayAnimationSequence(GetMotherUseTrickedAnimation());
        }
    
        return true;
    }

    private bool OlgaUse(Olga olga) {
        return PlayOlgaAnimation(olga);
    }
    /// <summary>
    /// Every tricked branch plays the same tricked Olga sequence. It plays when the item is tricked
    /// and is named OlgaStandStill, MechanicalBull or PullKart, or has either Olga flag set;
    /// otherwise the normal sequence plays.
    /// </summary>
    protected virtual bool PlayOlgaAnimation(Olga olga) {
        if (IsTricked() && name.Equals("OlgaStandStill")) {
            olga.AnimController.PlayAnimationSequence(GetOlgaUseTrickedAnimation());
        } else if (IsTricked() && UseOlgaTrickedAnimation) {
            olga.AnimController.PlayAnimationSequence(GetOlgaUseTrickedAnimation());
        } else if (IsTricked() && (name.Equals("MechanicalBull") || name.Equals("PullKart"))) {
            olga.AnimController.PlayAnimationSequence(GetOlgaUseTrickedAnimation());
        } else if (UseOlgaTrickedAnim && IsTricked()) {
            olga.AnimController.PlayAnimationSequence(GetOlgaUseTrickedAnimation());
        } else {
            olga.AnimController.PlayAnimationSequence(GetOlgaUseAnimation());
        }

        return true;
    }
    #endregion
    #region Priming
    /// <summary>
    /// Not idempotent. Each true adds DeltaPrimedLocation to DeltaLocation and PrimedOffset to the
    /// world position, and each false subtracts DeltaPrimedLocation but leaves the position. With
    /// DeltaPrimedLocation (0.5,0,0), the calls true, false, false take DeltaLocation from 0 to
    /// 0.5, to 0, to -0.5. Scale and material are not reverted on unprime.
    /// </summary>
    public virtual void SetPrimed(bool primed) {
        // A tricked item with DontPrimeWhileTricked ignores the call entirely, including the
        // Primed flag itself.
        if(DontPrimeWhileTricked && Tricked) {
            return;
        }

        this.Primed = primed;

        // WaterPuddle negates both offsets on every call, whatever the argument, so two calls
        // restore them.
        if (name.Equals("WaterPuddle")) {
            DeltaLocation = -DeltaLocation;
            FinalDeltaLocationNormal = -FinalDeltaLocationNormal;
        }

        if (Primed && !name.Equals("WaterPuddle")) {
            DeltaLocation += DeltaPrimedLocation;
            transform.position += PrimedOffset;
        } else if(!name.Equals("WaterPuddle")) {
            DeltaLocation -= DeltaPrimedLocation;
        }

        if(ChangeScaleWhenPrimed && Primed) {
            transform.localScale = PrimedScale;
        }

        if (Primed && !string.IsNullOrEmpty(PrimedMouseOverIconName)) {
            MouseOverIcon = (Texture)Resources.Load(MouseOverBasePath + PrimedMouseOverIconName); ;
        }

        // Visibility follows Primed: the animation controller and IsHidden only when a controller
        // exists, and the first child Renderer when one is found.
        if (ShowOnlyWhenPrimed) {
            if(AnimController != null) {
                IsHidden = !Primed;
                AnimController.Hidden = !Primed;
            }

            Renderer rend = GetComponentInChildren<Renderer>();
            if(rend != null) {
                rend.enabled = Primed;
            }
        }
        // Goes through the virtual SetActiveObjectHidden so subclasses can hide a different
        // object.
        if (HideWhenPrimed) {
            SetActiveObjectHidden(Primed);
        }
        if(PrimedMaterial != null && Primed) {
            GetComponent<Renderer>().material = PrimedMaterial;
        }

        // The linked object must carry a Renderer; it is shown exactly while this item is
        // unprimed.
        if(ObjectToHideWhenPrimed != null) {
            ObjectToHideWhenPrimed.GetComponent<Renderer>().enabled = !Primed;
        }
    }
    /// <summary>
    /// Woody-side priming. It retypes the held inventory, primes this item, optionally hides the
    /// mesh or collider, optionally removes the held inventory, and cascades the prime to
    /// ObjectToPrimeWhenPrimed. It then plays the prime animation with ReturnWoodyToStand as the
    /// end callback. A PrimedInventoryType other than IT_NONE needs Woody to be holding an
    /// inventory.
    /// </summary>
    protected bool WoodyPrime(Pawn pawn) {
        if (PrimedInventoryType != InventoryType.IT_NONE) {
            Woody.InvManager.UsedInventory.ChangeType(PrimedInventoryType);
        }
        SetPrimed(true);
        // One-shot: the flag is cleared, so only the first prime hides the child renderer.
        if (DisableMesh && Primed) {
            DisableMesh = false;
            GetComponentInChildren<Renderer>().enabled = false;
        }
        if (DisableColliderWhenPrimed) {
            GetComponent<Collider>().enabled = false;
        }
        // The removal uses the held inventory's type after the ChangeType above. Holding type X
        // with PrimedInventoryType Y therefore removes Y, not X.
        if (RemoveInventoryAfterRequirePriming) {
            Woody.InvManager.RemoveInventory(Woody.InvManager.UsedInventory.Type);
        }
        // Priming cascades through WoodyPrime on the other item, so that item's own
        // PrimedInventoryType, removal and animation settings also act on Woody's held inventory.
        if (ObjectToPrimeWhenPrimed != null) {
            ObjectToPrimeWhenPrimed.WoodyPrime(pawn);
            if (UnlockObjectToPrime) {
                ObjectToPrimeWhenPrimed.Locked = false;
            }
            // IceBucket chains are cut after one step. The bucket is reset to need priming with
            // IT2_Bucket, its own target (which must be a TrickItem) has its FuckedUp flag set and
            // is unlinked, and Woody's held inventory is removed.
            if (ObjectToPrimeWhenPrimed.name.Equals("IceBucket")) {
                TrickItem trickItem = (TrickItem)ObjectToPrimeWhenPrimed.ObjectToPrimeWhenPrimed;
                ObjectToPrimeWhenPrimed.Primed = false;
                ObjectToPrimeWhenPrimed.RequirePriming = true;
                ObjectToPrimeWhenPrimed.PrimedInventoryType = InventoryType.IT2_Bucket;
                trickItem.FuckedUp = true;

                ObjectToPrimeWhenPrimed.ObjectToPrimeWhenPrimed = null;

                Woody.InvManager.RemoveInventory(Woody.InvManager.UsedInventory.Type);

            }
        }
        // With a prime animation, the inventory retype repeats in ReturnWoodyToStand when the
        // sequence ends. Without one, PrimedItem makes it repeat immediately below.
        if (WoodyPrimeAnimation != null && WoodyPrimeAnimation.Length > 0) {
            pawn.AnimController.PlayAnimationSequence(WoodyPrimeAnimation, ReturnWoodyToStand);
        } else {
            PrimedItem = true;
        }

        if (PrimedItem) {
            PrimedItem = false;
            if (PrimedInventoryType != InventoryType.IT_NONE) {
                Woody.InvManager.UsedInventory.ChangeType(PrimedInventoryType);
            }
        }

        return true;
    }
    /// <summary>
    /// End callback for the prime sequence: it returns Woody to standing and retypes the held
    /// inventory. Any exception from ChangeType is logged by message instead of propagating.
    /// Returns false.
    /// </summary>
    private bool ReturnWoodyToStand() {
        Woody.AnimController.SwitchToStandAnimation();

        if (PrimedInventoryType != InventoryType.IT_NONE) {
            try {
                Woody.InvManager.UsedInventory.ChangeType(PrimedInventoryType);
            } catch (Exception e) {
                Debug.Log(e.Message);
            }
        }

        return false;
    }
    /// <summary>
    /// Rottweiler-side priming. It sets WasPriming, may re-enable colliders and plays the prime
    /// sequence; with no sequence, the current action is stopped directly.
    /// </summary>
    private bool RottweilerPrime(Pawn pawn) {
        if (ProgressBarAnimation && ProgressBarObject != null && ProgressBarObject.GetComponent<ProgressBar>().Actor == Pawns.Rottweiler) {
            ProgressBarObject.SetActive(true);
        }
        if (EnableColliderAfterPrime) {
            GetComponent<Collider>().enabled = true;
        }
        WasPriming = true;
        if (name.Equals("Pipe") && Primed) {
            GetComponent<Collider>().enabled = true;
        }
        // While the main valve is closed, ValveMain plays the unprime sequence instead, provided
        // the Rottweiler's ActionStartIndex is 3 or lower.
        if(!MainValveOpen && name.Equals("ValveMain") && Rottweiler.ActionManager.ActionStartIndex <= 3) {
            pawn.AnimController.PlayAnimationSequence(RottweilerUnprimeAnimation);
        } else if (RottweilerPrimeAnimation != null && RottweilerPrimeAnimation.Length > 0) {
            pawn.AnimController.PlayAnimationSequence(GetRottweilerPrimedAnimation());
            if(pawn is Rottweiler) {
                // The first DogFifi prime swaps the field to a one-state array; the call above
                // already received the old array, so the new one takes effect from the next prime.
                if(name.Equals("DogFifi") && !PrimeItemAux) {
                    PrimeItemAux = true;
                    RottweilerPrimeAnimation = new AnimationState[] { AnimationState.FifiPutLeft };
                }
            }
        } else {
            Rottweiler.ActionManager.StopCurrentAction(false);
        }
        // Priming ValveMain closes the valve again; opening happens on a successful Woody use in
        // CanWoodyUse.
        if (MainValveOpen && name.Equals("ValveMain")) {
            MainValveOpen = false;
        }
        return true;
    }
    /// <summary>
    /// Plays the unprime sequence if one exists, else stops the current action; WasPriming is set
    /// either way.
    /// </summary>
    protected virtual bool RottweilerUnprime(Pawn pawn) {
        WasPriming = true;
        if(RottweilerUnprimeAnimation != null && RottweilerUnprimeAnimation.Length > 0) {
            pawn.AnimController.PlayAnimationSequence(RottweilerUnprimeAnimation);
        } else {
            Rottweiler.ActionManager.StopCurrentAction(false);
        }
        return true;
    }
    #endregion
    #region InventoryUse
    /// <summary>
    /// First-match chain for Woody. Side effects run before any branch: the tooltip check, the
    /// marbles flag, the double-inventory swap, the Mouse priming flags and the cow logic. Most
    /// branches give feedback and return false. Branches that do not return fall through to the
    /// post-processing at the end and return true.
    /// </summary>
    protected virtual bool CanWoodyUse(Pawn pawn) {
        // Runs before the chain so the description or wrong-inventory tooltip appears even when
        // the use is refused.
        CheckDescriptionTooltip();


        // si is set only for searching items. The TakeItemMultipleTimes and Dexterity branches
        // read si.InventoryItems, so items with those flags need SearchingItem set.
        SearchItem si = null;
        if(SearchingItem) {
            si = (SearchItem)this;
        }

        if(name.Equals("GroundMarbles")) {
            Rottweiler.ActionManager.MarblesNextAction = true;
        }

        // Comparing this string with "IT_NONE" is the same test as DexterityUnlocker being
        // IT_NONE.
        string dexterityUnlockerString = DexterityUnlocker.ToString();

        #region Double Required items
        DoubleRequiredItemsBehavior();
        #endregion

        // A held item named Mouse has Primed written directly depending on the target. At
        // AngryElephant it is primed only when the held type is IT2_Snake. At ArmsBowl it is
        // primed with IT2_Snake. At Snake it is primed with IT2_Rat once GameInfo.SnakeAux208 is
        // set. The RequirePriming branches below read this flag.
        if(Woody.InvManager != null && Woody.InvManager.UsedInventory != null && Woody.InvManager.UsedInventory.Item != null && Woody.InvManager.UsedInventory.Item.name.Equals("Mouse") 
            && name.Equals("AngryElephant") && Woody.InvManager.UsedInventory.Type == InventoryType.IT2_Snake) {
            Woody.InvManager.UsedInventory.Item.Primed = true;
        } else if(Woody.InvManager != null && Woody.InvManager.UsedInventory != null && Woody.InvManager.UsedInventory.Item != null && Woody.InvManager.UsedInventory.Item.name.Equals("Mouse")
            && name.Equals("AngryElephant")) {
            Woody.InvManager.UsedInventory.Item.Primed = false;
        } else if (Woody.InvManager != null && Woody.InvManager.UsedInventory != null && Woody.InvManager.UsedInventory.Item != null && Woody.InvManager.UsedInventory.Item.name.Equals("Mouse")
            && name.Equals("ArmsBowl") && Woody.InvManager.UsedInventory.Type == InventoryType.IT2_Snake) {
            Woody.InvManager.UsedInventory.Item.Primed = true;
        } else if(Woody.InvManager != null && Woody.InvManager.UsedInventory != null && Woody.InvManager.UsedInventory.Item != null && Woody.InvManager.UsedInventory.Item.name.Equals("Mouse")
            && name.Equals("Snake") && Woody.InvManager.UsedInventory.Type == InventoryType.IT2_Rat && GameInfo.Instance.SnakeAux208) {
            Woody.InvManager.UsedInventory.Item.Primed = true;
        }
        
        #region Cow Behavior
        // Runs for every Woody use; it acts only when the target is named Cow and Woody holds
        // flowers.
        CowBehavior();

        #endregion

        #region Firstaid Behavior
        // A key used on FirstAid moves the item to FirstAidPos, unlocks it and primes it, then
        // skips the rest of the chain and returns true.
        if (name.Equals("FirstAid") && Woody.InvManager != null && Woody.InvManager.UsedInventory != null && Woody.InvManager.UsedInventory.Item != null && Woody.InvManager.UsedInventory.Type.Equals(InventoryType.IT_Key)) {
            transform.position = FirstAidPos;
            Locked = false;
            WoodyPrime(Woody);
        }
        #endregion
        else if(TakeItemMultipleTimes && Woody.InvManager.UsedInventory == null && Woody.InvManager.HasInventory(si.InventoryItems[0].Type)) {
            // Empty-handed Woody already holding the first inventory this search item gives is
            // refused with MultipleItemsString.
            Woody.PlayCantUseAnimation();
            ShowItemTooltip(MultipleItemsString);
            return false;
        } else if (Woody.InvManager != null && Woody.InvManager.UsedInventory != null && Woody.InvManager.UsedInventory.Type == RequiredInventory && !TrickedItem && name.Equals("Flowers") && PickUpObjectWithoutGameObject) {
            PrimedInventoryType = InventoryType.IT2_Flowers;
            WoodyPrime(Woody);
            AddItemToInventory(InventoryType.IT2_Knife, "PENKNIFE2_NAME", "PENKNIFE2_DESC", "FLOWERS_NAME", "FLOWERS_INV_DESC", string.Empty, false, true);
        } else if (DoNothingWhileBeeingUsed && IsUsing) {
            if (Woody.InvManager != null && Woody.InvManager.UsedInventory != null && Woody.InvManager.UsedInventory.Type == InventoryType.IT_Nail) {
                ShowItemTooltip(NotPrimedTooltip);
                
            }
            Woody.PlayCantUseAnimation();
            return false;
        #region Woody Dexterity
        } else if (Dexterity && (Woody.InvManager != null && Woody.InvManager.UsedInventory != null && DexterityUnlocker.Equals(Woody.InvManager.UsedInventory.Type) ||
            dexterityUnlockerString.Equals("IT_NONE") || Woody.InDexterity) && !DexterityTrickItem && si.InventoryItems != null && si.InventoryItems.Length > 0 && (!Woody.InvManager.HasInventory(si.InventoryItems[0].Type)
            || name.Equals("WhipStonePlate"))) {
            // Dexterity search item. The branch runs when the unlocker is held, or none is needed,
            // or Woody is already in dexterity, and Woody lacks the item's first inventory
            // (WhipStonePlate skips that check). The first call records the held inventory and
            // enters dexterity.
            if(!Woody.InDexterity) {
                InvUsed = Woody.InvManager.UsedInventory;
                Woody.InDexterity = true;
            }
            // Until DexterityDone is set, each call plays the dexterity animation, enables the
            // DexterityComponent and refuses. The call made after it is done falls through to
            // finish the use.
            if(!Woody.DexterityDone) {
                if(HideInDexterity) {
                    SetObjectHidden(true);
                }
                if (!PlayDexterityAnimationSequence) {
                    Woody.AnimController.PlayLoopingAnimation(DexterityAnimation);
                }  else {
                    if (DexterityAnimationSequence != null) {
                        Woody.AnimController.PlayAnimationSequence(DexterityAnimationSequence);
                    }
                }
                GetComponent<DexterityComponent>().enabled = true;
                return false;
            }
            // Leaves dexterity and unlocks the item so the rest of the use proceeds.
            Woody.InDexterity = false;
            Woody.DexterityAux = false;
            Woody.DexterityDone = false;
            Locked = false;

            // With TakeItemCount of 1 the dexterity step happens only once; later uses skip this
            // branch.
            if (TakeItemCount == 1) {
                Dexterity = false;
            }
            
            // The unlocker recorded at entry is consumed unless no unlocker was required or either
            // keep flag is set.
            if (!dexterityUnlockerString.Equals("IT_NONE") && !DexterityKeepItem && !DexterityKeepUseItem) {
                Woody.InvManager.RemoveInventory(InvUsed.Type);
            }
        #endregion
        #region Woody Dexterity Trick Item
        } else if(Dexterity && (Woody.InvManager != null && Woody.InvManager.UsedInventory != null && DexterityUnlocker.Equals(Woody.InvManager.UsedInventory.Type) ||
            dexterityUnlockerString.Equals("IT_NONE")) && DexterityTrickItem && !Tricked) {
            // Trick-item variant: it needs the item untricked, does not hide the item, and does
            // not take Woody.InDexterity as a substitute for holding the unlocker.
            if (!Woody.InDexterity) {
                InvUsed = Woody.InvManager.UsedInventory;
                Woody.InDexterity = true;
            }
            if (!Woody.DexterityDone) {
                if (!PlayDexterityAnimationSequence) {
                    Woody.AnimController.PlayLoopingAnimation(DexterityAnimation);
                } else {
                    if (DexterityAnimationSequence != null) {
                        Woody.AnimController.PlayAnimationSequence(DexterityAnimationSequence);
                    }
                }
                GetComponent<DexterityComponent>().enabled = true;
                return false;
            }
            Woody.InDexterity = false;
            Woody.DexterityAux = false;
            Woody.DexterityDone = false;
            Locked = false;

            if (TakeItemCount == 1) {
                Dexterity = false;
            }

            if (!dexterityUnlockerString.Equals("IT_NONE") && !DexterityKeepItem && !DexterityKeepUseItem) {
                Woody.InvManager.RemoveInventory(InvUsed.Type);
            }
            
        #endregion
        #region Requires Inventory && Not RequirePriming
        // Trick Items can be used somtetimes between Sequence Items
        } else if(Woody.InvManager.UsedInventory != null && !(this is TrickItem) && !RequirePriming) {
            // Past the special cases, a non-trick item that does not need priming accepts only
            // empty hands.
            Woody.PlayCantUseAnimation();
            return false;

        #endregion
        #region Requires Inventory && ItemRemoved
        } else if (ItemRemoved && name.Equals("PigKeys")) {
            // Removed PigKeys answer with WhatsUp instead of the can't-use animation.
            Woody.AnimController.PlaySingleAnimation(AnimationState.WhatsUp);
            return false;
        #endregion
        #region Requires RequirePriming && !Primed && RottweilerUseTogglesPrime
        } else if(RequirePriming && !Primed && RottweilerUseTogglesPrime) {
                // Woody cannot prime an item whose priming belongs to the Rottweiler's toggle. The
                // feedback depends on what he holds: a can't-use with WrongTrick, WhatsUp if
                // forced, otherwise standing.
                if (Woody.InvManager.UsedInventory != null) {
                    Woody.PlayCantUseAnimation();
                    WrongTrick = true;
                } else if (ForceWhatsUpAnimWhenNotPrimed){
                    Woody.AnimController.PlaySingleAnimation(AnimationState.WhatsUp);
                } else {
                    Woody.AnimController.SwitchToStandAnimation();
                }
            return false;
        
        #endregion
        #region Requires Inventory && RequirePriming && !Primed
        } else if(Woody.InvManager.UsedInventory != null && Woody.InvManager.UsedInventory.Item != null && Woody.InvManager.UsedInventory.Item.RequirePriming && !Woody.InvManager.UsedInventory.Item.Primed && !Woody.InvManager.UsedInventory.Item.RequirePrimingOnlyWhenTricked) {
            // Branch for Woody holding an item that still needs priming; here the clicked item may
            // be that item's PrimingItem. BlockWhenUsingPickupItem locks Woody's input.
            if(BlockWhenUsingPickupItem) {
                GameInfo.Instance.Woody.InputLocked = true;
                GameInfo.Instance.Woody.ClearStoreBlockedInput();
            }

            // An untricked LionStatue sets TrickedItem, so the PrimingItem test fails and the
            // final else resets it and refuses. A tricked LionStatue passes with TrickedItem
            // false, primes itself and then the held item.
            if (name.Equals("LionStatue") && !Tricked) {
                TrickedItem = true;
            }

            if(Woody.InvManager.UsedInventory.Item.PrimingItem == this && !TrickedItem) {
                if(name.Equals("LionStatue") && Tricked) {
                    SetPrimed(true);
                }
                // Snake: sets the global snake flag, primes, retypes the held inventory to
                // IT2_Snake and gives the held item's InventoryToAdd a rat entry if it has none.
                if(name.Equals("Snake")) {
                    GameInfo.Instance.SnakeAux208 = true;
                    SetPrimed(true);
                    Woody.InvManager.UsedInventory.Type = InventoryType.IT2_Snake;
                    AddInventoryToObject(InventoryToAdd, 1, InventoryType.IT2_Rat, "MOUSE_NAME", "RAT2_DESC", "SNAKE_INV_NAME", "SNAKE_INV_DESC", string.Empty, false, true);
                }
                // ClosedMine1 adds a crowbar, deactivates itself and activates LinkedItemTrick in
                // its place; the held item is still primed below.
                if(name.Equals("ClosedMine1")) {
                    AddItemToInventory(InventoryType.IT2_Crowbar, "CROWBAR_NAME", "CROWBAR_DESC", "TNT_NAME", "TNT_DESC", string.Empty, false, true);
                    gameObject.SetActive(false);
                    LinkedItemTrick.gameObject.SetActive(true);
                }

                // The held item is primed with its own settings. PrimeOther then plays on this
                // item's controller, which must exist.
                Woody.InvManager.UsedInventory.Item.WoodyPrime(Woody); 
                if (PrimeOther != ItemAnimationState.NONE) {
                    AnimController.PlayAnimationDirectly(PrimeOther);
                }
            } else if(Woody.InvManager.UsedInventory.Item.DoublePrimingItem) {
                if(Woody.InvManager.UsedInventory.Item.PrimingItem != this && !name.Equals("AngryElephant")) {
                    Woody.PlayCantUseAnimation();
                } else if(Woody.InvManager.UsedInventory.Item.name.Equals("Mouse") && name.Equals("AngryElephant")) {
                    ElephantBehaviorAux = false;
                    AddInventoryToObject(InventoryToAdd, 1, InventoryType.IT2_Rat, "MOUSE_NAME", "RAT2_DESC", "SNAKE_INV_NAME", "SNAKE_INV_DESC", string.Empty, false, true);
                    WoodyPrime(Woody);
                    if (PrimeOther != ItemAnimationState.NONE) {
                        GameInfo.Instance.Woody.AnimController.PlayAnimationSequence(WoodyPrimeAnimation);
                        Woody.InvManager.RemoveInventory(Woody.InvManager.UsedInventory.Type);
                    }
                }
            }
            else {
                // Wrong target for the held item: undoes the LionStatue marker and refuses with
                // WrongTrick.
                TrickedItem = false;
                Woody.PlayCantUseAnimation();
                WrongTrick = true;
            }
            return false;
        #endregion
        #region Requires Inventory && RequirePriming && !Primed && Tricked
        } else if (Woody.InvManager.UsedInventory != null && Woody.InvManager.UsedInventory.Item != null && Woody.InvManager.UsedInventory.Item.RequirePriming && !Woody.InvManager.UsedInventory.Item.Primed && Woody.InvManager.UsedInventory.Item.RequirePrimingOnlyWhenTricked && Tricked) {
            // Held items that need priming only while their target is tricked: they are primed
            // only by their own PrimingItem.
            if(Woody.InvManager.UsedInventory.Item.PrimingItem == this) {
                Woody.InvManager.UsedInventory.Item.WoodyPrime(Woody);
                if (PrimeOther != ItemAnimationState.NONE) {
                    AnimController.PlayAnimationDirectly(PrimeOther);
                }
            } else {
                Woody.PlayCantUseAnimation();
            }
            return false;
        #endregion
        #region Requires RequirePriming && !Primed && Dexterity && UsedInvmanager != null && UsedInventory != null
        } else if (RequirePriming && !Primed && !Dexterity && Woody.InvManager != null && Woody.InvManager.UsedInventory != null && Woody.InvManager.UsedInventory.Item != null && Woody.InvManager.UsedInventory.Item != null) {
            // This item needs priming and Woody holds an item-backed inventory.
            // PrimeWithInventory, if set, is the only type that primes the item, and it is
            // consumed. When PrimingItem is assigned, nothing returns here and the chain ends in
            // the success post-processing.
            if (PrimeWithInventory != InventoryType.IT_NONE) {
                if (Woody.InvManager.UsedInventory != null && Woody.InvManager.UsedInventory.Type == PrimeWithInventory) {
                    WoodyPrime(Woody);
                    Woody.InvManager.RemoveInventory(PrimeWithInventory);
                } else {
                    Woody.PlayCantUseAnimation();
                }
                return false;
            } else if (PrimingItem == null) {
                if(Woody.InvManager.UsedInventory == null) {
                    WoodyPrime(Woody);
                } else {
                    Woody.PlayCantUseAnimation();
                }
                return false;
            }
        #endregion
        #region Requires Priming && !Primed && ElectricTrapTatter
        } else if(RequirePriming && name.Equals("ElectricTrapTatter") && !Primed && Woody.InvManager.UsedInventory == null) {
            // ElectricTrapTatter is primed by an empty-handed Woody and then completes the use
            // with a true result.
            if (BlockWhenUsingPickupItem) {
                GameInfo.Instance.Woody.InputLocked = true;
                GameInfo.Instance.Woody.ClearStoreBlockedInput();
            }
            WoodyPrime(Woody);
        #endregion
        #region Requires Inventory && UseOnce && Used
        } else if(UseOnce && Used) {
            // When Tricked and GotTricked agree (untricked, or a trick already sprung), Woody gets
            // a can't-use. When they differ (tricked but not yet sprung), the description shows
            // with no refusal animation.
            if(!(Tricked ^ GotTricked)) {
                Woody.PlayCantUseAnimation();
            } else {
                ShowItemTooltip(GetDescriptionString());
                Woody.AnimController.SwitchToStandAnimation();
            }
            // Iron is the one case that leaves WrongTrick unset on this refusal.
            if (!name.Equals("Iron")) {
                WrongTrick = true;
            }
            return false;
        #endregion
        #region Requires Inventory && !Used
        } else if(RequiredInventory != InventoryType.IT_NONE && (!Woody.IsUsingInventory(RequiredInventory) || Woody.InvManager.UsedInventory.Item != null && Woody.InvManager.UsedInventory.Item.RequirePriming && !Woody.InvManager.UsedInventory.Item.Primed) && !GrabDirectly) {
            // Required inventory not in hand, or held but its item still unprimed, and the item
            // cannot be grabbed directly: a wrong item counts as WrongTrick, empty hands just
            // stand.
            if (Woody.InvManager.UsedInventory != null) {
                Woody.PlayCantUseAnimation();
                WrongTrick = true;
            } else {
                Woody.AnimController.SwitchToStandAnimation();
            }
            return false;
        #endregion
        #region Requires Inventory && Unlocked
        } else if(RequiredInventory == InventoryType.IT_NONE && Woody.InvManager.UsedInventory != null) {
            // Items needing nothing refuse any held inventory that reached this point.
            Woody.PlayCantUseAnimation();
            return false;
        #endregion
        #region Requires Inventory && Locked
        } else if(Locked) {
            // Tutorial drawers show their locked description without the can't-use animation.
            if(this is SearchItem && TutorialDrawers) {
                Woody.AnimController.SwitchToStandAnimation();
                ShowItemTooltip(GetDescriptionString());
                return false;
            }
            Woody.PlayCantUseAnimation();
            ShowItemTooltip(GetDescriptionString());
            return false;
        #endregion
        #region Requires Inventory && Is Door
        } else if(this is Door) {
            // Doors that reach this point are refused.
            Woody.PlayCantUseAnimation();
            return false;
        }
        #endregion

        // Everything from here runs only for uses the chain accepted.
        if (ChangeMouseOverAfterTrick && !string.IsNullOrEmpty(MouseOverAfterTrickIconName)) {
            MouseOverIcon = (Texture)Resources.Load(MouseOverBasePath + MouseOverAfterTrickIconName); ;
        }
        
        // Each accepted ValveMain use toggles the valve. Opening marks it tricked and got-tricked
        // and clears Primed directly. Closing clears both trick flags.
        if(MainValveOpen && name.Equals("ValveMain")) {
            MainValveOpen = false;
            Tricked = false;
            GotTricked = false;
        } else if(!MainValveOpen && name.Equals("ValveMain")) {
            Tricked = true;
            GotTricked = true;
            MainValveOpen = true;
            Primed = false;
        }
        // DontGetAngry items become single-use after their first accepted use.
        if(DontGetAngry) {
            UseOnce = true;
        }

        return true;
    }

    /// <summary>
    /// Only acts when Woody holds the second required type. It swaps that type with
    /// RequiredInventory along with the paired tricked animations, idles, AlreadyTricked flags and
    /// strings, so the rest of the use treats the second type as primary. Requiring A with second
    /// B, holding B gives A and B swapped; a later use holding A swaps them back.
    /// </summary>
    private void DoubleRequiredItemsBehavior() {
        if (SecondRequiredInventory != InventoryType.IT_NONE && Woody.InvManager.UsedInventory != null && Woody.InvManager.UsedInventory.Type == SecondRequiredInventory) {
            InventoryType aux = RequiredInventory;
            RequiredInventory = SecondRequiredInventory;
            SecondRequiredInventory = aux;

            AnimationState[] aux5 = RottweilerUseTrickedAnimation;
            RottweilerUseTrickedAnimation = RottweilerUseSecondTrickedAnimation;
            RottweilerUseSecondTrickedAnimation = aux5;

            // The idle swap casts this item to TrickItem, so only TrickItems may configure a
            // second required inventory.
            TrickItem trickitem = (TrickItem)this;

            ItemAnimationState aux6 = trickitem.IdleTricked;
            trickitem.IdleTricked = trickitem.SecondIdleTricked;
            trickitem.SecondIdleTricked = aux6;

            bool aux2 = AlreadyTricked;
            AlreadyTricked = SecondAlreadyTricked;
            SecondAlreadyTricked = aux2;

            string aux3 = DescriptionTrickedString;
            DescriptionTrickedString = SecondRequiredItemString;
            SecondRequiredItemString = aux3;

            string aux4 = NameTrickedString;
            NameTrickedString = NameCompoundString;
            NameCompoundString = aux4;
        }
    }

    /// <summary>
    /// Flowers given to the Cow. The held inventory is pointed at CowBehaviorFlowers, which is
    /// reset to unprimed and needing priming. PrimeOther is chosen from the cow's trick state, the
    /// cow (a TrickItem) is primed, and the held inventory is removed.
    /// </summary>
    private void CowBehavior() {
        if (Woody.InvManager != null && Woody.InvManager.UsedInventory != null && Woody.InvManager.UsedInventory.Type == InventoryType.IT2_Flowers && name.Equals("Cow")) {
            Woody.InvManager.UsedInventory.Item = CowBehaviorFlowers;
            Woody.InvManager.UsedInventory.Item.PrimedInventoryType = InventoryType.IT_NONE;
            Woody.InvManager.UsedInventory.Item.Primed = false;
            Woody.InvManager.UsedInventory.Item.RequirePriming = true;
            if (Tricked) {
                PrimeOther = ItemAnimationState.N2TrickItemPrimedTricked;
            } else {
                PrimeOther = ItemAnimationState.N2TrickItemPrimedNormal;
            }
            ((TrickItem)this).SetPrimed(true);
            Woody.InvManager.RemoveInventory(Woody.InvManager.UsedInventory.Type);
        }
    }
    /// <summary>
    /// Wraps a single new Inventory in a one-element array for InvManager.AddInventory.
    /// </summary>
    private void AddItemToInventory(InventoryType type, string nameString, string descriptionString, string primedNameString, string primedDescriptionString, string wrongZoneTooltip, bool longDescription, bool nfh2Inventory) {
        Inventory[] aux = new Inventory[1];
        aux[0] = new Inventory(type, nameString, descriptionString, primedNameString, primedDescriptionString, wrongZoneTooltip, longDescription, nfh2Inventory);
        Woody.InvManager.AddInventory(aux);
    }
    /// <summary>
    /// objectType 1 fills the held item's InventoryToAdd and 2 fills this item's. Either fills only
    /// when InventoryItems is null, so repeated calls keep the first entry. Any other value does
    /// nothing.
    /// </summary>
    protected void AddInventoryToObject(SearchItem invItems, int objectType, InventoryType type, string nameString, string descriptionString, string primedNameString, string primedDescriptionstring, string wrongZoneTooltip, bool longDescription, bool nfh2Inventory) {
        switch (objectType) {
            case 1:
                // Case 1 reads the held inventory's Item and its InventoryToAdd without null
                // checks, so both must exist.
                if (Woody.InvManager != null && Woody.InvManager.UsedInventory != null && Woody.InvManager.UsedInventory.Item.InventoryToAdd.InventoryItems == null) {
                    Woody.InvManager.UsedInventory.Item.InventoryToAdd.InventoryItems = new Inventory[1];
                    Woody.InvManager.UsedInventory.Item.InventoryToAdd.InventoryItems[0] = new Inventory(type, nameString, descriptionString, primedNameString, primedDescriptionstring, wrongZoneTooltip, longDescription, nfh2Inventory);
                }
                break;
            case 2:
                if (InventoryToAdd.InventoryItems == null) {
                    InventoryToAdd.InventoryItems = new Inventory[1];
                    InventoryToAdd.InventoryItems[0] = new Inventory(type, nameString, descriptionString, primedNameString, primedDescriptionstring, wrongZoneTooltip, longDescription, nfh2Inventory);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Empty hands on an item that needs something, or has IgnoreRequiredInventoryForDescription
    /// set, show the description and may complete a look-at script step. A wrong held type shows
    /// that type's tooltip. Otherwise an unprimed item that needs priming shows NotPrimedTooltip.
    /// </summary>
    protected virtual void CheckDescriptionTooltip() {
        if (Woody.InvManager.UsedInventory == null && (RequiredInventory != InventoryType.IT_NONE || IgnoreRequiredInventoryForDescription)) {
            ShowItemTooltip(GetDescriptionString());
            if (SignalScript && SignalOnLookAt) {
                GameInfo.Instance.LevelScript.CompleteCurrentAction();
            }
        } else if (Woody.InvManager.UsedInventory != null && Woody.InvManager.UsedInventory.Type != RequiredInventory) {
            ShowWrongInventoryTooltip(Woody.InvManager.UsedInventory.Type);
        } else if(RequirePriming && !Primed) {
            ShowItemTooltip(NotPrimedTooltip);
        }
    }

    /// <summary>
    /// Shows the first matching entry only; a type with no entry shows nothing.
    /// </summary>
    private void ShowWrongInventoryTooltip(InventoryType inventoryType) {
        for (int i = 0; i < InventoryTooltips.Length; i++) {
            if (InventoryTooltips[i].Type == inventoryType) {
                ShowItemTooltip(InventoryTooltips[i].DescriptionString);
                return;
            }
        }
    }
    /// <summary>
    /// A null or empty tooltip shows nothing.
    /// </summary>
    internal void ShowItemTooltip(string tooltip) {
        if (!string.IsNullOrEmpty(tooltip)) {
            Woody.HUD.ShowItemTooltip(tooltip,  transform.position+ DeltaDescriptionLocation, LongDescription);
        }
    }
    
    /// <summary>
    /// Woody's use. It clears WrongTrick, marks animations in progress and snapshots the held
    /// inventory, which it clears on refusal. An accepted use either defers to PreUse when a
    /// subclass waits for the animation end, or runs UseItem at once. It returns true for every
    /// accepted use.
    /// </summary>
    public bool WoodyUse(Pawn pawn) {
        WrongTrick = false;
        pawn.AnimationsInProgress = true;

        UsedInventory = Woody.InvManager.UsedInventory;

        if (!CanWoodyUse(pawn)) {
            UsedInventory = null;
            return false;
        }
        // Default false, so the base class applies the use immediately.
        if (ShouldUseAfterAnimationFinishes()) {
            PreUse();
            return true;
        }
        UseItem();

        return true;
    }

    protected virtual bool ShouldUseAfterAnimationFinishes() {
        return false;
    }

    /// <summary>
    /// Applies an accepted use: name-keyed tweaks first, then marking Used (which arms UseOnce), an
    /// optional script step, InternalUse, and clearing Woody's tooltip.
    /// </summary>
    protected void UseItem() {
        if (name != null && name.Equals("Dove")) { 
            GetComponent<Collider>().enabled = false;
            // Dove: the bird frame in the linked drawing's Rottweiler sequence is replaced at
            // index 1 when there is more than one element, otherwise at index 0.
            if (Drawing != null && Drawing.RottweilerUseAnimation != null && Drawing.RottweilerUseAnimation.Length > 1) {
                Drawing.RottweilerUseAnimation[1] = AnimationState.BalconyDrawingWithoutBird;
            } else if (Drawing != null && Drawing.RottweilerUseAnimation != null) {
                Drawing.RottweilerUseAnimation[0] = AnimationState.BalconyDrawingWithoutBird;
            }
        }

        Used = true;
        if (SignalScript) {
            GameInfo.Instance.LevelScript.CompleteCurrentAction();
        }
        // CowCrap returns the cow to its tricked or normal idle and disables its own collider and
        // animation controller, so it cannot be used again.
        if (name != null && name.Equals("CowCrap")) {
            if (CrapBehaviorCow.Tricked) {
                CrapBehaviorCow.AnimController.PlayLoopingAnimation(CrapBehaviorCow.IdleTricked);
            } else {
                CrapBehaviorCow.AnimController.PlayLoopingAnimation(CrapBehaviorCow.IdleNormal);
            }
            GetComponent<Collider>().enabled = false;
            GetComponent<ItemAnimationController>().enabled = false;
        }
        if (name.Equals("Rabbit")) {
            gameObject.SetActive(false);
        }
        InternalUse();

        Woody.ClearTooltip();
    }

    /// <summary>
    /// HideAfterUse takes precedence over ShowAfterUse.
    /// </summary>
    protected virtual void InternalUse() {
        if (HideAfterUse) {
            SetObjectHidden(true);
        } else if(ShowAfterUse) {
            SetObjectHidden(false);
        }

        // Optionally moves a pawn to LayerDepth, storing its old depth in OriginalLayer, then
        // hides the item and registers it with Woody to be shown once his animation finishes.
        if (HideDuringWoodyAnim) {
            if (PawnToChangeLayerDuringHide != null) {
                OriginalLayer = PawnToChangeLayerDuringHide.AnimController.AnimationGUIDepth;
                PawnToChangeLayerDuringHide.AnimController.AnimationGUIDepth = LayerDepth;
            }
            Woody.ShowAfterFinishAnimation(this);
            SetActiveObjectHidden(true);
        }

        if (name.Equals("RubyThrone")) {
            gameObject.SetActive(false);
        }

        // Undoes the input lock that BlockWhenUsingPickupItem or BlockWhenItemPick put in place
        // for pickup items.
        if(BlockWhenItemPick) {
            Woody.InputLocked = false;
            Woody.ClearStoreBlockedInput();
        }

        // A click left over from a dexterity sequence also releases the input lock.
        if(Woody.MouseClickAfterDexterity) {
            Woody.MouseClickAfterDexterity = false;
            Woody.InputLocked = false;
        }      
    }
    /// <summary>
    /// GotTricked follows only when GetTrickedAtOnce is set; otherwise it waits for the
    /// Rottweiler's use in RottweilerUse.
    /// </summary>
    protected void GetTricked(bool tricked) {
        Tricked = tricked;
        if(GetTrickedAtOnce) {
            GotTricked = tricked;
        }
    }
    #endregion
    #region Virtual Methods
    /// <summary>
    /// Virtual hook that hides or shows this object by default; subclasses may hide something else
    /// instead.
    /// </summary>
    internal virtual void SetActiveObjectHidden(bool hidden) {
        SetObjectHidden(hidden);
    }
    /// <summary>
    /// An untricked item toggles only the first child renderer, a tricked one the first two, so
    /// tricked items need at least two entries.
    /// </summary>
    internal void SetChildRendererHidden(bool hidden) {
        if (!Tricked) {
            ChildRenderers[0].GetComponent<Renderer>().enabled = !hidden;
        } else {
            ChildRenderers[0].GetComponent<Renderer>().enabled = !hidden;
            ChildRenderers[1].GetComponent<Renderer>().enabled = !hidden;
        }
    }
    internal virtual void CheckDestroyWhenTricked() {
    }
    /// <summary>
    /// Sets IsHidden (read by OnGUI), the object's own Renderer if present, and the controller's
    /// Hidden flag.
    /// </summary>
    internal void SetObjectHidden(bool hidden) {
        IsHidden = hidden;

        if (GetComponent<Renderer>() != null) {
            GetComponent<Renderer>().enabled = !hidden;
        }
        if(AnimController != null) {
            AnimController.Hidden = hidden;
        }
    }
    /// <summary>
    /// Empty notification hooks for subclasses.
    /// </summary>
    internal virtual void OnUseAnimationCompleted() {
    }
    internal virtual void OnFinishAnimationCompelted() {
    }
    internal virtual bool OnAnimationSequenceCompleted() { 
        return false; 
    }

    #endregion
    #region Location
    /// <summary>
    /// Follows DeltaLocation, so priming shifts where pawns walk to.
    /// </summary>
    internal virtual Vector3 TargetLocation {
        get {
            return transform.position + DeltaLocation;
        }
    }

    /// <summary>
    /// A door delta for the pawn type is added on top of TargetLocation; other pawns get
    /// TargetLocation.
    /// </summary>
    internal virtual Vector3 GetTargetLocation(Pawn pawn) {
        if(pawn is Rottweiler) {
            return transform.position + DeltaLocation + DeltaRottweilerDoorLocation;
        } else if(pawn is Woody) {
            return transform.position + DeltaLocation + DeltaWoodyDoorLocation;
        } else if(pawn is Olga) {
            return transform.position + DeltaLocation + DeltaOlgaDoorLocation;
        } else if(pawn is Mother) {
            return transform.position + DeltaLocation + DeltaMotherDoorLocation;
        }
        return transform.position + DeltaLocation;
    }
    /// <summary>
    /// Horizontal distance only, measured to TargetLocation: a pawn at x 2.0 and a target at x 1.5
    /// gives 0.5.
    /// </summary>
    internal float GetDistanceToPawn(Pawn pawn) {
        return Mathf.Abs(pawn.transform.position.x - TargetLocation.x);
    }
    #endregion
    #region Trick Attributes
    /// <summary>
    /// Undoes a trick. Name-keyed behaviors run first and several of them read Tricked, which is
    /// cleared only near the end. StarActionAgain, the kart, the bull controls, the Olga loop and
    /// the linked fix therefore see the pre-fix state, and moving the reset earlier would disable
    /// them.
    /// </summary>
    internal virtual void Fix() {
        GameInfo.Instance.Rottweiler.TrickedAux = false;

        // Polish hides its extra item only when untricked at this point.
        GoldCupBehavior();

        StarActionAgain();

        ActivateItem();

        FixKartBehavior();

        #region Aztec Thrones
        FixThroneBehavior();
        #endregion

        #region Aztec Bull
        FixBullBehavior();
        #endregion

        #region Boat 208
        FixBoatBehavior();
        #endregion

        #region Rabbit
        RabbitBehavior();
        #endregion

        #region Event 208
        // TurbanShop becomes usable again by Woody after a fix.
        if(name.Equals("TurbanShop")) {
            SetUnUsed();
        }
        #endregion
        #region Event 209
        // BeerMat replaces its first prime state; the length check guards empty arrays.
        if(name.Equals("BeerMat") && RottweilerPrimeAnimation.Length > 0) {
            RottweilerPrimeAnimation[0] = AnimationState.BeachLayDown;
        }
        #endregion
        #region Liveboull
        // A tricked MechanicalBullControls advances the Rottweiler's active action index by 2.
        if(name.Equals("MechanicalBullControls") && Tricked) {
            GameInfo.Instance.Rottweiler.ActionManager.ActiveActionIndex += 2;
        }
        #endregion

        #region PlantCarnivoreBehavior
        FixPlantCarnivoreBehavior();
        #endregion

        #region Hatch
        HatchFixBehavior();
        #endregion

        #region Stop Olga ifn RedeemBehavior210
        StopOlgaInfiniteLoop();
        #endregion

        #region Flood
        // Primed is written directly here, so no offset or visibility changes are applied.
        if (name.Equals("WaterPuddle")) {
            Primed = true;
        }
        #endregion

        // Re-enables Woody's use for items meant to be tricked repeatedly.
        if(UseItemMultipleTimes) {
            UseOnce = false;
        }
        // The linked fix target is reset only when both this item and its linked trick are still
        // tricked.
        if(FixItemTrickLinked != null && LinkedItemTrick != null && LinkedItemTrick.Tricked && Tricked) {
            FixItemTrickLinked.Tricked = false;
            FixItemTrickLinked.ReturnToIdleAnimation();
        }
        Tricked = false;
        if(FixItemTrick != null) {
            FixItemTrick.Tricked = false;
            FixItemTrick.ReturnToIdleAnimation();
        }
        // BlockAfterFix makes the fixed item single-use and not undoable.
        if (BlockAfterFix) {
            CanUndoTrick = false;
            UseOnce = true;
        }
        if(UseFixedStrings) {
            NameString = NameFixedString;
            WithString = WithFixedString;
            DescriptionString = DescriptionFixedString;
        }
    }

    /// <summary>
    /// Scores once per item or linked pair. When both linked items are tricked and neither has been
    /// counted, both are marked, LinkedTrick becomes true and the score is awarded, twice with
    /// ExtraCoinLinkedTrick. If only one was counted, the other is marked and a single score is
    /// given. If both were, nothing happens.
    /// </summary>
    internal virtual void OnTrickDone(Rottweiler rt) {
        if(LinkedItemTrick != null && LinkedItemTrick.Tricked && Tricked) {
            if(AlreadyTricked && !LinkedItemTrick.AlreadyTricked) {
                LinkedItemTrick.AlreadyTricked = true;
                GameInfo.Instance.LinkedTrick = false;
                GameInfo.Instance.TrickDone(GetTrickScore());
            } else if(!AlreadyTricked && LinkedItemTrick.AlreadyTricked) {
                AlreadyTricked = true;
                GameInfo.Instance.LinkedTrick = false;
                GameInfo.Instance.TrickDone(GetTrickScore());
            } else if(!AlreadyTricked && !LinkedItemTrick.AlreadyTricked) {
                AlreadyTricked = true;
                LinkedItemTrick.AlreadyTricked = true;
                GameInfo.Instance.LinkedTrick = true;
                GameInfo.Instance.TrickDone(GetTrickScore());
                if(ExtraCoinLinkedTrick) {
                    GameInfo.Instance.TrickDone(GetTrickScore());
                }
            }
        } else {
            // Unlinked items, or linked ones whose partner is not tricked, score the first time
            // only.
            if(!AlreadyTricked) {
                AlreadyTricked = true;
                GameInfo.Instance.TrickDone(GetTrickScore());
            }
        }
    }
    /// <summary>
    /// Virtual so subclasses can score differently, for example CompoundTrickScore.
    /// </summary>
    protected virtual int GetTrickScore() {
        return TrickScore;
    }
    #endregion
    /// <summary>
    /// Plays the compound feedback only if this item has not scored yet; it does not set
    /// AlreadyTricked itself.
    /// </summary>
    internal virtual void OnCompoundTrickDone() {
        if(!AlreadyTricked) {
            GameInfo.Instance.OnCompoundTrickDone();
            Woody.HUD.PlayStatueAchieved();
            Woody.HUD.PlayWhistle();
        }
    }
    internal virtual bool ShouldDestroy() {
        return false;
    }
    /// <summary>
    /// Returns false to stop the normal click handling when an alarm or wake behavior takes over.
    /// These only run while Woody is not passing a door and has not just changed zone. Within the
    /// alarm interval the press is swallowed with nothing played.
    /// </summary>
    internal virtual bool OnIconPressed() {
        if (!GameInfo.Instance.Woody.IsPassingDoor()) {
            if(!GameInfo.Instance.Woody.DonePassingToOtherZone) {
                if(CauseAlarm) {

                    if(Time.time - LastCauseAlarmTime > CauseAlarmInterval) {
                        Woody.Stop();
                        LastCauseAlarmTime = Time.time;
                        GameInfo.Instance.Woody.AnimController.PlaySingleAnimation(DirectUse);
                        // Invoke delays RaiseAlarm by ActionDuration seconds and looks the method
                        // up by name, so renaming RaiseAlarm requires changing this string too.
                        Invoke("RaiseAlarm", ActionDuration);
                    }
                    return false;
                } else if(WakeAlerter) {
                    GameInfo.Instance.Woody.AnimController.PlaySingleAnimation(DirectUse);
                    GameInfo.Instance.Alerter.WakeUp();
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Tells the Rottweiler about the alarm and lets AlarmItem play its alarm animation; AlarmItem
    /// must be assigned.
    /// </summary>
    private void RaiseAlarm() {
        Rottweiler.OnAlarmRaised(AlarmItem);
        AlarmItem.PlayAlarmAnimation();
    }
    protected virtual void PlayAlarmAnimation() {
        
    }
    /// <summary>
    /// Plays on the cached Rottweiler whatever pawn is passed.
    /// </summary>
    internal virtual void PlaySurpriseAnimation(Pawn pawn) {
        Rottweiler.AnimController.PlayAnimationSequence(RottweilerSurpriseAnimation);
    }
    /// <summary>
    /// Clears the affect flags once the Rottweiler's use ends, so Olga's next use of this item is
    /// no longer forced into the tricked sequence by the flag.
    /// </summary>
    internal virtual void OnUseEnded(Pawn pawn) {
        if(pawn is Rottweiler) {
            if(PawnToAffectWhenTricked != null) {
                UseOlgaTrickedAnimation = false;
                UseMotherTrickedAnimation = false;
            }
        }
    }
    /// <summary>
    /// Runs instead of UseItem when a subclass defers the use: hides this item and/or another one
    /// during Woody's animation.
    /// </summary>
    protected virtual void PreUse() {
        if (HideBeforeUse) {
            SetObjectHidden(true);
        }
        if (HideOtherObjectDuringWoodyAnim != null) {
            HideOtherObjectDuringWoodyAnim.SetActiveObjectHidden(true);
        }
    }
    internal virtual void OnMouseHover() {
    }
    internal virtual void PlayAlertAnimation() {
    }

    /// <summary>
    /// Walk target per pawn: Olga and Mother add their own deltas to TargetLocation.
    /// </summary>
    internal Vector3 GetMoveLocation(Pawn pawn) {
        if(pawn is Olga) {
            return TargetLocation + DeltaOlgaLocation;
        } else if(pawn is Mother) {
            return TargetLocation + DeltaMotherLocation;
        }
        return TargetLocation;
    }

    /// <summary>
    /// Out of zone is never in range. With ShouldWalkUp, the pawn must also be within
    /// ItemUseHeightThreshold plus DeltaUseHeight vertically (plus Woody.ExtraDeltaHeight for Woody
    /// when enabled), except for the DontUseOn pawn. Only horizontal distance counts otherwise.
    /// </summary>
    internal bool IsAtUseRange(Pawn pawn) {
        if(Zone != pawn.Zone) {
            return false;
        }
        Vector3 targetLocation = GetMoveLocation(pawn);

        // Example: UseDistance 0.03, threshold 0.1 and DeltaUseHeight 0.05 accept a pawn 0.02
        // across and 0.12 below, but reject one 0.16 below.
        if (ShouldWalkUp && pawn != DontUseOn) {
            if (UseWoodyExtraDeltaHeight && pawn == Woody) {
                return Mathf.Abs(pawn.transform.position.y - targetLocation.y) < pawn.ItemUseHeightThreshold + DeltaUseHeight + Woody.ExtraDeltaHeight
                && Mathf.Abs(pawn.transform.position.x - targetLocation.x) < UseDistance;
            }
            return Mathf.Abs(pawn.transform.position.y - targetLocation.y) < pawn.ItemUseHeightThreshold + DeltaUseHeight
                    && Mathf.Abs(pawn.transform.position.x - targetLocation.x) < UseDistance;
        } else {
            return Mathf.Abs(pawn.transform.position.x - targetLocation.x) < UseDistance;
        }
    }

    /// <summary>
    /// ValveMain inverts the usual rule, showing the base name while open and the tricked name
    /// while closed. Other items prefer tricked, then primed, then base.
    /// </summary>
    internal virtual string GetNameString() {
        if (name.Equals("ValveMain")) {
            if(MainValveOpen) {
                return NameString;
            }
            return NameTrickedString;
        }
        if (Tricked) {
            return NameTrickedString;
        }
        if (Primed) {
            return NamePrimedString;
        }

        return NameString;
    }

    /// <summary>
    /// Tricked wins over Primed, as in GetNameString.
    /// </summary>
    internal virtual string GetWithString() {
        if (Tricked) {
            return WithTrickedString;
        }
        if (Primed) {
            return WithPrimedString;
        }

        return WithString;
    }
    /// <summary>
    /// The linked text needs both this item and LinkedItemTrick tricked; otherwise tricked, primed,
    /// base in that order.
    /// </summary>
    internal virtual string GetDescriptionString() {
        if(Tricked && LinkedItemTrick != null && LinkedItemTrick.Tricked) {
            return DescriptionLinkedTrickString;
        }
        if (Tricked) {
            return DescriptionTrickedString;
        }

        if (Primed) {
            return DescriptionPrimedString;
        }
        return DescriptionString;
    }

    /// <summary>
    /// Switches a tutorial item from the locked icon to its normal one; non-tutorial items are
    /// unaffected.
    /// </summary>
    public void SetMouseOverNotLocked() {
        if (MouseOverSystemForTutorial && !string.IsNullOrEmpty(MouseOverIconName)) {
            MouseOverIcon = (Texture)Resources.Load(MouseOverBasePath + MouseOverIconName); ;
        }
    }
    #region Aditional Behaviors
    /// <summary>
    /// Both enables the component and activates its GameObject, so the item works even if only one
    /// of the two was off.
    /// </summary>
    internal void ActivateItem() {
        if (ActivateItemAfterFix != null) {
            ActivateItemAfterFix.enabled = true;
            ActivateItemAfterFix.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Steps the Rottweiler's active action index back by one when the item is still tricked, so
    /// that action comes up again.
    /// </summary>
    internal void StarActionAgain() {
        if (RestartCurrentActionAfterTricked && Tricked) {
            GameInfo.Instance.Rottweiler.ActionManager.ActiveActionIndex--;
        }
    }

    /// <summary>
    /// Sweets tricked together with the linked toilet trick redirects the Rottweiler's toilet
    /// action to the target item, makes Olga the affected pawn, flags the angry-after-toilet and
    /// extra-coin states and awards a score.
    /// </summary>
    internal void Toilet211Behavior() {
        if (Tricked && LinkedTrickRushToilet != null && LinkedTrickRushToilet.Tricked && name.Equals("Sweets")) {
            GameInfo.Instance.Rottweiler.ToiletAction.Item = LinkedTrickRushToiletTarget;
            PawnToAffectWhenTricked = GameInfo.Instance.Olga;
            PlayAngryAnimationAfterGoingToiletNFH2 = true;
            ExtraCoinLinkedTrickToiletBehavior211 = true;
            if(ExtraCoinLinkedTrickToiletBehavior211) {
                GameInfo.Instance.TrickDone(GetTrickScore());
            }
        }
    }
    
    /// <summary>
    /// A tricked Bouquet used by the Rottweiler calls RemoveActionByIndex(1) on Olga twice and
    /// steps her active index back one.
    /// </summary>
    internal void FishPlantBehavior(Pawn pawn) {
        if(Tricked && name.Equals("Bouquet") && pawn is Rottweiler) {
            GameInfo.Instance.Olga.ActionManager.RemoveActionByIndex(1);
            GameInfo.Instance.Olga.ActionManager.RemoveActionByIndex(1);
            GameInfo.Instance.Olga.ActionManager.ActiveActionIndex--;
        }
    }

    /// <summary>
    /// Extra score for a tricked Tortilla with CompoundExtraCoin or a tricked PlantCarnivore with
    /// PlantCarnivoreExtraAnger.
    /// </summary>
    internal void ExtraCoinCompound() {
        if (name.Equals("Tortilla") && Tricked && CompoundExtraCoin) {
            GameInfo.Instance.TrickDone(GetTrickScore());
        } else if (name.Equals("PlantCarnivore") && Tricked && PlantCarnivoreExtraAnger) {
            GameInfo.Instance.TrickDone(GetTrickScore());
        }
        
    }

    /// <summary>
    /// Extra score when a tricked LaunchPad's linked trick is also tricked.
    /// </summary>
    internal void ExtraCoin206Calculation() {
        if (name.Equals("LaunchPad") && Tricked && LinkedItemTrick != null && LinkedItemTrick.Tricked) {
            GameInfo.Instance.TrickDone(GetTrickScore());
        }
    }

    /// <summary>
    /// The cast to TrickItem happens before the name test, so every caller must be a TrickItem. The
    /// score needs DogBasket tricked, its linked trick tricked and its DogBasketBehavior210 primed.
    /// </summary>
    internal void ExtraCoin210Calculation() {
        TrickItem trickitem = (TrickItem)this;
        if(name.Equals("DogBasket") && Tricked && LinkedItemTrick != null && LinkedItemTrick.Tricked && trickitem.DogBasketBehavior210.Primed) {
            GameInfo.Instance.TrickDone(GetTrickScore());
        }
    }
    #region Telephone211
    /// <summary>
    /// Like the alarm path of OnIconPressed, but it runs only for a tricked item that causes
    /// alarms, plays no Woody animation and ignores door state.
    /// </summary>
    internal void PhoneBehavior() {
        if(Tricked && CauseAlarmWhenTrickItem) {
            if(CauseAlarm) {
                if(Time.time - LastCauseAlarmTime > CauseAlarmInterval) {
                    Woody.Stop();
                    LastCauseAlarmTime = Time.time;
                    Invoke("RaiseAlarm", ActionDuration);
                }
            } else if(WakeAlerter) {
                GameInfo.Instance.Alerter.WakeUp();
            }
        }
    }
    #endregion
    #region Throne 212
    /// <summary>
    /// Using either Aztec throne makes both single-use and moves the active collider to the linked
    /// throne. When both are tricked the linked idle plays: on this throne for AztecThrone, on the
    /// linked throne for AztecThrone2. LinkedItemTrick must be set.
    /// </summary>
    internal void ThroneBehavior212() {
        if (Throne212Behavior) {
            if (name.Equals("AztecThrone") || name.Equals("AztecThrone2")) {
                UseOnce = true;
                LinkedItemTrick.UseOnce = true;
                TrickItem trickitem = (TrickItem)this;
                GetComponent<Collider>().enabled = false;
                LinkedItemTrick.GetComponent<Collider>().enabled = true;

                if (name.Equals("AztecThrone") && LinkedItemTrick != null && Tricked && LinkedItemTrick.Tricked) {
                    trickitem.PlayItemAnimation(trickitem.IdleLinkedTricked);
                } else if (name.Equals("AztecThrone2") && LinkedItemTrick != null && Tricked && LinkedItemTrick.Tricked) {
                    TrickItem linkedToggleItem = (TrickItem)LinkedItemTrick;
                    linkedToggleItem.PlayItemAnimation(linkedToggleItem.IdleLinkedTricked);
                }
            }
        }
    }

    /// <summary>
    /// Reverses ThroneBehavior212's collider and UseOnce swap. If the linked throne is still
    /// tricked, this one idles on Extra1. Otherwise ActivateItemTrick (a TrickItem) is untricked
    /// and returned to its normal idle.
    /// </summary>
    internal void FixThroneBehavior() {
        if (name.Equals("AztecThrone") || name.Equals("AztecThrone2")) {
            GetComponent<Collider>().enabled = true;
            LinkedItemTrick.GetComponent<Collider>().enabled = false;
            UseOnce = false;
            LinkedItemTrick.UseOnce = false;
            if (LinkedItemTrick.Tricked) {
                TrickItem trickitem = (TrickItem)this;
                trickitem.IdleNormal = ItemAnimationState.N2TrickItemExtra1;

                trickitem.PlayItemAnimation(trickitem.IdleNormal);
            } else {
                TrickItem activatedItem = (TrickItem)ActivateItemTrick;
                ActivateItemTrick.Tricked = false;
                activatedItem.PlayItemAnimation(activatedItem.IdleNormal);
            }
        }
    }
    #endregion
    /// <summary>
    /// LiveBull fixed without animations. It changes the first use state and the idle, sets Primed
    /// directly and clears the hide object of the Rottweiler's current action, which must be a
    /// RoutineActionUse.
    /// </summary>
    private void FixBullBehavior() {
        if (FixWithoutAnimations && name.Equals("LiveBull")) {
            RottweilerUseAnimation[0] = AnimationState.LookRight;
            TrickItem trickitem = (TrickItem)this;
            trickitem.IdleNormal = ItemAnimationState.N2TrickItemExtra1;
            Primed = true;
            ((RoutineActionUse)GameInfo.Instance.Rottweiler.ActionManager.CurrentAction).ObjectToHideDuringUse = null;
        }
    }
    #region Plant
    /// <summary>
    /// For PlantCarnivore a fix first clears the compound-tricked flag; a later fix clears the
    /// compound requirement that PlantCarnivoreBehavior sets to IT2_Piranha.
    /// </summary>
    private void FixPlantCarnivoreBehavior() {
        TrickItem trickitem = this as TrickItem;
        if (name.Equals("PlantCarnivore") && trickitem.CompoundTricked) {
            trickitem.CompoundTricked = false;
        } else if (name.Equals("PlantCarnivore")) {
            trickitem.CompoundRequiredInventory = InventoryType.IT_NONE;
        }
    }
    #endregion
    /// <summary>
    /// BoatPicnic fixed without animations deactivates itself, makes Olga loop her auxiliary
    /// workout, and removes an action from both the Rottweiler (index 3) and Olga (index 1),
    /// stepping each active index back one.
    /// </summary>
    private void FixBoatBehavior() {
        if(FixWithoutAnimations && name.Equals("BoatPicnic")) {
            gameObject.SetActive(false);
            GameInfo.Instance.Olga.animationAuxOlga.InfiniteLoop = true;
            GameInfo.Instance.Olga.animationWorkoutOlga = GameInfo.Instance.Olga.animationAuxOlga;
            GameInfo.Instance.Rottweiler.ActionManager.RemoveActionByIndex(3);
            GameInfo.Instance.Rottweiler.ActionManager.ActiveActionIndex--;
            GameInfo.Instance.Olga.ActionManager.RemoveActionByIndex(1);
            GameInfo.Instance.Olga.ActionManager.ActiveActionIndex--;
        }
    }
    /// <summary>
    /// Makes Olga's workout animation loop indefinitely for MechanicalBullControls.
    /// </summary>
    private void FixMechanicalBull() {
        if(name.Equals("MechanicalBullControls")) {
            GameInfo.Instance.Olga.animationWorkoutOlga.InfiniteLoop = true;
        }
    }
    internal void PlantCarnivoreBehavior() {
        if (name.Equals("PlantCarnivore")) {
            TrickItem trickitem = (TrickItem)this;
            trickitem.CompoundRequiredInventory = InventoryType.IT2_Piranha;
        }
    }
    /// <summary>
    /// Hatch fixes come in two phases keyed on Dexterity. The first fix turns it into a dexterity
    /// trick item with new idles, use states, offsets and a hide-during-use flag, and clears
    /// AlreadyTricked so it can score again.
    /// </summary>
    internal void HatchFixBehavior() {
        if (name.Equals("Hatch")) {
            TrickItem trickItem = (TrickItem)this;
            if (!Dexterity) {
                trickItem.IdleNormal = ItemAnimationState.N2TrickItemPrimedNormal;
                trickItem.IdleTricked = ItemAnimationState.N2TrickItemPrimedNormal;
                RottweilerUseAnimation[0] = AnimationState.HatchLook;
                GameInfo.Instance.Rottweiler.ActionManager.Actions[GameInfo.Instance.Rottweiler.ActionManager.ActiveActionIndex].HideObjectDuringUse = true;
                Animation = AnimationState.TakeOneFrameNFH2Down;
                AlreadyTricked = false;
                Dexterity = true;
                DexterityTrickItem = true;
                UseOnce = false;
                RottweilerUseTrickedAnimation = RottweilerUseSecondTrickedAnimation;
                trickItem.DeltaWoodyLocation.x = 1.5f;
                trickItem.WoodyDeltaUseHeight = 0.7f;
                DeltaDescriptionLocation.x = 0;
            } else {
                UseOnce = true;
                trickItem.IdleNormal = ItemAnimationState.N2TrickItemIdleFuckedup;
                GameInfo.Instance.Rottweiler.ActionManager.RemoveActionByIndex(4);
                GameInfo.Instance.Rottweiler.ActionManager.ActiveActionIndex--;
            }
        }
    }
    /// <summary>
    /// A tricked Bouquet ends Olga's current infinite loop and rewrites her first action item's
    /// Rottweiler sequence and her hit sequence. It also removes the Rottweiler's action 1 and
    /// restarts Olga at action 0 without looping from a selected index.
    /// </summary>
    internal void StopOlgaInfiniteLoop() {
        if (name.Equals("Bouquet") && Tricked) {
            GameInfo.Instance.Olga.AnimController.CurrentAnimation.InfiniteLoop = false;
            GameInfo.Instance.Olga.ActionManager.Actions[0].Item.RottweilerUseAnimation = new AnimationState[] { AnimationState.LookAround, AnimationState.BucketLook };
            GameInfo.Instance.Rottweiler.ActionManager.RemoveActionByIndex(1);
            GameInfo.Instance.Rottweiler.ActionManager.ActiveActionIndex--;
            GameInfo.Instance.Olga.HitPawnAction.HitPawnSequence = new AnimationState[] { AnimationState.OlgaShipShowerAngry, AnimationState.HitPawn };
            GameInfo.Instance.Olga.DelayToiletBehavior211 = 4.8f;
            GameInfo.Instance.Olga.ActionManager.ActiveActionIndex = 0;
            GameInfo.Instance.Olga.ActionManager.LoopFromSelectedIndex = false;
        }
    }

    /// <summary>
    /// A tricked CaptainDoor disables its collider, activates both captain door objects and points
    /// every Rottweiler action that targets CaptainDoor at the TrickItem's ExtraItem.
    /// </summary>
    internal void CaptainDoorBehavior() {
        if (name.Equals("CaptainDoor") && Tricked) {
            GetComponent<Collider>().enabled = false;
            TrickItem trickItem = (TrickItem)this;
            trickItem.CaptainDoor214.gameObject.SetActive(true);
            trickItem.SecondCaptainDoor214.gameObject.SetActive(true);

            // Each action must have a non-null Item, since its name is read unguarded.
            for (int i = 0; i < GameInfo.Instance.Rottweiler.ActionManager.Actions.Length; i++) {
                if (GameInfo.Instance.Rottweiler.ActionManager.Actions[i].Item.name.Equals("CaptainDoor")) {
                    GameInfo.Instance.Rottweiler.ActionManager.Actions[i].Item = trickItem.ExtraItem;
                }
            }
        }
    }
    /// <summary>
    /// A tricked LaunchPad activates Rabbit206 when assigned.
    /// </summary>
    internal void RabbitBehavior() {
        if(name.Equals("LaunchPad") && Tricked && Rabbit206 != null) {
            Rabbit206.gameObject.SetActive(true);
        }
    }
    #endregion
    #region Helpers
    /// <summary>
    /// Re-arms UseOnce items by clearing Used.
    /// </summary>
    public void SetUnUsed() {
        Used = false;
    }
    /// <summary>
    /// Tricked PullKart switches Olga to the manipulated rickshaw wait; FixKartBehavior below
    /// restores the normal wait.
    /// </summary>
    internal void KartBehavior() {
        if(name.Equals("PullKart") && Tricked) {
            GameInfo.Instance.Olga.AnimController.PlaySingleAnimation(AnimationState.RickshawWaitManip);
        }
    }
    internal void FixKartBehavior() {
        if (name.Equals("PullKart") && Tricked) {
            GameInfo.Instance.Olga.AnimController.PlaySingleAnimation(AnimationState.RickshawWait);
        }
    }
    /// <summary>
    /// Plays the angry item animation only when enabled and set to something other than NONE;
    /// AnimController must exist.
    /// </summary>
    internal void ChangeAnimationWhenAngry() {
        if(ChangeItemAnimationWhenAngry && ItemAnimationWhenAngry != ItemAnimationState.NONE) {
            AnimController.PlayAnimationDirectly(ItemAnimationWhenAngry);
        }
    }
    /// <summary>
    /// MechanicalBull reveals its linked item once, guarded by the Rottweiler's ShowCoins flag.
    /// Hatch in its dexterity phase switches its angry animation and reveals its linked item.
    /// </summary>
    internal void ShowObjects() {
        if(name.Equals("MechanicalBull") && LinkedItemTrick != null && !GameInfo.Instance.Rottweiler.ShowCoins) {
            GameInfo.Instance.Rottweiler.ShowCoins = true;
            LinkedItemTrick.gameObject.SetActive(true);
        }
        if(name.Equals("Hatch") && Dexterity && LinkedItemTrick != null) {
            ItemAnimationWhenAngry = ItemAnimationState.N2TrickItemIdleFuckedup;
            LinkedItemTrick.gameObject.SetActive(true);
        }
    }
    #endregion
    #region Events
    /// <summary>
    /// The sequence-index event is static, so each enabled item must unsubscribe in OnDisable or
    /// the event keeps calling it.
    /// </summary>
    private void OnEnable() {
        _enableAnimIndexControl = EnableAnimIndexControl;
        if (_enableAnimIndexControl) {
            AnimationControllerBase<AnimationState>.OnSequenceIndexChange += OnSequenceIndexChanged;
        }
    }
    /// <summary>
    /// Uses the snapshot from OnEnable so it removes exactly the handler that was added.
    /// </summary>
    private void OnDisable() {
        if (_enableAnimIndexControl) {
            AnimationControllerBase<AnimationState>.OnSequenceIndexChange -= OnSequenceIndexChanged;
        }
    }
    /// <summary>
    /// Fires for every controller's sequence index change, so it acts only when LastPawnUse's
    /// active action targets this item. The AnimationsToControl entry found for
    /// CurrentAnimationSequence then decides the hide and show steps.
    /// </summary>
    internal void OnSequenceIndexChanged() {
        
        if (LastPawnUse != null && LastPawnUse.GetActionManager() != null && LastPawnUse.GetActionManager().Actions[LastPawnUse.GetActionManager().ActiveActionIndex].Item == this) {
            int index = SearchAnim();
            if (index == -1) {
                return;
            }
            // Indices are compared against CurrentSequenceIndex minus one: a start index of 2
            // hides this item when CurrentSequenceIndex reaches 3. When start and end are equal,
            // only the start rule applies.
            if (AnimationsToControl[index].GetAnimationStartIndex() == CurrentSequenceIndex - 1) {
                if (AnimationsToControl[index].IsHideObjectOnStartIndex()) {
                    SetObjectHidden(true);
                }
            } else if (AnimationsToControl[index].GetAnimationEndIndex() == CurrentSequenceIndex - 1) {
                if (AnimationsToControl[index].IsShowObjectOnLastIndex()) {
                    SetObjectHidden(false);
                }
            }

            // Same start and end test for a second item named by the entry, which may be null.
            if (AnimationsToControl[index].GetAnimationStartIndexItem() == CurrentSequenceIndex - 1) {
                if (AnimationsToControl[index].GetHideItemOnStartIndex() != null) {
                    AnimationsToControl[index].GetHideItemOnStartIndex().SetObjectHidden(true);
                }
            } else if (AnimationsToControl[index].GetAnimationEndIndexItem() == CurrentSequenceIndex - 1) {
                if (AnimationsToControl[index].GetShowItemOnLastIndex() != null) {
                    AnimationsToControl[index].GetShowItemOnLastIndex().SetObjectHidden(false);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first entry for the current sequence, or -1 when none matches, which makes the
    /// caller return.
    /// </summary>
    private int SearchAnim() {
        for (int i = 0; i < AnimationsToControl.Length; i++) {
            if (AnimationsToControl[i].GetAnimationSequence() == CurrentAnimationSequence) {
                return i;
            }
        }
        return -1;
    }
    #endregion
    #region GUI
    /// <summary>
    /// Draws the interaction icon only when GameInfo exists, an icon is assigned, the item is
    /// visible (or always shown), its collider is enabled and interaction icons are turned on.
    /// </summary>
    internal virtual void OnGUI() {
        if (GameInfo.Instance != null && ItemTipIcon != null) {
            if (!IsHidden || AlwaysShowTipIcon) {
                if(ItemCollider != null && ItemCollider.enabled && GameInfo.Instance.ShowInteractionIcon) {
                    Helpers.SetGUIDepth(ItemTipIconDepth);
                    // World-to-screen gives a bottom-up y. The rect below subtracts from
                    // Screen.height because GUI coordinates run top-down.
                    Vector2 targetScreenPositiion = Camera.main.WorldToScreenPoint(transform.position);

                    // Scale follows the screen against the base resolution: at twice the base
                    // width, a 100-pixel icon with TipIconDimentions 0.7 draws 140 pixels wide.
                    WidthRatio = Screen.width / Helpers.BaseResolutionWidth;
                    ImageWidth = ItemTipIcon.width * TipIconDimentions * WidthRatio;
                    HeightRatio = Screen.height / Helpers.BaseResolutionHeight;
                    ImageHeight = ItemTipIcon.height * TipIconDimentions * HeightRatio;
                    // The icon is centred horizontally on the object plus its scaled offset, and
                    // its bottom edge sits at the object's screen point plus the scaled vertical
                    // offset.
                    ItemTipRect = new Rect(targetScreenPositiion.x + ItemTipDeltaPosition.x * WidthRatio - (ImageWidth)/2, Screen.height - (targetScreenPositiion.y + ItemTipDeltaPosition.y * HeightRatio + ImageHeight), ImageWidth, ImageHeight);
                    GUI.DrawTexture(ItemTipRect, ItemTipIcon);
                }
            }
        }
    }
    #endregion
    #region Fifi Bone
    /// <summary>
    /// DogBasket plays its second extra animation when Woody holds a bone and the basket is
    /// unprimed.
    /// </summary>
    internal void FifiBoneBehavior() {
        if(name.Equals("DogBasket") && Woody.InvManager != null && Woody.InvManager.UsedInventory != null && Woody.InvManager.UsedInventory.Item != null && Woody.InvManager.UsedInventory.Type.Equals(InventoryType.IT2_Bone) && !Primed) {
            AnimController.PlayAnimationDirectly(ItemAnimationState.N2TrickItemExtra2);
        }
    }
    #endregion
    #region GoldCup
    /// <summary>
    /// Runs at the start of Fix: Polish hides ExtraItemAux while untricked.
    /// </summary>
    internal void GoldCupBehavior() {
        if(name.Equals("Polish") && ExtraItemAux != null && !Tricked) {
            ExtraItemAux.SetObjectHidden(true);
        }
    }
    #endregion
}
