/*
 * Makes a searchable object that hands its Inventory array to Woody when used, shows an open
 * visual for a short countdown, and picks an animation from its Tricked and Primed flags. PreUse
 * reveals OpenObject or OpenRenderObject and starts the close countdown. InternalUse links and
 * adds the items, then either keeps, flags or drops the array. OnFinishAnimationCompelted calls
 * UseItem and shows the empty animation. Update plays the animation for each Tricked and Primed
 * combination when that state is entered, and also hides the open visual when the countdown runs
 * out.
 */
using UnityEngine;

public class SearchItem : Item
{
	/// <summary>
	/// Set to null after a use unless KeepFull, DontRemoveInventoryItem or DexterityKeepItem keeps
	/// it. A null or empty array makes HasInventoryItems false and stops OnGUI drawing.
	/// </summary>
	public Inventory[] InventoryItems;
	/// <summary>
	/// Length of the array at the last use, or 0 if that use found nothing; a nonzero value picks
	/// the shorter close delay.
	/// </summary>
	internal int AcquiredInventoryCount;
	public GameObject OpenObject;
	public GameObject OpenRenderObject;
	public bool TrickAfterWoodyUse;
	public ItemAnimationState FullAnimation;
	public ItemAnimationState EmptyAnimation;
	public ItemAnimationState PrimedAnimation;
	public ItemAnimationState TrickedAnimation;
	public bool Looping;
	public bool HideWhenNotAnimating;
	public bool KeepFull;
	public DexterityComponent DexterityAlert;
	private float CloseInterval = 1.5f;
	private float CloseIntervalShort = 1f;
	/// <summary>
	/// Seconds left before the open visual is hidden; Update counts it down only while it is above
	/// zero.
	/// </summary>
	private float CloseTime;
	public bool AssignFirstInventoryOnly;
	public bool DontRemoveInventoryItem;
	public bool DisableColliderAfterUse;
	public ItemAnimationState EnterZone;
	public ItemAnimationState LeaveZone;
	
	/// <summary>
	/// One-shot guards for Update's four states. The guard of the state just animated is false and
	/// the other three are true, so each state's animation plays once each time that state is
	/// entered.
	/// </summary>
	internal bool Aux1 = true;
	internal bool Aux2 = true;
	internal bool Aux3 = true;
	internal bool Aux4 = true;

//TOOL BOX	
	public bool LeaveToolBoxOpen;
	public MeshRenderer ToolBoxRenderer;
	public Material ObjectToChangeToolBox;
	
	public SearchItem ()
	{
		// A searchable Examine item by default; Start switches WoodyAction to Take if
		// SearchingItem has been cleared.
		Animation = AnimationState.TakeInventory;
		SearchingItem = true;
		this.WoodyAction = global::WoodyAction.Examine;
	}

	internal void PlayItemAnimation(ItemAnimationState anim)
	{
		// NONE hides the object only when HideWhenNotAnimating is set. Any other state unhides the
		// object and plays, but only when an AnimController exists.
		if (anim == ItemAnimationState.NONE)
		{
			if (HideWhenNotAnimating)
			{
				SetObjectHidden(true);
			}
		}
		else
		{
			if (AnimController != null)
			{
				SetObjectHidden(false);
				if (Looping)
				{
					AnimController.PlayLoopingAnimation(anim);
				}
				else
				{
					AnimController.PlaySingleAnimation(anim);
				}
			}
		}
	}

	protected override void Start ()
	{
		base.Start ();
		// Registers with Zone only for the transitions that have an animation configured.
		if (EnterZone != ItemAnimationState.NONE)
		{
			Zone.AddPlayOnEnterItem(this);
		}
		if (LeaveZone != ItemAnimationState.NONE)
		{
			Zone.AddPlayOnLeaveItem(this);
		}
		if(!SearchingItem)
			WoodyAction = WoodyAction.Take;
		
		PlayItemAnimation (FullAnimation);
	        
	}
	
	internal void PlaySpecialAnimation(ItemAnimationState animState)
	{
		PlayItemAnimation (animState);
	}

	internal override void OnFinishAnimationCompelted ()
	{
		base.OnFinishAnimationCompelted ();
		UseItem();
		PlayItemAnimation (EmptyAnimation);		 
	}

	protected override bool ShouldUseAfterAnimationFinishes ()
	{
		return true;
	}
	
	protected override void PreUse()
	{
		base.PreUse();
		if (OpenObject != null)
		{
			OpenObject.SetActive(true);
			SetCloseTime();
		}
		else if (OpenRenderObject != null)
		{
			OpenRenderObject.GetComponent<Renderer>().enabled = true;
			SetCloseTime();
		}
	}
	
	/// <summary>
	/// Only searching items get a delay: 1 second if the last use yielded items, 1.5 seconds
	/// otherwise.
	/// </summary>
	private void SetCloseTime()
	{
		if (SearchingItem)
		{
			if (AcquiredInventoryCount > 0)
			{
				CloseTime = CloseIntervalShort;
			}
			else
			{
				CloseTime = CloseInterval;
			}
		}
	}

