/*
 * Static helpers for pawn routing between zones, collider lookups, GUI rect scaling and hit tests,
 * one-shot sounds, and 2D distances. FindPath runs a unit-cost shortest search over
 * ZoneController.Zones, which records Cost and Previous on each zone. BuildPath then walks
 * Previous back from the goal, and LinkNodes turns each hop into door steps. Static fields such as
 * StepIndex, FirstStepIndex, DonePassingHelper and OriginalStartZone carry state through these
 * calls and across FindPath calls, so call order matters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using nfh;

internal static class Helpers
{
	/// <summary>
	/// Finds the object tagged Level on first use and caches its TaskScheduler; Unity's null check
	/// treats a destroyed component as null, so the lookup then runs again.
	/// </summary>
	internal static TaskScheduler TaskScheduler
	{
		get{
			if(_TaskScheduler == null)
				_TaskScheduler = GameObject.FindGameObjectWithTag("Level").GetComponent<TaskScheduler>();
			return _TaskScheduler;
		}
	}

	private static TaskScheduler _TaskScheduler;

	/// <summary>
	/// FindPath sets this only when a door links Woody's zone to the target zone, so otherwise it
	/// keeps an earlier value; LinkNodes reads it to choose the return-route layout.
	/// </summary>
	internal static bool DonePassingHelper = false;

	internal static int StepIndex;

	/// <summary>
	/// StepIndex minus this offset selects the ComplexMove case in LinkNodes; the non-stairs branch
	/// rewrites both fields as it runs.
	/// </summary>
	internal static int FirstStepIndex = 0;

	internal static int StepsReduce = 0;

	internal static Zone OriginalStartZone;

	internal static int Aux;

    internal static Zone OldZone;

	/// <summary>
	/// Returns the steps ending at to, with the last x clamped to end's play area, or null when no
	/// unlocked route exists. LinkNodes runs inside GetShortestPath before StepIndex is set here,
	/// so it sees the previous call's StepIndex.
	/// </summary>
	internal static Path FindPath(Zone start, Zone end, Vector3 to, bool DonePassingToOtherZone, Zone GoZone, Pawn pawn)
	{

		if (GetDoorBetweenZones(GameInfo.Instance.Woody.Zone,end) != null)
			DonePassingHelper = DonePassingToOtherZone;

		OriginalStartZone = start;

		if (start == end)
		{
			// If the search from GoZone yields nothing, the pawn walks within the zone as without
			// GoZone.
			if(DonePassingToOtherZone && GoZone != null)
			{
				List<Step> steps = GetShortestPath(GoZone, end, pawn);
				if(steps != null && steps.Count > 0)
				{
					Path pathToDoor = new Path();
					pathToDoor.Steps = steps;
					pathToDoor.Steps.Add(new Step(to));
					
					StepIndex = pathToDoor.Steps.Count; 

					AdjustEndMoveInZoneArea(ref pathToDoor, end);
					return pathToDoor;
				}
			}
			{
				Path path = new Path ();
				path.Steps.Add (new Step (to));
				
				AdjustEndMoveInZoneArea (ref path, end);

				StepIndex = path.Steps.Count; 
				return path;
			}
		}
		
		// Different zones: door steps come in walk order, then the final step to to; two hops
		// through plain doors give three steps and StepIndex 3.
		List<Step> s = GetShortestPath(start, end, pawn);
		if (s != null && s.Count > 0)
		{
			Path path = new Path();
			path.Steps = s;
			path.Steps.Add(new Step(to));
			
			StepIndex = path.Steps.Count; 

			AdjustEndMoveInZoneArea(ref path, end);
			return path;
		}
		
		return null;
	}

	internal static bool IsMobileDevice()
	{
		return true;
	}
	
	private static void AdjustEndMoveInZoneArea(ref Path path, Zone zone)
	{
		// Clamps only the x of the last step's TargetLocation into [PlayLeft, PlayRight]; with -5
		// and 5, an x of 7 becomes 5 and an x of -8 becomes -5.
		Step pathLastStep = path.Steps[path.Steps.Count - 1];
		
		if (pathLastStep.TargetLocation.x < zone.PlayLeft)
		{
			pathLastStep.TargetLocation.x = zone.PlayLeft;
		}
		else if (pathLastStep.TargetLocation.x > zone.PlayRight)
		{
			pathLastStep.TargetLocation.x = zone.PlayRight;
		}
	}

	internal static Item GetItemFromCollider(Collider collider)
	{
		return collider.GetComponent("Item") as Item;
	}
	
	internal static Door GetDoorFromCollider(Collider collider)
	{
		return collider.GetComponent<Door>();
	}
	
	internal static Zone GetZoneFromCollider(Collider collider)
	{
		return collider.GetComponentInChildren<Zone>();
	}
	
	internal static void SetGUIDepth(GUIDepth depth)
	{
		GUI.depth = (int)depth;
	}
	
	/// <summary>
	/// Cost marker for unreached zones; each hop costs 1, so the search gives up once the cheapest
	/// remaining zone still costs 1000.
	/// </summary>
	internal static float PathCostInfinity = 1000f;
	
	/// <summary>
	/// Dijkstra-style search with a cost of 1 per neighbor hop. It overwrites Cost and Previous on
	/// every listed zone for BuildPath to follow. It returns null when end is unreachable or a hop
	/// lacks an unlocked door.
	/// </summary>
	internal static List<Step> GetShortestPath(Zone start, Zone end, Pawn pawn)
	{
		List<Zone> Q = new List<Zone>(ZoneController.Zones);
		for (int i = 0; i < Q.Count; i++)
		{
			Q[i].Cost = PathCostInfinity;
			Q[i].Previous = null;
		}
		start.Cost = 0;
		Zone current = start;
		while (current != null)
		{
			foreach (Zone neighbor in current.Neighbors)
			{
				float alt = current.Cost + 1;
				if (alt < neighbor.Cost)
				{
					neighbor.Cost = alt;
					neighbor.Previous = current;
				}
			}
			Q.Remove(current);
			if (current == end)
			{
				return BuildPath(start, end, pawn);
			}
			Q.Sort(ZoneComparer);
			current = Q[0];
			if (current.Cost >= PathCostInfinity)
			{
				return null;
			}
		}
		return null;
	}

	//
	// Heavily optimized function: avoid any foreach/unnecessary iterations.
	//
	private static Door GetDoorBetweenZones(Zone x, Zone y)
	{
		// Looks among x's child doors for an unlocked one whose LinkTo lies in zone y, and returns
		// that linked door on y's side; LinkNodes checks that door's own Locked flag.
		Door[] children = x.GetComponentsInChildren<Door>();
		int childrenLength = children.Length;
		for (int i = 0; i < childrenLength; i++)
		{
			if (children[i].LinkTo != null && children[i].Locked == false &&
			    children[i].LinkTo.Zone == y)
			{
				return children[i].LinkTo;
			}
		}
	
		return null;
	}

	/// <summary>
	/// Walks Previous from end back to start. Because LinkNodes inserts at index 0, the list ends
	/// in walk order: for A, B, C it links C-B, then B-A, so A's door steps come first.
	/// </summary>
	private static List<Step> BuildPath(Zone start, Zone end, Pawn pawn)
	{
		List<Step> path = new List<Step>();
		
		if (LinkNodes(ref path, end, end.Previous, pawn) == false)
		{
			return null;
		}
		while (end.Previous != start)
		{
			end = end.Previous;
			if (LinkNodes(ref path, end, end.Previous, pawn) == false)
			{
				return null;
			}
		}
		
		return path;
	}
	
	public static bool LinkNodes(ref List<Step> path, Zone zone1, Zone zone2, Pawn pawn)
	{
		Door linkDoor = GetDoorBetweenZones(zone1, zone2);

		// Woody.DoorAux receives the found door on every call, even when it is null, before the
		// lock check.
		GameInfo.Instance.Woody.DoorAux = linkDoor;
		
		if (linkDoor == null || linkDoor.Locked)
		{
			return false;
		}
		
		// Transitions with ComplexMove expand into several steps; any other door, including a
		// Transition without ComplexMove, becomes one Step.
		if (linkDoor is Transition && ((Transition)linkDoor).ComplexMove)
		{
			if(DonePassingHelper)
			{
				if (linkDoor.NFH2Stairs)  // When DonePassingToOtherZone, we need to make different ways of getting back
				 
				{
					// Return-route stairs: for values 2, 3 and 4, the two linked-side steps are
					// added when zone1 is not the original start, otherwise only the door's
					// target. Value 1 adds all three steps in that case. Any other value adds
					// nothing but still returns true.
					Aux = StepIndex - FirstStepIndex;
					switch (Aux)
					{
					case 3:
						if(OriginalStartZone != zone1)
						{
							path.Insert(0, new Step(linkDoor.LinkTo.GetTargetLocation(pawn),true,linkDoor.LinkTo.Zone));
							path.Insert(0, new Step(linkDoor.LinkTo.GetTargetLocation(pawn),true,linkDoor.LinkTo)); 	
						}
						else
						{
							path.Insert(0, new Step(linkDoor.GetTargetLocation(pawn)));
						}
						break;
					case 2:
						if(OriginalStartZone != zone1)
						{
							path.Insert(0, new Step(linkDoor.LinkTo.GetTargetLocation(pawn),true,linkDoor.LinkTo.Zone));
							path.Insert(0, new Step(linkDoor.LinkTo.GetTargetLocation(pawn),true,linkDoor.LinkTo));  
						}
						else
						{
							path.Insert(0, new Step(linkDoor.GetTargetLocation(pawn)));
						}
						break;
					case 1:
						if(OriginalStartZone != zone1)
						{
							path.Insert(0, new Step(linkDoor.LinkTo.GetTargetLocation(pawn),true,linkDoor.LinkTo.Zone));
							path.Insert(0, new Step(linkDoor.LinkTo.GetTargetLocation(pawn),true,linkDoor.LinkTo));  
							path.Insert(0, new Step(linkDoor.GetTargetLocation(pawn)));
						}
						else
						{
							path.Insert(0, new Step(linkDoor.GetTargetLocation(pawn)));
						}
						break;
					case 4:
						if(OriginalStartZone != zone1)
						{
							path.Insert(0, new Step(linkDoor.LinkTo.GetTargetLocation(pawn),true,linkDoor.LinkTo.Zone));
							path.Insert(0, new Step(linkDoor.LinkTo.GetTargetLocation(pawn),true,linkDoor.LinkTo));   
						}
						else
						{
							path.Insert(0, new Step(linkDoor.GetTargetLocation(pawn)));
						}
						break;
					default:
						break;
					}
				}
				else // When DonePassingToOtherZone, we need to make different ways of getting back
				{
					// Changes StepIndex itself and resets FirstStepIndex per case; StepIndex 5
					// with FirstStepIndex 2 gives 3, which adds the linked door's ComplexMove and
					// zone steps and sets FirstStepIndex to 3.
					StepIndex -= FirstStepIndex; 
					switch (StepIndex)
					{
						case 2:
							InsertPath (path, linkDoor, linkDoor, false);
							InsertPath (path, linkDoor, linkDoor, true);
							InsertPath (path, linkDoor, null, true);
							FirstStepIndex = 2; 
							break;
						case 3:
							InsertPath (path, linkDoor, linkDoor, false);
							InsertPath (path, linkDoor, linkDoor, true);
							FirstStepIndex = 3;
							break;
						case 4:
							if(OriginalStartZone == zone2)
							{
								InsertPath (path, linkDoor, linkDoor, false);
								InsertPath (path, linkDoor, linkDoor, true);
								InsertPath (path, linkDoor, null, true);
								FirstStepIndex = 4;
							}
							else
							{
								InsertPath (path, linkDoor, linkDoor, false);
								FirstStepIndex = 1;
							}
							break;
						default:
							break;
					}
				}
			}
			else
			{
				// The inserts are reversed, so the walk order is the door's target, then the
				// linked target tagged with the linked door, then the linked target tagged with
				// its zone.
				if (linkDoor.NFH2Stairs) 
				{
					path.Insert(0, new Step(linkDoor.LinkTo.GetTargetLocation(pawn),true,linkDoor.LinkTo.Zone));
					path.Insert(0, new Step(linkDoor.LinkTo.GetTargetLocation(pawn),true,linkDoor.LinkTo)); 
					path.Insert(0, new Step(linkDoor.GetTargetLocation(pawn))); 
				}
				else
				{
					// Walk order after the reversed inserts: the door's target, the door with
					// ComplexMove, the linked door with ComplexMove, then the linked target with
					// its zone.
					InsertPath (path, linkDoor, linkDoor, false); 
					InsertPath (path, linkDoor, linkDoor, true);
					InsertPath (path, linkDoor, null, true);
					InsertPath (path, linkDoor, null, false);
				}
			}
		}
		else // Not Transition
		{
			path.Insert(0, new Step(linkDoor));
		}		
		
		return true;
	}

	/// <summary>
	/// doorAux is only tested for null. Non-null targets door.LinkTo and null targets door itself.
	/// complexMove attaches the door to the step; without it, the linked case carries the zone.
	/// </summary>
	private static void InsertPath(List<Step> path, Door door, Door doorAux, bool complexMove)
	{
		if (complexMove && doorAux != null)
		{
			path.Insert (0, new Step (door.LinkTo.TargetLocation, complexMove, door.LinkTo));
		} 
		else if(!complexMove && doorAux == null)
		{
			path.Insert(0, new Step(door.TargetLocation));
		}
		else if (!complexMove && doorAux != null)
		{
			path.Insert (0, new Step (door.LinkTo.TargetLocation, door.LinkTo.Zone));
		} 
		else if(complexMove && doorAux == null)
		{
			path.Insert (0, new Step (door.TargetLocation, complexMove, door));
		}
	}
	
	private static int ZoneComparer(Zone x, Zone y)
	{
		if (x.Cost == y.Cost)
		{
			return 0;
		}
		else if (x.Cost < y.Cost)
		{
			return -1;
		}
		else
		{
			return 1;
		}
	}

	internal static bool PointInRect(Vector3 clickPosition, Rect IconRect)
	{
		// Click y counts up from the screen bottom but GUI rects count down from the top, so y is
		// flipped: on a 600-pixel screen, a click at y 100 tests GUI y 500.
		return clickPosition.x >= IconRect.xMin && clickPosition.x <= IconRect.xMax && (Screen.height - clickPosition.y) >= IconRect.yMin &&
			(Screen.height - clickPosition.y) <= IconRect.yMax;
	}

	internal static float GetDefaultZoneY(Pawn pawn)
	{
		// Adds the zone origin y, the zone's HeightDelta and the pawn's PlayerHeightDelta;
		// GetItemZoneY is the same sum using the item's zone.
		return pawn.Zone.transform.position.y + pawn.Zone.HeightDelta + pawn.PlayerHeightDelta;
	}

	internal static float GetItemZoneY(Item item, Pawn pawn)
	{
		return item.Zone.transform.position.y + item.Zone.HeightDelta + pawn.PlayerHeightDelta;
	}

	/// <summary>
	/// These debug textures load during the class's static initialization, when Helpers is first
	/// used.
	/// </summary>
	public static Texture RedTexture = Resources.Load("Textures/Debugging/red") as Texture;

	public static Texture GreenTexture = Resources.Load("Textures/Debugging/green") as Texture;

	public static Texture BlueTexture = Resources.Load("Textures/Debugging/blue") as Texture;

	public static Texture WhiteTexture = Resources.Load("Textures/Debugging/white") as Texture;

	public static Texture BlackTexture = Resources.Load("Textures/Debugging/black") as Texture;

	public static Texture PurpleTexture = Resources.Load("Textures/Debugging/purple") as Texture;

	public static Texture BrownTexture = Resources.Load("Textures/Debugging/brown") as Texture;

	internal static readonly float BaseResolutionHeight = 600f;

	internal static readonly float BaseResolutionWidth = 800f;

	/// <summary>
	/// Scales a rect laid out for BaseResolutionWidth x BaseResolutionHeight to the screen.
	/// </summary>
	internal static void AdjustRectangle(ref Rect rect)
	{
		AdjustRectangleRelatizeSize(ref rect, BaseResolutionWidth, BaseResolutionHeight);
	}

	/// <summary>
	/// Scales a rect laid out for a width x height screen to the screen: x and width by
	/// Screen.width / width, y and height by Screen.height / height.
	/// </summary>
	internal static void AdjustRectangleRelatizeSize(ref Rect rect, float width, float height)
	{
		// On a 1600x1200 screen with the 800x600 base, both ratios are 2, so (100, 50, 200, 100)
		// becomes (200, 100, 400, 200).
		float xRatio = Screen.width / width;
		float yRatio = Screen.height / height;
		rect = new Rect(rect.x * xRatio, rect.y * yRatio, rect.width * xRatio, rect.height * yRatio);
	}

	internal static void ListLoadedTextures()
	{
		Texture[] textures = Resources.FindObjectsOfTypeAll(typeof(Texture)) as Texture[];
		string textureList = string.Empty;
		float total = 0;
		int namedTextureCount = 0;
		for (int i = 0; i < textures.Length; i++)
		{
			if (textures[i].name == string.Empty)
				continue;
			textureList += i + ". " + textures[i].name + "\n";
			total += textures[i].width * textures[i].height;
			namedTextureCount++;
			if (i == 500)
			{
				textureList = string.Empty;
			}
		 }
	}

	internal static void PlaySound(AudioClip audioClip, Vector3 position, float volume = 1f, float spatialBlend = 1f)
	{
		// Skipped when audio is off or the clip is null; each call spawns its own SoundFX object,
		// scaled by Level.AudioLevel and destroyed after the clip's length.
		if (Level.AudioEnabled && audioClip != null)
		{
			// create the sound game object
			GameObject soundGameObject = new GameObject("SoundFX");
			soundGameObject.AddComponent<AudioSource>();
			soundGameObject.transform.position = position;
			
			// set up the impact audio source
			soundGameObject.GetComponent<AudioSource>().clip = audioClip;
			soundGameObject.GetComponent<AudioSource>().volume = volume * Level.AudioLevel;
			soundGameObject.GetComponent<AudioSource>().dopplerLevel = 0f;
			soundGameObject.GetComponent<AudioSource>().spatialBlend = spatialBlend;
			soundGameObject.GetComponent<AudioSource>().minDistance = 10f;

			// play sound
			soundGameObject.GetComponent<AudioSource>().Play();

			// destroy this temporary object after the sound has played
			UnityEngine.Object.Destroy (soundGameObject, audioClip.length);
		}
	}

	internal static float GetDistance2D(Vector3 v1, Vector3 v2)
	{
		// Only x and y count: (0,0,9) and (3,4,0) are 5 apart.
		return Mathf.Sqrt(Mathf.Pow((v1.x - v2.x),2) + Mathf.Pow((v1.y - v2.y),2));
	}

	internal static float GetDistance1D(Vector3 v1, Vector3 v2)
	{
		return Mathf.Sqrt(Mathf.Pow((v1.x - v2.x),2));
	}
    
	internal static void DrawLabel(Rect labelRect, string labelText, GUIStyle labelStyle)
	{
		if (!string.IsNullOrEmpty(labelText))
		{
			GUI.Label(labelRect, labelText, labelStyle);
		}
	}

	internal static void DrawLabel(Rect labelRect, string labelText)
	{
		if (!string.IsNullOrEmpty(labelText))
		{
			GUI.Label(labelRect, labelText);
		}
	}

}
