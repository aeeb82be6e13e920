// What the per-level character behaviours (ActorBehavior subclasses, wired in Actor.Behavior and
// SecondaryBehaviors) look up, added to a level being played: props with their own animations,
// characters standing by in a zone, and the animations the neighbour plays at a step of his routine.
// Pictures are blank placeholders.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		static Zone ZoneOf(int number) => GameObject.Find("Zone" + number.ToString("00")).GetComponent<Zone>();

		/// <summary>An item in zone ZoneNN at x from its centre, clickable; each animation it is given can be played once or looping
		/// (30 frames a second, the given number of frames). A trick item plays its idle animations looping.</summary>
		public static T Prop<T>(int zone, string name, float x, int frames, params ItemAnimationState[] animations) where T : Item
		{
			T item = NewItem<T>(ZoneOf(zone), name, x, true);
			ItemAnimationController controller = Child<ItemAnimationController>(item, "Animations");
			controller.BaseAnimationPath = "Animations/props/";
			var list = new List<ItemAnimationInstance>();
			foreach (ItemAnimationState state in animations)
				foreach (AnimationType type in new[] { AnimationType.Single, AnimationType.Looping })
					list.Add(new ItemAnimationInstance
					{
						Name = state, Type = type, TextureFileName = name.ToLowerInvariant() + "_" + state.ToString().ToLowerInvariant(),
						FrameRate = 30f, StartFrame = 0, EndFrame = frames - 1, SheetColumns = 8, SheetRows = (frames + 7) / 8,
						OriginalWidth = 8 * 120f, OriginalHeight = (frames + 7) / 8 * 120f, Sounds = new AnimationSound[0], Pattern = new int[0]
					});
			controller.Animations = list.ToArray();
			if (item is TrickItem trick) trick.Animating = trick.Looping = true;
			return item;
		}

		/// <summary>A character (Olga, the kid, the mother) standing in zone ZoneNN at x, with the standing and walking
		/// animations and an empty routine; brought in after the intro, so she keeps standing there.</summary>
		public static T Bystander<T>(int zone, string name, float x) where T : Pawn
		{
			T pawn = Child<T>(null, name);
			pawn.Zone = ZoneOf(zone);
			pawn.transform.position = new Vector3(pawn.Zone.transform.position.x + x, -1f, 0f);
			string who = name.ToLowerInvariant();
			pawn.AnimController = Animations(pawn, who,
				Loop(who, AnimationState.Stand_Down, 1), Loop(who, AnimationState.Stand_Left, 1), Loop(who, AnimationState.Stand_Right, 1), Loop(who, AnimationState.Stand_Up, 1),
				Loop(who, AnimationState.Walk_Down, 8), Loop(who, AnimationState.Walk_Left, 8), Loop(who, AnimationState.Walk_Right, 8), Loop(who, AnimationState.Walk_Up, 8));
			ActionManager actions = Child<ActionManager>(pawn, "Routine");
			actions.Owner = pawn;
			if (pawn is Olga olga) olga.ActionManager = actions;
			if (pawn is Mother mother) mother.ActionManager = actions;
			return pawn;
		}

		/// <summary>Gives a character more animations, played once (30 frames a second, the given number of frames).</summary>
		public static void Learn(Pawn pawn, int frames, params AnimationState[] states)
		{
			string who = pawn.AnimController.BaseAnimationPath.Split('/')[1];
			pawn.AnimController.Animations = pawn.AnimController.Animations.Concat(states.Select(s =>
			{
				PawnAnimationInstance animation = Once(who, s, frames);
				animation.FrameRate = 30f;
				return animation;
			})).ToArray();
		}

		/// <summary>The neighbour's routine starts at the step that uses the item (a new last step unless it is one already), where he
		/// plays these animations (the tricked use if the item is tricked).</summary>
		public static void NeighbourUses(Item item, int frames, params AnimationState[] sequence)
		{
			Rottweiler neighbour = GameInfo.Instance.Rottweiler;
			Learn(neighbour, frames, sequence.Distinct().Where(s => !neighbour.AnimController.Animations.Any(a => a.Name == s && a.Type == AnimationType.Single)).ToArray());
			ActionManager routine = neighbour.ActionManager;
			int step = System.Array.FindIndex(routine.Actions, a => a.Item == item);
			if (step < 0)
			{
				routine.Actions = routine.Actions.Append(new RoutineActionUse { Item = item, DoorsToUnlock = new Door[0], ItemsToUnlock = new Item[0], ItemsToUnlockWhenTricked = new Item[0] }).ToArray();
				step = routine.Actions.Length - 1;
			}
			routine.ActionStartIndex = step;
			if (item.Tricked) item.RottweilerUseTrickedAnimation = sequence;
			else item.RottweilerUseAnimation = sequence;
		}

		/// <summary>The neighbour's first routine step (the toothbrush) plays these animations instead of brushing his teeth.</summary>
		public static void NeighbourUses(int frames, params AnimationState[] sequence) => NeighbourUses(GameInfo.Instance.Rottweiler.ActionManager.Actions[0].Item, frames, sequence);
	}
}
