using System;
using System.Collections.Generic;
using System.Linq;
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
		static bool Drawn(string name) => Engine.LastFrame.Any(d => d.Text == name);

		void Enter(string scene, params string[] commands) => Play(scene, new[] { "wait 1", "tap 500 300", "wait 2" }.Concat(commands).ToArray());

		void Do(params string[] commands) { foreach (string command in commands) Host.Execute(command); }

		/// <summary>A tap on a level object (its middle, a little above its foot) where the camera shows it now.</summary>
		static string Tap(string name)
		{
			Vector3 p = Camera.main.WorldToScreenPoint(GameObject.Find(name).transform.position + new Vector3(0f, 0.75f, 0f));
			return FormattableString.Invariant($"tap {p.x} {Screen.height - p.y}");
		}

		/// <summary>A tap on the floor at world x, where the camera shows it now.</summary>
		static string TapAt(float x)
		{
			Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, -0.5f, 0f));
			return FormattableString.Invariant($"tap {p.x} {Screen.height - p.y}");
		}

		void Until(Func<bool> condition, float seconds = 30f)
		{
			for (float t = 0; t < seconds && !condition(); t += 0.1f) Host.Execute("wait 0.1");
			Assert.True(condition());
		}

		/// <summary>Runs the game, collecting the pictures drawn meanwhile.</summary>
		HashSet<string> Watch(float seconds)
		{
			var seen = new HashSet<string>();
			for (float t = 0; t < seconds; t += 0.1f)
			{
				Host.Execute("wait 0.1");
				foreach (DrawItem d in Engine.LastFrame) seen.Add(d.Text);
			}
			return seen;
		}

		static T Named<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
		static Mother Mother => GameInfo.Instance.Mother;
		static bool Playing(Pawn pawn, AnimationState state) => pawn.AnimController.CurrentAnimation.Name == state;

		/// <summary>Woody fetches the pellets while the mother sleeps the first time, loads the pistol and hides behind the curtain.</summary>
		void LoadThePistolAndHide()
		{
			Enter(Scenes.Level03);
			Do(Tap("Toolbox"));
			Until(() => Woody.InvManager.InventoryItems.Count == 2 && Mother.IsSleeping);
			Do(Tap("GardenDoor"));
			Until(() => Woody.Zone.name == "Zone03" && !Woody.IsMoving());
			Do("press woody_idle", "wait 1");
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
			Until(() => Drawn("mother_motherhitwoody"));
			Assert.True(Woody.AnimController.Hidden);
			Until(() => Game.GameEnded);
			Assert.True(Drawn("Failed"));
		}

		[Fact]
		public void WithTheTrickCameraSetTheLoadedPistolIsShownOnTheNeighbourAndKnocksHisMotherOut()
		{
			PlayerPrefs.SetInt("TrickCamera", 1);
			PlayerPrefs.Save();
			LoadThePistolAndHide();
			float woodyView = Camera.main.transform.position.x;

			Until(() => Playing(Game.Rottweiler, AnimationState.PistolFire), 40f);
			Do("wait 0.1");
			Assert.True(Game.IsTrickCameraOn);
			Assert.Equal(Game.Rottweiler.transform.position.x, Camera.main.transform.position.x, 1);
			Assert.NotEqual(woodyView, Camera.main.transform.position.x, 1);
			Assert.True(Woody.InputLocked);
			Assert.True(Named<TrickItem>("Armchair").Tricked);
			Until(() => Playing(Mother, AnimationState.MotherPistolShotCrash), 8f);
			Until(() => Playing(Mother, AnimationState.CrashMother), 2f);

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
			Assert.True(Drawn("dog_dogwakeup"));
			Until(() => Drawn("dog_dogbarkleft"));
			Until(() => Drawn("woody_fearleftshort"), 2f);

			Rottweiler neighbour = Game.Rottweiler;
			Until(() => neighbour.ActionManager.ActualAction == neighbour.SurpriseActionFar);
			Assert.Equal("Dog", neighbour.SurpriseActionFar.Item.name);
			Until(() => neighbour.Zone.name == "Zone03");
			Assert.True(Drawn("dog_dogpoorleft"));
			Assert.True(Game.GameEnding);
		}

		/// <summary>Steers the steadiness game's marker onto its target with short drags until the game ends.</summary>
		void HoldSteady(DexterityComponent game)
		{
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

			Until(() => !Game.IsDexterityOn, 10f);
			Assert.True(Drawn("woody_dexterityfailed"));
			Assert.False(Drawn("marker"));
			Assert.Empty(Woody.InvManager.InventoryItems);
			Assert.True(steadiness.RottInAnimation);

			Do("wait 1", Tap("Toolbox"), "wait 0.5");
			Assert.True(Game.IsDexterityOn);
			HoldSteady(steadiness);
			Until(() => Woody.InvManager.InventoryItems.Count == 2, 5f);
			Assert.True(Drawn("I_saw_norm"));
		}

		[Fact]
		public void ExploreT()
		{
			var log = new List<string>();
			try {
			Enter(Scenes.Tutorial);
			LevelScript script = Game.LevelScript;
			Rottweiler n = Game.Rottweiler;
			Action<string> L = m => log.Add($"{m}: step {script.ActionIndex} W {Woody.Zone.name} {Woody.transform.position.x:0.0} N {n.Zone.name} {n.transform.position.x:0.0} {n.AnimController.CurrentAnimation.Name} cam {Camera.main.transform.position.x:0.0} follow {Woody.IsScriptCameraEnabled()} end {Game.GameEnding} won {Game.Won} " + string.Join(",", Engine.LastFrame.Where(d => d.Text.StartsWith("arrow") || d.Text.StartsWith("sign") || d.Text.StartsWith("camera")).Select(d => d.Text)));
			L("start");
			//Do(Tap("GardenDoor")); Do("wait 3"); L("door tapped while locked");
			Do(TapAt(-2.5f)); Do("wait 2"); L("walked");
			Do(Tap("Toolbox")); Until(() => Woody.InvManager.InventoryItems.Count == 2); L("searched");
			Do(Tap("GardenDoor"));
			Until(() => Woody.Zone.name == "Zone03" && !Woody.IsMoving()); Do("wait 1"); L("in living");
			Do("press woody_idle", "wait 1");
			log.Add(string.Join(",", Engine.LastFrame.Select(d => d.Text)));
			Do("press I_marker_norm"); Do(Tap("MumPortrait"));  Until(() => GameObject.Find("MumPortrait").GetComponent<TrickItem>().Tricked && !Woody.AnimationsInProgress); L("smeared");
			Do(Tap("Curtain")); Until(() => Woody.Hiding); L("hidden");
			for (int i = 0; i < 300; i++) { Do("wait 0.1"); if (i % 5 == 0) L("t" + i / 10f); if (n.Zone.name == "Zone04" && n.AnimController.CurrentAnimation.Name == AnimationState.BrushTeeth) break; }
			L("back");
			Do("press woody_idle", "wait 1");
			Do(Tap("Rug")); Do("wait 0.3"); L("rug without marbles");
			Do("press I_marbles_norm"); Do(Tap("Rug")); Until(() => GameObject.Find("Rug").GetComponent<TrickItem>().Tricked && !Woody.AnimationsInProgress); L("marbles");
			Do(Tap("Curtain")); Until(() => Woody.Hiding); L("hidden2");
			for (int i = 0; i < 600 && !Game.GameEnded; i++) { Do("wait 0.1"); if (i % 5 == 0) L("u" + i / 10f); }
			L("end");
			} finally {
			System.IO.File.WriteAllLines("/tmp/chars-t.txt", log.Concat(Output)); }
		}

		[Fact]
		public void ExploreT3()
		{
			var log = new List<string>();
			try {
			Enter(Scenes.DogTutorial);
			LevelScript script = Game.LevelScript;
			Rottweiler n = Game.Rottweiler;
			Alerter dog = GameObject.Find("Dog").GetComponent<Alerter>();
			Action<string> L = m => log.Add($"{m}: step {script.ActionIndex} W {Woody.Zone.name} {Woody.transform.position.x:0.0} hid {Woody.Hiding} N {n.Zone.name} {n.transform.position.x:0.0} {n.AnimController.CurrentAnimation.Name} {n.ActionManager.ActualAction} stop {n.ActionManager.StopDogAction} D {dog.AnimController.CurrentAnimation.Name} cam {Camera.main.transform.position.x:0.0} follow {Woody.IsCriptCamera3Enabled()} end {Game.GameEnding} won {Game.Won} " + string.Join(",", Engine.LastFrame.Where(d => d.Text.StartsWith("camera")).Select(d => d.Text)));
			L("start");
			Do(Tap("Toolbox")); Until(() => Woody.InvManager.InventoryItems.Count == 1); L("searched");
			Do(Tap("GardenDoor")); Until(() => Woody.Zone.name == "Zone03" && !Woody.IsMoving()); Do("wait 1"); L("in living");
			Do("press woody_idle", "wait 1");
			Do(Tap("Curtain")); for (int i = 0; i < 300; i++) { Do("wait 0.1"); if (i % 5 == 0) L("t" + i / 10f); if (n.ActionManager.Frozen && i > 50) break; }
			L("frozen");
			Do("press sneak_normal"); L("sneak"); Do("press I_marbles_norm"); L("sel " + Woody.InvManager.UsedInventory?.Type); Do(Tap("Rug")); for (int i = 0; i < 40; i++) { Do("wait 0.1"); L("r" + i + " " + Woody.AnimController.CurrentAnimation.Name + " sneak " + Woody.Sneaking); }
			Until(() => GameObject.Find("Rug").GetComponent<TrickItem>().Tricked && !Woody.AnimationsInProgress); L("marbles");
			Do(Tap("Curtain")); Until(() => Woody.Hiding); L("hidden2");
			for (int i = 0; i < 600 && !Game.GameEnded; i++) { Do("wait 0.1"); if (i % 5 == 0) L("u" + i / 10f); }
			L("end");
			} finally {
			System.IO.File.WriteAllLines("/tmp/chars-t3.txt", log.Concat(Output)); }
		}
	}
}