	protected override void InternalUse ()
	{
		// While KeepFull is set and Woody lacks the first item's type, each use spends one
		// TakeItemCount and leaves the items in place. For example, with a count of 2, the first
		// two such uses keep the items, and a third use clears KeepFull for good.
		if (TakeItemCount > 0 && KeepFull && !Woody.InvManager.HasInventory(InventoryItems[0].Type))
		{
			TakeItemCount--;
		}
		else
		{
			KeepFull = false;
		}
		base.InternalUse ();

		if (InventoryItems != null && InventoryItems.Length > 0)
		{

			// Links each item back to this source; with AssignFirstInventoryOnly, only the first
			// item is linked.
			foreach(Inventory inv in InventoryItems)
			{
				inv.Item = this;
				if (AssignFirstInventoryOnly)
				{
					break;
				}
			}

			Woody.OnSearchItemUsed(this);
			Woody.AddInventory(InventoryItems);
			
			if(DisableColliderAfterUse == true)
			{
			       GetComponent<Collider>().enabled = false;
			}
			
			// The object named "IceBucket" drops its primed animation and gets a two-step Woody
			// prime sequence.
			if(name.Equals("IceBucket")){
				PrimedAnimation = ItemAnimationState.NONE; 
				WoodyPrimeAnimation = new AnimationState[2];
				WoodyPrimeAnimation[0] = AnimationState.ItemFoundUp; 
				WoodyPrimeAnimation[1] = AnimationState.TakeLow;
			}
			// The count is recorded before the array may be nulled, so SetCloseTime still sees how
			// many items were found.
			AcquiredInventoryCount = InventoryItems.Length;
			if(!KeepFull)
			{
				if (DontRemoveInventoryItem || DexterityKeepItem)
				{
					ItemRemoved = true;
				}
				else
				{
					InventoryItems = null;
				}
			}

			if (TrickAfterWoodyUse)
			{
				GetTricked(true);
			}
		}
		else
		{
			// An empty search resets the count, so the next close delay uses the long interval.
			AcquiredInventoryCount = 0;
		}
	}
	
	internal void StateSwitcher(bool aux1, bool aux2, bool aux3, bool aux4)
	{
		Aux1 = aux1;
		Aux2 = aux2;
		Aux3 = aux3;
		Aux4 = aux4;
	}

	protected override void Update()
	{
		base.Update ();

		// For example, Tricked with Primed plays EmptyAnimation, Tricked alone plays
		// TrickedAnimation, Primed alone plays PrimedAnimation, and neither plays FullAnimation.
		if (Aux1 && Tricked && Primed)
		{
			StateSwitcher(false, true, true, true);
			PlayItemAnimation (EmptyAnimation);		 
		}
		else if (Aux2 && Tricked && !Primed)
		{
			StateSwitcher(true, false, true, true);
			PlayItemAnimation (TrickedAnimation);		 
		}
		else if (Aux3 && !Tricked && Primed)
		{
			StateSwitcher(true, true, false, true);
			PlayItemAnimation (PrimedAnimation);		 
		}
		else if (Aux4 && !Tricked && !Primed)
		{
			StateSwitcher(true, true, true, false);
			PlayItemAnimation (FullAnimation);		 
		}
		
		// When the Rottweiler starts moving during the alert animation, the flag is cleared so the
		// far surprise action aimed at the alerter starts only once.
		if (DexterityAlert != null && DexterityAlert.RottInAnimation)
		{
			if (Rottweiler.AnimController.IsMoving())
			{
				DexterityAlert.RottInAnimation = false;
				Rottweiler.SurpriseActionFar.Item = DexterityAlert.alerter;
				Rottweiler.CheckHiddenItem();
				Rottweiler.StartSurpriseActionFar(true, null);
			}
		}

		if (SearchingItem && CloseTime > 0f)
		{
			CloseTime -= Time.deltaTime;
			if (CloseTime < 0f)
			{
				// A "ToolBox" object, or one with LeaveToolBoxOpen, keeps OpenObject active and
				// falls through to hide OpenRenderObject if that is set.
				if (OpenObject != null && !name.Equals("ToolBox") && !LeaveToolBoxOpen)
				{
					OpenObject.SetActive(false);
				}
				else if (OpenRenderObject != null)
				{
					OpenRenderObject.GetComponent<Renderer>().enabled = false;
				}
			}
		}		
	}
	
	internal bool HasInventoryItems()
	{
		return InventoryItems != null && InventoryItems.Length > 0;
	}
	
	internal void PlayFullanimationZoneEnter()
	{
		// Plays LeaveZone, and only when IsTricked() is false.
		if (!IsTricked())
		{
			PlayItemAnimation (LeaveZone);
		}
	}
	
	internal void PlayFullanimationZoneLeave()
	{
		// Plays EnterZone, first unhiding the animation controller.
		if (!Tricked)
		{
			if (AnimController.Hidden)
			{
				AnimController.Hidden = false;
			}
			PlayItemAnimation (EnterZone);
		}
	}
	internal override void OnGUI ()
	{
		// GUI is drawn only while the inventory array exists.
		if(InventoryItems != null)
		{
			base.OnGUI ();
		}
	}
}
