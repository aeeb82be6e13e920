// The other characters and scripted parts of a level, each in a level of the example that holds it, wired
// as the game's inspector fields and tags name them: the mother (Level03), the alerter, the dexterity game
// and the forced trick camera (Level04), the tutorial with its script and cameras, Olga and the kid, and the
// second season's tutorial cameras (extra scenes from build index 20 on). Each starts from the house of
// Levels.cs and adds its part.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>The house with the neighbour's mother: she sleeps in her armchair in the living room and
		/// catches Woody there while awake; the neighbour waits at his water pistol until she sleeps.</summary>
		public const string Level03 = "Level03";
		public const int Level03BuildIndex = 5;
		public const int Level03LevelIndex = Level03BuildIndex + 15;
		/// <summary>The house with the neighbour's dog, which barks when it sees Woody in the living room and calls the
		/// neighbour; the toolbox is taken only by a steady hand (the dexterity game); every prank is shown by the trick camera.</summary>
		public const string Level04 = "Level04";
		public const int Level04BuildIndex = 6;
		public const int Level04LevelIndex = Level04BuildIndex + 15;
		/// <summary>The tutorial: its script steps Woody through the house with hints and markers and wins when done; its
		/// camera follows the neighbour to the smeared portrait and onto the marbles.</summary>
		public const string Tutorial = "Tutorial";
		public const int TutorialBuildIndex = 20;
		/// <summary>The dog tutorial: the dog barks when Woody walks by and the neighbour comes (its camera follows him), then
		/// Woody sneaks past the sleeping dog to spill the marbles.</summary>
		public const string DogTutorial = "DogTutorial";
		public const int DogTutorialBuildIndex = 21;
		/// <summary>The house with the neighbour's sister Olga and his kid: Olga showers (her bra lies out meanwhile) and sleeps on
		/// her towel over the toy submarine until the kid cries, which he does when his father goes for the rake.</summary>
		public const string OlgaLevel = "OlgaLevel";
		public const int OlgaLevelBuildIndex = 22;
		/// <summary>The second season's deck-chair tutorial: the camera shows the neighbour's round while Woody waits in the garden,
		/// then the mother wakes and throws a pillow, calls her son to his pinned pillows and falls asleep again.</summary>
		public const string DeckTutorial = "DeckTutorial";
		public const int DeckTutorialBuildIndex = 23;
		/// <summary>The second season's first tutorial: Woody pranks the puddle, the buffet and the deck rail in the garden step by
		/// step while the camera shows the neighbour's rounds and the doors open and close as its sequence says.</summary>
		public const string ShipTutorial = "ShipTutorial";
		public const int ShipTutorialBuildIndex = 24;

		static partial void RegisterCharacterLevels()
		{
			Engine.RegisterScene(Level03, Level03BuildIndex, BuildMotherLevel);
			Engine.RegisterScene(Level04, Level04BuildIndex, BuildAlarmLevel);
			Engine.RegisterScene(Tutorial, TutorialBuildIndex, BuildTutorial);
			Engine.RegisterScene(DogTutorial, DogTutorialBuildIndex, BuildDogTutorial);
			Engine.RegisterScene(OlgaLevel, OlgaLevelBuildIndex, BuildOlgaLevel);
			Engine.RegisterScene(DeckTutorial, DeckTutorialBuildIndex, BuildDeckTutorial);
			Engine.RegisterScene(ShipTutorial, ShipTutorialBuildIndex, BuildShipTutorial);
		}

		static T Existing<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

		/// <summary>Sets a field as the inspector does, a private [SerializeField] one too.</summary>
		static void InspectorSet(object target, string field, object value) =>
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

		/// <summary>The house of Levels.cs (played the second season's way or the first's), shown in the in-game menu as the level it is.</summary>
		static GameInfo HouseFor(int levelIndex, bool secondSeason)
		{
			BuildLevel(secondSeason);
			LevelDataGUIRenderer data = Existing<LevelDataGUIRenderer>("LevelData");
			data.LevelDelta = -levelIndex;
			data.LevelImages = new[] { Art("Textures/LevelImages/level" + levelIndex) };
			return Existing<GameInfo>("GameInfo");
		}

		static void BuildMotherLevel()
		{
			GameInfo game = HouseFor(Level03LevelIndex, true);
			Zone living = Existing<Zone>("Zone03");
			Rottweiler neighbour = game.Rottweiler;

			// The neighbour's water pistol: he waits by it (WaitWatch, until his mother sits down) and plays; loaded with
			// the paint pellets from the toolbox he fires it at his mother.
			TrickItem pistol = NewItem<TrickItem>(living, "WaterPistol", -0.5f, true);
			pistol.NameString = "I_PISTOL";
			pistol.NameTrickedString = "I_PISTOL_LOADED";
			pistol.DescriptionString = "I_PISTOL_DESC";
			pistol.RequiredInventory = InventoryType.IT_Munition;
			pistol.Animation = AnimationState.MakeTrick;
			pistol.TrickScore = 45;
			pistol.BubbleIconPath = "pistol";
			pistol.RottweilerUseAnimation = new[] { AnimationState.WaitWatch, AnimationState.PistolPlay };
			pistol.RottweilerUseTrickedAnimation = new[] { AnimationState.PistolFire };
			SearchItem toolbox = Existing<SearchItem>("Toolbox");
			toolbox.InventoryItems = new[] { toolbox.InventoryItems[0], new Inventory { Type = InventoryType.IT_Munition, NameString = "V_PELLETS" } };
			ActionManager routine = neighbour.ActionManager;
			routine.Actions = new[] { routine.Actions[0], Use(pistol) };
			PawnAnimationController neighbourAnimations = neighbour.AnimController;
			neighbourAnimations.Animations = Joined(neighbourAnimations.Animations,
				InfiniteLoop(Once("neighbor", AnimationState.WaitWatch, 8)), Once("neighbor", AnimationState.PistolPlay, 30), Once("neighbor", AnimationState.PistolFire, 70));

			// The mother's armchair: she sits, sleeps (the progress bar counts her sleep), gets up and looks around.
			TrickItem armchair = NewItem<TrickItem>(living, "Armchair", -2.3f, false);
			armchair.BubbleIconPath = "armchair";
			// Her sequences share one shape, as the sleep behaviours index into them: 1 sleeps, 2 sleeps on (skipped while her son
			// is away from his pistol), 3 gets up.
			armchair.MotherUseAnimation = new[] { AnimationState.MotherSitPillow, AnimationState.MotherSleepLoop, AnimationState.MotherSleepPillow, AnimationState.MotherGetUpPillow, AnimationState.MotherLook };
			armchair.MotherSecondUseAnimation = new[] { AnimationState.MotherSitPillow, AnimationState.MotherSleepLoop, AnimationState.MotherSleepPillow, AnimationState.MotherGetUpPillow, AnimationState.MotherCall };
			armchair.MotherExtraUseAnimation = new[] { AnimationState.MotherSleepPillow, AnimationState.MotherSleepLoop, AnimationState.MotherSleepPillow, AnimationState.MotherGetUpPillow, AnimationState.MotherLook };
			armchair.MotherUseTrickedAnimation = new[] { AnimationState.CrashMother, AnimationState.MotherSleepLoop, AnimationState.MotherSleepPillow, AnimationState.MotherGetUpPillow, AnimationState.MotherHitNeighbor };
			ProgressBar sleep = Child<ProgressBar>(armchair, "SleepProgress");
			sleep.transform.localPosition = new Vector3(0f, 2f, 0f);
			sleep.Actor = Pawns.Mother;
			sleep.CorrespondingItem = armchair;
			sleep.AnimationSequences = new[] { new AnimationSequenceProperties(AnimationSequenceState.MotherUse, 2, 4, 8f), new AnimationSequenceProperties(AnimationSequenceState.MotherUseTricked, 2, 4, 8f) };
			sleep.ProgressBarEmpty = Art("Textures/GUI/ingame2/progress_empty");
			sleep.ProgressBarFull = Art("Textures/GUI/ingame2/progress_full");
			sleep.MotherHUDProgressFull = Art("Textures/GUI/ingame2/mother_progress");
			sleep.ProgressRect = new Rect(0, 0, 100, 16);
			sleep.DeltaProgressRect = new Rect(-50, 0, 100, 16);
			sleep.HUDProgress = sleep.gameObject.AddComponent<HUDProgressBar>();
			InspectorSet(sleep.HUDProgress, "progressBarRef", sleep);
			sleep.gameObject.SetActive(false);
			armchair.ProgressBarAnimation = true;
			armchair.ProgressBarObject = sleep.gameObject;

			Mother mother = NewMother(living, game, armchair);
			mother.transform.position = new Vector3(armchair.transform.position.x, -1f, 0f);

			// She sits: the neighbour plays at once; she wakes: he waits again. His shot knocks her out.
			MotherSleepBehaviour sleeping = mother.gameObject.AddComponent<MotherSleepBehaviour>();
			sleeping.FirstAnimation = AnimationState.MotherSitPillow;
			sleeping.LastAnimation = AnimationState.MotherGetUpPillow;
			sleeping.TargetAnimation = AnimationState.MotherSleepLoop;
			sleeping.TargetMother = mother;
			sleeping.MotherItem = armchair;
			sleeping.TargetRottweiler = neighbour;
			sleeping.TargetItem = pistol;
			MotherWakeSleepBehavior waking = mother.gameObject.AddComponent<MotherWakeSleepBehavior>();
			waking.TargetAnimation = AnimationState.MotherSleepLoop;
			waking.TargetMother = mother;
			waking.TargetRottweiler = neighbour;
			waking.TargetItem = pistol;
			waking.TargetSequenceIndex = 3;
			mother.Behavior = sleeping;
			mother.SecondaryBehaviors = new ActorBehavior[] { waking };
			RottweilerMotherBehaviour son = neighbour.gameObject.AddComponent<RottweilerMotherBehaviour>();
			son.FirstAnimTricked = AnimationState.PistolFire;
			son.TargetRottweiler = neighbour;
			son.TargetMother = mother;
			son.TargetItem = pistol;
			son.TargetItemMother = armchair;
			neighbour.Behavior = son;

			SwingingDoors();

			game.TotalTricksCount = 3;
			MotherHUDParts(game.Woody.HUD);
		}

		static void BuildAlarmLevel()
		{
			GameInfo game = HouseFor(Level04LevelIndex, true);
			Existing<Level>("Level").ForceTrickCamera = true;
			Woody woody = game.Woody;
			Rottweiler neighbour = game.Rottweiler;
			woody.AnimController.Animations = Joined(woody.AnimController.Animations,
				Loop("woody", AnimationState.GetToolDexterity, 8), Once("woody", AnimationState.DexterityFailed, 8));
			// The dog sleeps by the living room's door; it wakes when Woody walks in its sight, barks and calls the neighbour.
			NewDog(Existing<Zone>("Zone03"), game);

			// The toolbox is searched only after the steadiness game: its meter fills while the marker stays on the target.
			SearchItem toolbox = Existing<SearchItem>("Toolbox");
			toolbox.Dexterity = true;
			toolbox.DexterityAnimation = AnimationState.GetToolDexterity;
			DexterityComponent steady = toolbox.gameObject.AddComponent<DexterityComponent>();
			steady.ForegroundTexture = Art("Textures/GUI/dexterity/marker");
			steady.BackgroundTexture = Art("Textures/GUI/dexterity/target");
			steady.BackgroundTextureWrong = Art("Textures/GUI/dexterity/target_wrong");
			steady.BackgroundTextureItem = Art("Textures/GUI/dexterity/toolbox");
			steady.FieldAlarmFull = Art("Textures/GUI/dexterity/meter_full");
			steady.MouseCursor = Existing<MouseCursor>("MouseCursor");
			steady.Woody = woody;
			steady.Rottweiler = neighbour;
			steady.alerter = toolbox;
			steady.enabled = false;
			toolbox.DexterityAlert = steady;
		}

		static void BuildTutorial()
		{
			GameInfo game = HouseFor(TutorialBuildIndex + 15, false);
			Existing<Level>("Level").IsTutorial = game.IsTutorial = true;
			game.TotalTricksCount = 3;
			SwingingDoors();
			Zone living = Existing<Zone>("Zone03");
			Door gardenDoor = Existing<Door>("GardenDoor"), livingDoor = Existing<Door>("LivingDoor");
			gardenDoor.Locked = livingDoor.Locked = gardenDoor.TemporalLock = livingDoor.TemporalLock = true;
			SearchItem toolbox = Existing<SearchItem>("Toolbox");
			toolbox.InventoryItems = new[] { new Inventory { Type = InventoryType.IT_Marker, NameString = "V_MARKER" }, toolbox.InventoryItems[1] };
			TrickItem rug = Existing<TrickItem>("Rug");
			rug.Locked = true;
			HideItem curtain = Existing<HideItem>("Curtain");

			// Mum's portrait between the curtain and the sofa: smeared with the marker, it makes the neighbour furious.
			TrickItem portrait = NewItem<TrickItem>(living, "MumPortrait", -0.5f, true);
			portrait.NameString = "I_PORTRAIT";
			portrait.NameTrickedString = "I_PORTRAIT_SMEARED";
			portrait.RequiredInventory = InventoryType.IT_Marker;
			portrait.Animation = AnimationState.MakeTrick;
			portrait.TrickScore = 30;
			portrait.BubbleIconPath = "portrait";
			portrait.RottweilerUseAnimation = portrait.RottweilerUseTrickedAnimation = new[] { AnimationState.LookAround };
			portrait.Locked = true;

			// He waits in the bathroom until the script lets him go: to the portrait and back to brush his teeth, and after the
			// second hiding to the sofa, over the rug, and back to the bathroom.
			Rottweiler neighbour = game.Rottweiler;
			neighbour.AnimController.Animations = Joined(neighbour.AnimController.Animations, Once("neighbor", AnimationState.LookAround, 20));
			ActionManager routine = neighbour.ActionManager;
			Item toothbrush = routine.Actions[0].Item, sofa = routine.Actions[1].Item;
			routine.Actions = new[] { Use(portrait), Use(toothbrush), Use(sofa), Use(toothbrush) };
			routine.Actions[1].FreezeAfterCompletion = true;
			routine.Frozen = true;

			LevelScript script = NewLevelScript(game);
			script.Actions = new[]
			{
				Step("TUT_WALK", a => { a.Location = new Vector2(-2.5f, -1f); a.Threshold = 0.3f; a.DrawArrow = true; }),
				Step("TUT_SEARCH", a => { a.Item = toolbox; a.DrawSign = true; a.DoorsToUnlock = new[] { gardenDoor, livingDoor }; }),
				Step("TUT_DOOR", a => { a.Door = livingDoor; a.Location = gardenDoor.transform.position; a.DrawArrowRight = true; a.DoorsToLock = new[] { gardenDoor, livingDoor }; a.ItemsToUnlock = new Item[] { portrait }; }),
				Step("TUT_PORTRAIT", a => { a.Item = portrait; a.DrawArrow = true; }),
				Step("TUT_HIDE", a => { a.Item = curtain; a.DrawArrow = true; a.UnfreezeNeighbor = true; a.ItemsToUnlock = new Item[] { rug }; a.SmallDescription = true; }),
				Step("TUT_MARBLES", a => { a.Item = rug; a.DrawSign = true; }),
				Step("TUT_HIDE_AGAIN", a => { a.Item = curtain; a.UnfreezeNeighbor = true; a.ForceAdvanceAction = true; a.SmallDescription = true; }),
				Step("TUT_WAIT", a => { a.Zone = Existing<Zone>("Zone04"); a.SmallDescription = true; }),
			};

			TutorialScriptCamera camera = Child<TutorialScriptCamera>(null, "TutorialCamera");
			camera.MumSmeared = portrait;
			camera.Marble = rug;
			camera.CameraOverlay = Art("Textures/Tutorial/camera_overlay");
			camera.CameraOverlayRect = new Rect(0, 0, 800, 600);
			game.Woody.TutorialScriptCamera = camera;
		}

		static void BuildDogTutorial()
		{
			GameInfo game = HouseFor(DogTutorialBuildIndex + 15, false);
			Existing<Level>("Level").IsTutorial = game.IsTutorial = true;
			game.TotalTricksCount = 3;
			Rottweiler neighbour = game.Rottweiler;
			NewDog(Existing<Zone>("Zone03"), game);
			// He stands by his toothbrush until the dog calls him; hearing it he comes at once (the animal tutorial's way), goes
			// back to brush his teeth and waits by the bathroom door, facing it, until the script lets him go to his sofa.
			neighbour.AnimalTutorial = true;
			ActionManager routine = neighbour.ActionManager;
			Item toothbrush = routine.Actions[0].Item, sofa = routine.Actions[1].Item;
			RoutineActionUse wait = Use(null);
			wait.MoveOnly = wait.FreezeAfterCompletion = true;
			wait.MoveZone = toothbrush.Zone;
			wait.MoveLocation = new Vector3(9f, -1f, 0f);
			wait.MoveThreshold = 0.1f;
			routine.Actions = new[] { Use(toothbrush), wait, Use(sofa), Use(toothbrush) };
			routine.Frozen = true;
			// Past his entrance, a walk that ends stands him facing the way he walked (not the hello of an entrance).
			neighbour.FinishedEntrance = true;
			SearchItem toolbox = Existing<SearchItem>("Toolbox");
			toolbox.InventoryItems = new[] { toolbox.InventoryItems[1] };
			TrickItem rug = Existing<TrickItem>("Rug");
			HideItem curtain = Existing<HideItem>("Curtain");

			LevelScript script = NewLevelScript(game);
			script.Actions = new[]
			{
				Step("TUT3_DOOR", a => { a.Door = Existing<Door>("LivingDoor"); a.Location = Existing<Door>("GardenDoor").transform.position; a.DrawArrowRight = true; }),
				Step("TUT3_HIDE", a => { a.Item = curtain; a.DrawArrow = true; a.SmallDescription = true; }),
				Step("TUT3_MARBLES", a => { a.Item = rug; a.DrawSign = true; }),
				Step("TUT3_HIDE_AGAIN", a => { a.Item = curtain; a.SmallDescription = true; }),
				Step("TUT_WAIT", a => { a.Zone = Existing<Zone>("Zone04"); a.SmallDescription = true; }),
			};

			TutorialScriptCameraIntro3 camera = Child<TutorialScriptCameraIntro3>(null, "TutorialCamera");
			camera.Marble = rug;
			camera.RottActionManager = routine;
			camera.LevelScript = script;
			camera.Woody = game.Woody;
			camera.CameraOverlay = Art("Textures/Tutorial/camera_overlay");
			camera.CameraOverlayRect = new Rect(0, 0, 800, 600);
			game.Woody.TutorialScriptCamera3 = camera;
		}

		static void BuildOlgaLevel()
		{
			GameInfo game = HouseFor(OlgaLevelBuildIndex + 15, true);
			Zone garden = Existing<Zone>("Zone02"), living = Existing<Zone>("Zone03"), bath = Existing<Zone>("Zone04");
			Rottweiler neighbour = game.Rottweiler;

			// Olga's shower: she puts her bra down (it can be taken meanwhile) and takes it back.
			Item shower = NewItem<Item>(bath, "Shower", -1.5f, false);
			shower.BubbleIconPath = "shower";
			shower.OlgaUseAnimation = new[] { AnimationState.OlgaShowerEnter, AnimationState.OlgaShowerPutBra, AnimationState.OlgaShowerWater, AnimationState.OlgaShowerTakeBra, AnimationState.OlgaShowerLeave };
			SearchItem bra = NewItem<SearchItem>(bath, "Bra", -0.7f, true);
			bra.NameString = "I_BRA";
			bra.InventoryItems = new[] { new Inventory { Type = InventoryType.IT2_Bra, NameString = "V_BRA" } };
			bra.AnimController = ItemSheet(bra, "bra", 1, ItemAnimationState.N2TrickItemIdleNormal);
			bra.AnimController.Hidden = true;
			bra.GetComponent<BoxCollider>().enabled = false;
			// Her towel in the living room, over the kid's toy submarine: she lies down and sleeps until something wakes her.
			Item towel = NewItem<Item>(living, "Towel", 1f, false);
			towel.BubbleIconPath = "towel";
			towel.OlgaUseAnimation = new[] { AnimationState.TowelLaydown, AnimationState.TowelSleep, AnimationState.TowelGetUp };
			SearchItem submarine = NewItem<SearchItem>(living, "Submarine", 1.3f, true);
			submarine.NameString = "I_SUBMARINE";
			submarine.InventoryItems = new[] { new Inventory { Type = InventoryType.IT2_Rubber, NameString = "V_SUBMARINE" } };

			// No door animation is Olga's own; she passes doors as the mother does.
			foreach (Door door in Object.FindObjectsOfType<Door>())
			{
				door.OlgaEnterAnimation = ItemAnimationState.MotherDoorBackEnter;
				door.OlgaLeaveAnimation = ItemAnimationState.MotherDoorBackLeave;
			}
			Olga olga = Child<Olga>(null, "Olga");
			olga.Zone = bath;
			olga.transform.position = new Vector3(shower.transform.position.x, -1f, 0f);
			olga.Speed = 1f;
			olga.ForceMagnitude = 1.5f;
			olga.RunningForceMagnitude = 2.5f;
			olga.DoorForceMagnitude = olga.RunningDoorForceMagnitude = 1f;
			olga.ItemUseHeightThreshold = olga.ZoneLevelThreshold = 0.1f;
			ActionManager routine = Child<ActionManager>(olga, "Routine");
			routine.Owner = olga;
			routine.Actions = new[] { Use(shower), Use(towel) };
			olga.ActionManager = routine;
			olga.AnimController = Animations(olga, "olga",
				Loop("olga", AnimationState.Stand_Down, 1), Loop("olga", AnimationState.Stand_Left, 1), Loop("olga", AnimationState.Stand_Right, 1), Loop("olga", AnimationState.Stand_Up, 1),
				Loop("olga", AnimationState.Walk_Down, 8), Loop("olga", AnimationState.Walk_Left, 8), Loop("olga", AnimationState.Walk_Right, 8), Loop("olga", AnimationState.Walk_Up, 8),
				Loop("olga", AnimationState.Run_Down, 8), Loop("olga", AnimationState.Run_Left, 8), Loop("olga", AnimationState.Run_Right, 8), Loop("olga", AnimationState.Run_Up, 8),
				Once("olga", AnimationState.OlgaShowerEnter, 8), Once("olga", AnimationState.OlgaShowerPutBra, 6), Once("olga", AnimationState.OlgaShowerWater, 30),
				Once("olga", AnimationState.OlgaShowerTakeBra, 6), Once("olga", AnimationState.OlgaShowerLeave, 8),
				Once("olga", AnimationState.TowelLaydown, 8), Once("olga", AnimationState.TowelSleep, 20), Once("olga", AnimationState.TowelGetUp, 8));
			olga.AnimController.AnimationGUIDepth = GUIDepth.Rottweiler;
			OlgaBraBehavior braShown = olga.gameObject.AddComponent<OlgaBraBehavior>();
			braShown.TargetItem = bra;
			OlgaSubmarineBehavior submarineCovered = olga.gameObject.AddComponent<OlgaSubmarineBehavior>();
			submarineCovered.Submarine = submarine;
			olga.Behavior = braShown;
			olga.SecondaryBehaviors = new ActorBehavior[] { submarineCovered };
			game.Olga = olga;

			// The kid plays in the garden; when his father heads for the rake he starts crying, and his crying ends Olga's sleep.
			Kid kid = Child<Kid>(null, "Kid");
			kid.Zone = garden;
			kid.transform.position = new Vector3(-6f, -1f, 0f);
			kid.olga = olga;
			kid.DefaultAnimation = AnimationState.KidPlay;
			kid.UseCryingSequence = true;
			kid.CryingSequence = new[] { AnimationState.KidBeforeWeep, AnimationState.KidWeep, AnimationState.KidWeep };
			kid.Crying = AnimationState.KidWeep;
			kid.RemoteSequence = AnimationState.KidPlayRemote;
			kid.AnimController = Animations(kid, "kid", Loop("kid", AnimationState.KidPlay, 8), Loop("kid", AnimationState.Stand_Down, 1),
				Once("kid", AnimationState.KidBeforeWeep, 8), Once("kid", AnimationState.KidWeep, 16), Loop("kid", AnimationState.KidPlayRemote, 8));
			neighbour.kid = kid;
			Item rake = NewItem<Item>(garden, "Rake", 2f, false);
			rake.BubbleIconPath = "rake";
			rake.RottweilerUseAnimation = new[] { AnimationState.LookAround };
			neighbour.AnimController.Animations = Joined(neighbour.AnimController.Animations, Once("neighbor", AnimationState.LookAround, 20));
			ActionManager neighbourRoutine = neighbour.ActionManager;
			neighbourRoutine.Actions = new[] { neighbourRoutine.Actions[0], Use(rake), neighbourRoutine.Actions[1] };
		}

		static void BuildDeckTutorial()
		{
			GameInfo game = HouseFor(DeckTutorialBuildIndex + 15, true);
			Existing<Level>("Level").IsTutorial = game.IsTutorial = true;
			game.TotalTricksCount = 3;
			// Woody waits in the garden while the camera shows the neighbour's round; the bathroom doors are the ones the
			// tutorial locks and unlocks.
			Zone living = Existing<Zone>("Zone03"), bath = Existing<Zone>("Zone04");
			Door bathDoor = Existing<Door>("BathDoor"), bathroomDoor = Existing<Door>("BathroomDoor");
			bathDoor.TemporalLock = bathroomDoor.TemporalLock = true;
			SearchItem toolbox = Existing<SearchItem>("Toolbox");
			toolbox.InventoryItems = new[] { new Inventory { Type = InventoryType.IT_Pins, NameString = "V_PINS" } };
			HideItem curtain = Existing<HideItem>("Curtain");

			// The neighbour's round: the mirror, his sofa, the pillows on the deck chair, the mirror again, the sofa again; the
			// tutorial adds a stop in the bathroom (he waits there) as his fifth step.
			Rottweiler neighbour = game.Rottweiler;
			neighbour.AnimController.Animations = Joined(neighbour.AnimController.Animations, Once("neighbor", AnimationState.LookAround, 20));
			Item mirror = NewItem<Item>(bath, "Mirror", -1f, false);
			mirror.BubbleIconPath = "mirror";
			mirror.RottweilerUseAnimation = new[] { AnimationState.LookAround };
			TrickItem pillows = NewItem<TrickItem>(living, "Pillows", -0.6f, true);
			pillows.NameString = "I_PILLOWS";
			pillows.NameTrickedString = "I_PILLOWS_PINNED";
			pillows.RequiredInventory = InventoryType.IT_Pins;
			pillows.Animation = AnimationState.MakeTrick;
			pillows.TrickScore = 30;
			pillows.BubbleIconPath = "pillows";
			pillows.RottweilerUseAnimation = new[] { AnimationState.SitDown, AnimationState.SitUp };
			pillows.RottweilerUseTrickedAnimation = new[] { AnimationState.SitDown, AnimationState.SitFall };
			ActionManager routine = neighbour.ActionManager;
			Item sofa = routine.Actions[1].Item;
			routine.Actions = new[] { Use(mirror), Use(sofa), Use(pillows), Use(mirror), Use(sofa) };
			RoutineActionUse wait = Use(null);
			wait.MoveOnly = wait.FreezeAfterCompletion = true;
			wait.MoveZone = bath;
			wait.MoveLocation = new Vector3(9f, -1f, 0f);
			wait.MoveThreshold = 0.1f;
			routine.ActionsToAddInGame = new[] { wait };
			neighbour.FinishedEntrance = true;
			neighbour.transform.position = new Vector3(mirror.transform.position.x, -1f, 0f);

			// The mother sleeps in her deck chair in the living room (her progress bar keeps her asleep) until the tutorial wakes her.
			TrickItem throwChair = NewItem<TrickItem>(living, "DeckChairThrow", 1.3f, false);
			throwChair.BubbleIconPath = "deckchair";
			throwChair.MotherUseAnimation = new[] { AnimationState.MotherSitPillow, AnimationState.MotherSleepLoop };
			ProgressBar sleep = Child<ProgressBar>(throwChair, "SleepProgress");
			sleep.Actor = Pawns.Mother;
			sleep.CorrespondingItem = throwChair;
			sleep.AnimationSequences = new[] { new AnimationSequenceProperties(AnimationSequenceState.MotherUse, 2, 3, 8f) };
			sleep.ProgressBarEmpty = Art("Textures/GUI/ingame2/progress_empty");
			sleep.ProgressBarFull = Art("Textures/GUI/ingame2/progress_full");
			sleep.ProgressRect = sleep.DeltaProgressRect = new Rect(-50, 0, 100, 16);
			sleep.HUDProgress = sleep.gameObject.AddComponent<HUDProgressBar>();
			InspectorSet(sleep.HUDProgress, "progressBarRef", sleep);
			sleep.gameObject.SetActive(false);
			throwChair.ProgressBarAnimation = true;
			throwChair.ProgressBarObject = sleep.gameObject;
			Item flowers = NewItem<Item>(living, "Flowers", 2.6f, false);
			flowers.BubbleIconPath = "flowers";
			flowers.MotherUseAnimation = new[] { AnimationState.MotherLook };
			TrickItem deckChair = NewItem<TrickItem>(living, "DeckChair", 1f, false);
			deckChair.BubbleIconPath = "deckchair";
			deckChair.MotherUseAnimation = new[] { AnimationState.MotherSitPillow, AnimationState.MotherSleepLoop };
			deckChair.MotherSecondUseAnimation = new[] { AnimationState.MotherSleepPillow, AnimationState.MotherSleepLoop };
			Mother mother = NewMother(living, game, throwChair, flowers, flowers, deckChair);
			mother.transform.position = new Vector3(throwChair.transform.position.x, -1f, 0f);
			mother.AnimController.Animations = Joined(mother.AnimController.Animations,
				Once("mother", AnimationState.MotherHoldPillow, 10), Once("mother", AnimationState.MotherThrowPillow, 10), Once("mother", AnimationState.MotherStandDownSingle, 5));
			MotherHUDParts(game.Woody.HUD);

			LevelScript script = NewLevelScript(game);
			script.Actions = new[]
			{
				Step("TUT206_WATCH", a => { a.Location = new Vector2(-9f, -1f); a.Threshold = 0.01f; a.SmallDescription = true; }),
				Step("TUT206_SEARCH", a => { a.Item = toolbox; a.DrawSign = true; }),
				Step("TUT206_PILLOWS", a => { a.Item = pillows; a.DrawArrow = true; }),
				Step("TUT206_HIDE", a => { a.Item = curtain; a.DrawArrow = true; a.SmallDescription = true; }),
				Step("TUT206_WAIT", a => { a.Zone = Existing<Zone>("Zone01"); a.SmallDescription = true; }),
			};

			TutorialScriptCameraNFH2206 camera = Child<TutorialScriptCameraNFH2206>(null, "TutorialCamera");
			camera.woody = game.Woody;
			camera.LevelScript = script;
			camera.DeckChair = deckChair;
			camera.DeckChairThrow = throwChair;
			camera.LeftSideStair = Existing<Door>("StreetGate");
			camera.RightSideStair = Existing<Door>("GardenGate");
			camera.UpTransition = bathDoor;
			camera.DownTransition = bathroomDoor;
			camera.CameraOverlay = Art("Textures/Tutorial/camera_overlay");
			camera.CameraOverlayRect = new Rect(0, 0, 800, 600);
		}

		static void BuildShipTutorial()
		{
			GameInfo game = HouseFor(ShipTutorialBuildIndex + 15, true);
			Existing<Level>("Level").IsTutorial = game.IsTutorial = true;
			game.TotalTricksCount = 4;
			Zone garden = Existing<Zone>("Zone02"), living = Existing<Zone>("Zone03");
			// The tutorial's stairs are the bathroom doors, its up and down transitions the living room's door pair.
			foreach (string name in new[] { "GardenDoor", "LivingDoor", "BathDoor", "BathroomDoor" }) Existing<Door>(name).TemporalLock = true;
			SearchItem toolbox = Existing<SearchItem>("Toolbox");
			toolbox.InventoryItems = new[] { new Inventory { Type = InventoryType.IT_Soap, NameString = "V_SOAP" },
				new Inventory { Type = InventoryType.IT_Glue, NameString = "V_GLUE" }, new Inventory { Type = InventoryType.IT_Saw, NameString = "V_SAW" } };
			TrickItem puddle = ShipPrank(garden, "WaterPuddle", -1.5f, InventoryType.IT_Soap);
			TrickItem buffet = ShipPrank(garden, "Buffet", 0.5f, InventoryType.IT_Glue);
			TrickItem rail = ShipPrank(garden, "DeckRail", -2.3f, InventoryType.IT_Saw);

			// The neighbour goes round his living room: sofa, clock, sofa, clock, the window, sofa.
			Rottweiler neighbour = game.Rottweiler;
			neighbour.AnimController.Animations = Joined(neighbour.AnimController.Animations, Once("neighbor", AnimationState.LookAround, 20));
			neighbour.Zone = living;
			neighbour.FinishedEntrance = true;
			Item sofa = neighbour.ActionManager.Actions[1].Item;
			neighbour.transform.position = new Vector3(sofa.transform.position.x, -1f, 0f);
			Item clock = NewItem<Item>(living, "Clock", 2.6f, false), window = NewItem<Item>(living, "Window", -2.2f, false);
			clock.RottweilerUseAnimation = window.RottweilerUseAnimation = new[] { AnimationState.LookAround };
			clock.BubbleIconPath = "clock";
			window.BubbleIconPath = "window";
			neighbour.ActionManager.Actions = new[] { Use(sofa), Use(clock), Use(sofa), Use(clock), Use(window), Use(sofa) };

			LevelScript script = NewLevelScript(game);
			LevelScriptAction Watch() => Step("TUT2_WATCH", a => { a.Location = new Vector2(-13f, -1f); a.Threshold = 0.01f; a.SmallDescription = true; });
			LevelScriptAction WalkTo(float x, bool releaseNeighbour = false) => Step("TUT2_WALK", a =>
			{
				a.Location = new Vector2(x, -1f); a.Threshold = 0.2f; a.DrawArrow = true; a.SmallDescription = true;
				a.UnfreezeNeighbor = a.ForceAdvanceAction = releaseNeighbour;
			});
			LevelScriptAction Prank(TrickItem item) => Step("TUT2_PRANK", a => { a.Item = item; a.DrawSign = true; a.SmallDescription = true; });
			script.Actions = new[]
			{
				Watch(), Step("TUT2_SEARCH", a => { a.Item = toolbox; a.DrawSign = true; }), Prank(puddle), WalkTo(-2.5f), WalkTo(-4.5f),
				Watch(), WalkTo(-2.5f), Prank(buffet), WalkTo(-4.5f), WalkTo(-2.5f, true),
				Watch(), Prank(rail), WalkTo(-2.5f), WalkTo(-4.5f), WalkTo(-2.5f, true),
				Watch(), Step("TUT2_DONE", a => { a.Zone = living; a.SmallDescription = true; }),
			};

			TutorialScriptCameraNFH2 camera = Child<TutorialScriptCameraNFH2>(null, "TutorialCamera");
			camera.woody = game.Woody;
			camera.LevelScript = script;
			camera.WaterPuddle = puddle;
			camera.Buffet = buffet;
			camera.DeckRail = rail;
			camera.LeftSideStair = Existing<Door>("BathDoor");
			camera.RightSideStair = Existing<Door>("BathroomDoor");
			camera.UpTransition = Existing<Door>("GardenDoor");
			camera.DownTransition = Existing<Door>("LivingDoor");
			camera.CameraOverlay = Art("Textures/Tutorial/camera_overlay");
			camera.CameraOverlayRect = new Rect(0, 0, 800, 600);
		}

		/// <summary>One of the ship tutorial's pranks: Woody uses the inventory on it.</summary>
		static TrickItem ShipPrank(Zone zone, string name, float x, InventoryType needs)
		{
			TrickItem item = NewItem<TrickItem>(zone, name, x, true);
			item.NameString = "I_" + name.ToUpperInvariant();
			item.NameTrickedString = "I_" + name.ToUpperInvariant();
			item.RequiredInventory = needs;
			item.Animation = AnimationState.MakeTrick;
			item.TrickScore = 25;
			item.BubbleIconPath = name.ToLowerInvariant();
			item.RottweilerUseAnimation = item.RottweilerUseTrickedAnimation = new[] { AnimationState.LookAround };
			return item;
		}

		/// <summary>The tutorial's script, shown when the intro ends: hint box, director, arrow and sign markers; the level's Actions to be set.</summary>
		static LevelScript NewLevelScript(GameInfo game)
		{
			LevelScript script = Child<LevelScript>(null, "LevelScript");
			script.Arrow = new[] { Art("Textures/Tutorial/arrow1"), Art("Textures/Tutorial/arrow2") };
			script.ArrowRight = new[] { Art("Textures/Tutorial/arrow_right1"), Art("Textures/Tutorial/arrow_right2") };
			script.Sign = new[] { Art("Textures/Tutorial/sign1"), Art("Textures/Tutorial/sign2") };
			script.ArrowAnim = Frames(0, 1);
			script.ArrowRightAnim = Frames(0, 1);
			script.SignAnim = Frames(0, 1);
			script.ArrowAnim.Looping = script.ArrowRightAnim.Looping = script.SignAnim.Looping = true;
			script.MessageBackground = Art("Textures/Tutorial/message");
			script.MessageBackgroundSmall = Art("Textures/Tutorial/message_small");
			script.MessageRect = new Rect(150, 40, 500, 110);
			script.DescriptionRect = new Rect(240, 55, 390, 80);
			script.DescriptionRectSmall = new Rect(240, 55, 390, 40);
			DirectorAnimation director = Child<DirectorAnimation>(script, "Director");
			director.DirectorFaces = new[] { Art("Textures/Tutorial/director1"), Art("Textures/Tutorial/director2"), Art("Textures/Tutorial/director3") };
			director.DirectorRect = new Rect(60, 40, 90, 90);
			script.gameObject.SetActive(false);
			game.LevelScript = script;
			game.ShowTutorialTextAfterIntro = true;
			return script;
		}

		static RoutineActionUse Use(Item item) => new RoutineActionUse { Item = item, DoorsToUnlock = new Door[0], ItemsToUnlock = new Item[0], ItemsToUnlockWhenTricked = new Item[0] };

		/// <summary>A script step with its hint (the same text on mobile) and no locks unless it sets them.</summary>
		static LevelScriptAction Step(string hint, System.Action<LevelScriptAction> set)
		{
			var step = new LevelScriptAction { Description = hint, DescriptionMobile = hint, AlternateDescription = "", AlternateDescriptionMobile = "",
				DoorsToUnlock = new Door[0], ItemsToUnlock = new Item[0] };
			set(step);
			return step;
		}

		/// <summary>The house's inner doors swing as one passes (a second and a half), so passing a door takes time.</summary>
		static void SwingingDoors()
		{
			foreach (string name in new[] { "GardenDoor", "LivingDoor", "BathDoor", "BathroomDoor" })
			{
				Door door = Existing<Door>(name);
				door.AnimController = ItemSheet(door, "door", 15, ItemAnimationState.WoodyDoorBackEnter, ItemAnimationState.WoodyDoorBackLeave,
					ItemAnimationState.RottweilerDoorBackEnter, ItemAnimationState.RottweilerDoorBackLeave);
			}
		}

		/// <summary>A dog (an Alerter) lying 2 units left of the zone's middle, Woody's start when it barks at him and the neighbour's
		/// look around when he comes to it.</summary>
		static Alerter NewDog(Zone zone, GameInfo game)
		{
			game.Woody.AnimController.Animations = Joined(game.Woody.AnimController.Animations,
				Once("woody", AnimationState.FearLeftShort, 4), Once("woody", AnimationState.FearRightShort, 4));
			game.Rottweiler.AnimController.Animations = Joined(game.Rottweiler.AnimController.Animations, Once("neighbor", AnimationState.LookAround, 20));
			Alerter dog = NewItem<Alerter>(zone, "Dog", -2f, false);
			dog.NameString = "I_DOG";
			dog.BubbleIconPath = "dog";
			dog.BubbleIconMadPath = "dog_mad";
			dog.SleepSequence = new[] { ItemAnimationState.DogSleepStart, ItemAnimationState.DogSleepLoop };
			dog.AlertSequenceStart = ItemAnimationState.DogWakeUp;
			dog.AlertLeft = ItemAnimationState.DogBarkLeft;
			dog.AlertRight = ItemAnimationState.DogBarkRight;
			dog.WakeSequence = new[] { ItemAnimationState.DogSitRight };
			dog.PoorSequence = new[] { ItemAnimationState.DogPoorLeft };
			dog.PoorSequenceSkates = dog.PoorSequence;
			dog.RottweilerSurpriseAnimation = new[] { AnimationState.LookAround };
			dog.AnimController = ItemSheet(dog, "dog", 8, ItemAnimationState.DogSleepStart, ItemAnimationState.DogSleepLoop, ItemAnimationState.DogWakeUp,
				ItemAnimationState.DogBarkLeft, ItemAnimationState.DogBarkRight, ItemAnimationState.DogSitRight, ItemAnimationState.DogPoorLeft);
			dog.AnimController.Animations[1].InfiniteLoop = true;
			return dog;
		}

		/// <summary>An item's sprite-sheet animations under Animations/NAME/, one sheet of the given frames each, played once.</summary>
		static ItemAnimationController ItemSheet(Item item, string who, int frames, params ItemAnimationState[] states)
		{
			ItemAnimationController controller = Child<ItemAnimationController>(item, "Animations");
			controller.BaseAnimationPath = "Animations/" + who + "/";
			controller.DeltaLocation = new Vector2(-60f, -120f);
			controller.AnimationGUIDepth = GUIDepth.Items;
			controller.Animations = new ItemAnimationInstance[states.Length];
			for (int i = 0; i < states.Length; i++)
				controller.Animations[i] = new ItemAnimationInstance
				{
					Name = states[i], Type = AnimationType.Single, TextureFileName = who + "_" + states[i].ToString().ToLowerInvariant(),
					FrameRate = 10f, StartFrame = 0, EndFrame = frames - 1, SheetColumns = 8, SheetRows = (frames + 7) / 8,
					OriginalWidth = 8 * 120f, OriginalHeight = (frames + 7) / 8 * 120f, Sounds = new AnimationSound[0], Pattern = new int[0]
				};
			return controller;
		}

		/// <summary>The neighbour's mother (tag Mother) with her routine of items and her hit on Woody.</summary>
		static Mother NewMother(Zone start, GameInfo game, params Item[] routine)
		{
			Mother mother = Child<Mother>(null, "Mother");
			mother.tag = "Mother";
			mother.Zone = start;
			mother.Speed = 1f;
			mother.ForceMagnitude = 1.5f;
			mother.RunningForceMagnitude = 2.5f;
			mother.DoorForceMagnitude = mother.RunningDoorForceMagnitude = 1f;
			mother.ItemUseHeightThreshold = mother.ZoneLevelThreshold = 0.1f;
			mother.HitWoodyAction = new RoutineActionMotherHitWoody
			{
				Sequence1 = new[] { AnimationState.MotherHitWoody }, Sequence2 = new[] { AnimationState.MotherHitWoody },
				Sequence3 = new[] { AnimationState.MotherHitWoody }, Sequence4 = new[] { AnimationState.MotherHitWoody },
				MaximumPawnDistanceToAction = 0.1f
			};
			ActionManager actions = Child<ActionManager>(mother, "Routine");
			actions.Owner = mother;
			actions.Actions = System.Array.ConvertAll(routine, Use);
			mother.ActionManager = actions;
			mother.AnimController = Animations(mother, "mother",
				Loop("mother", AnimationState.Stand_Down, 1), Loop("mother", AnimationState.Stand_Left, 1), Loop("mother", AnimationState.Stand_Right, 1), Loop("mother", AnimationState.Stand_Up, 1),
				Loop("mother", AnimationState.Walk_Down, 8), Loop("mother", AnimationState.Walk_Left, 8), Loop("mother", AnimationState.Walk_Right, 8), Loop("mother", AnimationState.Walk_Up, 8),
				Loop("mother", AnimationState.Run_Down, 8), Loop("mother", AnimationState.Run_Left, 8), Loop("mother", AnimationState.Run_Right, 8), Loop("mother", AnimationState.Run_Up, 8),
				Once("mother", AnimationState.MotherSitPillow, 6), InfiniteLoop(Once("mother", AnimationState.MotherSleepLoop, 100)), Once("mother", AnimationState.MotherSleepPillow, 40),
				Once("mother", AnimationState.MotherGetUpPillow, 6), Once("mother", AnimationState.MotherLook, 30), Once("mother", AnimationState.MotherCall, 20), Once("mother", AnimationState.CrashMother, 10),
				Once("mother", AnimationState.MotherPistolShotCrash, 10), Once("mother", AnimationState.MotherHitNeighbor, 10), Once("mother", AnimationState.MotherHitWoody, 20));
			mother.AnimController.AnimationGUIDepth = GUIDepth.Rottweiler;
			game.Mother = mother;
			return mother;
		}

		/// <summary>The HUD's mother parts: her background beside the neighbour's, her face (idle, asleep) and her think bubble.</summary>
		static void MotherHUDParts(HUD hud)
		{
			hud.AlternateBackground = Art("Textures/GUI/ingame2/hud_background_mother");
			hud.AlternateBackgroundRect = new Rect(0, 500, 800, 100);
			hud.RottweilerAndMotherBackground = Art("Textures/GUI/ingame2/hud_neighbor_mother");
			hud.RottweilerAndMotherBackgroundRect = new Rect(560, 480, 240, 120);
			hud.MotherFaceRect = new Rect(580, 500, 90, 90);
			hud.MotherThinkBubble = Art("Textures/GUI/ingame2/think_bubble_mother");
			hud.MotherThinkBubbleRect = new Rect(480, 470, 90, 60);
			hud.MotherThinkBubbleIconRect = new Rect(500, 480, 50, 40);
			hud.TooltipMotherRect = new Rect(100, 460, 400, 30);
			hud.MotherSleepAnim = Frames(1);
			hud.MotherSleepAnim.Looping = true;
			hud.MotherBlindAnim = Frames(2);
			hud.MotherAngryAnim = Frames(3, 0, 3);
		}

		static PawnAnimationInstance InfiniteLoop(PawnAnimationInstance animation)
		{
			animation.InfiniteLoop = true;
			return animation;
		}

		static T[] Joined<T>(T[] array, params T[] more)
		{
			var list = new List<T>(array);
			list.AddRange(more);
			return list.ToArray();
		}
	}
}
