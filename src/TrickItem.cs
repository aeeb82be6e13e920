/*
 * Extends Item with an item that Woody, the Rottweiler, Olga or Mother can use, and that can be
 * tricked, primed, fixed, ruined (FuckedUp) or compound-tricked. From those states it chooses
 * which item animation and which pawn animation sequence play. Start registers zone callbacks and
 * points DependsOn back at this item through Dependant. Update keeps UseOnce in step with Tricked
 * when UseMultipleTimes is set. CanWoodyUse gates Woody's use, and OnUseAnimationCompleted spends
 * inventory and applies the trick, while PlayAnimation, RottweilerUse and OnUseEnded drive other
 * pawns. Every item animation request goes through PlayItemAnimation, and several branches single
 * out specific items by their GameObject name.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class TrickItem : Item
{
	/// <summary>
	/// When set, Woody can apply CompoundRequiredInventory on top of the ordinary trick (see
	/// CanWoodyUse), which switches animations, score and texts to their compound variants.
	/// </summary>
	public bool Compound;

	public bool CompoundTricked;

	public InventoryType CompoundRequiredInventory;

	/// <summary>
	/// Played when the compound inventory is applied while Tricked is false;
	/// CompoundDoubleTrickedAnim is played when Tricked is already true.
	/// </summary>
	public ItemAnimationState CompoundTrickedAnim;

	public ItemAnimationState CompoundDoubleTrickedAnim;

	/// <summary>
	/// Pawn sequences chosen by GetCompoundUseTrickedAnimation when Compound, CompoundTricked and
	/// Tricked all hold.
	/// </summary>
	public AnimationState[] RottweilerCompoundUseTricked;

	public AnimationState[] OlgaCompoundUseTricked;

	/// <summary>
	/// Shown in place of the item's own object once Woody's trick completes, and hidden again on
	/// Fix or destruction.
	/// </summary>
	public GameObject TrickedObject;

	public bool NoticeWhenEnterZone;

	public bool NoticeWhenWalkNearby;

	/// <summary>
	/// When set, a tricked Rottweiler use hides both objects and unregisters the item from zone
	/// notice lists; ShouldDestroy also reports it.
	/// </summary>
	public bool DestroyAfterUseTricked;

	public bool RemoveFromRoutineAfterUseTricked;
    public bool RemoveFromRoutineAfterFirstUse;

	/// <summary>
	/// While set, the item's own Tricked flag never makes IsTricked true, and with ShouldReturn
	/// every Rottweiler use toggles AtHome.
	/// </summary>
	public bool UseAtOtherPlace;

	public bool KeepAfterUse;

	public bool ShouldReturn;

	/// <summary>
	/// Set to true in Start; while false, CanWoodyUse refuses the item and Fix leaves its visuals
	/// alone.
	/// </summary>
	protected bool AtHome;

	public bool FixDependsOn;

	/// <summary>
	/// Another item whose trick can count for this one; see IsTricked and PlayAnimation.
	/// </summary>
	public Item DependsOn;

    public TrickItem DependsOnNFH2;

	/// <summary>
	/// When set, DependsOn's trick only counts if this item is tricked as well.
	/// </summary>
	public bool UseDependsOnWhenTricked;

	public bool AnimateDependant;

	/// <summary>
	/// Never assigned here except by the item this one depends on, in that item's Start.
	/// </summary>
	protected Item Dependant;

	public bool Neutral;

	/// <summary>
	/// When false, PlayItemAnimation plays nothing on this item but still forwards the state to
	/// Dependant.
	/// </summary>
	public bool Animating;

	public bool Looping;

	/// <summary>
	/// When set, requesting ItemAnimationState.NONE hides the animation controller and any real
	/// state shows it again.
	/// </summary>
	public bool HideWhenNotAnimating;

	public ItemAnimationState IdleNormal;

	public bool PlayIdleNormalSequence;

	public ItemAnimationState[] IdleNormalSequence;

	public ItemAnimationState IdleTricked;

	public ItemAnimationState IdleLinkedTricked;

	public ItemAnimationState[] IdleTrickedSequence;

	public bool PlayIdleTrickedSequence;

	public ItemAnimationState SecondIdleTricked;

	public ItemAnimationState IdleFuckedUp;

	public ItemAnimationState UseNormal;

	public ItemAnimationState[] UseNormalSequence;

	public bool PlayUseNormalSequence;

	public ItemAnimationState UseTricked;

	public ItemAnimationState[] UseTrickedSequence;

	public bool PlayUseTrickedSequence;

	public ItemAnimationState UseFuckedUp;

	public ItemAnimationState PrimedNormal;

	public ItemAnimationState PrimedTricked;

	public ItemAnimationState PrimedFuckedUp;

	public ItemAnimationState AlarmAnimation;

	public ItemAnimationState HoverAnim;

	public ItemAnimationState AlertAnimation;

	/// <summary>
	/// Set by TryFix when the item can neither be fixed nor sent for fixing; it outranks Tricked in
	/// idle choice, IsTricked and the texts.
	/// </summary>
	internal bool FuckedUp;

	public ItemAnimationState EnterZone;

	public ItemAnimationState LeaveZone;

	public ItemAnimationState Ready;

	public ItemAnimationState BeforeAngry;

	public bool UseAnimationType;

	public bool AnimateAfterUse;

	public bool DontPlayIdleOnStart;

	public bool ForceFuckedUpAnimWhenTricked;

	public bool IgnoreDependsOnWhenFixed;

	public bool IsBed;

	public bool ForcePrimedAnimationOnStart;

	public bool GiveBowlingBallWhenTricked;

	public bool RemoveBowlingBall;

	public bool EnableColliderWhenAlerted;

	public bool DisableColliderAfterUse;

	/// <summary>
	/// Together with IsBed, blocks Woody's use and swaps the tooltip for ItemInUseString.
	/// </summary>
	internal bool IsRottweilerSleeping;

	/// <summary>
	/// Holds a localization key until LoadLocalizationData replaces it with the translated text.
	/// </summary>
	public string ItemInUseString;

	public bool LetUntrickTrickedItem;

	public Item SetTrickedOnItem;

	public bool IdleAnimationInProcess;

	public bool TakeOffIronPrimed;

	public bool DependsOnWhenShadeTricked;

	/// <summary>
	/// Looked up by object name in PlayAnimation, and only when DependsOnWhenShadeTricked is set;
	/// the shade branches read it without a null check.
	/// </summary>
	private TrickItem SunShade;

	private TrickItem Shezlong;

	public bool DependsPigKeys;

	public SearchItem PigKeys;

	public TrickItem PigMilk;

	internal Item WrongZoneItem;

	public bool BlockValveAfterFix;

	public bool FixAll;

	public DexterityComponent DexterityAlert;

	/// <summary>
	/// When set, Update forces UseOnce to mirror Tricked on this item and on LinkedItemTrick every
	/// frame.
	/// </summary>
	public bool UseMultipleTimes;

	/// <summary>
	/// Latches after the first WaterPuddleBehavior run so the puddle switch happens once.
	/// </summary>
	private bool OnlyOnceWaterPuddle;

	public TrickItem DogBasketBehavior210;

	public Door CaptainDoor214;

	public Door SecondCaptainDoor214;

	public Item ExtraItem;

	internal bool Sweets211Aux;

	public GameObject TrickProgressBar;

	/// <summary>
	/// Defaults to a trick animation with a look-at action; Start switches WoodyAction to Use when
	/// no inventory is required.
	/// </summary>
	public TrickItem()
	{
		base.Animation = AnimationState.MakeTrick;
		WoodyAction = global::WoodyAction.LookAt;
	}

	/// <summary>
	/// AtHome is set before the idle animation plays, and the Dependant link is made last, so items
	/// whose Start runs later link themselves the same way.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		if (RequiredInventory == InventoryType.IT_NONE)
		{
			base.WoodyAction = global::WoodyAction.Use;
		}
		AtHome = true;
		if (NoticeWhenEnterZone)
		{
			Zone.AddOnEnterItem(this);
		}
		if (NoticeWhenWalkNearby)
		{
			Zone.AddOnNearItem(this);
		}
		if (EnterZone != ItemAnimationState.NONE)
		{
			Zone.AddPlayOnEnterItem(this);
		}
		if (LeaveZone != ItemAnimationState.NONE)
		{
			Zone.AddPlayOnLeaveItem(this);
		}
		if (!DontPlayIdleOnStart)
		{
			ReturnToIdleAnimation();
		}
		// Only TrickItem targets get the back-reference; a plain Item in DependsOn stays unlinked.
		if (DependsOn as TrickItem != null)
		{
			(DependsOn as TrickItem).Dependant = this;
		}
	}

	protected override void Update()
	{
        // Runs before base.Update so the base logic sees UseOnce already matching the current
        // Tricked state.
        if (LinkedItemTrick != null && LinkedItemTrick.Tricked && UseMultipleTimes)
        {
            LinkedItemTrick.UseOnce = true;
        }
        else if (LinkedItemTrick != null && !LinkedItemTrick.Tricked && UseMultipleTimes)
        {
            LinkedItemTrick.UseOnce = false;
        }
        if (UseMultipleTimes && Tricked)
		{
			UseOnce = true;
		}
		if (UseMultipleTimes && !Tricked)
		{
			UseOnce = false;
        }
		base.Update();
		// Once the Rottweiler starts moving after a dexterity alert, the flag is cleared first so
		// the far-surprise reaction fires only once per alert.
		if (DexterityAlert != null && DexterityAlert.RottInAnimation && Rottweiler.AnimController.IsMoving())
		{
            DexterityAlert.RottInAnimation = false;
            Rottweiler.SurpriseActionFar.Item = DexterityAlert.alerter;
            Rottweiler.CheckHiddenItem();
            Rottweiler.StartSurpriseActionFar(true);
		}
	}

	protected override void LoadLocalizationData()
	{
		base.LoadLocalizationData();
		ItemInUseString = LocalizationManager.GetString(ItemInUseString);
	}

	/// <summary>
	/// Example: Tricked true, UseAtOtherPlace and Neutral false gives true; an untricked item whose
	/// DependsOn is Tricked and GotTricked also gives true unless UseDependsOnWhenTricked demands
	/// its own trick. Priming or FuckedUp always gives false.
	/// </summary>
	public override bool IsTricked()
	{
		return ((Tricked && !UseAtOtherPlace && !Neutral) || (DependsOn != null && DependsOn.Tricked && DependsOn.GotTricked && (!UseDependsOnWhenTricked || Tricked))) && !WasPriming && !FuckedUp;
	}

	protected override bool ShouldUseAfterAnimationFinishes()
	{
		return true;
	}

	/// <summary>
	/// A wrong trick skips all of this, including the base call, so no inventory is spent and no
	/// state changes.
	/// </summary>
	internal override void OnUseAnimationCompleted()
	{
		if (!base.WrongTrick)
		{
			base.OnUseAnimationCompleted();
			UseItem();
			if (UsedInventory != null)
			{
				// Inventory is spent per use. Example: UseCount 2 becomes 1 and stays; UseCount 1
				// becomes 0 and the item is removed unless KeepAfterUse. UsedInventory is cleared
				// so a later completion cannot spend it again.
				UsedInventory.UseCount--;
				if (RequiredInventory != InventoryType.IT_NONE && !KeepAfterUse && UsedInventory.UseCount <= 0)
				{
					Woody.InvManager.RemoveInventory(RequiredInventory);
				}
				UsedInventory = null;
			}
			if (GrabDirectly)
			{
				Woody.AddInventory(new Inventory[] { new Inventory
				{
					Item = this,
					Type = RequiredInventory
				} });
			}
			if (TrickedObject != null)
			{
				SetObjectHidden(true);
				SetTrickedObjectHidden(false);
			}
			if (HideOtherObjectDuringWoodyAnim != null)
			{
				GameInfo.Instance.Woody.ShowAfterFinishAnimation(HideOtherObjectDuringWoodyAnim);
				HideOtherObjectDuringWoodyAnim.SetActiveObjectHidden(false);
			}

			// A reversible trick on a tricked item is undone instead of reapplied; ValveMain is
			// never tricked or untricked here.
			if (CanUndoTrick && Tricked && !name.Equals("ValveMain"))
			{
				GetTricked(false);
			}
			else
			{
				if (name.Equals("Iron") || name.Equals("Rope"))
				{
					UseOnce = true;
				}
				if (!name.Equals("ValveMain"))
				{
					GetTricked(true);
				}
				// Reads Woody's current inventory after it may already have been removed above, so
				// this relies on UsedInventory there still being set.
				if (name != null && name.Equals("Cow") && Woody.InvManager.UsedInventory.Type == InventoryType.IT2_Knife && CowBehaviorCrap != null && CowBehaviorCrap.GetComponent<Collider>().enabled)
				{
					CowBehaviorCrap.GetComponent<ItemAnimationController>().enabled = true;
				}
				if (ActivateItemTrick != null)
				{
					ActivateItemTrick.Tricked = true;
					TrickItem trickItem = (TrickItem)ActivateItemTrick;
					trickItem.PlayIdleTrickedAnim();
					if (ActivateItemTrick.name.Equals("ElephantBucket"))
					{
						trickItem.IdleNormal = ItemAnimationState.N2TrickItemIdleNormal;
					}
				}
				if (ActivateItemAfterUsingObject != null)
				{
					// Every Rottweiler action targeting CaptainControls is retargeted to the
					// activated object, which is hidden while in use.
					for (int i = 0; i < GameInfo.Instance.Rottweiler.ActionManager.Actions.Length; i++)
					{
						if (GameInfo.Instance.Rottweiler.ActionManager.Actions[i].Item.name.Equals("CaptainControls"))
						{
							GameInfo.Instance.Rottweiler.ActionManager.Actions[i].Item = ActivateItemAfterUsingObject;
							GameInfo.Instance.Rottweiler.ActionManager.Actions[i].HideObjectDuringUse = true;
						}
					}
					if (DelayActivateItemAfterUsingObject > 0f)
					{
						// Invoke calls by method name, so renaming DelayActivateItem silently
						// stops the delayed activation.
						Invoke("DelayActivateItem", DelayActivateItemAfterUsingObject);
					}
					else
					{
						ActivateItemAfterUsingObject.gameObject.SetActive(true);
					}
				}
				if (SetTrickedOnItem != null)
				{
					SetTrickedOnItem.Tricked = true;
				}
			}
			// Chooses the resting animation after use: compound states first, then tricked idle,
			// then the normal idle sequence or single idle.
			if (Compound)
			{
				if (!CompoundTricked)
				{
					PlayIdleTrickedAnim();
				}
				else
				{
					PlayItemAnimation(CompoundDoubleTrickedAnim);
				}
			}
			else if (Tricked)
			{
				PlayIdleTrickedAnim();
			}
			else if (PlayIdleNormalSequence)
			{
				AnimController.PlayAnimationSequence(IdleNormalSequence);
			}
			else
			{
				PlayItemAnimation(IdleNormal);
			}
		}
	}

	/// <summary>
	/// Delayed form of the activation in OnUseAnimationCompleted; it also hides LinkedItemTrick,
	/// which the immediate path does not.
	/// </summary>
	private void DelayActivateItem()
	{
		ActivateItemAfterUsingObject.gameObject.SetActive(true);
		if (LinkedItemTrick != null)
		{
			LinkedItemTrick.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The compound score replaces the base score only once the compound part has been applied.
	/// </summary>
	protected override int GetTrickScore()
	{
		if (Compound && CompoundTricked)
		{
			return CompoundTrickScore;
		}
		return base.GetTrickScore();
	}

	/// <summary>
	/// Does nothing without a Renderer on TrickedObject; the BoxCollider follows visibility only
	/// for ground tricks.
	/// </summary>
	internal void SetTrickedObjectHidden(bool hidden)
	{
		if (TrickedObject != null && TrickedObject.GetComponent<Renderer>() != null)
		{
			TrickedObject.GetComponent<Renderer>().enabled = !hidden;
			if (IsGroundTrick && TrickedObject.GetComponent<BoxCollider>() != null)
			{
				TrickedObject.GetComponent<BoxCollider>().enabled = !hidden;
			}
		}
	}

	internal override void Fix()
	{
		base.Fix();
		// BbqDirty runs 0.3 seconds later, after the idle animation chosen below, so its BBQDirty
		// idle wins for an untricked Beer item.
		Invoke("BbqDirty", 0.3f);
		if (name.Equals("Rope") && GotTricked)
		{
			GotTricked = false;
			UseOnce = false;
		}
		if (BlockValveAfterFix)
		{
			RequiredInventory = InventoryType.IT_Balloon;
			ChangeMouseOverAfterTrick = true;
		}
		if (DependsPigKeys && name.Equals("Pig"))
		{
			PigKeys.Tricked = false;
			PigKeys.Primed = false;
		}
		// Clears trick, prime and use flags on this item after base.Fix has run.
		if (FixAll)
		{
			Tricked = false;
			Primed = false;
			IsUsing = false;
			NextActionAfterGramaphoneTricked = true;
		}
		// An item carried to another place is only restored visually while it is at home.
		if (!UseAtOtherPlace || AtHome)
		{
			SetTrickedObjectHidden(true);
			// The object stays hidden while the Rottweiler is still fixing this same item.
			if (Rottweiler.FixingItem != this && !DontShowOnFix && !name.Equals("Pipe"))
			{
				SetObjectHidden(false);
			}
			if (TakeOffIronPrimed)
			{
				Primed = false;
				ChangeIronRoutine = true;
				ChangeIronRoutineLastPath = true;
				if (name.Equals("Iron"))
				{
					UseOnce = false;
					
				}
			}
			// ElectricTrap gets no idle or primed animation; its animation controller is disabled
			// instead.
			if (!name.Equals("ElectricTrap"))
			{
				if (!Primed)
				{
					ReturnToIdleAnimation();
				}
				else
				{
					PlayPrimedAnimation();
				}
			}
			else
			{
				GetComponent<ItemAnimationController>().enabled = false;
			}
		}
	}


	/// <summary>
	/// Permanently replaces IdleNormal, so later idles of the Beer item keep the dirty look.
	/// </summary>
	private void BbqDirty()
	{
		if (!Tricked && !Primed && name.Equals("Beer"))
		{
			IdleNormal = ItemAnimationState.BBQDirty;
			PlayItemAnimation(IdleNormal);
		}
	}

	/// <summary>
	/// Falls back to PrimedNormal when the item does not count as tricked or has no PrimedTricked
	/// state.
	/// </summary>
	private void PlayPrimedAnimation()
	{
		if (IsTricked() && PrimedTricked != ItemAnimationState.NONE)
		{
			PlayItemAnimation(PrimedTricked);
		}
		else
		{
			PlayItemAnimation(PrimedNormal);
		}
	}

	/// <summary>
	/// Hides or shows TrickedObject instead of the normal object while the item is tricked and that
	/// object can render.
	/// </summary>
	internal override void SetActiveObjectHidden(bool hidden)
	{
		if (Tricked && TrickedObject != null && TrickedObject.GetComponent<Renderer>() != null)
		{
			SetTrickedObjectHidden(hidden);
		}
		else
		{
			base.SetActiveObjectHidden(hidden);
		}
	}

	/// <summary>
	/// Applying the compound inventory happens right here and returns false, so the base use never
	/// runs for it; an untricked Rake only shows HideString.
	/// </summary>
	protected override bool CanWoodyUse(Pawn pawn)
	{
		if (Compound && Woody.InvManager.UsedInventory != null && Woody.InvManager.UsedInventory.Type == CompoundRequiredInventory)
		{
			if (name.Equals("Rake") && !Tricked)
			{
				ShowItemTooltip(HideString);
			}
			else
			{
				CompoundTricked = true;
				// Clears DontGetAngry and makes the item single-use once the compound part is on.
				if (DontGetAngry)
				{
					DontGetAngry = false;
					UseOnce = true;
				}
				Woody.AnimController.PlaySingleAnimation(Animation);
				Woody.InvManager.RemoveInventory(CompoundRequiredInventory);
				if (Tricked)
				{
					PlayItemAnimation(CompoundDoubleTrickedAnim);
				}
				else
				{
					PlayItemAnimation(CompoundTrickedAnim);
				}
				return false;
			}
		}
		// While the item is away from home Woody cannot use it.
		if (UseAtOtherPlace && !AtHome)
		{
			return false;
		}
		if (IsBed && IsRottweilerSleeping)
		{
			Woody.PlayCantUseAnimation();
			return false;
		}
		return base.CanWoodyUse(pawn);
	}

	protected override void CheckDescriptionTooltip()
	{
		if (IsBed && IsRottweilerSleeping)
		{
			ShowItemTooltip(ItemInUseString);
			return;
		}
		base.CheckDescriptionTooltip();
	}

	/// <summary>
	/// The hover animation is skipped when it is already playing, so repeated hover events do not
	/// restart it.
	/// </summary>
	internal override void OnMouseHover()
	{
		base.OnMouseHover();
		if (Animating && HoverAnim != ItemAnimationState.NONE && !IsTricked() && !AnimController.IsPlaying(HoverAnim))
		{
			PlayItemAnimation(HoverAnim);
		}
	}

	/// <summary>
	/// The base result is kept and returned; everything after only adjusts visuals, colliders and
	/// shared state.
	/// </summary>
	public override bool RottweilerUse(Pawn pawn)
	{
		bool result = base.RottweilerUse(pawn);
		KidActions();
		if (!MainValveOpen && name.Equals("ValveMain"))
		{
			MainValveOpen = true;
		}
		if (HideObjectDuringAnimation != null)
		{
			HideObjectDuringAnimation.SetObjectHidden(true);
			HideObjectDuringAnimation.SetTrickedObjectHidden(true);
		}
		if (HideDuringRottAnimation)
		{
			// Hides whichever object is currently showing: TrickedObject when tricked and present,
			// otherwise the item itself.
			if (Tricked || (DependsOn != null && DependsOn.Tricked))
			{
				if (TrickedObject != null)
				{
					SetTrickedObjectHidden(true);
				}
				else
				{
					SetObjectHidden(true);
				}
			}
			else if (!Tricked && !name.Equals("ChairAssembly"))
			{
				SetObjectHidden(true);
			}
		}
		if (DisableColliderAfterUse)
		{
			GetComponent<Collider>().enabled = false;
			CanUse = false;
		}
		if (UseAtOtherPlace)
		{
			if (ShouldReturn)
			{
				// Example: AtHome starts true, so the first use makes it false, hides the item and
				// disables its collider; the next use brings it back.
				AtHome = !AtHome;
				SetActiveObjectHidden(!AtHome);
				GetComponent<Collider>().enabled = AtHome;
			}
		}
		else if (Tricked)
		{
			CheckDestroyWhenTricked();
		}
		if (IsTricked())
		{
			// Overwrites the normal animation fields, so the ruined variants stay in use for the
			// rest of the item's life.
			if (ForceFuckedUpAnimWhenTricked)
			{
				IdleNormal = IdleFuckedUp;
				UseNormal = UseFuckedUp;
				PrimedNormal = PrimedFuckedUp;
			}
			if (GiveBowlingBallWhenTricked)
			{
				Rottweiler.SetHasBowlingBall(true);
			}
		}
		if (RemoveBowlingBall)
		{
			Rottweiler.SetHasBowlingBall(false);
		}
		return result;
	}

	/// <summary>
	/// Plays the kid sequence matching the trick state; SandCastle uses the linked sequence only
	/// when LinkedItemTrick is also tricked.
	/// </summary>
	internal void KidActions()
	{
		if (name.Equals("SandSculpture") && Kid != null && !Tricked)
		{
			Kid.AnimController.PlayAnimationSequence(Kid.UseNormalSequence);
		}
		else if (name.Equals("SandSculpture") && Kid != null && Tricked)
		{
			Kid.AnimController.PlayAnimationSequence(Kid.UseTrickedSequence);
		}
		if (name.Equals("SandCastle") && GameInfo.Instance.Rottweiler.kid != null && !Tricked)
		{
			GameInfo.Instance.Rottweiler.kid.AnimController.PlayAnimationSequence(GameInfo.Instance.Rottweiler.kid.UseNormalSequence);
		}
		else if (name.Equals("SandCastle") && GameInfo.Instance.Rottweiler.kid != null && Tricked && LinkedItemTrick != null && LinkedItemTrick.Tricked)
		{
			GameInfo.Instance.Rottweiler.kid.AnimController.PlayAnimationSequence(GameInfo.Instance.Rottweiler.kid.UseLinkedTrickSequence);
		}
		else if (name.Equals("SandCastle") && GameInfo.Instance.Rottweiler.kid != null && Tricked)
		{
			GameInfo.Instance.Rottweiler.kid.AnimController.PlayAnimationSequence(GameInfo.Instance.Rottweiler.kid.UseTrickedSequence);
		}
	}

	/// <summary>
	/// Unregistering from zone lists stops enter and nearby notices for an item that has been
	/// hidden.
	/// </summary>
	internal override void CheckDestroyWhenTricked()
	{
		if (DestroyAfterUseTricked)
		{
			SetObjectHidden(true);
			SetTrickedObjectHidden(true);
			RemoveFromOnEnterItems();
			RemoveFromNoticeWhenNearbyItems();
		}
	}

	private void RemoveFromNoticeWhenNearbyItems()
	{
		if (this.NoticeWhenWalkNearby)
		{
			this.Zone.RemoveOnNearItem(this);
		}
	}

	private void RemoveFromOnEnterItems()
	{
		if (this.NoticeWhenEnterZone)
		{
			this.Zone.RemoveOnEnterItem(this);
		}
	}

	/// <summary>
	/// True when the item itself causes it, or when it is untricked and its tricked DependsOn does.
	/// </summary>
	internal bool CauseRushToToilet()
	{
		return RushToToilet || (!Tricked && DependsOn != null && DependsOn.Tricked && DependsOn.RushToToilet);
	}

	/// <summary>
	/// Woody's use and uses that primed keep their current animation, and AnimateAfterUse defers
	/// the idle to OnItemAnimationCompleted.
	/// </summary>
	internal override void OnUseEnded(Pawn pawn)
	{
		base.OnUseEnded(pawn);
		if(!(pawn is Woody) && !WasPriming && !AnimateAfterUse)
        {
			ReturnToIdleAnimation();
        }
    }

	/// <summary>
	/// Priority is FuckedUp, then not tricked (or untricked with IgnoreDependsOnWhenFixed), then
	/// tricked idle. A primed item with ForcePrimedAnimationOnStart keeps its current animation.
	/// </summary>
	internal void ReturnToIdleAnimation()
	{
		if (FuckedUp)
		{
			PlayItemAnimation(IdleFuckedUp);
		}
		else if (!IsTricked() || (!Tricked && IgnoreDependsOnWhenFixed))
		{
			if (!Primed || !ForcePrimedAnimationOnStart)
			{
				if (!PlayIdleNormalSequence)
				{
					PlayItemAnimation(IdleNormal);
				}
				else
				{
					AnimController.PlayAnimationSequence(IdleNormalSequence);
				}
			}
		}
		else
		{
			PlayIdleTrickedAnim();
		}
	}

	/// <summary>
	/// IdleAnimationInProcess is raised only for the sequence path and is not cleared here.
	/// </summary>
	private void PlayIdleTrickedAnim()
	{
		if (!PlayIdleTrickedSequence)
		{
			PlayItemAnimation(IdleTricked);
		}
		else
		{
			AnimController.PlayAnimationSequence(IdleTrickedSequence);
			IdleAnimationInProcess = true;
		}
	}

	/// <summary>
	/// Returns null for any pawn other than the Rottweiler or Olga.
	/// </summary>
	protected AnimationState[] GetCustomTrickedAnimation(Pawn pawn)
	{
		if(pawn as Rottweiler != null)
        {
			return RottweilerCustomTricked;
        }
		else if(pawn as Olga != null)
        {
			return OlgaCustomTricked;
        }
		return null;
	}

	protected AnimationState[] GetCustomTrickedLinkedAnimation(Pawn pawn)
	{
		// The sequence state is set before the pawn check, even when the result is null.
		CurrentAnimationSequence = AnimationSequenceState.RottweilerUseLinkedTricked;
		if (pawn as Rottweiler != null)
		{
			return RottweilerUseTrickedLinkedAnimation;
		}
		else if (pawn as Olga != null)
		{
			return GetOlgaUseTrickedAnimation();
		}
		else if (pawn as Mother != null)
		{
			return GetMotherUseTrickedAnimation();
		}
		return null;
	}

	protected AnimationState[] GetCompoundUseTrickedAnimation(Pawn pawn)
	{
		if (pawn as Rottweiler != null)
		{
			return RottweilerCompoundUseTricked;
		}
		else if (pawn as Olga != null)
		{
			return OlgaCompoundUseTricked;
		}
		return null;
	}

	protected AnimationState[] GetUseFuckedUpAnimation(Pawn pawn)
	{
		if(pawn as Rottweiler != null)
        {
			return RottweilerUseFuckedUp;
        }
		else if(pawn as Olga != null)
        {
			return OlgaUseFuckedUp;
        }
		return null;
	}

	/// <summary>
	/// Branches run in priority order: linked trick, custom tricked, compound, ruined, pig keys,
	/// own trick, then DependsOn and plain use. It returns true exactly where the pawn sequence
	/// starts without the OnAnimationSequenceCompleted callback.
	/// </summary>
	protected override bool PlayAnimation(Pawn pawn)
	{
		bool animationSequenceEnded = false;
		ChangeHitPawnAnimation207();
		if (PawnToAffectWhenTricked != null && UseMotherTrickedAnimation && pawn as Mother != null)
		{
			pawn.AnimController.PlayAnimationSequence(GetMotherRottweilerAngryAnimation());
		}
		if (DependsOnWhenShadeTricked)
		{
			// GameObject.Find runs on every use while DependsOnWhenShadeTricked is set.
			SunShade = GameObject.Find("SunShade").GetComponent<TrickItem>();
			Shezlong = GameObject.Find("Shezlong").GetComponent<TrickItem>();
		}
		if(LinkedItemTrick != null && LinkedItemTrick.Tricked && Tricked && RottweilerUseTrickedLinkedAnimation != null)
        {
			if(name.Equals("SandCastle"))
            {
				// SandCastle exit offsets are rewritten per branch, because these fields keep
				// whatever the previous use wrote.
				RottweilerUseExitDelta.x = 0;
				RottweilerPrimeExitDelta.x = 0;
				RottweilerUseItemExitDelta.x = 0;
			}
			ExtraCoin210Calculation();
			ExtraCoin206Calculation();
			ChangeAnimation210();
			pawn.AnimController.PlayAnimationSequence(GetCustomTrickedLinkedAnimation(pawn), OnAnimationSequenceCompleted);
			DependsOnNFH2Behavior(pawn);
		}
		else if (PlayCustomTrickedSequence && Tricked)
		{
			pawn.AnimController.PlayAnimationSequence(GetCustomTrickedAnimation(pawn), OnAnimationSequenceCompleted);
			PlayTrickedAnimation(pawn);
			animationSequenceEnded = false;
		}
		else if(Compound && CompoundTricked && Tricked)
        {
			ExtraCoinCompound();
			pawn.AnimController.PlayAnimationSequence(GetCompoundUseTrickedAnimation(pawn), OnAnimationSequenceCompleted);
			PlayTrickedAnimation(pawn);
			animationSequenceEnded = false;
		}
		else if (FuckedUp && ShouldPlayRottweilerFuckedUpAnim)
		{
			pawn.AnimController.PlayAnimationSequence(GetUseFuckedUpAnimation(pawn));
			PlayItemAnimation(UseFuckedUp);
			animationSequenceEnded = true;
		}
		else if(DependsPigKeys && PigKeys.Primed && PigKeys.Tricked && !PigMilk.Tricked)
        {
			pawn.AnimController.PlayAnimationSequence(GetRottSurpriseAnimation(pawn), OnAnimationSequenceCompleted);
			PlayTrickedAnimation(pawn);
			animationSequenceEnded = false;
		}
		else if (Tricked && !UseAtOtherPlace && !Neutral)
		{
			if (name.Equals("SandCastle"))
			{
				RottweilerUseExitDelta.x = -0.9f;
				RottweilerUseItemExitDelta.x = 0.4f;
			}
			Toilet211Behavior();
			FishPlantBehavior(pawn);
			pawn.AnimController.PlayAnimationSequence(GetUseTrickedAnimation(pawn), OnAnimationSequenceCompleted);
			PlayTrickedAnimation(pawn);
			animationSequenceEnded = false;
			DependsOnNFH2Behavior(pawn);
		}
		else
		{
			// Mirrors the DependsOn part of IsTricked, but excludes shade-dependent items, which
			// use the two shade branches below instead.
			if (DependsOn != null && DependsOn.Tricked && DependsOn.GotTricked && (!UseDependsOnWhenTricked || Tricked) && !DependsOnWhenShadeTricked)
			{
				pawn.AnimController.PlayAnimationSequence(DependsOn.GetUseTrickedAnimation(pawn), OnAnimationSequenceCompleted);
				PlayTrickedAnimation(pawn);
				animationSequenceEnded = false;
			}
			else if (UseDependsOnWhenTricked && Tricked && !DependsOnWhenShadeTricked)
			{
				pawn.AnimController.PlayAnimationSequence(DependsOn.GetUseAnimation(pawn), OnAnimationSequenceCompleted);
				PlayTrickedAnimation(pawn);
				animationSequenceEnded = false;
			}
			else if (DependsOnWhenShadeTricked && SunShade.Tricked && !DependsOn.Tricked && !Shezlong.Tricked)
			{
				pawn.AnimController.PlayAnimationSequence(DependsOn.GetUseAnimation(pawn), OnAnimationSequenceCompleted);
				PlayTrickedAnimation(pawn);
				animationSequenceEnded = false;
			}
			else if (DependsOnWhenShadeTricked && SunShade.Tricked && DependsOn.Tricked && !Shezlong.Tricked)
			{
				pawn.AnimController.PlayAnimationSequence(DependsOn.GetUseTrickedAnimation(pawn), OnAnimationSequenceCompleted);
				PlayTrickedAnimation(pawn);
				// Marks DependsOn as having delivered its trick, which the first DependsOn branch
				// and IsTricked then require.
				DependsOn.GotTricked = true;
				animationSequenceEnded = false;
			}
			else if (FuckedUp)
			{
				pawn.AnimController.PlayAnimationSequence(GetUseAnimation(pawn));
				PlayItemAnimation(UseFuckedUp);
				animationSequenceEnded = true;
			}
			else
			{
				if (name.Equals("SandCastle"))
				{
					RottweilerPrimeExitDelta.x = 0;
					RottweilerUseExitDelta.x = 0;
					RottweilerUseItemExitDelta.x = 0;
				}
				// An untricked LaunchPad with a tricked linked item plays the linked item's
				// tricked use instead of its own.
				if(name.Equals("LaunchPad") && !Tricked && LinkedItemTrick != null && LinkedItemTrick.Tricked)
                {
					harpoonAux = true;
					TrickItem trickItem = (TrickItem)LinkedItemTrick;
					pawn.AnimController.PlayAnimationSequence(trickItem.GetUseTrickedAnimation(pawn), OnAnimationSequenceCompleted);
					trickItem.PlayTrickedAnimation(pawn);
				}
				else
                {
					DependsOnNFH2Behavior(pawn);
					pawn.AnimController.PlayAnimationSequence(GetUseAnimation(pawn));
					PlayUseAnimation();
					animationSequenceEnded = true;
				}			
			}
		}
		if(pawn as Rottweiler != null)
        {
			// Either Olga sequence may be null or empty on its own, so the one for this use is checked.
			if(GetRottweilerUseOlgaAnimationSequence(this) != null)
            {
				if(GetRottweilerUseOlgaAnimationSequence(this).Length > 0)
                {
					GameInfo.Instance.Olga.AnimController.PlayAnimationSequence(GetRottweilerUseOlgaAnimationSequence(this));
				}
			}
        }
		return animationSequenceEnded;
	}

	/// <summary>
	/// Replaces the linked sequence array itself, so the three-state sequence stays for later uses
	/// too.
	/// </summary>
	private void ChangeAnimation210()
    {
		if(DogBasketBehavior210 != null && DogBasketBehavior210.Primed && RottweilerUseTrickedLinkedAnimation.Length > 0)
        {
			RottweilerUseTrickedLinkedAnimation = new AnimationState[3] { AnimationState.RottTickle, AnimationState.PoolFallEmpty, AnimationState.PoolLeaveEmpty};
		}
    }

	/// <summary>
	/// Nothing plays without LinkedItemTrick, or when only the linked item is tricked; otherwise
	/// the NFH2 item plays its tricked or normal use sequence.
	/// </summary>
	private void DependsOnNFH2Behavior(Pawn pawn)
	{
		if (DependsOnNFH2 != null && DependsOnNFH2.Tricked && LinkedItemTrick != null && !LinkedItemTrick.Tricked)
		{
			DependsOnNFH2.AnimController.PlayAnimationSequence(DependsOnNFH2.UseTrickedSequence);
		}
		else if (DependsOnNFH2 != null && !DependsOnNFH2.Tricked && LinkedItemTrick != null && !LinkedItemTrick.Tricked)
		{
			DependsOnNFH2.AnimController.PlayAnimationSequence(DependsOnNFH2.UseNormalSequence);
		}
		else if (DependsOnNFH2 != null && DependsOnNFH2.Tricked && LinkedItemTrick != null && LinkedItemTrick.Tricked)
		{
			DependsOnNFH2.AnimController.PlayAnimationSequence(DependsOnNFH2.UseTrickedSequence);
		}
	}

	/// <summary>
	/// DontUseOn suppresses only the single tricked animation for that pawn, not the sequence path.
	/// </summary>
	private void PlayTrickedAnimation(Pawn pawn)
	{
		if (!PlayUseTrickedSequence)
		{
			if (DontUseOn == null || !DontUseOn.Equals(pawn))
			{
				PlayItemAnimation(UseTricked);
			}
		}
		else
		{
			AnimController.PlayAnimationSequence(UseTrickedSequence);
			if (AnimateDependant && Dependant != null && UseTricked != ItemAnimationState.NONE)
			{
				(Dependant as TrickItem).PlayItemAnimation(UseTricked);
			}
		}
	}

	/// <summary>
	/// Olga's ordinary use ends through her OnItemAnimationSequenceEnded callback; the tricked path
	/// passes no callback.
	/// </summary>
	protected override bool PlayOlgaAnimation(Olga olga)
	{
		if (Tricked)
		{
			PlayTrickedAnimation(olga);
		}
		else
		{
			PlayUseAnimation(olga.OnItemAnimationSequenceEnded);
		}
		return base.PlayOlgaAnimation(olga);
	}

	protected override bool IsNeutral()
	{
		return Neutral;
	}

	/// <summary>
	/// The callback reaches only the sequence path; a single UseNormal animation ignores it.
	/// </summary>
	protected virtual void PlayUseAnimation(Func<bool> onAnimationSequenceEnded = null)
	{
		if (!PlayUseNormalSequence)
		{
			PlayItemAnimation(UseNormal);
		}
		else
		{
			AnimController.PlayAnimationSequence(UseNormalSequence, onAnimationSequenceEnded);
			if (AnimateDependant && Dependant != null && UseNormal != ItemAnimationState.NONE)
			{
				(Dependant as TrickItem).PlayItemAnimation(UseNormal);
			}
		}
	}

	/// <summary>
	/// Priming plays PrimedFuckedUp for a ruined item, else PrimedTricked or PrimedNormal;
	/// unpriming plays nothing here.
	/// </summary>
	public override void SetPrimed(bool primed)
	{
		base.SetPrimed(primed);
		if (Primed)
		{
			if (FuckedUp)
			{
				PlayItemAnimation(PrimedFuckedUp);
			}
			else
			{
				PlayPrimedAnimation();
			}
		}
	}

	protected override void PlayAlarmAnimation()
	{
		base.PlayAlarmAnimation();
		PlayItemAnimation(AlarmAnimation);
	}

	/// <summary>
	/// UseAnimationType outranks Looping, which outranks a single play. The state is also forwarded
	/// to Dependant, whose own AnimateDependant setting can pass it further along.
	/// </summary>
	internal void PlayItemAnimation(ItemAnimationState animState)
	{
		if (Animating)
		{
			if (animState != ItemAnimationState.NONE)
			{
				if (HideWhenNotAnimating)
				{
					AnimController.Hidden = false;
				}
				if (UseAnimationType)
				{
					AnimController.PlayAnimationDirectly(animState);
				}
				else if (Looping)
				{
					AnimController.PlayLoopingAnimation(animState);
				}
				else
				{
					AnimController.PlaySingleAnimation(animState);
				}
			}
			else if (HideWhenNotAnimating)
			{
				AnimController.Hidden = true;
			}
		}
		if (AnimateDependant && Dependant != null && animState != ItemAnimationState.NONE)
		{
			(Dependant as TrickItem).PlayItemAnimation(animState);
		}
	}

	protected override bool RottweilerUnprime(Pawn pawn)
	{
		bool result = base.RottweilerUnprime(pawn);
		ReturnToIdleAnimation();
		return result;
	}

	/// <summary>
	/// The puddle check runs before the zone, hover and use comparisons, so it sees every completed
	/// state.
	/// </summary>
	protected override bool OnItemAnimationCompleted(ItemAnimationState anim)
	{
		WaterPuddleBehavior(anim);
		if (anim == EnterZone)
		{
			ReturnToIdleAnimation();
		}
		else if (anim == LeaveZone)
		{
			ReturnToIdleAnimation();
		}
		else if (anim == HoverAnim)
		{
			ReturnToIdleAnimation();
		}
		else if (anim == UseNormal || anim == UseTricked)
		{
			if (AnimateAfterUse)
			{
				ReturnToIdleAnimation();
			}
		}
		return base.OnItemAnimationCompleted(anim);
	}

	/// <summary>
	/// Shows the controller explicitly before playing, so Ready works even on a hidden item.
	/// </summary>
	internal void PlayReady()
	{
		if (Ready != ItemAnimationState.NONE && !Tricked)
		{
			AnimController.Hidden = false;
			PlayItemAnimation(Ready);
		}
	}

	internal override bool ShouldDestroy()
	{
		return DestroyAfterUseTricked || RemoveFromRoutineAfterUseTricked;
	}

	/// <summary>
	/// Enter checks IsTricked, while leave below checks only Tricked, so an item tricked through
	/// DependsOn still plays its leave animation.
	/// </summary>
	internal void PlayZoneEnter()
	{
		if (!IsTricked())
		{
			PlayItemAnimation(EnterZone);
		}
	}

	internal void PlayZoneLeave()
	{
		if (!Tricked)
		{
			if (AnimController.Hidden)
			{
				AnimController.Hidden = false;
			}
			PlayItemAnimation(LeaveZone);
		}
	}

	/// <summary>
	/// Either fixes now, sends the Rottweiler to FixingItem when it is not already fixing
	/// something, or marks the item FuckedUp; the linked item is untricked afterwards on every
	/// path.
	/// </summary>
	internal void TryFix()
	{
		if (CanFix)
		{
			Fix();
		}
		else if (FixingItem != null && Rottweiler.FixingItem == null)
		{
			Rottweiler.RunToFixingItem(FixingItem, GetTrickedItemToFix());
		}
		else
		{
			FuckedUp = true;
		}
		if(LetUntrickTrickedItem && SetTrickedOnItem != null)
        {
			SetTrickedOnItem.Tricked = false;
			SetTrickedOnItem.GotTricked = true;
		}
	}

	/// <summary>
	/// With FixDependsOn, the Rottweiler is sent to fix DependsOn rather than this item.
	/// </summary>
	protected override Item GetTrickedItemToFix()
	{
		if (DependsOn != null && FixDependsOn)
		{
			return DependsOn;
		}
		return base.GetTrickedItemToFix();
	}

	internal void PlayBeforeAngry()
	{
		PlayItemAnimation(BeforeAngry);
	}

	internal override void PlayAlertAnimation()
	{
		base.PlayAlertAnimation();
		PlayItemAnimation(AlertAnimation);
		// Re-enables the collider on alert; only Football is also made usable again.
		if (EnableColliderWhenAlerted)
		{
			GetComponent<Collider>().enabled = true;
			if(name.Equals("Football"))
            {
				CanUse = true;
			}
		}
	}

	/// <summary>
	/// Same priority in all three text getters: FuckedUp, then compound (tricked or not), then the
	/// tricked text when CheckDependsOnTricked and IsTricked, then base.
	/// </summary>
	internal override string GetNameString()
	{
		if (FuckedUp)
		{
			return NameFuckedupString;
		}
		if (CompoundTricked)
		{
			if (Tricked)
			{
				return NameCompoundTrickedString;
			}
			return NameCompoundString;
		}
		if (CheckDependsOnTricked && IsTricked())
		{
			return NameTrickedString;
		}
		return base.GetNameString();
	}

	internal override string GetWithString()
	{
		if (FuckedUp)
		{
			return WithFuckedupString;
		}
		if (CompoundTricked)
		{
			if (Tricked)
			{
				return WithCompoundTrickedString;
			}
			return WithCompoundString;
		}
		if (CheckDependsOnTricked && IsTricked())
		{
			return WithTrickedString;
		}
		return base.GetWithString();
	}

	internal override string GetDescriptionString()
	{
		if (FuckedUp)
		{
			return DescriptionFuckedupString;
		}
		if (CompoundTricked)
		{
			if (Tricked)
			{
				return DescriptionCompoundTrickedString;
			}
			return DescriptionCompoundString;
		}
		if (CheckDependsOnTricked && IsTricked())
		{
			return DescriptionTrickedString;
		}
		return base.GetDescriptionString();
	}

	/// <summary>
	/// Chooses by the passed item's Tricked flag but always returns this item's sequences.
	/// </summary>
	internal AnimationState[] GetRottweilerUseOlgaAnimationSequence(Item item)
    {
		if(item.Tricked)
        {
			return RottweilerUseTrickedOlgaAnimationSequence;
        }
		else if(!item.Tricked)
        {
			return RottweilerUseOlgaAnimationSequence;
        }
		return null;
	}

	/// <summary>
	/// When the Valve finishes its extra state, collider use moves from the valve to the object it
	/// primes, which must be a SearchItem, and that object starts its new primed animation.
	/// </summary>
	private void WaterPuddleBehavior(ItemAnimationState anim)
    {
		if(name.Equals("Valve") && anim == ItemAnimationState.N2TrickItemExtra1 && !OnlyOnceWaterPuddle)
        {
			SearchItem searchItem = (SearchItem)ObjectToPrimeWhenPrimed;
			OnlyOnceWaterPuddle = true;
			GetComponent<Collider>().enabled = false;;
			ObjectToPrimeWhenPrimed.GetComponent<Collider>().enabled = true;
			searchItem.PrimedAnimation = ItemAnimationState.N2TrickItemIdleNormal;
			searchItem.PlayItemAnimation(searchItem.PrimedAnimation);
        }
    }

	protected override bool MotherUse(Mother mother)
	{
		bool result = base.MotherUse(mother);
		// For a tricked item, both Mother and the Rottweiler get their in-game action lists added.
		if (ChangeActionsWhenTricked208 && Tricked)
		{
			GameInfo.Instance.Mother.AnimController.ActionManager.AddInGameActions();
			GameInfo.Instance.Rottweiler.AnimController.ActionManager.AddInGameActions();
		}
		return result;
	}

	/// <summary>
	/// Writes into Olga's and the Rottweiler's shared action data, so the values stay until another
	/// item's use writes them again.
	/// </summary>
	internal void ChangeHitPawnAnimation207()
	{
		if (name.Equals("SandCastle"))
		{
			GameInfo.Instance.Olga.HitPawnAction.HitPawnSequence[0] = AnimationState.SandCastleLiftOlga;
			GameInfo.Instance.Rottweiler.WaitInFearAction.FearAnimation = AnimationState.SandCastleFallOneFrame;
		}
		else if(GameInfo.Instance.Olga != null && name.Equals("Shell"))
        {
			GameInfo.Instance.Olga.HitPawnAction.HitPawnSequence[0] = AnimationState.HitPawn;
			GameInfo.Instance.Rottweiler.WaitInFearAction.FearAnimation = AnimationState.WaitInFear;
        }
		else if(name.Equals("PoolBoard") && LinkedItemTrick != null && LinkedItemTrick.Tricked)
        {
			GameInfo.Instance.Rottweiler.WaitInFearAction.FearAnimation = AnimationState.WaitInFear;
		}
	}

	internal void IndianPlatformLayers()
    {
		// Picks the first extra-angry state by whether the linked item is also tricked; an empty
		// array is left untouched.
		if(name.Equals("IndianPlatform") && RottweilerExtraAngryAnimation.Length > 0 && Tricked && LinkedItemTrick != null && LinkedItemTrick.Tricked)
        {
			RottweilerExtraAngryAnimation[0] = AnimationState.SeesawShovelCrash;
        }
		else if(name.Equals("IndianPlatform") && RottweilerExtraAngryAnimation.Length > 0 && Tricked && LinkedItemTrick != null && !LinkedItemTrick.Tricked)
        {
			RottweilerExtraAngryAnimation[0] = AnimationState.SeesawCrash;
		}
	}
}
