// Entry's level selection windows: a radio button a level (locked by its pack until bought), the
// selected level's data, the play and restore-purchases buttons, and the store's Purchaser.
using System.Collections.Generic;
using NFH.IAP;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// Adds the Purchaser, then builds both selection windows and stores each in its own menu
		/// field on level. The first window lists only index 18 with one free level, so it has
		/// nothing in its pack. The second window lists all four indices with FreeLevels free.
		/// </summary>
		static partial void BuildLevelSelection(Level level)
		{
			Child<Purchaser>(null, "Purchaser");
			// Level01 is played the first season's way, so returning from it opens the first season's window, which lists it;
			// the edition sells the second season's last levels.
			level.LevelSelectionMenu = LevelSelectionWindow(level, "LevelSelection", false, new[] { LevelIndices[0] }, new[] { Level01 }, PurchasePacks.NFH_01_PACK_LEVELS_01, 1);
			// With FreeLevels = 2, the buttons for indices 18 and 19 stay out of the pack, while
			// 20 and 21 ("Level03", "Level04") go into the NFH_02 pack's list.
			level.LevelSelectionMenu2 = LevelSelectionWindow(level, "LevelSelection2", true, LevelIndices, LevelNames, PurchasePacks.NFH_02_PACK_LEVELS_01, FreeLevels);
		}

		/// <summary>The saved-progress index of each level the example's second-season window offers (the scene's build index + 15);
		/// a window's buttons are in the order of their indices from 18 on, as ControlRadioButtonInitializer counts them.</summary>
		public static readonly int[] LevelIndices = { 18, 19, 20, 21 };
		/// <summary>
		/// Kept parallel to LevelIndices: the button at position i starts LevelNames[i].
		/// </summary>
		public static readonly string[] LevelNames = { Level01, "Level02", "Level03", "Level04" };
		/// <summary>How many of the second season's levels are free; the rest are in the pack.</summary>
		const int FreeLevels = 2;

		/// <summary>
		/// Builds a window holding a level data panel, a play button, a restore button and one
		/// radio button per entry of indices, and returns it inactive. indices must not be empty,
		/// and scenes must be at least as long as indices; otherwise an IndexOutOfRangeException is
		/// thrown. free is a count of leading positions left outside the pack.
		/// </summary>
		static GameObject LevelSelectionWindow(Level level, string name, bool vacationSeason, int[] indices, string[] scenes, PurchasePacks pack, int free)
		{
			ControlWindow window = Child<ControlWindow>(null, name);
			window.Textures = new[] { Art("Textures/NFH2/MainMenu/level_selection_background") };
			window.ScreenRect = new Rect(0, 0, 800, 600);
			// The same flag is set on the initializer, the data renderer and every radio button,
			// so they all agree on which season the window shows.
			window.gameObject.AddComponent<ControlRadioButtonInitializer>().OnVacationSeason = vacationSeason;

			LevelDataGUIRenderer data = Child<LevelDataGUIRenderer>(window, "LevelData");
			data.MenuNFH2 = vacationSeason;
			// Both windows start their lists at LevelIndices[0], so both get -18. An empty indices
			// array throws here.
			data.LevelDelta = -indices[0];
			data.LevelImages = new Texture[indices.Length];
			// One image per index, in button order, so index 18 loads "level18".
			for (int i = 0; i < indices.Length; i++) data.LevelImages[i] = Art("Textures/NFH2/MainMenu/LevelImages/level" + indices[i]);
			data.LevelImageRect = new Rect(560, 140, 380, 240);
			data.LeftPageTitle = "T_LEVEL_SELECTION";
			data.LeftPageTitleRect = new Rect(60, 40, 400, 40);
			data.TitleRect = new Rect(560, 90, 380, 40);
			data.BriefingRect = new Rect(560, 400, 380, 120);
			data.RatingTitle = "T_RATING";
			data.RatingTitleRect = new Rect(60, 520, 200, 30);
			data.Rating = "T_RATING_VALUE";
			data.RatingRect = new Rect(260, 520, 120, 30);
			data.TricksPlayed = "T_TRICKS_VALUE";
			data.TricksPlayedRect = new Rect(60, 560, 200, 30);
			data.Duration = "T_DURATION_VALUE";
			data.MinRating = "T_MIN_RATING_VALUE";
			data.MinRatingTitle = "T_MIN_RATING";
			data.MinRatingTitleRect = new Rect(60, 600, 200, 30);
			data.MinRatingRect = new Rect(260, 600, 120, 30);
			data.DurationTitle = "T_DURATION";
			data.DurationTitleRect = new Rect(60, 640, 200, 30);
			data.DurationRect = new Rect(260, 640, 120, 30);
			data.TotalTricksPlayedRect = new Rect(400, 600, 100, 30);
			data.NFH2MinTricksRect = new Rect(400, 520, 100, 30);
			data.NFH2TricksTotalRect = new Rect(400, 560, 100, 30);
			data.StartTrickRect = new Rect(560, 600, 24, 24);
			data.EmptyTrickTexture = Art("Textures/NFH2/MainMenu/trick_empty");
			data.TrickTexture = Art("Textures/NFH2/MainMenu/trick_done");

			ControlButton play = Child<ControlButton>(window, "Play");
			play.IsPlayLevelButton = true;
			play.Textures = new[] { Art("Textures/NFH2/MainMenu/play_normal"), Art("Textures/NFH2/MainMenu/play_hover"), Art("Textures/NFH2/MainMenu/play_pressed") };
			play.ScreenRect = new Rect(600, 520, 150, 60);
			play.TextString = "T_PLAY";
			play.TextRect = new Rect(620, 535, 110, 30);

			ControlButtonRestore restore = Child<ControlButtonRestore>(window, "RestorePurchases");
			restore.Textures = new[] { Art("Textures/NFH2/MainMenu/restore_normal"), Art("Textures/NFH2/MainMenu/restore_hover"), Art("Textures/NFH2/MainMenu/restore_pressed") };
			restore.ScreenRect = new Rect(420, 540, 150, 40);
			restore.TextString = "T_RESTORE";
			restore.TextRect = new Rect(430, 545, 130, 30);

			ControlRadioButtonGroup group = Child<ControlRadioButtonGroup>(window, "Levels");
			group.RadioButtons = new ControlRadioButton[indices.Length];
			// Collects the buttons at positions free and beyond. For the first window (one index,
			// free = 1) it stays empty.
			var packed = new List<ControlRadioButton>();
			for (int i = 0; i < indices.Length; i++)
			{
				ControlRadioButton button = Child<ControlRadioButton>(group, "Level" + indices[i]);
				button.LevelIndex = indices[i];
				button.Group = group;
				button.IsLevelSelection = true;
				button.OnVacationSeason = vacationSeason;
				// Every button in a window shares the same play button and data renderer, so
				// selecting any of them acts on those two objects.
				button.StartButton = play;
				button.LevelToStart = scenes[i];
				button.LevelDataRenderer = data;
				button.Textures = new Texture[3];
				button.BaseTexturePath = "Textures/NFH2/MainMenu/Levels/";
				button.BaseTextureName = "level" + indices[i];
				button.NormalSuffix = "_normal";
				button.PassedSuffix = "_passed";
				button.PerfectSuffix = "_perfect";
				button.HoverSuffix = "_hover";
				button.PressedSuffix = "_pressed";
				button.PathSuffix = "path" + indices[i];
				// Buttons sit 110 apart from x = 40, at 40, 150, 260 and 370. Each 10×10 path
				// marker is at the button's right edge (left + 100) and is vertically centred on
				// it: 165 to 175 inside a button spanning 120 to 220.
				button.ScreenRect = new Rect(40 + 110 * i, 120, 100, 100);
				button.PathRect = new Rect(140 + 110 * i, 165, 10, 10);
				// The array is filled in the same order as indices, so RadioButtons[i] belongs to
				// indices[i].
				group.RadioButtons[i] = button;
				if (i >= free) packed.Add(button);
			}
			// A single pack entry per window ties the purchase pack to the packed buttons.
			group.gameObject.AddComponent<LevelUnlocker>().LevelPackDetails = new List<LevelPackDetails> { new LevelPackDetails(pack, packed) };

			// The window starts hidden. BuildLevelSelection keeps the returned GameObject in
			// level's menu field.
			window.gameObject.SetActive(false);
			return window.gameObject;
		}
	}
}
