/*
 * Draws a software mouse cursor and, on each GUI event, updates what the pointer is over.
 * UpdateHover moves the cursor to the mouse and raycasts the first touch into the scene to find an
 * Item and a Zone. It then sets Woody's hover item and action, calls UpdateMouseOver to choose the
 * HUD tooltip, and calls UpdateCursor to choose the texture. If UpdateCursor chooses nothing, it
 * falls back to Default or DefaultHUDIcon. Start must run first to fetch Woody and adjust
 * cursorSize.
 */
using System;
using UnityEngine;

public class MouseCursor : MonoBehaviour
{
	public Texture Default;

	public Texture UseInventoryIcon;

	public Texture DefaultHUDIcon;

	public Texture UseHUDIcon;

	public Texture WalkingTexture;

	public Texture TrickCameraIcon;

	internal Woody Woody;

	public bool ShowWindowsCursor;

	private Texture CurrentTexture;

	public Texture CancelInventoryIcon;

	private bool IgnoreRender;

	public Rect cursorSize;

	public Vector3 TextureDeltaLoc = new Vector3(-0.015f, -0.07f, 0f);

	public int MinMouseY = 100;

	private static readonly string MouseOverBasePath = "Textures/GUI/cursor/";

	private void Start()
	{
        IgnoreRender = true;
        Woody = GameInfo.Instance.Woody;
        Helpers.AdjustRectangle(ref cursorSize);
    }

	private void OnGUI()
	{
		Helpers.SetGUIDepth(GUIDepth.MouseIcon);
		UpdateHover(false);
		// UpdateHover has already run for every event type, but drawing happens only on Repaint
		// and only while IgnoreRender is false.
		if (Event.current.type != UnityEngine.EventType.Repaint || IgnoreRender)
		{
			return;
		}
		if (CurrentTexture != null)
		{
            // The trick camera icon replaces the chosen texture only when no game ending, exit
            // confirmation or in-game menu is showing.
            if (GameInfo.Instance.IsTrickCameraOn && GameInfo.Instance != null && Level.CurrentLevel != null && !GameInfo.Instance.GameEnding && !Level.CurrentLevel.IsExitConfirmationShown && GameInfo.Instance.Woody != null && GameInfo.Instance.Woody.InGameMenu != null && !GameInfo.Instance.Woody.InGameMenu.enabled)
            {
                Graphics.DrawTexture(new Rect(base.transform.position.x, base.transform.position.y, cursorSize.width, cursorSize.height), TrickCameraIcon);
            }
			else
            {
                Graphics.DrawTexture(new Rect(base.transform.position.x, base.transform.position.y, cursorSize.width, cursorSize.height), CurrentTexture);
			}
		}
		else
		{
			Graphics.DrawTexture(new Rect(base.transform.position.x, base.transform.position.y, cursorSize.width, cursorSize.height), Default);
		}
	}

	public void UpdateHover(bool updateTooltipOnly)
	{
		Vector3 mousePosition = Input.mousePosition;
		// Flips y into GUI coordinates, then adds the small TextureDeltaLoc offset before the
		// cursor transform is moved.
		mousePosition.y = Screen.height - mousePosition.y;
		mousePosition += TextureDeltaLoc;
		base.transform.position = mousePosition;
		// Uses the unflipped y, which counts from the bottom, so with MinMouseY 100 the bottom 100
		// pixels count as the HUD.
		Woody.MouseOverHUD = Input.mousePosition.y < MinMouseY;
		// While the game ends or a menu is open, no raycast, tooltip or hover update happens.
		if (GameInfo.Instance.GameEnding || Woody.HasAnyMenuOpen())
		{
			CurrentTexture = DefaultHUDIcon;
			return;
		}
		Item item = null;
		Zone zone = null;
		RaycastHit hitInfo = default(RaycastHit);
		Vector3 touchPosition = default(Vector3);
		bool hasTouch = false;
        // Only the first touch is used. With no touch, item and zone stay null and the tooltip and
        // cursor are worked out for empty space.
        if (UnityEngine.Input.touchCount > 0)
        {
            touchPosition = UnityEngine.Input.GetTouch(0).position;
			hasTouch = true;
        }
        else
            hasTouch = false;
		// The ray starts at the touch point converted to world space and runs along the camera's
		// forward direction.
		if (hasTouch && Physics.Raycast(Camera.main.ScreenToWorldPoint(touchPosition), Camera.main.transform.rotation * Vector3.forward, out hitInfo) && hitInfo.collider != null)
		{
			item = hitInfo.collider.GetComponent<Item>();
			if (item != null)
			{
				item.OnMouseHover();
			}
			zone = hitInfo.collider.GetComponent<Zone>();
			// The action is set only in the Hover state with no inventory selected: the item's own
			// WoodyAction, or Goto on empty space.
			if (Woody.State == WoodyState.Hover)
			{
				Woody.HoverItem = item;
				if (Woody.InvManager.CurrentInventory == null)
				{
					if (item != null)
					{
						Woody.Action = item.WoodyAction;
					}
					else
					{
						Woody.Action = WoodyAction.Goto;
					}
				}
			}
		}
		UpdateMouseOver(item, zone);
		// Assigned again whatever Woody's state is, so every path past here leaves HoverItem equal
		// to the hit item or null.
		Woody.HoverItem = item;
		// UpdateCursor returns true once it has set a texture. updateTooltipOnly leaves
		// CurrentTexture untouched.
		if (updateTooltipOnly || UpdateCursor(item, zone))
		{
			return;
		}
		if (Woody.MouseOverHUD)
		{
			CurrentTexture = DefaultHUDIcon;
		}
		else
		{
			CurrentTexture = Default;
		}
	}

