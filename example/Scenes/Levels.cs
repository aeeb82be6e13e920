// The game's levels, built in code with the objects and inspector values the level scripts look up:
// tagged zones linked by doors, the camera, Woody with his animations, inventory and HUD, the
// neighbour with his routine, the items, the intro, the in-game menu and the exit confirmation.
// Pictures and sounds are blank placeholders; the animation patterns and the HUD's face lists are
// text assets under Resources/Levels.
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>The first level: a street, a garden, a living room and a bathroom; Woody can sneak.</summary>
		public const string Level01 = "Level01";
		/// <summary>
		/// The build index given to Engine.RegisterScene. Level02's build index and both save
		/// indices are derived from it, so changing it moves all four values together.
		/// </summary>
		public const int Level01BuildIndex = 3;
		/// <summary>The level's index in saved progress (Level.SaveScore keys): the build index + 15 in this edition.</summary>
		public const int Level01LevelIndex = Level01BuildIndex + 15;
		/// <summary>The same house played the second season's way (Woody.NFH2Path): no sneaking, the anger meter fills by each
		/// trick's anger, the score counts tricks only, and the scoreboard returns to the second season's level selection.</summary>
		public const string Level02 = "Level02";
		/// <summary>
		/// With Level01BuildIndex 3, Level02 registers at build index 4 and saves under 4 + 15 =
		/// 19. Level01 saves under 18.
		/// </summary>
		public const int Level02BuildIndex = Level01BuildIndex + 1;
		public const int Level02LevelIndex = Level02BuildIndex + 15;

		/// <summary>
		/// Both scenes use one builder. The only difference between them is the secondSeason flag
		/// passed to BuildLevel.
		/// </summary>
		static partial void RegisterLevels()
		{
			Engine.RegisterScene(Level01, Level01BuildIndex, () => BuildLevel(false));
			Engine.RegisterScene(Level02, Level02BuildIndex, () => BuildLevel(true));
		}

		/// <summary>
		/// Resources.Load looks only inside Resources folders and returns null when nothing
		/// matches. A misspelt path leaves the receiving field null instead of failing here.
		/// </summary>
		static TextAsset Data(string path) => Resources.Load<TextAsset>(path);

		/// <summary>The house, in world units along x with the floor at y -1 (the camera shows 13.3 x 10 units, 76.8 pixels a unit):
		/// street -14..-7 | garden -7..0: gate -6.5, toolbox -4, gnome -2, door -0.8 | living room 0..7: door 0.5, curtain 2,
		/// sofa 4, rug 5.3, door 6.5 | bathroom 7..14: door 7.5, toothbrush 12. Woody enters the garden; the neighbour brushes his
		/// teeth, then sits on his sofa, and again. Items and doors have no pictures: a tap on one shows its name in the HUD.</summary>
		static void BuildLevel(bool secondSeason)
		{
			// Reads the edition, so a level started on its own counts its progress as one reached from the menu.
			Child<BuildSettings>(null, "BuildSettings");
			// Unity throws when a tag is assigned that the project's tag list does not define.
			// This tag, and every other tag set in this file, must exist there. Level scripts find
			// these objects by tag.
			Level level = NewLevel(true);
			level.tag = "Level";
			level.gameObject.AddComponent<TaskScheduler>();
			level.gameObject.AddComponent<InputManager>();
			// Zone02 is the garden, because NewZone names zones from their number and the garden
			// is number 2. Renumbering the garden means changing this string too. Both offsets
			// keep y at -1, the floor.
			level.StartZoneName = level.EntranceZoneName = "Zone02";
			level.StartLocationOffset = new Vector3(-3f, -1f, 0f);
			level.EntranceLocationOffset = new Vector3(-1.5f, -1f, 0f);

			// This relies on NewLevel having put a MusicPlayer under the level. Without one, music
			// is null and the next line throws.
			MusicPlayer music = level.GetComponentInChildren<MusicPlayer>();
			music.LevelMusicSource.loop = true;
			music.EntranceSound = Sound("Sound/Music/Entrance");
			music.Caught = Sound("Sound/Music/Caught");
			music.Failed = Sound("Sound/Music/Failed");
			music.SuccessNormal = Sound("Sound/Music/Success");
			music.SuccessPerfect = Sound("Sound/Music/SuccessPerfect");

			// The index is 18 for the first season and 19 for the second. The renderer is built
			// before the intro and the HUD because both take it to size their text.
			LevelDataGUIRenderer levelData = BuildInGameMenu(secondSeason ? Level02LevelIndex : Level01LevelIndex);
			BuildIntro(level, levelData);
			BuildExitConfirmation(level);

			// Zones: the street (where the exit door leads), the garden, the living room, the bathroom.
			ZoneController zones = Child<ZoneController>(null, "ZoneController");
			// Each zone spans 7 units centred on its x. The street at -10.5 covers -14..-7, the
			// garden -7..0, the living room 0..7 and the bathroom 7..14.
			zones.tag = "ZoneController";
			Zone street = NewZone(level, 1, -10.5f, "Z_STREET");
			street.ExitZone = true;
			street.EndString = "Z_STREET_END";
			Zone garden = NewZone(level, 2, -3.5f, "Z_GARDEN");
			Zone living = NewZone(level, 3, 3.5f, "Z_LIVING");
			Zone bath = NewZone(level, 4, 10.5f, "Z_BATH");
			// Door x values are relative to the zone centre. GardenGate is -3.5 - 3 = -6.5 and
			// StreetGate is -10.5 + 3 = -7.5. GardenDoor is -3.5 + 2.7 = -0.8 and LivingDoor is
			// 3.5 - 3 = 0.5. Only this pair is marked as exit doors.
			Link(NewDoor(garden, "GardenGate", -3f), NewDoor(street, "StreetGate", 3f), true);
			Link(NewDoor(garden, "GardenDoor", 2.7f), NewDoor(living, "LivingDoor", -3f));
			Link(NewDoor(living, "BathDoor", 3f), NewDoor(bath, "BathroomDoor", -3f));

			// Items: searching the toolbox gives a saw and marbles; the sofa is sawn, the rug gets the marbles.
			SearchItem toolbox = NewItem<SearchItem>(garden, "Toolbox", -0.5f, true);
			// The toolbox sits at -3.5 - 0.5 = -4 in world x, and the gnome at -3.5 + 1.5 = -2.
			toolbox.NameString = "I_TOOLBOX";
			// Searching gives both entries of this array. These are the saw the sofa requires and
			// the marbles the rug requires.
			toolbox.InventoryItems = new[] { new Inventory { Type = InventoryType.IT_Saw, NameString = "V_SAW" }, new Inventory { Type = InventoryType.IT_Marbles, NameString = "V_MARBLES" } };
			InspectItem gnome = NewItem<InspectItem>(garden, "Gnome", 1.5f, true);
			gnome.NameString = "I_GNOME";
			gnome.DescriptionString = "I_GNOME_DESC";
			// The curtain is at 3.5 - 1.5 = 2, the sofa at 4 and the rug at 5.3.
			HideItem curtain = NewItem<HideItem>(living, "Curtain", -1.5f, true);
			curtain.HideString = "I_CURTAIN";
			curtain.LeaveAnimation = AnimationState.Hide_Out;
			TrickItem sofa = NewItem<TrickItem>(living, "Sofa", 0.5f, true);
			sofa.NameString = "I_SOFA";
			sofa.NameTrickedString = "I_SOFA_SAWN";
			sofa.DescriptionString = "I_SOFA_DESC";
			sofa.RequiredInventory = InventoryType.IT_Saw;
			// Woody's SawSofa animation has 20 frames at 10 frames a second, which is 2 seconds.
			// That matches the sawing bar's Duration below.
			sofa.Animation = AnimationState.SawSofa;
			sofa.TrickScore = 45;
			sofa.BubbleIconPath = "sofa";
			// The neighbour's normal use of the sofa is down, loop and up. Once the sofa is sawn,
			// the sequence is down and then SitFall.
			sofa.RottweilerUseAnimation = new[] { AnimationState.SitDown, AnimationState.SitLoop, AnimationState.SitUp };
			sofa.RottweilerUseTrickedAnimation = new[] { AnimationState.SitDown, AnimationState.SitFall };
			// The bar is a child of the sofa, 2 units above it, and starts inactive. The sofa
			// keeps it as TrickProgressBar, and Woody's TrickProgressBarBehavior is given the same
			// sofa in BuildWoody.
			ProgressBarTrick sawing = Child<ProgressBarTrick>(sofa, "SawProgress");
			sawing.transform.localPosition = new Vector3(0f, 2f, 0f);
			sawing.ProgressBarEmpty = Art("Textures/GUI/ingame2/progress_empty");
			sawing.ProgressBarFull = Art("Textures/GUI/ingame2/progress_full");
			sawing.DeltaProgressRect = new Rect(-50, 0, 100, 16);
			sawing.Duration = 2f;
			sawing.gameObject.SetActive(false);
			sofa.TrickProgressBar = sawing.gameObject;
			// The rug is a floor item that is noticed when the neighbour walks near it, and it
			// makes him slip. The slip sequence chosen depends on the side, left or right.
			TrickItem rug = NewItem<TrickItem>(living, "Rug", 1.8f, true);
			rug.NameString = "I_RUG";
			rug.NameTrickedString = "I_RUG_MARBLES";
			rug.RequiredInventory = InventoryType.IT_Marbles;
			rug.TrickScore = 45;
			rug.IsFloor = true;
			rug.NoticeWhenWalkNearby = true;
			rug.CauseSlip = true;
			rug.SurpriseSequenceLeft = new[] { AnimationState.SlipLeft };
			rug.SurpriseSequenceRight = new[] { AnimationState.SlipRight };
			// With clickable false the toothbrush gets no collider, so the player cannot tap it.
			// It serves only as the first stop of the neighbour's routine, at 10.5 + 1.5 = 12.
			Item toothbrush = NewItem<Item>(bath, "Toothbrush", 1.5f, false);
			toothbrush.BubbleIconPath = "toothbrush";
			toothbrush.RottweilerUseAnimation = new[] { AnimationState.BrushTeeth };

			// The order matters here. Items come first because BuildWoody needs the sofa. The
			// neighbour comes next because he needs Woody, the toothbrush and the sofa. Woody.Rott
			// is set last, closing the reference in both directions.
			Woody woody = BuildWoody(garden, sofa);
			woody.NFH2Path = secondSeason;
			Rottweiler neighbour = BuildNeighbour(bath, woody, toothbrush, sofa);
			woody.Rott = neighbour;

			GameInfo game = Child<GameInfo>(null, "GameInfo");
			game.Woody = woody;
			game.Rottweiler = neighbour;
			// The two tricks are the sofa and the rug. Keep this count in step if trick items are
			// added or removed.
			game.TotalTricksCount = 2;
			game.WinningTricksCount = 1;
			game.TimeMinutes = 2;

			Camera camera = Child<Camera>(null, "Camera");
			camera.tag = "MainCamera";
			// The camera stands at z -10, looking towards z 0. NewItem puts items at local z -1,
			// nearer the camera than their zone.
			camera.transform.position = new Vector3(0f, 0f, -10f);
			CameraMover mover = camera.gameObject.AddComponent<CameraMover>();
			mover.Woody = woody;
			// The horizontal limits -14..14 match the street's left edge and the bathroom's right
			// edge.
			mover.MinX = -14f;
			mover.MaxX = 14f;
			mover.MinY = -5f;
			mover.MaxY = 5f;
			mover.MoveVelocity = 2f;

			MouseCursor cursor = Child<MouseCursor>(null, "MouseCursor");
			cursor.tag = "MouseCursor";
			cursor.Default = Art("Textures/GUI/cursor/default");
			cursor.DefaultHUDIcon = Art("Textures/GUI/cursor/hud");
			cursor.WalkingTexture = Art("Textures/GUI/cursor/walk");
			cursor.UseInventoryIcon = Art("Textures/GUI/cursor/use");
			cursor.CancelInventoryIcon = Art("Textures/GUI/cursor/cancel");
			// The 32 by 32 size applies to the cursor pictures set above.
			cursor.cursorSize = new Rect(0, 0, 32, 32);

			// The HUD is built last because it needs Woody and the level data renderer. Woody.HUD
			// is set inside BuildHUD.
			BuildHUD(woody, levelData);
		}

		/// <summary>A zone named ZoneNN (its number indexes the level's zone lists): 7 wide, 4 high, floor 1 below its centre.</summary>
		static Zone NewZone(Level level, int number, float x, string nameKey)
		{
			// The number is formatted with two digits, so 2 gives Zone02. That is the name
			// Level.StartZoneName refers to.
			Zone zone = Child<Zone>(null, "Zone" + number.ToString("00"));
			zone.tag = "Zone";
			zone.transform.position = new Vector3(x, 0f, 0f);
			zone.gameObject.AddComponent<BoxCollider>();
			// The level's zone lists are padded with defaults until index number exists, then only
			// the name is set. For example, the first call with number 1 on empty lists adds
			// indices 0 and 1. Index 0 is never named here because numbering starts at 1. All six
			// lists must already exist on the level.
			while (level.ZonesY.Count <= number)
			{
				level.ZonesY.Add(0f);
				level.ZonesHeightDeltas.Add(-1f);
				// The height delta of -1 puts the floor one unit below the centre. The size is 7
				// wide and 4 high. Play room is 3.2 on each side, just inside the 3.5 half-width.
				level.ZonesSizes.Add(new Vector3(7f, 4f, 1f));
				level.ZonesPlayLeft.Add(3.2f);
				level.ZonesPlayRight.Add(3.2f);
				level.ZonesNameString.Add("");
			}
			level.ZonesNameString[number] = nameKey;
			return zone;
		}

		/// <summary>An item standing on the zone's floor at x from the zone's centre, in front of the zone; a collider makes it clickable.</summary>
		static T NewItem<T>(Zone zone, string name, float x, bool clickable) where T : Item
		{
			T item = Child<T>(zone, name);
			// The position is local to the zone, and zones sit at y 0. So y -1 is the floor, and z
			// -1 brings the item forward.
			item.transform.localPosition = new Vector3(x, -1f, -1f);
			item.Zone = zone;
			if (clickable)
			{
				BoxCollider box = item.gameObject.AddComponent<BoxCollider>();
				// The centre at 0.75 with height 1.5 makes the clickable box span from the floor
				// up to 1.5 units above it.
				box.center = new Vector3(0f, 0.75f, 0f);
				box.size = new Vector3(0.8f, 1.5f, 0.2f);
			}
			return item;
		}

		static Door NewDoor(Zone zone, string name, float x)
		{
			Door door = NewItem<Door>(zone, name, x, true);
			door.WoodyEnterAnimation = ItemAnimationState.WoodyDoorBackEnter;
			door.WoodyLeaveAnimation = ItemAnimationState.WoodyDoorBackLeave;
			door.RottweilerEnterAnimation = ItemAnimationState.RottweilerDoorBackEnter;
			door.RottweilerLeaveAnimation = ItemAnimationState.RottweilerDoorBackLeave;
			door.ExitAnimation = AnimationState.Stand_Down;
			// Woody steps out of a door a little into the room.
			door.DeltaExitLocation = new Vector3(x < 0 ? 0.5f : -0.5f, 0f, 0f);
			return door;
		}

		static void Link(Door a, Door b, bool exitDoor = false)
		{
			a.LinkTo = b;
			b.LinkTo = a;
			// Both ends get the same flag. It defaults to false, so only links passing true are
			// exit doors.
			a.ExitDoor = b.ExitDoor = exitDoor;
		}

		static Woody BuildWoody(Zone start, TrickItem sawnItem)
		{
			Woody woody = Child<Woody>(null, "Woody");
			woody.tag = "Player";
			woody.Zone = start;
			// Walking and running forces are equal, and door forces are equal too. Running
			// therefore pushes no harder than walking here.
			woody.ForceMagnitude = woody.RunningForceMagnitude = 1.6f;
			woody.DoorForceMagnitude = woody.RunningDoorForceMagnitude = 1f;
			woody.ItemUseHeightThreshold = woody.ZoneLevelThreshold = 0.1f;
			woody.IdleAnimations = new[] { AnimationState.IdleKnock };
			woody.UseString = "G_USE";
			woody.WithString = "G_WITH";
			woody.LookAtString = "G_LOOK";
			woody.ExamineString = "G_EXAMINE";
			woody.HideString = "G_HIDE";
			woody.EndString = "G_END";
			woody.ExitConfirmMessage = "G_EXIT_CONFIRM";
			woody.InvManager = Child<InventoryManager>(woody, "Inventory");
			// The sawn item's progress bar shows while Woody saws.
			TrickProgressBarBehavior sawing = woody.gameObject.AddComponent<TrickProgressBarBehavior>();
			sawing.Item = sawnItem;
			woody.Behavior = sawing;
			// Stand loops have 1 frame and walk and run loops have 8. TrickLaugh passes 0 frames
			// and a pattern file, so its frame order comes from Levels/Patterns/woody_tricklaugh.
			woody.AnimController = Animations(woody, "woody",
				Loop("woody", AnimationState.Stand_Down, 1), Loop("woody", AnimationState.Stand_Left, 1), Loop("woody", AnimationState.Stand_Right, 1), Loop("woody", AnimationState.Stand_Up, 1),
				Loop("woody", AnimationState.Walk_Down, 8), Loop("woody", AnimationState.Walk_Left, 8), Loop("woody", AnimationState.Walk_Right, 8), Loop("woody", AnimationState.Walk_Up, 8),
				Loop("woody", AnimationState.Run_Down, 8), Loop("woody", AnimationState.Run_Left, 8), Loop("woody", AnimationState.Run_Right, 8), Loop("woody", AnimationState.Run_Up, 8),
				Once("woody", AnimationState.Hello, 4, true), Once("woody", AnimationState.Entrance, 4), Once("woody", AnimationState.IdleKnock, 6),
				Once("woody", AnimationState.TakeInventory, 5), Once("woody", AnimationState.WhatsUp, 4), Once("woody", AnimationState.NoNo, 4),
				Once("woody", AnimationState.SawSofa, 20), Once("woody", AnimationState.MakeTrick, 8), Once("woody", AnimationState.TrickLaugh, 0, false, "woody_tricklaugh"),
				Once("woody", AnimationState.Hide_In, 4, true), Once("woody", AnimationState.Hide_Out, 4, true),
				Once("woody", AnimationState.FearLeft, 6), Once("woody", AnimationState.FearRight, 6),
				Once("woody", AnimationState.WinGame, 10, true), Once("woody", AnimationState.LoseGame, 10, true));
			return woody;
		}

		static Rottweiler BuildNeighbour(Zone start, Woody woody, params Item[] routine)
		{
			// The routine must hold at least one item, because routine[0] is read below. An empty
			// call throws.
			Rottweiler neighbour = Child<Rottweiler>(null, "Neighbour");
			neighbour.tag = "Rottweiler";
			neighbour.Zone = start;
			// The neighbour starts at the first routine item's world x, which is 12 for the
			// toothbrush, on the floor at y -1.
			neighbour.transform.position = new Vector3(routine[0].transform.position.x, -1f, 0f);
			neighbour.Woody = woody;
			neighbour.Speed = 1f;
			neighbour.ForceMagnitude = 1.5f;
			neighbour.RunningForceMagnitude = 2.5f;
			neighbour.DoorForceMagnitude = neighbour.RunningDoorForceMagnitude = 1f;
			neighbour.ItemUseHeightThreshold = neighbour.ZoneLevelThreshold = 0.1f;
			neighbour.NoticeWhenNearTrickedDistance = 0.1f;
			neighbour.MediumLaughs = new[] { Sound("Sound/Audience/laugh_medium1"), Sound("Sound/Audience/laugh_medium2"), Sound("Sound/Audience/laugh_medium3") };
			neighbour.BigLaughs = new[] { Sound("Sound/Audience/laugh_big1"), Sound("Sound/Audience/laugh_big2"), Sound("Sound/Audience/laugh_big3") };
			neighbour.HitWoodyAction.Sequence1 = new[] { AnimationState.PunchWoody };
			neighbour.HitWoodyAction.Sequence2 = new[] { AnimationState.WhirlWoody };
			neighbour.HitWoodyAction.Sequence3 = new[] { AnimationState.ShakeWoody };
			neighbour.HitWoodyAction.Sequence4 = new[] { AnimationState.StompWoody };
			neighbour.HitWoodyAction.MaximumPawnDistanceToAction = 0.1f;
			ActionManager actions = Child<ActionManager>(neighbour, "Routine");
			actions.Owner = neighbour;
			// There is one use action per routine item, in the order passed: toothbrush, then
			// sofa. None of them unlocks doors or items.
			actions.Actions = new RoutineActionUse[routine.Length];
			for (int i = 0; i < routine.Length; i++)
				actions.Actions[i] = new RoutineActionUse { Item = routine[i], DoorsToUnlock = new Door[0], ItemsToUnlock = new Item[0], ItemsToUnlockWhenTricked = new Item[0] };
			neighbour.ActionManager = actions;
			// BrushTeeth has 150 frames, which is 15 seconds at 10 frames a second. Its sheet is
			// (150 + 7) / 8 = 19 rows and 3420 pixels high. SitLoop blocks for 3 seconds.
			neighbour.AnimController = Animations(neighbour, "neighbor",
				Loop("neighbor", AnimationState.Stand_Down, 1), Loop("neighbor", AnimationState.Stand_Left, 1), Loop("neighbor", AnimationState.Stand_Right, 1), Loop("neighbor", AnimationState.Stand_Up, 1),
				Loop("neighbor", AnimationState.Walk_Down, 8), Loop("neighbor", AnimationState.Walk_Left, 8), Loop("neighbor", AnimationState.Walk_Right, 8), Loop("neighbor", AnimationState.Walk_Up, 8),
				Loop("neighbor", AnimationState.Run_Down, 8), Loop("neighbor", AnimationState.Run_Left, 8), Loop("neighbor", AnimationState.Run_Right, 8), Loop("neighbor", AnimationState.Run_Up, 8),
				Once("neighbor", AnimationState.BrushTeeth, 150, true),
				Once("neighbor", AnimationState.SitDown, 4), Once("neighbor", AnimationState.SitLoop, 30, true), Once("neighbor", AnimationState.SitUp, 4), Once("neighbor", AnimationState.SitFall, 8),
				Once("neighbor", AnimationState.SlipLeft, 8), Once("neighbor", AnimationState.SlipRight, 8),
				Once("neighbor", AnimationState.AngryEasyUp, 0, false, "neighbor_angryeasyup"), Once("neighbor", AnimationState.AngryEasyDown, 8), Once("neighbor", AnimationState.AngryHard, 10),
				Once("neighbor", AnimationState.FixMid, 10), Once("neighbor", AnimationState.FindLeftFar, 6), Once("neighbor", AnimationState.FindRightFar, 6),
				Once("neighbor", AnimationState.PunchWoody, 10), Once("neighbor", AnimationState.WhirlWoody, 10), Once("neighbor", AnimationState.ShakeWoody, 10), Once("neighbor", AnimationState.StompWoody, 10));
			return neighbour;
		}

		/// <summary>A character's sprite-sheet animations under Animations/NAME/, drawn with the feet at the character's position.</summary>
		static PawnAnimationController Animations(Pawn pawn, string who, params PawnAnimationInstance[] animations)
		{
			PawnAnimationController controller = Child<PawnAnimationController>(pawn, "Animations");
			// For who = woody this gives Animations/woody/. Each instance's TextureFileName is
			// appended to it.
			controller.BaseAnimationPath = "Animations/" + who + "/";
			// The offset is half of the 120-pixel frame width and the whole 180-pixel frame
			// height, which puts the feet at the pawn's position.
			controller.DeltaLocation = new Vector2(-60f, -180f);
			// Woody draws at his own depth. Every other pawn uses the Rottweiler depth.
			controller.AnimationGUIDepth = pawn is Woody ? GUIDepth.Woody : GUIDepth.Rottweiler;
			controller.Animations = animations;
			return controller;
		}

		/// <summary>
		/// A loop is the same as Once with the Looping type, no blocking and no pattern.
		/// </summary>
		static PawnAnimationInstance Loop(string who, AnimationState name, int frames) => Once(who, name, frames, false, null, AnimationType.Looping);

		/// <summary>One animation at 10 frames a second on a sheet of 120x180 frames, 8 a row; a pattern file gives the frame order and sounds instead.</summary>
		static PawnAnimationInstance Once(string who, AnimationState name, int frames, bool blocking = false, string pattern = null, AnimationType type = AnimationType.Single)
		{
			// Rows round up: 20 frames gives (20 + 7) / 8 = 3 rows, 960 by 540 pixels. A single
			// frame gives 1 row. The name is lowercased with the invariant culture, so SawSofa
			// becomes woody_sawsofa on every system locale.
			var animation = new PawnAnimationInstance
			{
				Name = name, Type = type, Blocking = blocking, TextureFileName = who + "_" + name.ToString().ToLowerInvariant(),
				FrameRate = 10f, StartFrame = 0, EndFrame = frames - 1, SheetColumns = 8, SheetRows = (frames + 7) / 8,
				OriginalWidth = 8 * 120f, OriginalHeight = (frames + 7) / 8 * 180f, Sounds = new AnimationSound[0], Pattern = new int[0]
			};
			// With 0 frames, EndFrame is -1 and there are 0 rows. A pattern resets the sheet to
			// one 180-pixel row and reads the order from the text asset.
			if (pattern != null)
			{
				animation.SheetRows = 1;
				animation.OriginalHeight = 180f;
				animation.UsePattern = true;
				animation.PatternFile = Data("Levels/Patterns/" + pattern);
			}
			return animation;
		}

		static void BuildHUD(Woody woody, LevelDataGUIRenderer levelData)
		{
			HUD hud = Child<HUD>(null, "HUD");
			woody.HUD = hud;
			hud.AdjustTextSize = levelData;
			// Face lists are loaded from text assets. The Frames calls below pick entries from
			// them by index.
			hud.WoodyFileNames = Data("Levels/HUD/WoodyFaces");
			hud.RottweilerFileNames = Data("Levels/HUD/NeighborFaces");
			hud.MotherFileNames = Data("Levels/HUD/MotherFaces");
			hud.WhistleFileNames = Data("Levels/HUD/Whistle");
			// Each listed index shows for 0.2 seconds, so Frames(1, 2, 1, 2) lasts 0.8 seconds.
			hud.WoodyIdleAnim = Frames(0);
			hud.WoodyLaughAnim = Frames(1, 2, 1, 2);
			hud.RottweilerIdleAnim = Frames(0);
			hud.RottweilerAngry1Anim = Frames(1, 0, 1);
			hud.RottweilerAngry2Anim = Frames(2, 1, 2);
			hud.RottweilerAngry3Anim = Frames(3, 2, 3);
			hud.RottweilerBlindAnim = Frames(4);
			hud.RottweilerSleepAnim = Frames(5);
			hud.MotherIdleAnim = hud.MotherBlindAnim = hud.MotherAngryAnim = hud.MotherSleepAnim = Frames(0);
			hud.WhistleAnim = Frames(0, 1, 0, 1);
			hud.TrickAnim = Frames(0, 1, 2);
			hud.StatueAnim = Frames(0, 1);
			hud.CompleteEpisodeAnim = Frames(0);

			hud.MainBackground = Art("Textures/GUI/ingame2/hud_background");
			// The rects here work on an 800 by 600 layout. The main band covers y 500..600, and
			// the two side panels rise 20 pixels above it.
			hud.MainBackgroundRect = new Rect(0, 500, 800, 100);
			hud.RottweilerOnlyBackground = Art("Textures/GUI/ingame2/hud_neighbor");
			hud.RottweilerOnlyBackgroundRect = new Rect(680, 480, 120, 120);
			hud.WoodyMobileBackground = Art("Textures/GUI/ingame2/hud_woody");
			hud.WoodyMobileBackgroundRect = new Rect(0, 480, 120, 120);
			hud.WoodyFaceRect = new Rect(10, 500, 90, 90);
			hud.RottweilerFaceRect = new Rect(700, 500, 90, 90);
			hud.RottweilerThinkBubble = Art("Textures/GUI/ingame2/think_bubble");
			hud.RottweilerThinkBubbleRect = new Rect(600, 470, 90, 60);
			hud.RottweilerThinkBubbleIconRect = new Rect(620, 480, 50, 40);
			hud.PowerButtons = Buttons("power");
			hud.PowerRect = new Rect(740, 10, 50, 50);
			hud.CompleteEpisodeButtons = Buttons("complete");
			hud.CompleteRect = new Rect(680, 10, 50, 50);
			hud.SneakButtons = Buttons("sneak");
			hud.SneakRect = new Rect(10, 420, 60, 60);
			hud.InventoryRects = new Rect[5];
			// The five slots start at x 170, 250, 330, 410 and 490, each 70 wide. The last one
			// ends at 560, between the previous arrow (120..160) and the next arrow (580..620).
			for (int i = 0; i < hud.InventoryRects.Length; i++) hud.InventoryRects[i] = new Rect(170 + 80 * i, 515, 70, 70);
			hud.InventoryPrevious = Buttons("inventory_previous");
			hud.InventoryPreviousRect = new Rect(120, 530, 40, 40);
			hud.InventoryNext = Buttons("inventory_next");
			hud.InventoryNextRect = new Rect(580, 530, 40, 40);
			hud.AngryMeterEmpty = Art("Textures/GUI/ingame2/angry_empty");
			// The empty and full meter share one rect, so the full picture draws over the empty
			// one in the same 200-pixel column.
			hud.AngryMeterEmptyRect = new Rect(770, 80, 20, 200);
			hud.AngryMeterFull = Art("Textures/GUI/ingame2/angry_full");
			hud.AngryMeterFullRect = new Rect(770, 80, 20, 200);
			hud.WhistleRect = new Rect(760, 290, 40, 40);
			hud.TrickEmpty = Art("Textures/GUI/ingame2/trick_empty");
			hud.TrickFull = Art("Textures/GUI/ingame2/trick_full");
			hud.TrickDoneAnimation = new[] { Art("Textures/GUI/ingame2/trick_done1"), Art("Textures/GUI/ingame2/trick_done2"), Art("Textures/GUI/ingame2/trick_done3") };
			hud.TrickRect = new Rect(10, 0, 30, 30);
			hud.TrickDoneAdjustRect = new Rect(0, 0, 30, 30);
			hud.Statue = new[] { Art("Textures/GUI/ingame2/statue_empty"), Art("Textures/GUI/ingame2/statue_full") };
			hud.StatueRect = new Rect(10, 0, 30, 40);
			hud.AngryCountRect = new Rect(50, 0, 60, 30);
			hud.TimeRect = new Rect(360, 10, 80, 30);
			// The shadow rect is the time rect moved 2 pixels right and down.
			hud.TimeShadowRect = new Rect(362, 12, 80, 30);
			hud.TooltipRect = new Rect(200, 460, 400, 30);
			hud.TextBubbleTexture = Art("Textures/GUI/ingame2/text_bubble");
			hud.TextBubbleRect = new Rect(0, 0, 220, 80);
			hud.LongTextBubbleTexture = Art("Textures/GUI/ingame2/text_bubble_long");
			hud.LongTextBubbleRect = new Rect(0, 0, 300, 120);
			hud.OriginalScoreboard = Art("Textures/GUI/ingame2/scoreboard");
			hud.OriginalScoreRect = new Rect(200, 100, 400, 300);
			hud.RatingRatioRect = new Rect(250, 130, 300, 40);
			hud.TrickRatioRect = new Rect(250, 190, 300, 60);
			hud.ViewerRatingRect = new Rect(250, 260, 300, 60);
			hud.ScoreButton = Art("Textures/GUI/ingame2/score_button");
			hud.ScoreButtonHover = Art("Textures/GUI/ingame2/score_button_hover");
			// The restart button and its message share a rect, and so do OK and its message. The
			// two sit side by side at y 330.
			hud.RestartButtonRect = hud.RestartMessageRect = new Rect(230, 330, 150, 50);
			hud.OkButtonRect = hud.OkMessageRect = new Rect(420, 330, 150, 50);
		}

		static HUDAnimation Frames(params int[] indices)
		{
			// Every index gets one time, so Indices and Times keep the same length. Calling it
			// with no indices gives two empty lists.
			var times = new List<float>();
			foreach (int i in indices) times.Add(0.2f);
			return new HUDAnimation { Indices = new List<int>(indices), Times = times };
		}

		/// <summary>A button's pictures: normal, hover (or on), pressed.</summary>
		static Texture[] Buttons(string name) => new[] { Art("Textures/GUI/ingame2/" + name + "_hover"), Art("Textures/GUI/ingame2/" + name + "_normal"), Art("Textures/GUI/ingame2/" + name + "_pressed") };

		/// <summary>The in-game menu: resume, restart and quit (with confirmation) over the level's data; returns the data renderer, which also sizes the HUD's and the intro's text.</summary>
		static LevelDataGUIRenderer BuildInGameMenu(int levelIndex)
		{
			InGameMenu menu = Child<InGameMenu>(null, "InGameMenu");
			menu.tag = "InGameMenu";
			LevelDataGUIRenderer data = Child<LevelDataGUIRenderer>(menu, "LevelData");
			// For level index 18 the delta is -18, and the single image path ends in level18.
			data.LevelDelta = -levelIndex;
			data.LevelImages = new[] { Art("Textures/LevelImages/level" + levelIndex) };
			data.LevelImageRect = new Rect(560, 120, 380, 240);
			data.TitleRect = new Rect(560, 60, 400, 50);
			data.BriefingRect = new Rect(560, 380, 400, 160);
			data.TricksPlayed = "T_TRICKS_VALUE";
			data.TricksPlayedRect = new Rect(560, 560, 200, 30);
			data.Duration = "T_DURATION_VALUE";
			data.DurationRect = new Rect(560, 600, 200, 30);
			data.StartTrickRect = new Rect(560, 640, 24, 24);
			data.EmptyTrickTexture = Art("Textures/GUI/ingame2/menu_trick_empty");
			data.TrickTexture = Art("Textures/GUI/ingame2/menu_trick_done");

			// The buttons hang under a plain object that the menu keeps as MenuObject, not under
			// the menu itself.
			GameObject window = new GameObject("Menu");
			window.transform.parent = menu.transform;
			menu.MenuObject = window;
			// Rows 0, 1 and 2 place the buttons at y 150, 220 and 290. Each is 50 high, leaving
			// 20-pixel gaps.
			MenuButton(window, "Resume", "M_RESUME", 0).DisableInGameMenu = true;
			MenuButton(window, "Restart", "M_RESTART", 1).LevelToStart = "samesame";
			ControlButton quit = MenuButton(window, "Quit", "M_QUIT", 2);
			quit.LevelToStart = Entry;
			// Quit alone asks for confirmation before loading Entry, showing the M_QUIT_CONFIRM
			// text.
			quit.RequireConfirmation = true;
			quit.ConfirmString = "M_QUIT_CONFIRM";
			return data;
		}

		static ControlButton MenuButton(GameObject window, string name, string text, int row)
		{
			ControlButton button = Child<ControlButton>(window.transform, name);
			button.Textures = new[] { Art("Textures/GUI/ingame2/menu_button"), Art("Textures/GUI/ingame2/menu_button_hover"), Art("Textures/GUI/ingame2/menu_button_pressed") };
			// The text rect equals the screen rect, so the label is laid over the whole button.
			button.ScreenRect = button.TextRect = new Rect(60, 150 + 70 * row, 250, 50);
			button.TextString = text;
			return button;
		}

		static void BuildIntro(Level level, LevelDataGUIRenderer levelData)
		{
			IntroAnimation intro = Child<IntroAnimation>(level, "Intro");
			intro.AdjustTextSize = levelData;
			intro.Background = Art("Textures/Intro/background");
			intro.BackgroundRect = new Rect(0, 0, 800, 600);
			intro.CompanyLogo = Art("Textures/Intro/company_logo");
			intro.CompanyRect = new Rect(250, 200, 300, 200);
			intro.GameLogo = Art("Textures/Intro/game_logo");
			// The game logo and the episode line start at x -300 with width 300, just off the left
			// edge. The title starts at x 800, just off the right edge of the 800-wide background.
			intro.GameRect = new Rect(-300, 100, 300, 200);
			intro.GameInMax = 0.3125f;
			intro.TitleRect = new Rect(800, 330, 300, 40);
			intro.EpisodeRect = new Rect(-300, 380, 300, 40);
			intro.CompanyStaticTime = 1f;
			intro.CompanyOutGameInTime = 1f;
			intro.GameTime = 0.5f;
			intro.GameEpisodeInTime = 1f;
			intro.GameEpisodeTime = 1.5f;
			intro.GameEpisodeOutTime = 0.5f;
			intro.GameOutTime = 0.5f;
			// Speeds are in layout pixels. At 800, the 300-wide logo crosses its own width in
			// under half a second.
			intro.CompanyOutSpeed = intro.GameOutSpeed = 800f;
			intro.GameInSpeed = 800f;
			intro.TitleInSpeed = intro.EpisodeInSpeed = intro.TitleOutSpeed = intro.EpisodeOutSpeed = 1000f;
		}

		static void BuildExitConfirmation(Level level)
		{
			ExitConfirmation exit = Child<ExitConfirmation>(level, "ExitConfirmation");
			exit.ExitConfirm = Art("Textures/GUI/exit/confirm");
			exit.ExitConfirmOkOnly = Art("Textures/GUI/exit/confirm_ok");
			// The 400 by 300 box at (200, 150) is centred on the 800 by 600 layout. The message,
			// buttons and director face all sit inside it.
			exit.ExitConfirmRect = new Rect(200, 150, 400, 300);
			exit.ExitConfirmMessageRect = new Rect(230, 200, 340, 120);
			exit.ExitNoButton = Art("Textures/GUI/exit/exit_no");
			exit.ExitNoButtonHover = Art("Textures/GUI/exit/exit_no_hover");
			exit.ExitNoButtonRect = new Rect(230, 360, 150, 60);
			exit.ExitYes = Art("Textures/GUI/exit/exit_yes");
			exit.ExitYesHover = Art("Textures/GUI/exit/exit_yes_hover");
			exit.ExitYesButtonRect = new Rect(420, 360, 150, 60);
			// The director is a child of the confirmation and cycles through the three faces
			// given, drawn in the box's top-left corner.
			DirectorAnimation director = Child<DirectorAnimation>(exit, "Director");
			director.DirectorFaces = new[] { Art("Textures/GUI/exit/director1"), Art("Textures/GUI/exit/director2"), Art("Textures/GUI/exit/director3") };
			director.DirectorRect = new Rect(220, 160, 80, 80);
		}
	}
}
