/*
 * Checks routine and level behaviours against the neighbour's first-level routine, in which he
 * alternates between the toothbrush and the sofa. Enter starts the level and builds a behaviour of
 * the given type inside the level-load callback. It assigns the behaviour to the neighbour and
 * lets the test wire its fields, then taps the intro away. Each test then advances the game with
 * Until and asserts on flags, positions and draw depths as the neighbour starts an action or sets
 * off to one.
 */
using System;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Per-level behaviours on the first level: routine behaviours wired to the neighbour (Pawn.RoutineBehavior), told by
	/// his action manager when he starts an action and when he sets off to one (he brushes his teeth, then sits on his sofa, and
	/// again), and a level behaviour wired to the level (Level.LevelBehaviors), run when the level starts.</summary>
	public class RoutineBehaviorHookTests : TestWorld
	{
		static Rottweiler Neighbour => GameInfo.Instance.Rottweiler;
		static Item Sofa => Scenes.Named<Item>("Sofa");
		/// <summary>
		/// True while the neighbour's current action is on the named item and is not a
		/// RoutineActionMove, so walking to an item does not count as doing it.
		/// </summary>
		static bool Doing(string item) => !(Neighbour.ActionManager.CurrentAction is RoutineActionMove) && Neighbour.ActionManager.CurrentAction?.Item?.name == item;
		/// <summary>
		/// True while the neighbour is walking (RoutineActionMove) and ActualAction, the action he
		/// is heading for, is on the named item.
		/// </summary>
		static bool GoingTo(string item) => Neighbour.ActionManager.ActualAction?.Item?.name == item && Neighbour.ActionManager.CurrentAction is RoutineActionMove;

		/// <summary>Starts the level with the behaviour wired by <paramref name="wire"/> and skips the intro.</summary>
		void Enter<T>(Action<T> wire) where T : RoutineBehavior
		{
			Play(Scenes.Level01);
			Scenes.LoadLevel01With(() =>
			{
				// The behaviour gets its own new game object named after its type, and is created
				// and assigned inside the load callback.
				T behavior = new GameObject(typeof(T).Name).AddComponent<T>();
				Scenes.Named<Rottweiler>("Neighbour").RoutineBehavior = behavior;
				wire(behavior);
			});
			Host.Execute("wait 1");
			Host.Execute("tap 500 300");
		}


		[Fact]
		public void Level105StartingThePianoClearsTheAlarmFlagAndSettingOffToTheStinkPlantSetsIt()
		{
			Enter<Level105RoutineBehavior>(b =>
			{
				b.Piano = Scenes.Named<Item>("Toothbrush");
				b.PlantStink = Scenes.Named<Item>("Sofa");
				// The flag starts set, so the first assertion shows that starting the piano item
				// clears it.
				Scenes.Named<Rottweiler>("Neighbour").ActionManager.AlarmNextAction = true;
			});
			// The toothbrush is wired as the piano and the sofa as the stink plant; the test
			// follows one full cycle back to the toothbrush so the flag is seen to clear a second
			// time.
			Until(() => Doing("Toothbrush"));
			Assert.False(Neighbour.ActionManager.AlarmNextAction);
			Until(() => GoingTo("Sofa"));
			Assert.True(Neighbour.ActionManager.AlarmNextAction);
			Until(() => Doing("Sofa"));
			// Starting the stink plant action keeps the flag as it was set on departure.
			Assert.True(Neighbour.ActionManager.AlarmNextAction);
			Until(() => Doing("Toothbrush"));
			Assert.False(Neighbour.ActionManager.AlarmNextAction);
		}

		[Fact]
		public void Level206TheThirdLaunchAfterATrickedOneUntricksThePad()
		{
			Enter<Level206RoutineBehavior>(b =>
			{
				b.LaunchPad = Scenes.Named<Item>("Sofa");
				// The pad begins tricked so the first sofa visit plays SitFall and marks
				// GotTricked.
				b.LaunchPad.Tricked = true;
			});
			Until(() => Doing("Sofa"));
			Until(() => Neighbour.AnimController.IsPlaying(AnimationState.SitFall));
			Assert.True(Sofa.GotTricked);
			Until(() => Doing("Toothbrush"));
			Until(() => Doing("Sofa"));
			// On the second visit Tricked is already cleared while GotTricked still holds;
			// GotTricked clears only on the third visit.
			Assert.False(Sofa.Tricked);
			Assert.True(Sofa.GotTricked);
			Until(() => Doing("Toothbrush"));
			Until(() => Doing("Sofa"));
			Assert.False(Sofa.GotTricked);
		}

		[Fact]
		public void ParrotLedgeSettingOffToTheLedgePutsTheNeighbourOnItAndTheThroneAfterItTakesHimDown()
		{
			Item crap = null;
			Enter<ParrotLedgeBehavior>(b =>
			{
				b.ParrotLedge = Scenes.Named<Item>("Sofa");
				b.ParrotLedge.Tricked = true;
				b.AztecThrone = Scenes.Named<Item>("Toothbrush");
				b.Rottweiler = Scenes.Named<Rottweiler>("Neighbour");
				b.Fence = Scenes.PlaceItem<Item>("Zone03", "Fence", 3f);
				Scenes.ItemAnimations(b.Fence);
				crap = b.ParrotCrap = Scenes.PlaceItem<Item>("Zone03", "ParrotCrap", 1f);
				// The crap starts inactive so its activation shows that setting off to the tricked
				// ledge fired.
				crap.gameObject.SetActive(false);
				b.LedgeStartLocation = new Vector3(8f, -1f, 0f);
				b.LedgeEndLocation = new Vector3(6f, -1f, 0f);
				b.LedgeHeightDelta = 0.5f;
			});
			ItemAnimationController fence = Scenes.Named<Item>("Fence").AnimController;
			Until(() => GoingTo("Sofa"));
			// The range 7.5 to 8 lies within half a unit of LedgeStartLocation x = 8, and
			// PlayerHeightDelta equals LedgeHeightDelta 0.5, showing he is on the ledge.
			Assert.InRange(Neighbour.transform.position.x, 7.5f, 8f);
			Assert.Equal(0.5f, Neighbour.PlayerHeightDelta);
			// On the ledge the neighbour is drawn at Woody's depth and the fence at the
			// neighbour's.
			Assert.Equal(GUIDepth.Woody, Neighbour.AnimController.AnimationGUIDepth);
			Assert.Equal(GUIDepth.Rottweiler, fence.AnimationGUIDepth);
			Assert.True(Sofa.Primed);
			Assert.True(crap.gameObject.activeSelf);

			// Setting off to the throne takes him down: x within half a unit of LedgeEndLocation x
			// = 6, height back to 0, depths restored and the ledge no longer primed.
			Until(() => GoingTo("Toothbrush"));
			Assert.InRange(Neighbour.transform.position.x, 6f, 6.5f);
			Assert.Equal(0f, Neighbour.PlayerHeightDelta);
			Assert.Equal(GUIDepth.Rottweiler, Neighbour.AnimController.AnimationGUIDepth);
			Assert.Equal(GUIDepth.LevelFence, fence.AnimationGUIDepth);
			Assert.False(Sofa.Primed);
		}

		[Fact]
		public void TheSecondSeasonTutorialsLevelBehaviorRunsAtTheLevelsStartAndAddsNothing()
		{
			Play(Scenes.Level01);
			// The level behaviour is assigned in the load callback as the level's only entry.
			Scenes.LoadLevel01With(() => Scenes.Named<Level>("Level").LevelBehaviors = new LevelBehavior[] { new GameObject("Tutorial").AddComponent<LevelNFH2TutorialBehavior>() });
			Host.Execute("wait 1");
			Assert.IsType<LevelNFH2TutorialBehavior>(Assert.Single(Level.CurrentLevel.LevelBehaviors));
			// company_logo in the last frame and no logged exception show the level start ran as
			// usual with the behaviour present.
			Assert.Contains(Engine.LastFrame, d => d.Text == "company_logo");
			Assert.DoesNotContain(Output, l => l.StartsWith("[exception]"));
		}
	}
}