	/// <summary>
	/// Sets the tooltip in order of precedence: a selected inventory first, then the item by its
	/// type, then the zone. If nothing was hit and no inventory is selected, the tooltip is left
	/// unchanged.
	/// </summary>
	private void UpdateMouseOver(Item item, Zone zone)
	{
		if (Woody.InvManager.CurrentInventory != null)
		{
			if (item != null)
			{
				Woody.HUD.SetTooltip(TooltipState.UseWith, new string[2]
				{
					Woody.InvManager.CurrentInventory.NameString,
					item.GetWithString()
				});
			}
			else
			{
				Woody.HUD.SetTooltip(TooltipState.UseWith, new string[2]
				{
					Woody.InvManager.CurrentInventory.NameString,
					Woody.EmptyUseString
				});
			}
		}
		else if (item != null)
		{
            // The TrickItem branches are tested in order and the first match wins. A floor item in
            // Woody's own zone shows GoTo with an empty name.
            if (item is TrickItem)
            {
                if (item.IsFloor)
                {
                    if (item.Zone == Woody.Zone)
                    {
                        Woody.HUD.SetTooltip(TooltipState.GoTo, string.Empty);
                    }
                    else
                    {
                        Woody.HUD.SetTooltip(TooltipState.GoTo, item.Zone.NameString);
                    }
                }
                else if (item.RequiredInventory == InventoryType.IT_NONE && item.Tricked && !item.DontChangeTextTooltipWhenTricked)
                {
                    Woody.HUD.SetTooltip(TooltipState.LookAt, item.GetNameString());
                    if (item.ChangeMouseOverAfterTrick && !string.IsNullOrEmpty(item.MouseOverAfterTrickIconName))
                    {
                        // The icon is loaded from MouseOverBasePath plus the name each time the
                        // tooltip updates. UpdateCursor later reads this MouseOverIcon.
                        item.MouseOverIcon = (Texture)Resources.Load(MouseOverBasePath + item.MouseOverAfterTrickIconName);
                    }
                }
                else if (item.RequiredInventory == InventoryType.IT_NONE && !item.Tricked && item.DontChangeTextTooltipWhenTricked)
                {
                    Woody.HUD.SetTooltip(TooltipState.Use, item.GetNameString());
                    if (item.ChangeMouseOverAfterTrick && !string.IsNullOrEmpty(item.MouseOverAfterTrickIconName))
                    {
                        item.MouseOverIcon = (Texture)Resources.Load(MouseOverBasePath + item.MouseOverIconName);
                    }
                }
                else if (item.DontChangeTextTooltipWhenTricked && item.Tricked)
                {
                    Woody.HUD.SetTooltip(TooltipState.Use, item.GetNameString());
                }
                else if (item.ChangeToolTipWhenTricked)
                {
                    Woody.HUD.SetTooltip(TooltipState.Use, item.GetNameString());
                    item.MouseOverIcon = (Texture)Resources.Load(MouseOverBasePath + item.MouseOverIconName);
                }
                else
                {
                    Woody.HUD.SetTooltip(TooltipState.LookAt, item.GetNameString());
                    if (item.ChangeMouseOverAfterTrick && !string.IsNullOrEmpty(item.MouseOverAfterTrickIconName))
                    {
                        item.MouseOverIcon = (Texture)Resources.Load(MouseOverBasePath + item.MouseOverAfterTrickIconName);
                    }
                }
            }
			else if (item is HideItem)
			{
				Woody.HUD.SetTooltip(TooltipState.Hide, Woody.HideString, item.HideString);
			}
			else if (item is SearchItem)
			{
				// Locked is tested before Primed, and Primed before RequirePriming. These only
				// matter while SearchingItem is set; otherwise the item shows Examine.
				if (((SearchItem)item).SearchingItem)
				{
					if (item.Locked)
					{
						Woody.HUD.SetTooltip(TooltipState.LookAt, item.NameString);
					}
					else if (item.Primed)
					{
						Woody.HUD.SetTooltip(TooltipState.Open, Woody.OpenString, item.NamePrimedString);
					}
					else if (item.RequirePriming)
					{
						Woody.HUD.SetTooltip(TooltipState.LookAt, item.NameString);
					}
					else if (item.Dexterity)
					{
						Woody.HUD.SetTooltip(TooltipState.Examine, Woody.ExamineString, item.NameString);
					}
					else
					{
						Woody.HUD.SetTooltip(TooltipState.Examine, Woody.ExamineString, item.NameString);
					}
				}
				else
				{
					Woody.HUD.SetTooltip(TooltipState.Examine, Woody.ExamineString, item.NameString);
				}
			}
			else if (item is GroundItem)
			{
				Woody.HUD.SetTooltip(TooltipState.LookAt, item.NameString);
			}
			else if (item is InspectItem)
			{
				// Shows the primed name only once ItemThatChangesTooltip has GotTricked.
				if (item.ItemThatChangesTooltip == null)
				{
					Woody.HUD.SetTooltip(TooltipState.LookAt, item.NameString);
				}
				else if (!item.ItemThatChangesTooltip.GotTricked)
				{
					Woody.HUD.SetTooltip(TooltipState.LookAt, item.NameString);
				}
				else
				{
					Woody.HUD.SetTooltip(TooltipState.LookAt, item.NamePrimedString);
				}
			}
			else if (item is Door)
			{
				// A locked door only shows LookAt. From Woody's zone an unlocked door names the
				// zone of its linked door; from another zone it names the door's own zone.
				if (item.Locked)
				{
					Woody.HUD.SetTooltip(TooltipState.LookAt, item.NameString);
				}
				else if (((Door)item).ExitDoor)
				{
					if (item.Zone == Woody.Zone)
					{
						Woody.HUD.SetTooltip(TooltipState.End, ((Door)item).LinkTo.Zone.EndString);
					}
					else
					{
						Woody.HUD.SetTooltip(TooltipState.End, item.Zone.EndString);
					}
				}
				else if (item.Zone == Woody.Zone)
				{
					Woody.HUD.SetTooltip(TooltipState.GoTo, ((Door)item).LinkTo.Zone.NameString);
				}
				else
				{
					Woody.HUD.SetTooltip(TooltipState.GoTo, item.Zone.NameString);
				}
			}
		}
		else if (zone != null)
		{
			// Pointing at Woody's own zone shows GoTo with an empty name.
			if (zone == Woody.Zone)
			{
				Woody.HUD.SetTooltip(TooltipState.GoTo, string.Empty);
			}
			else if (zone.ExitZone)
			{
				Woody.HUD.SetTooltip(TooltipState.End, zone.EndString);
			}
			else
			{
				Woody.HUD.SetTooltip(TooltipState.GoTo, zone.NameString);
			}
		}
	}

