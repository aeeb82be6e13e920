/*
 * Drives the boot and Entry scenes through text commands and judges the menu by the last drawn
 * frame, by saved PlayerPrefs values and by lines in Output. Most tests reach the menu through
 * PlayMenu before their own commands. The language and reset theories write PlayerPrefs first so
 * that the boot reads them. Later Host.Execute calls act on whatever scene the earlier commands
 * left.
 */
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>Entry's main menu, played from the boot scene: the intro is skipped by a tap before the menu is used.</summary>
	public class MenuTests : TestWorld
	{
		/// <summary>
		/// Ten seconds of intro, then a tap that skips it: the commands that bring the boot scene
		/// to the main menu.
		/// </summary>
		static readonly string[] ToMenu = { "wait 10", "tap 20 20" };

		/// <summary>
		/// Prefixes the given commands with ToMenu, so each test's own commands run on the main
		/// menu.
		/// </summary>
		void PlayMenu(params string[] commands) => Play(Scenes.Boot, ToMenu.Concat(commands).ToArray());

		/// <summary>
		/// Takes the last item in the last frame whose text matches exactly, or the default when
		/// there is none. Assert.Null on the result means the text was not drawn in that frame.
		/// </summary>
		static DrawItem Drawn(string text) => Engine.LastFrame.LastOrDefault(d => d.Text == text);

		[Fact]
		public void IntroPlaysOnTheFirstVisitUntilATapAndLaterVisitsSkipIt()
		{
			// A fresh app: nobody skipped the intro yet.
			typeof(GameIntroAnimation).GetField("Finished", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);

			Play(Scenes.Boot, "wait 10");
			Assert.NotNull(Drawn("game_logo"));
			Assert.NotNull(Drawn("Tap the screen to start"));

			Host.Execute("tap 20 20");
			// The single tap both removes the logo and shows the main window in the same frame.
			Assert.Null(Drawn("game_logo"));
			Assert.NotNull(Drawn("Settings"));

			// A second load of Entry in the same run. The intro background is not drawn again, and
			// the menu is there after one second.
			SceneManager.LoadScene(Scenes.Entry);
			Host.Execute("wait 1");
			Assert.Null(Drawn("background"));
			Assert.NotNull(Drawn("Settings"));
		}

		[Fact]
		public void MenuButtonsSwitchWindowsAndEscapeClosesThemBackToTheMainWindow()
		{
			PlayMenu("press Settings");
			// The Settings window replaces the main one: its Trick camera option is drawn and Quit
			// is not.
			Assert.NotNull(Drawn("Trick camera"));
			Assert.Null(Drawn("Quit"));

			Host.Execute("key Escape");
			Assert.NotNull(Drawn("Quit"));
			Assert.Null(Drawn("Trick camera"));

			// The boot scene read the second edition: play opens its level selection.
			Host.Execute("press Play");
			Assert.True(Level.CurrentLevel.LevelSelectionMenu2.activeSelf);
			Assert.False(Level.CurrentLevel.MainMenu.activeSelf);
		}

		[Fact]
		public void QuitAsksFirstNoReturnsToTheMenuAndYesQuits()
		{
			PlayMenu("press Quit");
			Assert.NotNull(Drawn("Do you really want to quit?"));

			// No closes the question without quitting, so QuitRequested stays false.
			Host.Execute("press confirm_no");
			Assert.Null(Drawn("Do you really want to quit?"));
			Assert.False(Engine.QuitRequested);

			// On the main window, Escape opens the same quit question as the Quit button.
			Host.Execute("key Escape");
			Assert.NotNull(Drawn("Do you really want to quit?"));
			Host.Execute("press confirm_yes");
			// Yes shows up as the [app] quit line in Output.
			Assert.Contains("[app] quit", Output);
		}

		[Fact]
		public void SettingsAreSavedAndApplied()
		{
			// Half way along the sound level slider, then the music toggle.
			PlayMenu("press Settings", "tap 736 300");
			// Both the saved AudioLevel and the music source's volume read 0.5, so the slider
			// stores the setting and applies it at once.
			Assert.Equal(0.5f, PlayerPrefs.GetFloat("AudioLevel"));
			Assert.Equal(0.5f, Level.MusicPlayer.LevelMusicSource.volume);
			Assert.True(Level.MusicPlayer.LevelMusicSource.isPlaying);

			Host.Execute("press Music");
			// With a default of 1, this check fails if the key was never written, so a 0 here
			// means the toggle stored it.
			Assert.Equal(0, PlayerPrefs.GetInt("MusicEnabled", 1));
			Assert.False(Level.MusicPlayer.LevelMusicSource.isPlaying);

			// The same slider for a setting held as 0 or 1: its right part gives 1, its left part 0.
			ControlSlider slider = GameObject.Find("AudioLevel").GetComponent<ControlSlider>();
			// Retargets the existing slider at runtime to the TimedGame key as an int setting.
			slider.SettingType = SettingType.Int;
			slider.SettingKey = SettingKey.TimedGame;
			// 832 and 640 lie 96 pixels right and left of the halfway tap at 736. The default of
			// -1 makes a missing write fail both checks.
			Host.Execute("tap 832 300");
			Assert.Equal(1, PlayerPrefs.GetInt("TimedGame", -1));
			Host.Execute("tap 640 300");
			Assert.Equal(0, PlayerPrefs.GetInt("TimedGame", -1));
		}

		[Fact]
		public void LanguageButtonsAndTheFlagDropDownReloadEntryInThePickedLanguage()
		{
			PlayMenu("press Language", "press flag_fr", "press OK", "wait 1");
			// Two load lines are expected: the first arrival at Entry and the reload after OK.
			Assert.Equal(2, Output.Count(l => l == "[scene] loaded Entry"));
			Assert.NotNull(Drawn("Jouer"));
			// The custom-language flag is now set; the theory below relies on this flag to prefer
			// the picked language over the system one.
			Assert.Equal(1, PlayerPrefs.GetInt(LocalizationManager.HasCustomLanguageKey));

			// The small flag of the current language opens the drop-down, and picking the German
			// flag reloads Entry again. Each wait lets a load finish.
			Host.Execute("press small_fr_selected");
			Host.Execute("wait 1");
			Host.Execute("press small_de");
			Host.Execute("wait 1");
			Assert.NotNull(Drawn("Spielen"));
		}

		[Fact]
		public void CreditsScrollAndCloseAfterTheLastEntry()
		{
			PlayMenu("press Credits", "wait 3");
			// The position is sampled after three seconds of credits and compared with a second
			// sample one second later, to show that the text moves.
			float y = Drawn("Thanks for playing!").Rect.y;
			Host.Execute("wait 1");
			Assert.True(Drawn("Thanks for playing!").Rect.y < y);

			// Fifteen more seconds take the credits past their last entry: the credits window is
			// gone and the main window's Credits button is back.
			Host.Execute("wait 15");
			Assert.Null(Drawn("Thanks for playing!"));
			Assert.NotNull(Drawn("Credits"));
		}

		[Fact]
		public void OtherAppButtonLaunchesTheFirstSeasonAndSocialButtonsOpenTheirLinks()
		{
			PlayMenu("press First season", "press social_facebook");

			// Compares positions in Output: fetching the launch intent must be logged before the
			// startActivity call that uses its result.
			Assert.True(IndexOf("getLaunchIntentForPackage(YOUR_NFH1_ANDROID_APP_ID)") < IndexOf(".startActivity(getLaunchIntentForPackage#result)"));
			// The social button goes through the Java wrapper's openURL with its page's address.
			Assert.Contains("[java] com.hg.framework.FrameworkWrapper.openURL(https://www.facebook.com/YOUR_PAGE)", Output);
		}

		[Fact]
		public void LeavingTheAppMutesTheSoundAndReturningRestoresIt()
		{
			PlayMenu("pause on", "pause off");

			// Only lines starting with [app] are kept, so the check covers exactly these two lines
			// and their order.
			Assert.Equal(new[] { "[app] paused, sound off", "[app] resumed, sound on" }, Output.Where(l => l.StartsWith("[app]")));
		}

		// ---------- the rules ----------

		[Fact]
		public void SavedSettingsShowOnTheNextLaunch()
		{
			// The second PlayMenu runs from the boot scene again, so every value checked
			// afterwards must come from what the first run saved.
			PlayMenu("press Settings", "press Trick camera", "tap 656 200", "press Back");

			PlayMenu("press Settings");
			// tap 656 200 in the first run left MusicLevel at 0.25.
			Assert.Equal(0.25f, Level.MusicLevel);
			Assert.True(Level.IsTrickCameraEnabled());
			// The fill is expected to be 80 wide, to one decimal place, and the last toggle
			// picture drawn is expected to be the on one.
			Assert.Equal(80f, Engine.LastFrame.First(d => d.Text == "slider_fill").Rect.width, 1);
			Assert.Equal("toggle_on", Engine.LastFrame.Last(d => d.Text.StartsWith("toggle")).Text);
		}

		[Theory]
		[InlineData(SystemLanguage.French, null, "Jouer")]
		[InlineData(SystemLanguage.Russian, null, "Играть")]
		[InlineData(SystemLanguage.Japanese, null, "Play")]
		[InlineData(SystemLanguage.French, Language.NEW_LANG_DE, "Spielen")]
		public void MenuTextsComeFromThePickedLanguageElseTheSystemLanguage(SystemLanguage system, Language? picked, string play)
		{
			// Only a picked language writes the custom flag and the Language key before start.
			// With null, the menu text is left to the system language.
			if (picked.HasValue)
			{
				PlayerPrefs.SetInt(LocalizationManager.HasCustomLanguageKey, 1);
				PlayerPrefs.SetInt("Language", (int)picked.Value);
				PlayerPrefs.Save();
			}
			Host.Start(PrefsFile, Scenes.Boot);
			// The system language is set after Start but before any command runs, and the expected
			// texts show it still decides the menu's language. The Japanese row expects the
			// English Play; in the last row, the picked German wins over a French system.
			Application.systemLanguage = system;
			foreach (string command in ToMenu) Host.Execute(command);

			Assert.NotNull(Drawn(play));
		}

		[Theory]
		[InlineData("confirm_yes", 0)]
		[InlineData("confirm_no", 80)]
		public void ResetAsksFirstAndOnlyYesClearsTheProgress(string answer, int ratingAfter)
		{
			// Level 18's progress as the reset should find it: a rating of 80 and the completed
			// flag set.
			PlayerPrefs.SetInt("RatingAchieved18", 80);
			PlayerPrefs.SetInt("LevelCompleted18", 1);
			PlayerPrefs.Save();

			PlayMenu("press Settings", "press Reset progress", "press " + answer);

			Assert.Equal(ratingAfter, PlayerPrefs.GetInt("RatingAchieved18"));
			// Yes clears both values to 0; No leaves the rating at 80 and the flag at 1.
			Assert.Equal(ratingAfter == 0 ? 0 : 1, PlayerPrefs.GetInt("LevelCompleted18"));
			// Either answer closes the question, and neither answer quits.
			Assert.Null(Drawn("Delete all saved progress?"));
			Assert.False(Engine.QuitRequested);
		}

		[Fact]
		public void ThePauseMessageAloneMutesTheSound()
		{
			PlayMenu();
			GameObject listener = GameObject.Find("AudioListener");

			// Sends the pause message straight to the listener object, without the host's pause
			// command; that alone disables the AudioListener.
			listener.SendMessage("OnApplicationPause", true);

			Assert.False(listener.GetComponent<AudioListener>().enabled);
		}
	}
}
