// The first level with more objects for the per-level hooks of characters and items (a routine
// behaviour, a search behaviour, level behaviours, special items): the objects are made after the
// level's own and before the scene wakes, named and wired as a level's inspector would.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>Loads Level01 again, <paramref name="wire"/> adding and wiring objects after the level's own are made.</summary>
		public static void LoadLevel01With(Action wire)
		{
			Engine.RegisterScene(Level01, Level01BuildIndex, () => { BuildLevel(false); wire(); });
			SceneManager.LoadScene(Level01);
			Engine.Frame();
		}

		public static T Named<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

		/// <summary>A new item of the level, standing in the named zone at x from its centre.</summary>
		public static T PlaceItem<T>(string zone, string name, float x) where T : Item => NewItem<T>(Named<Zone>(zone), name, x, true);

		/// <summary>The neighbour's routine: he uses the items in turn.</summary>
		public static void NeighbourRoutine(params Item[] items) => Named<Rottweiler>("Neighbour").ActionManager.Actions = RoutineOf(items);

		static RoutineActionUse[] RoutineOf(Item[] items)
		{
			var actions = new RoutineActionUse[items.Length];
			for (int i = 0; i < items.Length; i++)
				actions[i] = new RoutineActionUse { Item = items[i], DoorsToUnlock = new Door[0], ItemsToUnlock = new Item[0], ItemsToUnlockWhenTricked = new Item[0] };
			return actions;
		}

		/// <summary>Olga showers in the living room, then does yoga on her mat, and again; her bra lies in the garden. Woody's search
		/// behaviour: finding the bra drops the mat from her routine and leaves her shower to the water alone.</summary>
		public static void OlgaAndHerBra()
		{
			Zone living = Named<Zone>("Zone03");
			TrickItem shower = NewItem<TrickItem>(living, "Shower", -2f, false);
			shower.OlgaUseAnimation = new[] { AnimationState.OlgaShowerEnter, AnimationState.OlgaShowerWater, AnimationState.OlgaShowerLeave };
			TrickItem mat = NewItem<TrickItem>(living, "YogaMat", -0.5f, false);
			mat.OlgaUseAnimation = new[] { AnimationState.Yoga };
			SearchItem bra = NewItem<SearchItem>(Named<Zone>("Zone02"), "Bra", 0.5f, true);
			bra.InventoryItems = new[] { new Inventory { Type = InventoryType.IT_NONE } };

			Olga olga = Child<Olga>(null, "Olga");
			olga.Zone = living;
			olga.transform.position = new Vector3(shower.transform.position.x, -1f, 0f);
			olga.Speed = 1f;
			olga.ForceMagnitude = olga.RunningForceMagnitude = 1.5f;
			olga.DoorForceMagnitude = olga.RunningDoorForceMagnitude = 1f;
			olga.ItemUseHeightThreshold = olga.ZoneLevelThreshold = 0.1f;
			olga.ActionManager = Child<ActionManager>(olga, "Routine");
			olga.ActionManager.Owner = olga;
			olga.ActionManager.Actions = RoutineOf(new Item[] { shower, mat });
			olga.AnimController = Animations(olga, "olga",
				Loop("olga", AnimationState.Stand_Down, 1), Loop("olga", AnimationState.Stand_Left, 1), Loop("olga", AnimationState.Stand_Right, 1), Loop("olga", AnimationState.Stand_Up, 1),
				Loop("olga", AnimationState.Walk_Down, 8), Loop("olga", AnimationState.Walk_Left, 8), Loop("olga", AnimationState.Walk_Right, 8), Loop("olga", AnimationState.Walk_Up, 8),
				Once("olga", AnimationState.OlgaShowerEnter, 8, true), Once("olga", AnimationState.OlgaShowerWater, 20, true), Once("olga", AnimationState.OlgaShowerLeave, 8, true),
				Once("olga", AnimationState.Yoga, 40, true));
			Named<GameInfo>("GameInfo").Olga = olga;

			BraSearchBehavior search = Child<BraSearchBehavior>(null, "BraSearch");
			search.TargetOlga = olga;
			search.TargetBra = bra;
			search.TargetMat = mat;
			search.TargetShower = shower;
			search.TargetLoopAnimation = AnimationState.OlgaShowerWater;
			Named<Woody>("Woody").SearchBehavior = search;
		}

		/// <summary>More one-shot animations of 8 frames for Woody or the neighbour.</summary>
		public static void AddAnimations(Pawn pawn, bool blocking, params AnimationState[] states)
		{
			string who = pawn is Woody ? "woody" : "neighbor";
			var animations = new List<PawnAnimationInstance>(pawn.AnimController.Animations);
			foreach (AnimationState state in states) animations.Add(Once(who, state, 8, blocking));
			pawn.AnimController.Animations = animations.ToArray();
		}

		/// <summary>The item's progress bar (inactive until the neighbour uses the item): while he plays the elements from..to-1 of
		/// the item's use sequence he sleeps and the bar fills over the duration, over the item and, by its HUD part, over his HUD face.</summary>
		public static ProgressBar SleepProgressBar(Item item, int from, int to, float duration)
		{
			ProgressBar bar = Child<ProgressBar>(item, "SleepProgress");
			bar.transform.localPosition = new Vector3(0f, 2f, 0f);
			bar.gameObject.SetActive(false);
			bar.Actor = Pawns.Rottweiler;
			bar.CorrespondingItem = item;
			bar.AnimationSequences = new[] { new AnimationSequenceProperties(AnimationSequenceState.RottweilerUse, from, to, duration) };
			bar.ProgressBarEmpty = Art("Textures/GUI/ingame2/progress_empty");
			bar.ProgressBarFull = Art("Textures/GUI/ingame2/progress_full");
			bar.RottweilerHUDProgressFull = Art("Textures/GUI/ingame2/neighbor_sleep_fill");
			bar.ProgressRect = new Rect(0, 0, 100, 16);
			bar.DeltaProgressRect = new Rect(-50, 0, 100, 16);
			bar.HUDProgress = Child<HUDProgressBar>(bar, "HUDProgress");
			typeof(HUDProgressBar).GetField("progressBarRef", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(bar.HUDProgress, bar);
			item.ProgressBarAnimation = true;
			item.ProgressBarObject = bar.gameObject;
			return bar;
		}

		/// <summary>A level script of hints with the director's face beside them: use the item, then go to the location.</summary>
		public static LevelScript DirectorHints(Item use, Vector2 location)
		{
			LevelScript script = Child<LevelScript>(null, "LevelScript");
			script.ArrowAnim = script.ArrowRightAnim = script.SignAnim = Frames(0);
			script.MessageRect = new Rect(150, 40, 500, 110);
			script.DescriptionRect = new Rect(240, 55, 390, 80);
			script.Actions = new[]
			{
				new LevelScriptAction { Item = use, DoorsToUnlock = new Door[0], ItemsToUnlock = new Item[0] },
				new LevelScriptAction { Location = location, DoorsToUnlock = new Door[0], ItemsToUnlock = new Item[0] }
			};
			DirectorAnimation director = Child<DirectorAnimation>(script, "Director");
			director.DirectorFaces = new[] { Art("Textures/Tutorial/hint_director1"), Art("Textures/Tutorial/hint_director2"), Art("Textures/Tutorial/hint_director3") };
			director.DirectorRect = new Rect(60, 40, 90, 90);
			Named<GameInfo>("GameInfo").LevelScript = script;
			return script;
		}

		/// <summary>An item's own animations (pictures Animations/items/NAME_STATE), each 4 frames.</summary>
		public static ItemAnimationController ItemAnimations(Item item, params ItemAnimationState[] states)
		{
			ItemAnimationController controller = Child<ItemAnimationController>(item, "Animations");
			controller.BaseAnimationPath = "Animations/items/";
			controller.Animations = new ItemAnimationInstance[states.Length];
			for (int i = 0; i < states.Length; i++)
				controller.Animations[i] = new ItemAnimationInstance
				{
					Name = states[i], Type = AnimationType.Looping, TextureFileName = item.name.ToLowerInvariant() + "_" + states[i].ToString().ToLowerInvariant(),
					FrameRate = 10f, StartFrame = 0, EndFrame = 3, SheetColumns = 4, SheetRows = 1, OriginalWidth = 480f, OriginalHeight = 180f,
					Sounds = new AnimationSound[0], Pattern = new int[0]
				};
			return controller;
		}
	}
}