	/// <summary>
	/// Returns true when it has chosen a texture. With an inventory selected, it shows the use icon
	/// over an item and the cancel icon elsewhere.
	/// </summary>
	private bool UpdateCursor(Item item, Zone zone)
	{
		if (Woody.InvManager.CurrentInventory != null)
		{
			if (item != null)
			{
				CurrentTexture = UseInventoryIcon;
			}
			else
			{
				CurrentTexture = CancelInventoryIcon;
			}
			return true;
		}
		// An item's own icon is used only if the item can be used and is not a door outside
		// Woody's zone. Over the HUD, the HUD icon wins.
		if (item != null && item.MouseOverIcon != null && item.CanUse && (!(item is Door) || ((Door)item).Zone == Woody.Zone))
		{
			if (Woody.MouseOverHUD)
			{
				CurrentTexture = DefaultHUDIcon;
			}
			else
			{
				CurrentTexture = item.MouseOverIcon;
			}
			return true;
		}
		// A locked door shows its MouseOverIcon. If that is null, OnGUI draws Default.
		if (item is Door && item.Zone != Woody.Zone)
		{
			if (item.Locked)
			{
				CurrentTexture = item.MouseOverIcon;
			}
			else
			{
				CurrentTexture = WalkingTexture;
			}
			return true;
		}
		// Any other zone gets the walking cursor. Woody's own zone gets it only within -0.6 to
		// 0.16 world units of Woody's y: with Woody at 1.0, a pointer at 1.1 walks, and one at 1.2
		// returns false.
		if (zone != null && (zone != Woody.Zone || (!(Camera.main.ScreenToWorldPoint(Input.mousePosition).y - Woody.transform.position.y > 0.16f) && !(Camera.main.ScreenToWorldPoint(Input.mousePosition).y - Woody.transform.position.y < -0.6f))))
		{
			CurrentTexture = WalkingTexture;
			return true;
		}
		return false;
	}
}
