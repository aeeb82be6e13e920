/*
 * Plays each character's and scripted part's course through to its outcome. Taps, presses and
 * waits are sent through the test world's Do, and game state on GameInfo.Instance is polled with
 * Until, most calls given a timeout in seconds. Enter starts a level with the shared opening
 * commands plus any extras. LoadThePistolAndHide and FollowScript build longer runs from the same
 * calls. Frozen, Tricked and Locked read state, with Frozen reaching a private field by
 * reflection. The trick camera test saves its PlayerPrefs flag before the helper enters the level.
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
	/// <summary>The other characters and scripted parts, each played through the example in the level that holds it.</summary>
	public class CharacterTests : TestWorld
	{
		static GameInfo Game => GameInfo.Instance;
		static Woody Woody => GameInfo.Instance.Woody;

		/// <summary>
		/// Extra commands run after the opening three. For example, Enter(DogTutorial, "press
		/// woody_idle") runs wait 1, the tap, wait 2, then the press.
		/// </summary>
		void Enter(string scene, params string[] commands) => Play(scene, new[] { "wait 1", "tap 500 300", "wait 2" }.Concat(commands).ToArray());





		/// <summary>Runs the game, collecting the pictures drawn meanwhile.</summary>
		HashSet<string> Watch(float seconds)
		{
			var seen = new HashSet<string>();
			for (float t = 0; t < seconds; t += 0.1f)
			{
				// Runs through Host.Execute in 0.1 s steps, gathering each frame's pictures so
				// that short animations between checks are caught.
				Host.Execute("wait 0.1");
				foreach (DrawItem d in Engine.LastFrame) seen.Add(d.Text);
			}
			return seen;
		}

		static Mother Mother => GameInfo.Instance.Mother;
		static bool Playing(Pawn pawn, AnimationState state) => pawn.AnimController.CurrentAnimation.Name == state;

		/// <summary>Woody fetches the pellets while the mother sleeps the first time, loads the pistol and hides behind the curtain.</summary>
		void LoadThePistolAndHide()
		{
			Enter(Scenes.Level03);
			Do(Tap("Toolbox"));
			// Waits for both items and for the mother to be asleep before crossing, so the pistol
			// is loaded while she sleeps.
			Until(() => Woody.InvManager.InventoryItems.Count == 2 && Mother.IsSleeping);
			Do(Tap("GardenDoor"));
			Until(() => Woody.Zone.name == "Zone03" && !Woody.IsMoving());
			Do("press woody_idle", "wait 1");
			// The ammunition is selected first, then applied by tapping the pistol; hiding waits
			// until the trick is set and Woody's animations end.
			Do("press I_munition_norm", Tap("WaterPistol"));
			Until(() => Named<TrickItem>("WaterPistol").Tricked && !Woody.AnimationsInProgress);
			Do(Tap("Curtain"));
			Until(() => Woody.Hiding);
		}

		[Fact]
		public void TheMotherSleepsThroughWoodysVisitThenWakesAndHitsHim()
		{
			Enter(Scenes.Level03);
			Until(() => Mother.IsSleeping);
			// While she sleeps, her sleep and progress pictures are drawn with no thought bubble.
			// Woody reaching her room does not end the game until she wakes.
			Assert.True(Drawn("mother_sleep"));
			Assert.True(Drawn("mother_progress"));
			Assert.False(Drawn("think_bubble_mother"));
			Do(Tap("GardenDoor"));
			Until(() => Woody.Zone.name == "Zone03" && !Woody.IsMoving());
			Assert.False(Game.GameEnding);

			Until(() => Game.GameEnding);
			Assert.False(Mother.IsSleeping);
			Assert.True(Drawn("mother_idle"));
			Assert.True(Drawn("think_bubble_mother"));
			Assert.False(Game.Won);
			// Losing shows her hit animation with Woody's own picture hidden, and finally draws
			// Failed.
			Until(() => Drawn("mother_motherhitwoody"));
			Assert.True(Woody.AnimController.Hidden);
			Until(() => Game.GameEnded);
			Assert.True(Drawn("Failed"));
		}

		[Fact]
		public void WithOnlyTheMotherTheTimeRunsOutWithTheEndingMusicAndTheScoreIsSaved()
		{
			Enter(Scenes.Level03);
			// Disabling the neighbour and nulling the reference leaves only the mother. After
			// TrickDone(45), a 2 s clock runs out into a win, and the rating saved under
			// RatingAchieved plus the level index is 30.
			Game.Rottweiler.gameObject.SetActive(false);
			Game.Rottweiler = null;
			Game.TrickDone(45);
			Game.TimeSeconds = 2f;
			Until(() => Game.TimeUp, 3f);
			Assert.True(Game.Won);
			Assert.Equal("Success", Level.MusicPlayer.EffectsMusicSource.clip.name);
			Assert.Equal(30, PlayerPrefs.GetInt("RatingAchieved" + Scenes.Level03LevelIndex));
		}

		[Fact]
		public void WithTheTrickCameraSetTheLoadedPistolIsShownOnTheNeighbourAndKnocksHisMotherOut()
		{
			// Saved before the helper enters Level03, so the level starts with the pref set.
			PlayerPrefs.SetInt("TrickCamera", 1);
			PlayerPrefs.Save();
			LoadThePistolAndHide();
			// The camera's x while Woody hides, used to show that the trick camera later moved
			// away from him.
			float woodyView = Camera.main.transform.position.x;

			Until(() => Playing(Game.Rottweiler, AnimationState.PistolFire), 40f);
			Do("wait 0.1");
			Assert.True(Game.IsTrickCameraOn);
			// While the neighbour fires, the camera is centred on him within 1 unit, Woody's input
			// is locked, and the armchair trick is set.
			Assert.Equal(Game.Rottweiler.transform.position.x, Camera.main.transform.position.x, 1);
			Assert.NotEqual(woodyView, Camera.main.transform.position.x, 1);
			Assert.True(Woody.InputLocked);
			Assert.True(Named<TrickItem>("Armchair").Tricked);
			Until(() => Playing(Mother, AnimationState.MotherPistolShotCrash), 8f);
			Until(() => Playing(Mother, AnimationState.CrashMother), 2f);

			// Once the trick is counted, the camera is off and input is free again within 0.2 s.
			Until(() => Game.CompletedTricksCount == 1);
			Do("wait 0.2");
			Assert.False(Game.IsTrickCameraOn);
			Assert.False(Woody.InputLocked);
		}

		[Fact]
		public void TheDogThatSeesWoodyBarksFrightensHimAndCallsTheNeighbour()
		{
			Enter(Scenes.Level04);
			Do(Tap("GardenDoor"));
			Until(() => Woody.Zone.name == "Zone03" && !Woody.IsMoving());
			Assert.True(Drawn("dog_dogsleeploop"));
			Do("press woody_idle", "wait 1");
			Do(Tap("Sofa"), "wait 0.5");
			// Tapping the sofa in the dog's room wakes it within half a second; its bark then
			// frightens Woody.
			Assert.True(Drawn("dog_dogwakeup"));
			Until(() => Drawn("dog_dogbarkleft"));
			Until(() => Drawn("woody_fearleftshort"), 2f);

			Rottweiler neighbour = Game.Rottweiler;
			// The bark sends the neighbour's far-surprise action to the dog. Reaching its room
			// draws the dog's poor picture and starts the game's end.
			Until(() => neighbour.ActionManager.ActualAction == neighbour.SurpriseActionFar);
			Assert.Equal("Dog", neighbour.SurpriseActionFar.Item.name);
			Until(() => neighbour.Zone.name == "Zone03");
			Assert.True(Drawn("dog_dogpoorleft"));
			Assert.True(Game.GameEnding);
		}

		/// <summary>Steers the steadiness game's marker onto its target with short drags until the game ends.</summary>
		void HoldSteady(DexterityComponent game)
		{
			// Capped at 100 drags, and stops as soon as the game ends.
			for (int i = 0; i < 100 && Game.IsDexterityOn; i++)
			{
				Rect marker = game.ForegroundRect, target = game.BackgroundRect;
				Engine.Drag(marker.center.x, marker.center.y, (target.center.x - marker.center.x) * 1.2f, (target.center.y - marker.center.y) * 1.2f, 1);
				while (Engine.InputPending) Do("wait 0");
			}
		}

		[Fact]
		public void TheToolboxGivesItsToolsOnlyToASteadyHand()
		{
			Enter(Scenes.Level04);
			Do(Tap("Toolbox"), "wait 0.5");
			DexterityComponent steadiness = Named<DexterityComponent>("Toolbox");
			Assert.True(Game.IsDexterityOn);
			Assert.True(Drawn("woody_gettooldexterity"));
			Assert.True(Drawn("marker") && Drawn("target") && Drawn("meter_full"));

			// Left alone, the game fails within 10 s, gives no items and sets RottInAnimation.
			Until(() => !Game.IsDexterityOn, 10f);
			Assert.True(Drawn("woody_dexterityfailed"));
			Assert.False(Drawn("marker"));
			Assert.Empty(Woody.InvManager.InventoryItems);
			Assert.True(steadiness.RottInAnimation);

			// A retry after one second restarts the game, and steering onto the target yields the
			// two tools.
			Do("wait 1", Tap("Toolbox"), "wait 0.5");
			Assert.True(Game.IsDexterityOn);
			HoldSteady(steadiness);
			Until(() => Woody.InvManager.InventoryItems.Count == 2, 5f);
			Assert.True(Drawn("I_saw_norm"));
		}

		static bool Tricked(string name) => Named<TrickItem>(name).Tricked;

		[Fact]
		public void TheTutorialStepsWoodyThroughWithHintsAndMarkersItsCameraFollowsThePranksAndItEndsWon()
		{
			Play(Scenes.Tutorial, "wait 1");
			// Nothing is drawn until the opening tap.
			Assert.False(Drawn("message"));
			Do("tap 500 300", "wait 2");
			LevelScript script = Game.LevelScript;
			Assert.True(Drawn("message") && Drawn("arrow1"));
			Assert.True(Drawn("Tap the floor to walk there."));
			Game.Rottweiler.Velocity = new Vector3(1f, 0f, 0f); // he moves before the first prank
			Do("wait 0.1");
			Game.Rottweiler.Velocity = Vector3.zero;
			// The script camera stays off even though the neighbour has moved.
			Assert.False(Woody.IsScriptCameraEnabled());

			Do(TapAt(-2.5f), "wait 2");
			Assert.Equal(1, script.ActionIndex);
			Assert.True(Drawn("Search the toolbox for something useful."));
			// At step 1 a picture whose name starts with sign is drawn as the walk marker.
			Assert.Contains(Engine.LastFrame, d => d.Text.StartsWith("sign"));
			Do(Tap("Toolbox"));
			Until(() => script.ActionIndex == 2);
			Do(Tap("GardenDoor"));
			Until(() => script.ActionIndex == 3 && !Woody.IsMoving());
			// Passing GardenDoor at step 3 locks it behind Woody.
			Assert.True(Named<Door>("GardenDoor").Locked);
			Do("press woody_idle", "wait 1");
			Do("press I_marker_norm");
			Do(Tap("MumPortrait"));
			Until(() => script.ActionIndex == 4 && !Woody.AnimationsInProgress);
			Do(Tap("Curtain"));
			// Hiding after the portrait prank turns the script camera on; it centres on the
			// neighbour once he is through the door into Zone03.
			Until(() => Woody.IsScriptCameraEnabled());
			Assert.True(Woody.Hiding);
			Assert.True(Drawn("camera_overlay"));
			Until(() => Game.Rottweiler.Zone.name == "Zone03" && !Game.Rottweiler.IsPassingDoor());
			Do("wait 0.1");
			Assert.Equal(Game.Rottweiler.transform.position.x, Camera.main.transform.position.x, 1);

			Until(() => Playing(Game.Rottweiler, AnimationState.BrushTeeth));
			// When the neighbour starts brushing his teeth, the script camera turns off so that
			// Woody can lay the marbles. Hiding again brings it back for the slip, by which point
			// the script has reached step 7 and then ends won.
			Assert.False(Woody.IsScriptCameraEnabled());
			Do("press woody_idle", "wait 1");
			Do("press I_marbles_norm");
			Do(Tap("Rug"));
			Until(() => Tricked("Rug") && !Woody.AnimationsInProgress);
			Do(Tap("Curtain"));
			Until(() => Drawn("neighbor_slipleft"), 40f);
			Assert.True(Woody.IsScriptCameraEnabled());
			Assert.Equal(7, script.ActionIndex);
			Until(() => Game.GameEnded, 40f);
			Assert.True(Game.Won);
			Assert.True(Drawn("Excellent!"));
		}

		[Fact]
		public void InTheDogTutorialTheCameraFollowsTheNeighbourToTheDogAndLaterOntoTheMarbles()
		{
			Enter(Scenes.DogTutorial, "press woody_idle");
			Do(Tap("Toolbox"));
			Until(() => Woody.InvManager.InventoryItems.Count == 1);
			Do(Tap("GardenDoor"));
			Until(() => Woody.Zone.name == "Zone03" && !Woody.IsMoving());
			Do("press woody_idle", "wait 1");
			Do(Tap("Curtain"));
			// Hiding turns on camera 3, which turns off when the neighbour's action manager sets
			// StopDogAction.
			Until(() => Woody.IsCriptCamera3Enabled());
			Assert.True(Woody.Hiding);
			Assert.True(Drawn("camera_overlay"));

			Rottweiler neighbour = Game.Rottweiler;
			Until(() => neighbour.ActionManager.StopDogAction);
			Assert.False(Woody.IsCriptCamera3Enabled());
			// Once the neighbour stands frozen facing left, the camera is back on Woody. Laying
			// the marbles keeps the neighbour frozen, and hiding again restarts camera 3 for the
			// slip.
			Until(() => neighbour.ActionManager.Frozen && Playing(neighbour, AnimationState.Stand_Left), 40f);
			Assert.Equal(Woody.transform.position.x, Camera.main.transform.position.x, 1);
			Do("press sneak_normal");
			Do(TapAt(2.5f), "wait 1", "press I_marbles_norm");
			Do(Tap("Rug"));
			Until(() => Tricked("Rug") && !Woody.AnimationsInProgress);
			Assert.True(neighbour.ActionManager.Frozen);
			Do(Tap("Curtain"));
			Until(() => Woody.IsCriptCamera3Enabled());
			Until(() => Drawn("neighbor_slipleft"));
			Until(() => Game.GameEnded, 40f);
			Assert.True(Game.Won);
		}

		[Fact]
		public void OlgaShowersWithHerBraOutSleepsOverTheSubmarineAndTheKidsCryingWakesHer()
		{
			Enter(Scenes.OlgaLevel);
			Olga olga = Game.Olga;
			SearchItem bra = Named<SearchItem>("Bra");
			Until(() => Playing(olga, AnimationState.OlgaShowerWater));
			// The bra can be clicked and is drawn only while the shower water runs.
			Assert.True(bra.GetComponent<Collider>().enabled);
			Assert.True(Drawn("bra_n2trickitemidlenormal"));
			Until(() => Playing(olga, AnimationState.OlgaShowerLeave));
			Assert.False(bra.GetComponent<Collider>().enabled);
			Assert.False(Drawn("bra_n2trickitemidlenormal"));

			Until(() => Playing(olga, AnimationState.TowelSleep));
			// While Olga sleeps in her towel, the submarine cannot be clicked, and she stays
			// asleep for at least 3 s.
			Assert.False(Named<SearchItem>("Submarine").GetComponent<Collider>().enabled);
			Do("wait 3");
			Assert.True(Playing(olga, AnimationState.TowelSleep));

			Until(() => Drawn("kid_kidbeforeweep"));
			// The kid's crying starts while the neighbour works on the rake, and Olga gets up
			// within 3 s.
			Assert.Equal("Rake", Game.Rottweiler.ActionManager.ActualAction.Item.name);
			Until(() => Playing(olga, AnimationState.TowelGetUp), 3f);
		}

		static bool Frozen(Woody woody) => (bool)typeof(Woody).GetField("Frozen", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(woody);
		static bool Locked(string door) => Named<Door>(door).Locked;

		/// <summary>Does what each script step asks, as a player reading its hint would (search, prank with what it needs, hide,
		/// walk to its marker), until the script reaches the given step.</summary>
		void FollowScript(LevelScript script, int untilStep, float seconds = 200f)
		{
			// done holds the last step acted on, so each step gets one round of input, and only
			// when Woody is free.
			int done = -1;
			for (float t = 0; t < seconds && script.ActionIndex < untilStep; t += 0.1f)
			{
				LevelScriptAction step = script.CurrentAction;
				if (script.ActionIndex != done && !Frozen(Woody) && !Woody.IsMoving() && !Woody.AnimationsInProgress && !Woody.InputLocked)
				{
					done = script.ActionIndex;
					// Builds the select command from the required item's enum name: the first
					// three characters are dropped and the rest is lowercased. A value named
					// ABCMarbles gives I_marbles_norm. Names shorter than three characters make
					// Substring throw.
					if (step.Item is TrickItem prank) Do("press I_" + prank.RequiredInventory.ToString().Substring(3).ToLowerInvariant() + "_norm");
					if (step.Item != null) Do(Tap(step.Item.name));
					else if (step.Location.x > -10f) Do(TapAt(step.Location.x));
				}
				Do("wait 0.1");
			}
			// Fails if the time runs out first (200 s by default, in 0.1 s steps) or if the index
			// has jumped past the given step.
			Assert.Equal(untilStep, script.ActionIndex);
		}

		[Fact]
		public void TheDeckTutorialsCameraShowsTheRoundThenTheMotherThrowsHerPillowCallsHerSonAndSleepsAgain()
		{
			Enter(Scenes.DeckTutorial);
			LevelScript script = Game.LevelScript;
			// Woody stays frozen while the camera follows the neighbour into Zone03, and is freed
			// when the script reaches step 1 within 60 s.
			Assert.True(Frozen(Woody));
			Until(() => Game.Rottweiler.Zone.name == "Zone03" && !Game.Rottweiler.IsPassingDoor());
			Do("wait 0.1");
			Assert.Equal(Game.Rottweiler.transform.position.x, Camera.main.transform.position.x, 1);

			Until(() => script.ActionIndex == 1, 60f);
			Do("wait 0.1");
			Assert.False(Frozen(Woody));
			Assert.True(Locked("BathDoor") && Locked("BathroomDoor"));
			Do("press woody_idle", "wait 1");
			FollowScript(script, 2);
			Do(Tap("GardenDoor"));
			Until(() => Woody.Zone.name == "Zone03" && !Woody.IsMoving());
			Do("press woody_idle", "wait 1");
			FollowScript(script, 4);
			// Step 4 leaves Woody hidden and frozen. The mother's pillow throw unlocks BathDoor,
			// and the neighbour goes for the pillows.
			Assert.True(Woody.Hiding && Frozen(Woody));
			Until(() => Playing(Mother, AnimationState.MotherThrowPillow));
			Assert.False(Locked("BathDoor"));
			Until(() => Game.Rottweiler.ActionManager.ActualAction.Item?.name == "Pillows", 20f);
			// The script object deactivates within 40 s, leaving the mother asleep again and Woody
			// free.
			Until(() => !script.gameObject.activeSelf, 40f);
			Assert.True(Playing(Mother, AnimationState.MotherSleepPillow));
			Assert.False(Frozen(Woody));
		}

		[Fact]
		public void TheShipTutorialsCameraRunsItsSequenceAsWoodyPranksStepByStepAndOpensTheDoorsAtTheEnd()
		{
			Enter(Scenes.ShipTutorial);
			LevelScript script = Game.LevelScript;
			// The camera sequence starts with Woody frozen, three doors locked and the camera on
			// the neighbour.
			Until(() => Frozen(Woody));
			Assert.True(Locked("BathDoor") && Locked("BathroomDoor") && Locked("LivingDoor"));
			Do("wait 0.5");
			Assert.Equal(Game.Rottweiler.transform.position.x, Camera.main.transform.position.x, 1);

			FollowScript(script, 16);
			// By step 16, the three pranks are set, all four doors are open and Woody is free. The
			// script object is gone 36 s later.
			Assert.True(Tricked("WaterPuddle") && Tricked("Buffet") && Tricked("DeckRail"));
			Assert.False(Locked("BathDoor") || Locked("BathroomDoor") || Locked("GardenDoor") || Locked("LivingDoor"));
			Assert.False(Frozen(Woody));
			Do("wait 36");
			Assert.False(script.gameObject.activeSelf);
		}
	}
}
