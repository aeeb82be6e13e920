// The scenes the game names, built in code with the objects and inspector values its scripts look
// up (the original scenes and art are not part of the repository; pictures are blank placeholders).
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		public const string Boot = "Boot";
		public const string Entry = "Entry";
		public const string Transition = "Transition";
		public const string ObbBoot = "ObbBoot";

		public static void Register()
		{
			Engine.RegisterScene(Boot, 0, BuildBoot);
			Engine.RegisterScene(Entry, 1, BuildEntry);
			Engine.RegisterScene(Transition, 2, BuildTransition);
			Engine.RegisterScene(ObbBoot, 41, BuildObbBoot);
			RegisterLevels();
			RegisterDebugScenes();
			RegisterCharacterLevels();
		}

		/// <summary>The scenes of the game's levels (Scenes/Levels.cs).</summary>
		static partial void RegisterLevels();
		/// <summary>The debug scenes (Scenes/Debug.cs).</summary>
		static partial void RegisterDebugScenes();
		/// <summary>The levels of the other characters and scripted parts (Scenes/Characters.cs).</summary>
		static partial void RegisterCharacterLevels();
		/// <summary>The main menu's windows in Entry (Scenes/Menu.cs).</summary>
		static partial void BuildMainMenu(Level level);
		/// <summary>The level selection window in Entry (Scenes/LevelSelection.cs).</summary>
		static partial void BuildLevelSelection(Level level);

		/// <summary>A placeholder picture, as the game loads art.</summary>
		internal static Texture Art(string path) => Resources.Load<Texture>(path);

		internal static T Child<T>(Component parent, string name) where T : Component
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.parent = parent.transform;
			return go.AddComponent<T>();
		}

		/// <summary>The level object every scene has: localization, the level loader, the ad manager prefab.</summary>
		internal static Level NewLevel(bool withMusic)
		{
			Level level = Child<Level>(null, "Level");
			level.SettingsDisabled = !withMusic;
			// Every level's duration (minutes), trick count and minimum rating, by saved index; the first scene's Level seeds them once.
			level.Durations = new int[22];
			level.TricksTotal = new int[22];
			level.MinRatings = new int[22];
			foreach (int index in new[] { 0, 1, 18, 19, 20, 21 })
			{
				level.Durations[index] = 2;
				level.TricksTotal[index] = 2;
				level.MinRatings[index] = 60;
			}
			level.MyAdManager = Engine.CreatePrefab("AdManager");
			level.MyAdManager.AddComponent<AdManager>();

			LocalizationManager localization = Child<LocalizationManager>(level, "Localization");
			localization.LocalizationSeparator = new[] { "<>" };

			LevelLoader loader = Child<LevelLoader>(level, "LevelLoader");
			loader.EntryLevelName = Entry;
			loader.TransitionLevelName = Transition;
			loader.LoadingTexture = Art("Textures/Loading/LoadingScreen");
			loader.LoadingRect = new Rect(0, 0, 800, 600);
			loader.ProgressBarEmpty = Art("Textures/Loading/ProgressBarEmpty");
			loader.ProgressBarFull = Art("Textures/Loading/ProgressBarFull");
			loader.ProgressRect = new Rect(200, 520, 400, 30);
			loader.DataRect = new Rect(200, 480, 400, 30);
			loader.DataString = "LOADING";

			if (withMusic)
			{
				MusicPlayer music = Child<MusicPlayer>(level, "MusicPlayer");
				music.LevelSounds = new[] { Sound("Sound/Music/Menu"), Sound("Sound/Music/Level") };
				music.AlternateLevelSounds = music.LevelSounds;
				music.EntranceClap = Sound("Sound/Effects/Clap");
				music.LevelMusicSource = Child<AudioSource>(music, "LevelMusic");
				music.EffectsMusicSource = Child<AudioSource>(music, "Effects");
				music.EntranceSoundSource = Child<AudioSource>(music, "Entrance");
				music.ChangeVolume = Child<AudioSource>(music, "ChangeVolume");
				music.HoverSound = Child<AudioSource>(music, "Hover");
				music.ClickSound = Child<AudioSource>(music, "Click");
			}
			return level;
		}

		internal static AudioClip Sound(string path) => Resources.Load<AudioClip>(path);

		static void BuildBoot()
		{
			Child<CoreFrameworkController>(null, "CoreFramework");
			Child<BuildSettings>(null, "BuildSettings");
			SplashScreen splash = Child<SplashScreen>(null, "Splash");
			splash.LoadingTexture = Art("Textures/Loading/Splash");
			splash.LoadingRect = new Rect(0, 0, 800, 600);
			NewLevel(false);
		}

		/// <summary>The other boot: the expansion-file plug-in's example checks the OBB, then loads Entry.</summary>
		static void BuildObbBoot()
		{
			Child<DownloadObbExample>(null, "DownloadObb");
			NewLevel(false);
		}

		static void BuildEntry()
		{
			// The menu offers what the edition has, which BuildSettings reads.
			Child<BuildSettings>(null, "BuildSettings");
			Level level = NewLevel(true);
			level.GetComponentInChildren<MusicPlayer>().IsEntry = true;
			BuildLevelSelection(level);
			BuildMainMenu(level);
			// The level selection windows close back to the main menu.
			foreach (GameObject window in new[] { level.LevelSelectionMenu, level.LevelSelectionMenu2 })
				if (window != null) window.GetComponent<ControlWindow>().MainMenu = level.MainMenu;
		}

		static void BuildTransition()
		{
			LevelTransition transition = Child<LevelTransition>(null, "Transition");
			transition.TransitionLevelName = Transition;
			transition.LoadingTexture = Art("Textures/Loading/LoadingScreen");
			transition.LoadingRect = new Rect(0, 0, 800, 600);
			transition.ProgressBarEmpty = Art("Textures/Loading/ProgressBarEmpty");
			transition.ProgressBarFull = Art("Textures/Loading/ProgressBarFull");
			transition.ProgressRect = new Rect(200, 520, 400, 30);
			transition.DataRect = new Rect(200, 480, 400, 30);
			transition.DataString = "LOADING";
			NewLevel(false);
		}
	}
}
