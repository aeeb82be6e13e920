// Entry's main menu: the intro logos, the main window (play, settings, language, credits, the other
// edition, quit, the flag drop-down and the social links), the settings, language and credits
// windows, the confirm dialog, and the objects the menu's scripts look up on the level.
using NFH.AppLauncher;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		const string MenuArt = "Textures/NFH2/MainMenu/";
		/// <summary>The flag pictures' names, in the order of the Language enum.</summary>
		static readonly string[] FlagNames = { "en", "sp", "fr", "de", "it", "pl", "hu", "ch", "ru" };

		/// <summary>
		/// Builds the menu in dependency order: the intro, the main window and its dialog, then the
		/// three child windows, so that main's buttons created later can name those windows'
		/// objects as the targets they open.
		/// </summary>
		static partial void BuildMainMenu(Level level)
		{
			// The menu music loops.
			level.GetComponentInChildren<MusicPlayer>().LevelMusicSource.loop = true;
			Child<InputManager>(level, "InputManager");
			Child<MenuMouseController>(level, "MenuMouse").DefaultCursor = Art(MenuArt + "cursor");
			// Unity plays sound only through an AudioListener in the scene, so the menu music and
			// effects depend on this component being added here.
			Child<Mobile_EventListeners>(level, "AudioListener").gameObject.AddComponent<AudioListener>();
			MenuIntro(level);

			// With no parent window passed, the main window stays active and is visible once the
			// level starts, while every window built below with main as parent starts hidden.
			ControlWindow main = MenuWindow(null, "MainMenu", "main_background");
			main.FirstWindow = true;
			main.ConfirmString = "T_MENU_QUIT_CONFIRM";
			level.MainMenu = main.gameObject;
			// This runs after the main window exists because the dialog takes main as the window
			// it sizes its text by.
			MenuConfirmation(level, main);

			// Each child window is built before the main window's buttons because MenuButton needs
			// the window's gameObject as the object the button enables.
			ControlWindow settings = MenuWindow(main, "Settings", "settings_background");
			MenuSettings(level, settings, main);
			ControlWindow language = MenuWindow(main, "Language", "language_background");
			MenuLanguages(language, main);
			ControlWindow credits = MenuWindow(main, "Credits", null);
			MenuCredits(credits);

			// By default Play opens LevelSelectionMenu2; the split-app details below let it pick
			// the selection window by edition instead.
			ControlButton play = MenuButton(main, "Play", "T_PLAY", "T_MENU_PLAY_TIP", 150, level.LevelSelectionMenu2);
			// Each edition opens its own level selection window.
			play.ChangeIfAppSplited = true;
			play.ObjectsToHandle = new[]
			{
				new ControlButton.SplitAppObjectDetails { appName = AppName.NFH1, objectToEnable = level.LevelSelectionMenu, objectToDisable = main.gameObject },
				new ControlButton.SplitAppObjectDetails { appName = AppName.NFH2, objectToEnable = level.LevelSelectionMenu2, objectToDisable = main.gameObject },
			};
			// Buttons sit 60 apart, from y 150 (Play) to 450 (Quit); each one with a target
			// enables that window and disables the main window.
			MenuButton(main, "SettingsButton", "T_MENU_SETTINGS", "T_MENU_SETTINGS_TIP", 210, settings.gameObject);
			MenuButton(main, "LanguageButton", "T_MENU_LANGUAGE", "T_MENU_LANGUAGE_TIP", 270, language.gameObject);
			MenuButton(main, "CreditsButton", "T_MENU_CREDITS", "T_MENU_CREDITS_TIP", 330, credits.gameObject);
			// With no target window this button switches nothing; the two lines below make it
			// launch the NFH1 edition instead.
			ControlButton other = MenuButton(main, "OtherApp", "T_MENU_OTHER_APP", "T_MENU_OTHER_APP_TIP", 390, null);
			other.CanLaunchApplication = true;
			other.AppToLaunch = AppName.NFH1;
			// Quit opens no window; it asks through the confirm dialog with the same string the
			// main window uses, then quits.
			ControlButton quit = MenuButton(main, "Quit", "T_MENU_QUIT", "T_MENU_QUIT_TIP", 450, null);
			quit.RequireConfirmation = true;
			quit.ConfirmString = "T_MENU_QUIT_CONFIRM";
			quit.QuitApplication = true;

			LanguageComboBox flags = Child<LanguageComboBox>(main, "LanguageFlags");
			// The flag arrays below are sized to the enum's count and filled by its position, so
			// FlagNames needs one name for each Language value, in the enum's order.
			flags.LanguageFlagType = (Language[])System.Enum.GetValues(typeof(Language));
			flags.SelectedFlag = new Texture2D[flags.LanguageFlagType.Length];
			flags.UnselectedFlag = new Texture2D[flags.LanguageFlagType.Length];
			for (int i = 0; i < flags.LanguageFlagType.Length; i++)
			{
				// For i = 2 this loads "Flags/small_fr_selected" and "Flags/small_fr", both given
				// a 64 by 44 size.
				flags.SelectedFlag[i] = MenuArtSized(MenuArt + "Flags/small_" + FlagNames[i] + "_selected", 64, 44);
				flags.UnselectedFlag[i] = MenuArtSized(MenuArt + "Flags/small_" + FlagNames[i], 64, 44);
			}

			SocialButtons social = Child<SocialButtons>(main, "SocialButtons");
			// Images and links pair up by index: the first picture goes with the first link.
			social.buttonImages = new[] { MenuArtSized(MenuArt + "social_facebook", 96, 96), MenuArtSized(MenuArt + "social_twitter", 96, 96) };
			social.socialLinks = new[] { "https://www.facebook.com/YOUR_PAGE", "https://twitter.com/YOUR_ACCOUNT" };
		}

		/// <summary>The logos over the menu on the first visit.</summary>
		static void MenuIntro(Level level)
		{
			GameIntroAnimation intro = Child<GameIntroAnimation>(level, "Intro");
			intro.Background = Art("Textures/Intro/background");
			intro.BackgroundRect = new Rect(0, 0, 800, 600);
			intro.CompanyLogo = Art("Textures/Intro/company_logo");
			intro.CompanyLogo2 = Art("Textures/Intro/company_logo2");
			// Both company logos share one rectangle, so they are drawn in the same place.
			intro.CompanyRect = intro.CompanyRect2 = new Rect(312, 234, 400, 200);
			intro.CompanyMessage = "T_INTRO_PRESENTS";
			intro.CompanyMessageRect = new Rect(312, 450, 400, 40);
			intro.GameLogo = Art("Textures/Intro/game_logo");
			intro.GameRect = new Rect(200, 120, 400, 240);
			intro.MobileStartMessage = "T_INTRO_TAP_TO_START";
			// At y 620 this rectangle starts below the 600-pixel-high background rectangle set
			// above.
			intro.StartRect = new Rect(312, 620, 400, 40);
		}

		/// <summary>The yes/no dialog the quit and reset buttons (and Escape on the main window) ask through.</summary>
		static void MenuConfirmation(Level level, ControlWindow main)
		{
			// The dialog is a child of the level, not of a window, so it stays active while the
			// windows switch.
			ExitConfirmation confirm = Child<ExitConfirmation>(level, "ExitConfirmation");
			confirm.AdjustTextSizeWindow = main;
			confirm.ExitConfirm = Art(MenuArt + "confirm_background");
			confirm.ExitConfirmRect = new Rect(200, 150, 400, 300);
			confirm.ExitConfirmMessageRect = new Rect(230, 280, 340, 60);
			confirm.ExitNoButton = Art(MenuArt + "confirm_no");
			confirm.ExitNoButtonHover = Art(MenuArt + "confirm_no_hover");
			confirm.ExitNoButtonRect = new Rect(230, 370, 150, 50);
			confirm.ExitYes = Art(MenuArt + "confirm_yes");
			confirm.ExitYesHover = Art(MenuArt + "confirm_yes_hover");
			confirm.ExitYesButtonRect = new Rect(420, 370, 150, 50);
			DirectorAnimation director = Child<DirectorAnimation>(confirm, "Director");
			// The director's three face pictures are drawn in a 100 by 100 square at the dialog's
			// upper left.
			director.DirectorFaces = new[] { Art(MenuArt + "director_0"), Art(MenuArt + "director_1"), Art(MenuArt + "director_2") };
			director.DirectorRect = new Rect(240, 170, 100, 100);
		}

		/// <summary>
		/// Fills the settings window with three sliders on the right at x 450, four toggles on the
		/// left at x 100, then Reset and Back in the button column.
		/// </summary>
		static void MenuSettings(Level level, ControlWindow settings, ControlWindow main)
		{
			// Sliders first: the toggles' labels are drawn after theirs.
			MenuSlider(settings, SettingKey.MusicLevel, "T_MENU_MUSIC_LEVEL", 140);
			MenuSlider(settings, SettingKey.AudioLevel, "T_MENU_SOUND_LEVEL", 220);
			MenuSlider(settings, SettingKey.Sensibility, "T_MENU_SENSIBILITY", 300);
			// The last argument is each toggle's default: music, sound and timed game start at 1,
			// trick camera at 0.
			MenuToggle(settings, SettingKey.MusicEnabled, "T_MENU_MUSIC", 120, 1);
			MenuToggle(settings, SettingKey.AudioEnabled, "T_MENU_SOUND", 180, 1);
			MenuToggle(settings, SettingKey.TimedGame, "T_MENU_TIMED_GAME", 240, 1);
			MenuToggle(settings, SettingKey.TrickCamera, "T_MENU_TRICK_CAMERA", 300, 0);

			// A null tooltip gives this button no tip text, unlike the main window's buttons.
			ControlButton reset = MenuButton(settings, "ResetData", "T_MENU_RESET", null, 400, null);
			reset.RequireConfirmation = true;
			reset.ConfirmString = "T_MENU_RESET_CONFIRM";
			reset.ResetData = true;
			// The level selection (built before the menu) reloads its buttons after the reset.
			reset.LevelButtonsGroup = level.LevelSelectionMenu2.GetComponentInChildren<ControlRadioButtonGroup>(true);
			// Leaving through Back saves the settings; the window can also be closed without this
			// button's save.
			MenuButton(settings, "Back", "T_MENU_BACK", null, 480, main.gameObject).SaveSettings = true;
		}

		static void MenuLanguages(ControlWindow window, ControlWindow main)
		{
			// Lays out one button per Language value in a grid, three to a row, with Apply and
			// Back sharing the bottom row.
			window.gameObject.AddComponent<MenuLangInitializer>();
			Language[] languages = (Language[])System.Enum.GetValues(typeof(Language));
			for (int i = 0; i < languages.Length; i++)
			{
				ControlButton flag = Child<ControlButton>(window, "Flag" + languages[i]);
				flag.IsLaguage = true;
				flag.LanguageType = languages[i];
				string art = MenuArt + "Flags/flag_" + FlagNames[i];
				flag.Textures = new[] { Art(art), Art(art + "_hover"), Art(art + "_selected") };
				// Cells are 130 apart across and 110 down, so i = 4 (row 1, column 1) lands at x
				// 350, y 220.
				flag.ScreenRect = new Rect(220 + 130 * (i % 3), 110 + 110 * (i / 3), 100, 80);
			}
			ControlButton ok = MenuButton(window, "Apply", "OK_MESSAGE", null, 480, main.gameObject);
			// MenuButton puts every button at x 300; moving these two to 190 and 410 sets the
			// 200-wide buttons side by side with a 20-pixel gap instead of on top of each other at
			// y 480.
			ok.ScreenRect.x = ok.TextRect.x = 190;
			ok.SetLanguage = true;
			ControlButton back = MenuButton(window, "Back", "T_MENU_BACK", null, 480, main.gameObject);
			back.ScreenRect.x = back.TextRect.x = 410;
			// Apply keeps the picked language and Back discards it, and both return to the main
			// window.
			back.UnsetLanguage = true;
		}

		static void MenuCredits(ControlWindow window)
		{
			// The credits read their names and entries from two text assets and draw them inside a
			// frame made of three pictures stacked from y 0 to 600.
			Credits credits = window.gameObject.AddComponent<Credits>();
			credits.NamesFile = Resources.Load<TextAsset>("Credits/CreditsNames");
			credits.EntriesFile = Resources.Load<TextAsset>("Credits/CreditsEntries");
			credits.MiddlePart = Art(MenuArt + "credits_middle");
			credits.MiddleRect = new Rect(150, 60, 500, 480);
			credits.TopPart = Art(MenuArt + "credits_top");
			credits.TopRect = new Rect(150, 0, 500, 60);
			credits.BottomPart = Art(MenuArt + "credits_bottom");
			credits.BottomRect = new Rect(150, 540, 500, 60);
			// One style for the entries file's one element that is no entry (its root).
			credits.Styles = new[] { new GUIStyle { name = "credit" } };
			// This is the only style in the array; its top margin of 20 spaces that element from
			// what comes before it.
			credits.Styles[0].margin.top = 20;
		}

		/// <summary>A window: its background behind its controls; hidden until a button opens it, when it has a parent window.</summary>
		static ControlWindow MenuWindow(ControlWindow mainMenu, string name, string background)
		{
			// Each window covers the whole 800 by 600 screen at the main menu's GUI depth, whether
			// or not it has a background picture.
			ControlWindow window = Child<ControlWindow>(null, name);
			if (background != null) window.Textures = new[] { Art(MenuArt + background) };
			window.ScreenRect = new Rect(0, 0, 800, 600);
			window.Depth = GUIDepth.MainMenu;
			// A child window records main as its main menu and starts inactive, so it appears only
			// once a button enables it.
			if (mainMenu != null)
			{
				window.MainMenu = mainMenu.gameObject;
				window.gameObject.SetActive(false);
			}
			return window;
		}

		/// <summary>A button of the menu's column; one that opens another window closes its own.</summary>
		static ControlButton MenuButton(ControlWindow window, string name, string text, string tooltip, float y, GameObject opens)
		{
			ControlButton button = Child<ControlButton>(window, name);
			button.Textures = new[] { Art(MenuArt + "button_normal"), Art(MenuArt + "button_hover"), Art(MenuArt + "button_pressed") };
			// The label sits 10 pixels into the 200 by 50 button, and the tip starts at x 520, 20
			// pixels past the button's right edge at 500.
			button.ScreenRect = new Rect(300, y, 200, 50);
			button.TextString = text;
			button.TextRect = new Rect(300, y + 10, 200, 30);
			button.Tooltip = tooltip;
			button.TooltipRect = new Rect(520, y + 10, 250, 30);
			if (opens != null)
			{
				button.ObjectToEnable = opens;
				button.ObjectToDisable = window.gameObject;
			}
			return button;
		}

		/// <summary>
		/// Builds a 40 by 40 toggle with its label to its right, stored as an int setting under its
		/// key and applied on change.
		/// </summary>
		static void MenuToggle(ControlWindow window, SettingKey key, string text, float y, int defaultValue)
		{
			// The object is named after its setting key, so two controls with the same key would
			// get the same name.
			ControlToggle toggle = Child<ControlToggle>(window, key.ToString());
			// Six pictures: three states (normal, hover, pressed) while off, then the same three
			// while on.
			toggle.Textures = new[] { Art(MenuArt + "toggle_off"), Art(MenuArt + "toggle_off_hover"), Art(MenuArt + "toggle_off_pressed"),
				Art(MenuArt + "toggle_on"), Art(MenuArt + "toggle_on_hover"), Art(MenuArt + "toggle_on_pressed") };
			toggle.ScreenRect = new Rect(100, y, 40, 40);
			toggle.TextString = text;
			toggle.TextRect = new Rect(150, y + 5, 200, 30);
			toggle.SettingControl = toggle.ApplySettings = true;
			toggle.SettingKey = key;
			toggle.SettingType = SettingType.Int;
			toggle.DefaultInt = defaultValue;
		}

		/// <summary>
		/// Builds a 250-wide slider for a float setting, with its label drawn 35 pixels above the
		/// bar.
		/// </summary>
		static void MenuSlider(ControlWindow window, SettingKey key, string text, float y)
		{
			ControlSlider slider = Child<ControlSlider>(window, key.ToString());
			slider.Textures = new[] { Art(MenuArt + "slider_fill"), Art(MenuArt + "slider_fill_hover"), Art(MenuArt + "slider_fill_pressed") };
			slider.Background = (Texture2D)Art(MenuArt + "slider_background");
			// One rectangle serves both the regular and the mobile layout.
			slider.ScreenRect = slider.ScreenMobileRect = new Rect(450, y, 250, 30);
			slider.TextString = text;
			slider.TextRect = new Rect(450, y - 35, 250, 30);
			slider.SettingControl = slider.ApplySettings = true;
			slider.SettingKey = key;
			slider.SettingType = SettingType.Float;
			slider.DefaultInt = 1;
		}

		/// <summary>A blank placeholder picture with the size the scripts lay their buttons out by.</summary>
		static Texture2D MenuArtSized(string path, int width, int height)
		{
			// The width and height are set by hand because the scripts lay out their buttons by
			// these two numbers.
			Texture2D texture = (Texture2D)Art(path);
			texture.width = width;
			texture.height = height;
			return texture;
		}
	}
}
