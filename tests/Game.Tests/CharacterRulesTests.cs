/*
 * Checks the rules under the character courses by entering a level, driving it with taps, presses
 * and waits through the test world's Do and Until, and then reading or setting game state directly
 * on GameInfo.Instance. Several tests change a flag mid-run (a zone, Hiding, IgnoreWoody,
 * StartTrickCamera, IsTutorialEnabled) and assert the result at once. The steadiness test pairs
 * Steer, which drags the marker frame by frame, with Meter, which reads the component's private
 * fill by reflection. Some tests re-enter the same level to start again from a fresh state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The rules the other characters and scripted parts rest on: script steps, the mother's sight and sleep, the
	/// alerter's range, the steadiness game's pass and fail, and when the trick camera runs.</summary>
	public class CharacterRulesTests : TestWorld
	{
		/// <summary>
		/// These shortcuts re-read GameInfo.Instance on each access, so they never keep a reference
		/// from an earlier Play.
		/// </summary>
		static GameInfo Game => GameInfo.Instance;
		static Woody Woody => GameInfo.Instance.Woody;
		static bool Playing(Pawn pawn, AnimationState state) => pawn.AnimController.CurrentAnimation.Name == state;

		/// <summary>
		/// Most tests start here: a one-second wait, a tap at (500, 300), then two more seconds
		/// before the first test step.
		/// </summary>
		void Enter(string scene) => Play(scene, "wait 1", "tap 500 300", "wait 2");





		[Fact]
		public void AScriptStepCompletesOnlyOnItsOwnTargetAndAppliesItsLocks()
		{
			Enter(Scenes.Tutorial);
			LevelScript script = Game.LevelScript;
			Assert.True(Woody.SignalScriptOnLocation);
			Do(Tap("Toolbox"));
			Until(() => Woody.InvManager.InventoryItems.Count == 2);
			// Searching the toolbox leaves the script at step 0; only the walk to x = -2.5 below
			// advances it.
			Assert.Equal(0, script.ActionIndex);

			Do(TapAt(-2.5f), "wait 2");
			Assert.Equal(1, script.ActionIndex);
			Assert.False(Woody.SignalScriptOnLocation);
			// Going through GardenDoor into Zone02 leaves the index at 1; it moves on only after
			// the toolbox is searched again.
			Do(Tap("GardenDoor"), "wait 4");
			Assert.Equal("Zone02", Woody.Zone.name);
			Assert.Equal(1, script.ActionIndex);

			Do(Tap("Toolbox"));
			Until(() => script.ActionIndex == 2);
			// Reaching step 2 unlocks GardenDoor and makes LivingDoor the door the script signals
			// on. Passing GardenDoor then brings step 3, which locks LivingDoor, unlocks
			// MumPortrait and keeps Rug locked.
			Assert.False(Named<Door>("GardenDoor").Locked);
			Assert.Same(Named<Door>("LivingDoor"), Woody.SignalScriptDoor);
			Do(Tap("GardenDoor"));
			Until(() => script.ActionIndex == 3 && !Woody.IsMoving());
			Assert.True(Named<Door>("LivingDoor").Locked);
			Assert.False(Named<TrickItem>("MumPortrait").Locked);
			Assert.True(Named<TrickItem>("Rug").Locked);
			Do("press woody_idle", "wait 1");
			Do(Tap("LivingDoor"), "wait 4");
			Assert.Equal("Zone03", Woody.Zone.name);
			Do(Tap("Curtain"));
			// Hiding behind the curtain at this point does not complete step 3.
			Until(() => Woody.Hiding);
			Assert.Equal(3, script.ActionIndex);
		}

		[Fact]
		public void TheMotherSleepsOnlyInHerProgressBarsWindowAndSeesNoHiddenOrIgnoredWoody()
		{
			Enter(Scenes.Level03);
			Mother mother = Game.Mother;
			TrickItem armchair = Named<TrickItem>("Armchair");
			Until(() => mother.IsSleeping);
			// When she first falls asleep, the armchair is at sequence index 2.
			Assert.Equal(2, armchair.CurrentSequenceIndex);
			Assert.True(Playing(mother, AnimationState.MotherSleepLoop));
			Woody.Zone = mother.Zone;
			Assert.False(Game.CanMotherSeeWoody());
			Woody.Zone = Named<Zone>("Zone02");

			// With her son away from his pistol she skips the long sleep and gets up.
			Until(() => !mother.IsSleeping);
			Assert.True(Playing(mother, AnimationState.MotherGetUpPillow));
			Assert.True(Drawn("mother_idle"));
			// Each condition is tested alone: with the same zone and awake, she sees him; Hiding
			// or IgnoreWoody each cancel that. Hiding is reset before IgnoreWoody is tried.
			Woody.Zone = mother.Zone;
			Assert.True(Game.CanMotherSeeWoody());
			Woody.Hiding = true;
			Assert.False(Game.CanMotherSeeWoody());
			Woody.Hiding = false;
			mother.IgnoreWoody = true;
			Assert.False(Game.CanMotherSeeWoody());
		}

		[Fact]
		public void TheDogSeesOnlyAMovingUnhiddenWoodyInItsRoomSneakingFoolsItAsleepAndItFrightensHimOnlyIfStillSeen()
		{
			Enter(Scenes.DogTutorial);
			Alerter dog = Named<Alerter>("Dog");
			Do(Tap("Toolbox"));
			Until(() => Woody.InvManager.InventoryItems.Count == 1);
			Do(Tap("GardenDoor"));
			Until(() => Woody.Zone.name == "Zone03" && !Woody.IsMoving());
			Do("wait 1");
			Assert.True(Drawn("dog_dogsleeploop"));

			// A sneaking walk to x = 3 leaves the dog asleep.
			Do("press sneak_normal");
			Do(TapAt(3f));
			Until(() => !Woody.IsMoving());
			Assert.True(Drawn("dog_dogsleeploop"));

			// With the other sneak button, the walk to the curtain wakes the dog. Because Woody
			// then hides, no fear picture follows, yet the neighbour's far-surprise action still
			// points at the dog.
			Do("press sneak_pressed");
			Do(Tap("Curtain"));
			var seen = new HashSet<string>();
			// Frames are sampled every 0.1 s for 2 s, so that pictures shown only briefly are
			// still collected.
			for (int i = 0; i < 20; i++) { Do("wait 0.1"); foreach (DrawItem d in Engine.LastFrame) seen.Add(d.Text); }
			Assert.Contains("dog_dogwakeup", seen);
			Assert.True(Woody.Hiding);
			Assert.DoesNotContain(seen, s => s.StartsWith("woody_fear"));
			Assert.Same(Game.Rottweiler.SurpriseActionFar, Game.Rottweiler.ActionManager.ActualAction);
			Assert.Same(dog, Game.Rottweiler.SurpriseActionFar.Item);
		}

		/// <summary>
		/// Reads the private PercentageDone field; if the field were missing or not a float,
		/// GetValue or the unboxing cast would throw.
		/// </summary>
		static float Meter(DexterityComponent game) => (float)typeof(DexterityComponent).GetField("PercentageDone", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game);

		/// <summary>Drags the marker for the given frames: onto its target, or away to the target's top left corner.</summary>
		void Steer(DexterityComponent game, bool onTarget, int steps)
		{
			// Stops early once the game ends. Each pass drags from the marker's centre by 1.2
			// times the offset to the goal. For example, marker (100, 100) and goal (150, 120)
			// give a drag of (60, 24), overshooting by 20%. It then waits in zero-length steps
			// until the input is consumed.
			for (int i = 0; i < steps && Game.IsDexterityOn; i++)
			{
				Rect marker = game.ForegroundRect, target = game.BackgroundRect;
				Vector2 to = onTarget ? target.center : target.position;
				Engine.Drag(marker.center.x, marker.center.y, (to.x - marker.center.x) * 1.2f, (to.y - marker.center.y) * 1.2f, 1);
				while (Engine.InputPending) Do("wait 0");
			}
		}

		[Fact]
		public void TheSteadinessMeterFillsOnTheTargetAndWinsUsingTheItemDrainsOffItAndLosesAlertingTheNeighbour()
		{
			Enter(Scenes.Level04);
			DexterityComponent steadiness = Named<DexterityComponent>("Toolbox");
			Do(Tap("Toolbox"), "wait 0.5");
			// The meter starts at 20, rises to between 25 and 85 after 5 frames on target, and by
			// 85 or more the game has ended and the tools are given.
			Assert.Equal(20f, Meter(steadiness), 0);
			Steer(steadiness, true, 5);
			Assert.InRange(Meter(steadiness), 25f, 85f);
			Steer(steadiness, true, 100);
			Assert.False(Game.IsDexterityOn);
			Assert.True(Meter(steadiness) >= 85f);
			Until(() => Woody.InvManager.InventoryItems.Count == 2, 5f);

			Enter(Scenes.Level04);
			steadiness = Named<DexterityComponent>("Toolbox");
			// DexterityCannotLose keeps the game running even though 60 frames off target drain
			// the meter to 10 to 12. Without it, the third run ends at 10 or below with no items.
			Named<SearchItem>("Toolbox").DexterityCannotLose = true;
			Do(Tap("Toolbox"), "wait 0.5");
			Steer(steadiness, false, 60);
			Assert.True(Game.IsDexterityOn);
			Assert.InRange(Meter(steadiness), 10f, 12f);

			Enter(Scenes.Level04);
			steadiness = Named<DexterityComponent>("Toolbox");
			Do(Tap("Toolbox"), "wait 0.5");
			Steer(steadiness, false, 60);
			Assert.False(Game.IsDexterityOn);
			Assert.True(Meter(steadiness) <= 10f);
			Assert.Empty(Woody.InvManager.InventoryItems);
			Rottweiler neighbour = Game.Rottweiler;
			Until(() => neighbour.ActionManager.ActualAction == neighbour.SurpriseActionFar);
			Assert.Equal("Toolbox", neighbour.SurpriseActionFar.Item.name);
		}

		[Fact]
		public void TheTrickCameraRunsOnlyWhenSetOrForcedAndNotWhileATutorialScriptRuns()
		{
			Enter(Scenes.Level03);
			Game.StartTrickCamera = true;
			Do("wait 0.1");
			// In Level03, setting StartTrickCamera alone does not start the camera; with the
			// TrickCamera pref at 1, it does.
			Assert.False(Game.IsTrickCameraOn);
			Assert.False(Woody.InputLocked);

			PlayerPrefs.SetInt("TrickCamera", 1);
			PlayerPrefs.Save();
			Enter(Scenes.Level03);
			Game.StartTrickCamera = true;
			Do("wait 0.1");
			Assert.True(Game.IsTrickCameraOn);
			// The pref is reset so that the Level04 check below shows the camera running without
			// it.
			PlayerPrefs.SetInt("TrickCamera", 0);
			PlayerPrefs.Save();

			Enter(Scenes.Level04);
			float woodyView = Camera.main.transform.position.x;
			Game.StartTrickCamera = true;
			Do("wait 0.1");
			Assert.True(Game.IsTrickCameraOn);
			Assert.True(Woody.InputLocked);
			Assert.NotEqual(woodyView, Camera.main.transform.position.x, 1);
			// Turning the tutorial on stops a running trick camera and frees Woody's input.
			Game.IsTutorialEnabled = true;
			Do("wait 0.1");
			Assert.False(Game.IsTrickCameraOn);
			Assert.False(Woody.InputLocked);
		}

		[Fact]
		public void OlgaGoesThroughARoutineLongerThanTheNeighbours()
		{
			Play(Scenes.Level01);
			Scenes.LoadLevel01With(() =>
			{
				Scenes.OlgaAndHerBra();
				ActionManager routine = Scenes.Named<Olga>("Olga").ActionManager;
				// Concatenating the array with itself doubles Olga's routine, so the check below
				// exercises indices beyond its usual length.
				routine.Actions = routine.Actions.Concat(routine.Actions).ToArray();
			});
			Do("wait 1", "tap 500 300");
			ActionManager olga = Game.Olga.ActionManager;
			// The null-conditional lets an action with no item compare as null instead of
			// throwing.
			Until(() => olga.getActiveIndex == 3 && olga.CurrentAction.Item?.name == "YogaMat");
		}
	}
}
