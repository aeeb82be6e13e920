/*
 * Plays the first level, and once the second, through host commands. The intro is skipped, Woody
 * is steered with taps on named objects, HUD pictures and menu buttons, and Until waits for game
 * state to turn true. Checks read the last drawn frame, Watch's collected names, GameInfo and
 * Woody fields, saved PlayerPrefs and the active scene. The helpers build on each other:
 * GoInsideWithTools leaves Woody in Zone03 with two items, and SawTheSofa and WinBothPranks use
 * those items, so they run after Enter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>The first level played through the example: the intro skipped by a tap, then taps on the
	/// level's objects where the camera shows them, on the HUD's pictures and on the menus.</summary>
	public class PlayTests : TestWorld
	{
		static GameInfo Game => GameInfo.Instance;
		static Woody Woody => GameInfo.Instance.Woody;

		/// <summary>Starts the level, skips the intro and lets Woody enter.</summary>
		void Enter(params string[] commands) => Play(Scenes.Level01, new[] { "wait 1", "tap 500 300", "wait 2" }.Concat(commands).ToArray());




		/// <summary>Runs the game, collecting the pictures drawn and the sounds played meanwhile.</summary>
		HashSet<string> Watch(float seconds)
		{
			// Steps in 0.1-second waits and gathers the text of every drawn item and the clip name
			// of every playing AudioSource, so brief pictures and sounds are caught. The float t
			// accumulates rounding from 0.1f, so the loop may run one step more than seconds /
			// 0.1.
			var seen = new HashSet<string>();
			for (float t = 0; t < seconds; t += 0.1f)
			{
				Host.Execute("wait 0.1");
				foreach (DrawItem d in Engine.LastFrame) seen.Add(d.Text);
				foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>()) if (a.isPlaying && a.clip != null) seen.Add(a.clip.name);
			}
			return seen;
		}

		/// <summary>Woody searches the toolbox, goes into the living room and brings the camera to him.</summary>
		void GoInsideWithTools()
		{
			// The toolbox search is done when the inventory holds two items: the saw and the
			// marbles used later.
			Do(Tap("Toolbox"));
			Until(() => Woody.InvManager.InventoryItems.Count == 2);
			Do(Tap("GardenDoor"));
			Until(() => Woody.Zone.name == "Zone03" && !Woody.IsMoving());
			// Pressing Woody's face brings the camera to him, and the one-second wait lets it
			// arrive.
			Do("press woody_idle", "wait 1");
		}

		void SawTheSofa()
		{
			Do("press I_saw_norm", Tap("Sofa"));
			// Waits for both the trick flag and the end of Woody's animations, so the next command
			// starts after the sawing.
			Until(() => GameObject.Find("Sofa").GetComponent<TrickItem>().Tricked && !Woody.AnimationsInProgress);
		}

		[Fact]
		public void IntroPlaysUntilATapThenWoodyEntersAndTakesInput()
		{
			// Half a second in, the logo is drawn and Woody ignores input.
			Play(Scenes.Level01, "wait 0.5");
			Assert.True(Drawn("company_logo"));
			Assert.True(Woody.InputLocked);

			Do("tap 500 300", "wait 0.3");
			Assert.False(Drawn("company_logo"));
			Assert.True(IntroAnimation.Finished);
			// The intro is finished, but input stays locked until Woody's entrance ends within
			// three seconds, at x -5.
			Assert.True(Woody.InputLocked);

			Until(() => Woody.FinishedEntrance, 3f);
			Assert.False(Woody.InputLocked);
			Assert.Equal(-5f, Woody.transform.position.x, 1);

			// The HUD's two trick slots stand one above the other from the screen's middle, the statue above them.
			Assert.Equal(new[] { 480f, 412f }, Engine.LastFrame.Where(d => d.Text == "trick_empty").Select(d => (float)Math.Round(d.Rect.y)));
			Assert.Equal(268f, Engine.LastFrame.Single(d => d.Text == "statue_empty").Rect.y, 0);
		}

		[Fact]
		public void WoodyWalksThroughTheDoorAndHisFaceBringsTheCameraWhileSneakingHeWalks()
		{
			Enter("press sneak_normal", "wait 0.2");
			// The sneak button shows its pressed picture, and the walk to the door uses the
			// walking animation.
			Assert.True(Drawn("sneak_pressed"));
			Do(Tap("GardenDoor"), "wait 1");
			Assert.True(Drawn("woody_walk_right"));

			Until(() => Woody.Zone.name == "Zone03");
			float cameraX = Camera.main.transform.position.x;
			Do("press woody_idle", "wait 1");
			// The camera's x has changed at one decimal and now matches Woody's x, to one decimal.
			Assert.NotEqual(cameraX, Camera.main.transform.position.x, 1);
			Assert.Equal(Woody.transform.position.x, Camera.main.transform.position.x, 1);

			// Pressing the sneak button again ends sneaking, and the next walk is a run.
			Do("press sneak_pressed", Tap("Curtain"), "wait 0.2");
			Assert.True(Drawn("woody_run_right"));
		}

		[Fact]
		public void SearchingFillsTheInventoryBarAndTheSawTricksTheSofaWithItsProgressBar()
		{
			Enter();
			GoInsideWithTools();
			Assert.True(Drawn("I_saw_norm"));
			Assert.True(Drawn("I_marbles_norm"));

			Do("press I_saw_norm", "wait 0.2");
			Assert.True(Drawn("I_saw_pres"));
			Do(Tap("Sofa"));
			Until(() => Drawn("woody_sawsofa"));
			// Watching for 1.5 seconds catches the full progress bar and a percent text while the
			// sawing goes on.
			HashSet<string> seen = Watch(1.5f);
			Assert.Contains("progress_full", seen);
			Assert.Contains(seen, s => s.EndsWith("%"));

			Until(() => !Woody.AnimationsInProgress);
			Assert.True(GameObject.Find("Sofa").GetComponent<TrickItem>().Tricked);
			// The trick uses up the saw; the marbles stay.
			Assert.False(Drawn("I_saw_norm"));
			Assert.True(Drawn("I_marbles_norm"));
		}

		[Fact]
		public void ShowListsTheObjectsTheCameraShowsAndPressSearchesTheToolbox()
		{
			Enter("show");
			// show writes a line per object in view. At the start the toolbox is listed and the
			// sofa is not.
			Assert.Contains(Output, l => l.StartsWith("  object") && l.EndsWith(" Toolbox"));
			Assert.DoesNotContain(Output, l => l.EndsWith(" Sofa"));

			Do("press Toolbox", "wait 0.5");
			// Pressing the toolbox by name shows the search text before the two items arrive.
			Assert.True(Drawn("Search toolbox"));
			Until(() => Woody.InvManager.InventoryItems.Count == 2);

			// After the drag, the sofa is in view and listed.
			Do("drag 800 400 -20 0 20", "show");
			Assert.Contains(Output, l => l.StartsWith("  object") && l.EndsWith(" Sofa"));

			// A drag up and down pans only up and down, wherever the camera is.
			Do("drag 300 400 20 0 5", "wait 1");
			float cameraX = Camera.main.transform.position.x;
			Do("drag 500 300 0 -20 10", "wait 1", "drag 500 300 0 20 10", "wait 1");
			Assert.Equal(cameraX, Camera.main.transform.position.x, 2);
		}

		[Fact]
		public void InspectingShowsTheDescriptionAndHidingLastsUntilTheNextTap()
		{
			Enter();
			Do(Tap("Gnome"), "wait 2");
			Assert.True(Drawn("A gnome. It has seen things."));

			Do(Tap("GardenDoor"));
			Until(() => Woody.Zone.name == "Zone03" && !Woody.IsMoving());
			Do("press woody_idle", "wait 1");
			// Tapping the curtain starts hiding, and Woody is still hidden two seconds later.
			Do(Tap("Curtain"), "wait 0.6");
			Assert.True(Woody.Hiding);
			Assert.True(Drawn("woody_hide_in"));
			Do("wait 2");
			Assert.True(Woody.Hiding);

			// A tap on the sofa ends hiding with the hide_out animation.
			Do(Tap("Sofa"), "wait 0.1");
			Assert.False(Woody.Hiding);
			Assert.True(Drawn("woody_hide_out"));
		}

		[Fact]
		public void TheNeighbourSlipsAndSitsOnThePranksWhileWoodyHides()
		{
			Enter();
			GoInsideWithTools();
			SawTheSofa();
			// The marbles go on the rug, then Woody hides behind the curtain until the neighbour
			// comes.
			Do("press I_marbles_norm", Tap("Rug"));
			Until(() => GameObject.Find("Rug").GetComponent<TrickItem>().Tricked && !Woody.AnimationsInProgress);
			Do(Tap("Curtain"));
			Until(() => Woody.Hiding);

			// The rug prank plays first: slip, anger, fixing, full bars, laugh and yell. It counts
			// as one trick, and the rug's flag is reset.
			Until(() => Drawn("neighbor_slipleft"));
			HashSet<string> seen = Watch(3f);
			Assert.Contains("neighbor_angryeasyup", seen);
			Assert.Contains("neighbor_fixmid", seen);
			Assert.Contains("neighbor_angry1", seen);
			Assert.Contains("angry_full", seen);
			Assert.Contains("trick_full", seen);
			Assert.Contains(seen, s => s.StartsWith("laugh_medium"));
			Assert.Contains("neighbor_yell", seen);
			Assert.Equal(1, Game.CompletedTricksCount);
			Assert.False(GameObject.Find("Rug").GetComponent<TrickItem>().Tricked);

			// The next four seconds bring the sofa fall, the x1 picture and the second trick.
			seen = Watch(4f);
			Assert.Contains("neighbor_sitfall", seen);
			Assert.Contains("neighbor_angryhard", seen);
			Assert.Contains("x1", seen);
			Assert.Equal(2, Game.CompletedTricksCount);
		}

		/// <summary>As when the routine leaves the toothbrush and comes back to it: its animations unloaded, then loaded again.</summary>
		[Fact]
		public void TheNeighboursSheetUnloadedAndLoadedAgainIsDrawnAndNothingIsDrawnWhileItLoads()
		{
			Enter("wait 1");
			Item toothbrush = Named<Item>("Toothbrush");
			Assert.True(Drawn("neighbor_brushteeth"));

			// Unloads and reloads the toothbrush's neighbour animations at once. Within 0.04
			// seconds no texture with an empty name may be drawn, and half a second later the
			// sheet is drawn again.
			toothbrush.UnloadRottweilerAnimations();
			toothbrush.LoadRottweilerAnimations();
			Do("wait 0.04");
			Assert.DoesNotContain(Engine.LastFrame, d => d.Kind == "texture" && d.Text == "");
			Do("wait 0.5");
			Assert.True(Drawn("neighbor_brushteeth"));
		}

		[Fact]
		public void APatternFileWithFewerSoundsThanItDeclaresLoadsTheSoundsItLists()
		{
			Enter();
			var animation = new PawnAnimationInstance
			{
				Name = AnimationState.AngryEasyUp, TextureFileName = "neighbor_angryeasyup", FrameRate = 10f, SheetColumns = 8, SheetRows = 1, OriginalWidth = 960f, OriginalHeight = 180f,
				UsePattern = true, Pattern = new int[0], Sounds = new AnimationSound[0],
				PatternFile = new TextAsset("Texture:\n2\nPattern File:\n0\n1\n\nSounds:\n2\n1, neighbor_yell\n")
			};
			// The pattern text declares 2 sounds but lists one, and the loaded animation must hold
			// exactly that one.
			animation.LoadTexture("Animations/neighbor/", Game.Rottweiler.AnimController);
			Assert.Equal("neighbor_yell", Assert.Single(animation.Sounds).FileName);
		}

		[Fact]
		public void TheNeighbourCatchesWoodyInHisRoomAndADoubleTapSkipsToTheScore()
		{
			Enter();
			Do(Tap("GardenDoor"));
			// With the neighbour in Zone03, walking in there ends the game as lost: the fear
			// animation and the Caught clip play, but GameEnded waits for input.
			Until(() => Game.GameEnding);
			Assert.False(Game.Won);
			Assert.Equal("Zone03", Woody.Zone.name);
			Assert.Contains(Engine.LastFrame, d => d.Text.StartsWith("woody_fear"));
			Assert.Equal("Caught", Level.MusicPlayer.EffectsMusicSource.clip.name);
			Assert.False(Game.GameEnded);

			// Two taps skip to the score screen, which shows Failed.
			Do("tap 500 300", "tap 500 300", "wait 0.2");
			Assert.True(Game.GameEnded);
			Assert.True(Drawn("Failed"));
		}

		[Fact]
		public void ATimedGameRunsOutAndTheScoreSaysSo()
		{
			// Enter's one second before the tap does not count. 2 + 110 = 112 seconds after the
			// tap leaves 120 - 112 = 8, hence the range 7 to 9 and the text 00:07.
			Enter("wait 110");
			Assert.InRange(Game.TimeSeconds, 7f, 9f);
			Assert.True(Drawn("00:07"));
			Assert.False(Game.GameEnding);
			// Nine more seconds pass zero: time is up and the Failed clip plays.
			Do("wait 9");
			Assert.True(Game.TimeUp);
			Assert.True(Drawn("Time is up!"));
			Assert.Equal("Failed", Level.MusicPlayer.EffectsMusicSource.clip.name);
		}

		/// <summary>Woody saws the sofa, puts the marbles on the rug and hides until the neighbour has fallen for both.</summary>
		void WinBothPranks()
		{
			GoInsideWithTools();
			SawTheSofa();
			Do("press I_marbles_norm", Tap("Rug"));
			// Both items are used, so the inventory is empty once the marbles are laid.
			Until(() => !Woody.AnimationsInProgress && Woody.InvManager.InventoryItems.Count == 0);
			Do(Tap("Curtain"));
			// Allows up to 40 seconds for the neighbour to fall for both pranks and for the game
			// to end.
			Until(() => Game.GameEnded, 40f);
		}

		[Fact]
		public void BothPranksWinTheScoreIsSavedAndOkReturnsToTheLevelSelection()
		{
			Enter();
			WinBothPranks();
			Assert.True(Game.Won);
			// Two tricks give 92% and Good job!, saved with the completed flag under the level
			// index.
			Assert.Equal("SuccessPerfect", Level.MusicPlayer.EffectsMusicSource.clip.name);
			Assert.True(Drawn("Good job!"));
			Assert.True(Drawn("Tricks\n2 / 2"));
			Assert.True(Drawn("Viewer rating\n92%"));
			Assert.Equal(2, PlayerPrefs.GetInt("TricksPlayed" + Scenes.Level01LevelIndex));
			Assert.Equal(92, PlayerPrefs.GetInt("RatingAchieved" + Scenes.Level01LevelIndex));
			Assert.Equal(1, PlayerPrefs.GetInt("LevelCompleted" + Scenes.Level01LevelIndex));

			// OK returns to Entry with its first level selection open.
			Do("press OK", "wait 2");
			Assert.Equal(Scenes.Entry, SceneManager.GetActiveScene().name);
			Assert.True(Level.CurrentLevel.LevelSelectionMenu.activeSelf);
		}

		[Fact]
		public void TheSecondSeasonWayScoresTricksOnlyAndItsSelectionReadsTheScoreBack()
		{
			// In Level02, the sneak button leaves Woody not sneaking.
			Play(Scenes.Level02, "wait 1", "tap 500 300", "wait 2", "press sneak_normal", "wait 0.2");
			Assert.False(Woody.Sneaking);
			WinBothPranks();
			// The same two pranks score 90% here without the x1 picture. OK then opens
			// LevelSelectionMenu2, which draws the level's passed picture and the saved 90%.
			Assert.True(Drawn("Viewer rating\n90%"));
			Assert.DoesNotContain(Engine.LastFrame, d => d.Text == "x1");

			Do("press OK", "wait 2");
			Assert.True(Level.CurrentLevel.LevelSelectionMenu2.activeSelf);
			Assert.True(Drawn("level" + Scenes.Level02LevelIndex + "_passed"));
			Assert.True(Drawn("90%"));
		}

		[Fact]
		public void AfterThePrankTheCompleteButtonEndsTheEpisodeAndRestartPlaysItAgain()
		{
			Enter();
			GoInsideWithTools();
			SawTheSofa();
			// Only the sofa is tricked. After Woody hides, the first trick completes and the
			// complete button appears.
			Do(Tap("Curtain"));
			Until(() => Game.CompletedTricksCount == 1);
			Assert.True(Drawn("complete_normal"));

			Do("press complete_normal");
			Until(() => Game.GameEnded);
			Assert.True(Drawn("Passed"));
			// One trick scores 45% and Passed, with the Success clip.
			Assert.True(Drawn("Viewer rating\n45%"));
			Assert.Equal("Success", Level.MusicPlayer.EffectsMusicSource.clip.name);

			Do("press Restart", "wait 1");
			Assert.Equal(Scenes.Level01, SceneManager.GetActiveScene().name);
			// Restart reloads Level01 with IntroAnimation.Finished false, so the intro plays
			// again.
			Assert.False(IntroAnimation.Finished);
		}

		[Fact]
		public void InTheSteadinessGameAWindowFreesTheCursorEachTimeItOpensAndLocksItWhenItCloses()
		{
			Enter();
			ControlWindow window = new GameObject("Window").AddComponent<ControlWindow>();
			// The wait lets the new window start before dexterity mode is turned on.
			Do("wait 0.1");
			Game.IsDexterityOn = true;
			// Two rounds show the swap holds on every open and close: a closed window locks the
			// cursor and disables Woody's cursor, and an open one frees it and enables it.
			for (int i = 0; i < 2; i++)
			{
				window.gameObject.SetActive(false);
				Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
				Assert.False(Woody.MouseCursor.enabled);
				window.gameObject.SetActive(true);
				Do("wait 0.1");
				Assert.Equal(CursorLockMode.None, Cursor.lockState);
				Assert.True(Woody.MouseCursor.enabled);
			}
		}

		[Fact]
		public void LeavingByTheExitDoorAsksThenEndsTheEpisode()
		{
			Enter();
			Do(Tap("GardenGate"), "wait 1.5");
			// The question stops time while it is open.
			Assert.True(Drawn("Leave the house and end the episode?"));
			Assert.Equal(0f, Time.timeScale);

			Do("press exit_yes");
			Until(() => Game.GameEnded);
			// Yes ends the game with Woody in Zone01 and the result Failed.
			Assert.Equal("Zone01", Woody.Zone.name);
			Assert.True(Drawn("Failed"));
		}

		[Fact]
		public void TheMenuStopsTimeResumesRestartsAndQuitsToEntryAfterConfirming()
		{
			Enter("key Escape", "wait 1");
			Assert.True(Drawn("Resume"));
			// The menu shows Resume and the localized level title under the key L, level index, T.
			Assert.True(Drawn(LocalizationManager.GetString("L" + Scenes.Level01LevelIndex + "T")));
			Assert.Equal(0f, Time.timeScale);
			Do("press Resume", "wait 0.2");
			Assert.False(Drawn("Resume"));
			Assert.Equal(1f, Time.timeScale);

			Do("press power_normal", "press Restart episode", "wait 2");
			// Three load lines exist by now, the restart's included, and the active scene is
			// Level01 again.
			Assert.Equal(3, Output.Count(l => l.StartsWith("[scene] loaded")));
			Assert.Equal(Scenes.Level01, SceneManager.GetActiveScene().name);

			// The tap first skips the replayed intro. Escape then closes the quit question without
			// leaving.
			Do("tap 500 300", "wait 2", "press power_normal", "press Quit", "wait 0.2");
			Assert.True(Drawn("Quit the episode and return to the menu?"));
			Do("key Escape", "wait 0.2");
			Assert.False(Drawn("Quit the episode and return to the menu?"));

			// Confirming the quit this time returns to Entry.
			Do("press power_normal", "press Quit", "press exit_yes", "wait 2");
			Assert.Equal(Scenes.Entry, SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void MusicAndSoundsFollowTheSettings()
		{
			Enter("wait 15");
			Assert.True(Level.MusicPlayer.LevelMusicSource.isPlaying);
			// After fifteen seconds, the level music and the entrance sound have their clips.
			Assert.Equal("Level", Level.MusicPlayer.LevelMusicSource.clip.name);
			Assert.Equal("Entrance", Level.MusicPlayer.EntranceSoundSource.clip.name);

			// With both settings disabled and saved before a new Enter, the music does not play
			// and the entrance source gets no clip.
			PlayerPrefs.SetInt("MusicEnabled", 0);
			PlayerPrefs.SetInt("AudioEnabled", 0);
			PlayerPrefs.Save();
			Enter("wait 15");
			Assert.False(Level.MusicPlayer.LevelMusicSource.isPlaying);
			Assert.Null(Level.MusicPlayer.EntranceSoundSource.clip);
		}
	}
}
