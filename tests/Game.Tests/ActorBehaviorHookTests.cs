/*
 * Runs the first level through its scripted host, with one character behaviour wired in per test.
 * Each test then advances game time in 0.03 s waits and asserts what the behaviour changed at
 * named points of the neighbour's routine or of a prop's animation. The build lambda runs inside
 * Engine.BuildAndActivate after the level is already playing, and the locals it assigns are read
 * only once Start returns. Until polls a condition between waits and fails first on any logged
 * exception; UntilPlays wraps it with an animation check. Several tests hide an item or set a
 * placeholder value themselves, so that the behaviour's later change is observable.
 */
using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The per-level character behaviours (Actor.Behavior / SecondaryBehaviors) attached to the first level as a
	/// level wires them, with the props and helper characters they look up; the neighbour's routine plays the animations
	/// they react to, and the animation controller calls their hooks.</summary>
	public class ActorBehaviorHookTests : TestWorld
	{
		/// <summary>
		/// Both properties read GameInfo.Instance on every access rather than caching a character.
		/// </summary>
		static Rottweiler Neighbour => GameInfo.Instance.Rottweiler;
		static Woody Woody => GameInfo.Instance.Woody;

		/// <summary>Starts the level past its intro and builds the behaviour's objects before the neighbour's first step.</summary>
		void Start(Action build)
		{
			// The tap gets the level past its intro, so the behaviour's objects are built into a
			// level that is already playing.
			Play(Scenes.Level01, "tap 500 300");
			Engine.BuildAndActivate(build);
			// One 0.03 s step lets the new behaviours run before the first assertion; Level114 and
			// Level206 check start-up effects right after Start returns.
			Host.Execute("wait 0.03");
		}

		/// <summary>Runs the game until the condition holds (at most the given seconds).</summary>
		void Until(Func<bool> condition, float seconds = 20f)
		{
			// With the default 20 s the loop makes at most about 667 waits of 0.03 s. The
			// condition is tested before each wait, so one that already holds costs no game time.
			for (float t = 0; t < seconds && !condition(); t += 0.03f) Host.Execute("wait 0.03");
			// Exceptions logged by the game are checked before the condition, so a behaviour that
			// throws fails with its logged lines as the message instead of a bare false.
			Assert.False(Output.Any(l => l.StartsWith("[exception]")), string.Join("\n", Output.Where(l => l.StartsWith("[exception]"))));
			// The condition is evaluated once more after the loop, so running out of time fails
			// here.
			Assert.True(condition());
		}

		/// <summary>
		/// Uses Until's default limit of 20 s of game time.
		/// </summary>
		void UntilPlays(Pawn pawn, AnimationState animation) => Until(() => pawn.AnimController.IsPlaying(animation));

		/// <summary>A behaviour on its own object of the level, wired in the actor's Behavior field.</summary>
		static T Attach<T>(Actor actor) where T : ActorBehavior => (T)(actor.Behavior = new GameObject(typeof(T).Name).AddComponent<T>());

		static bool Hidden(Item item) => item.AnimController.Hidden;

		static bool Plays(Item item, ItemAnimationState animation) => item.AnimController.IsPlaying(animation);


		[Fact]
		public void Level101HidesTheBinocularsWhileHePeepsAndTakesThemAfterThePeepTrick()
		{
			TrickItem binoculars = null;
			Start(() =>
			{
				binoculars = Scenes.Prop<TrickItem>(4, "Binoculars", -1f, 10);
				// BrushTeeth is only a placeholder, so that its replacement with RottLookNoBin
				// once he walks after the peep trick can be detected.
				binoculars.RottweilerUseAnimation = new[] { AnimationState.BrushTeeth };
				Attach<Level101Behavior>(Neighbour).Binoculars = binoculars;
				Scenes.NeighbourUses(10, AnimationState.PeepLoop, AnimationState.PeepTrick);
			});
			UntilPlays(Neighbour, AnimationState.PeepLoop);
			// The binoculars are hidden for as long as PeepLoop plays.
			Assert.True(Hidden(binoculars));
			UntilPlays(Neighbour, AnimationState.PeepTrick);
			Assert.False(Hidden(binoculars));
			// After the peep trick the binoculars are no longer Hidden, yet their object is
			// deactivated, so they leave the scene rather than just showing again.
			Assert.False(binoculars.gameObject.activeSelf);
			Until(() => Neighbour.AnimController.IsWalking());
			Assert.Equal(AnimationState.RottLookNoBin, binoculars.RottweilerUseAnimation[0]);
		}

		[Fact]
		public void Level105RingsWhileWoodyCallsUntilTheNeighbourAnswersAndTheKickedBallChangesThePiano()
		{
			GameObject ring = null;
			Item piano = null, football = null;
			Start(() =>
			{
				Level105Behavior phone = Attach<Level105Behavior>(Neighbour);
				phone.Woody = Woody;
				phone.Phone = Scenes.Prop<Item>(4, "Phone", -2f, 10);
				phone.Piano = piano = Scenes.Prop<Item>(3, "Piano", -2f, 10);
				phone.Football = football = Scenes.Prop<TrickItem>(2, "Football", 0f, 10);
				phone.PhoneSound = ring = new GameObject("Ringtone");
				ring.AddComponent<AudioSource>();
				ring.SetActive(false);
				Scenes.Learn(Woody, 10, AnimationState.MobileCall);
				Scenes.NeighbourUses(10, AnimationState.TalkPhone);
			});
			// The test starts Woody's call itself. After 0.1 s the ringtone object is active and
			// its source volume has been set to Level.AudioLevel.
			Woody.AnimController.PlaySingleAnimation(AnimationState.MobileCall);
			Host.Execute("wait 0.1");
			Assert.True(ring.activeSelf);
			Assert.Equal(Level.AudioLevel, ring.GetComponent<AudioSource>().volume);
			UntilPlays(Neighbour, AnimationState.TalkPhone);
			// Once the neighbour answers with TalkPhone, the ringtone object is off again.
			Assert.False(ring.activeSelf);

			// The piano has no use animation until the football is tricked. Setting GotTricked
			// directly and waiting 0.1 s lets the behaviour switch the piano to PlayPianoLong.
			Assert.Empty(piano.RottweilerUseAnimation);
			football.GotTricked = true;
			Host.Execute("wait 0.1");
			Assert.Equal(new[] { AnimationState.PlayPianoLong }, piano.RottweilerUseAnimation);
		}

		[Fact]
		public void Level108TakesTheSunLotionAwayFromFrame8UntilTheNextAnimation()
		{
			TrickItem lotion = null;
			Start(() =>
			{
				lotion = Scenes.Prop<TrickItem>(4, "SunLotion", -1f, 10);
				Attach<Level108Behavior>(Neighbour).SunLotion = lotion;
				Scenes.NeighbourUses(10, AnimationState.SunBathLotion);
			});
			UntilPlays(Neighbour, AnimationState.SunBathLotion);
			// The lotion is present when SunBathLotion starts; it is deactivated exactly at frame
			// 8 and active again by the time he walks.
			Assert.True(lotion.gameObject.activeSelf);
			Until(() => !lotion.gameObject.activeSelf);
			Assert.Equal(8, Neighbour.AnimController.CurrentAnimation.CurrentIndex);
			Until(() => Neighbour.AnimController.IsWalking());
			Assert.True(lotion.gameObject.activeSelf);
		}

		[Fact]
		public void Level109HidesThePigWhileHeFeedsItAndEmptiesTheTrickedTeethCupAtFrame5()
		{
			Item pig = null, teeth = null;
			Start(() =>
			{
				Level109Behavior behavior = Attach<Level109Behavior>(Neighbour);
				behavior.Pig = pig = Scenes.Prop<Item>(4, "Pig", -1f, 10);
				behavior.Teeth = teeth = Scenes.Prop<Item>(4, "Teeth", 1f, 10, ItemAnimationState.TeethCupEmpty);
				behavior.AlarmClock = Scenes.Prop<Item>(4, "AlarmClock", -2f, 10);
				// The cup is tricked before the routine starts, which is what makes the behaviour
				// empty it later.
				teeth.Tricked = true;
				Scenes.NeighbourUses(teeth, 10, AnimationState.FeedPig, AnimationState.TakeInventory);
			});
			UntilPlays(Neighbour, AnimationState.FeedPig);
			// The pig is hidden during FeedPig and shown again once TakeInventory starts.
			Assert.True(Hidden(pig));
			UntilPlays(Neighbour, AnimationState.TakeInventory);
			Assert.False(Hidden(pig));
			// At the start of TakeInventory the cup plays nothing; it plays TeethCupEmpty only
			// once his animation reaches frame 5.
			Assert.Null(teeth.AnimController.CurrentAnimation);
			Until(() => Neighbour.AnimController.CurrentAnimation.CurrentIndex == 5);
			Assert.True(Plays(teeth, ItemAnimationState.TeethCupEmpty));
		}

		[Fact]
		public void Level110SetsTheSteakTableEatingWhileHeEatsAndEmptyAfter()
		{
			TrickItem table = null;
			Start(() =>
			{
				table = Scenes.Prop<TrickItem>(4, "SteakTable", -1f, 10, ItemAnimationState.SteakTableEating, ItemAnimationState.SteakTableEmpty);
				Attach<Level110Behavior>(Neighbour).SteakTable = table;
				Scenes.NeighbourUses(10, AnimationState.SitSteakEat);
			});
			UntilPlays(Neighbour, AnimationState.SitSteakEat);
			// The table plays SteakTableEating while he eats and SteakTableEmpty once he walks
			// again.
			Assert.True(Plays(table, ItemAnimationState.SteakTableEating));
			Until(() => Neighbour.AnimController.IsWalking());
			Assert.True(Plays(table, ItemAnimationState.SteakTableEmpty));
		}

		[Fact]
		public void Level113SawsTheChairAfterTheElectricAssemblyWithTheBookTrickedAndShowsItWhenNothingIsFound()
		{
			TrickItem chair = null;
			Start(() =>
			{
				Level113Behavior behavior = Attach<Level113Behavior>(Neighbour);
				behavior.Chair = chair = Scenes.Prop<TrickItem>(4, "ChairAssembly", -1f, 10, ItemAnimationState.ChairAssembly, ItemAnimationState.ChairAssemblySAW);
				behavior.ChairBook = Scenes.Prop<TrickItem>(4, "ChairAssemblyBook", -2f, 10);
				// The book is tricked, so after ChairAssemblyElectric the chair plays its saw
				// variant by FixMid.
				behavior.ChairBook.Tricked = true;
				Scenes.NeighbourUses(10, AnimationState.ChairAssemblyElectric, AnimationState.FixMid, AnimationState.SurpriseNotFound);
			});
			UntilPlays(Neighbour, AnimationState.FixMid);
			Assert.True(Plays(chair, ItemAnimationState.ChairAssemblySAW));
			// The test hides the chair, so that at SurpriseNotFound its being shown again, back on
			// ChairAssembly, proves the behaviour did it.
			chair.SetObjectHidden(true);
			UntilPlays(Neighbour, AnimationState.SurpriseNotFound);
			Assert.True(Plays(chair, ItemAnimationState.ChairAssembly));
			Assert.False(Hidden(chair));
		}

		[Fact]
		public void Level114PlaysTheRecordAtTheSecondTakeOfTheGramophoneAndStopsItAtTheThird()
		{
			GameObject normal = null, scratch = null;
			Start(() =>
			{
				Level114Behavior behavior = Attach<Level114Behavior>(Neighbour);
				// The gramophone is not built as a prop; it is the item of the routine's first
				// action.
				behavior.Gramaphone = Neighbour.ActionManager.Actions[0].Item;
				behavior.GramaphoneNormalSound = normal = new GameObject("GramophoneNormal");
				behavior.GramaphoneScratchSound = scratch = new GameObject("GramophoneScratch");
				// Both sources start inactive at volume 0.2, so the next assertion shows the
				// behaviour has already set the normal sound to Level.AudioLevel during Start.
				foreach (GameObject sound in new[] { normal, scratch }) { sound.AddComponent<AudioSource>().volume = 0.2f; sound.SetActive(false); }
				Scenes.NeighbourUses(10, AnimationState.TakeInventory, AnimationState.TakeInventory, AnimationState.TakeInventory);
			});
			Assert.Equal(Level.AudioLevel, normal.GetComponent<AudioSource>().volume);
			// The normal record comes on at a later take while the scratch sound stays off, and it
			// goes off again while TakeInventory is still playing.
			Until(() => normal.activeSelf);
			Assert.False(scratch.activeSelf);
			Until(() => !normal.activeSelf);
			Assert.True(Neighbour.AnimController.IsPlaying(AnimationState.TakeInventory));
		}

		[Fact]
		public void Woody114StopsWoodyWhenTheWhistleAnimationPlays()
		{
			Start(() =>
			{
				Attach<Woody114Behavior>(Neighbour).WhistleAnimation = AnimationState.Whistle;
				Scenes.NeighbourUses(30, AnimationState.LookAround, AnimationState.Whistle);
			});
			// The tap is sent only once Woody's input is unlocked.
			Until(() => !Woody.InputLocked);
			Host.Execute(Tap("GardenDoor"));
			UntilPlays(Neighbour, AnimationState.Whistle);
			// Woody is still walking to the door when the whistle starts. Over the next 0.5 s his
			// position does not change and his zone stays Zone02, so the whistle stopped him
			// mid-walk.
			Assert.True(Woody.AnimController.IsMoving());
			Vector3 stopped = Woody.transform.position;
			Host.Execute("wait 0.5");
			Assert.Equal(stopped, Woody.transform.position);
			Assert.Equal("Zone02", Woody.Zone.name);
		}

		[Fact]
		public void Level201PutsOlgaBehindTheBuffetWhileHeFlirtsThere()
		{
			Olga olga = null;
			Start(() =>
			{
				olga = Scenes.Bystander<Olga>(4, "Olga", -2f);
				Attach<Level201Behavior>(Neighbour).Olga = olga;
				Scenes.NeighbourUses(10, AnimationState.BuffetFlirt);
			});
			UntilPlays(Neighbour, AnimationState.BuffetFlirt);
			// Olga is drawn at LevelFence depth during BuffetFlirt and back at FrontDoors once he
			// walks.
			Assert.Equal(GUIDepth.LevelFence, olga.AnimController.AnimationGUIDepth);
			Until(() => Neighbour.AnimController.IsWalking());
			Assert.Equal(GUIDepth.FrontDoors, olga.AnimController.AnimationGUIDepth);
		}

		[Fact]
		public void Level202ShowsTheBridgeRailWhenTheBridgeSequenceEnds()
		{
			Item rail = null;
			Start(() =>
			{
				rail = Scenes.Prop<Item>(4, "BridgeRail", -1f, 10);
				Attach<Level202Behavior>(Neighbour).BridgeRail = rail;
				Scenes.NeighbourUses(10, AnimationState.BridgeLook, AnimationState.BridgeLeave);
			});
			// The test hides the rail. It stays hidden while BridgeLeave plays and appears only
			// once that animation has reached its end frame.
			rail.SetObjectHidden(true);
			UntilPlays(Neighbour, AnimationState.BridgeLeave);
			Assert.True(Hidden(rail));
			Until(() => !Hidden(rail));
			Assert.True(Neighbour.AnimController.CurrentAnimation.ReachedEndFrame());
		}

		[Fact]
		public void Level204MovesOlgaAndTheNeighbourShowsTheKartAndAnimatesTheTrickedNecklace()
		{
			Olga olga = null;
			Item kart = null;
			TrickItem necklace = null;
			Start(() =>
			{
				Level204Behavior behavior = Attach<Level204Behavior>(Neighbour);
				behavior.Olga = olga = Scenes.Bystander<Olga>(4, "Olga", -2f);
				behavior.Rottweiler = Neighbour;
				behavior.Kart = kart = Scenes.Prop<Item>(4, "Kart", -1f, 10);
				behavior.JadeNeckless = necklace = Scenes.Prop<TrickItem>(4, "JadeNeckless", 0f, 10, ItemAnimationState.N2TrickItemUseNormal);
				necklace.Tricked = true;
				Scenes.NeighbourUses(10, AnimationState.CartPullGrease, AnimationState.WaitInFear, AnimationState.VaseCrash);
			});
			// Both x positions are taken before the routine moves anything, and each shift is
			// compared to 3 decimal places.
			float olgaX = olga.transform.position.x, neighbourX = Neighbour.transform.position.x;
			kart.SetObjectHidden(true);
			UntilPlays(Neighbour, AnimationState.CartPullGrease);
			// Olga is one unit further left once CartPullGrease plays; the kart, hidden by the
			// test, is shown by WaitInFear.
			Assert.Equal(olgaX - 1f, olga.transform.position.x, 3);
			UntilPlays(Neighbour, AnimationState.WaitInFear);
			Assert.False(Hidden(kart));
			UntilPlays(Neighbour, AnimationState.VaseCrash);
			// At VaseCrash the neighbour himself is shifted one unit left. About 0.1 s later the
			// tricked necklace plays its normal use animation.
			Assert.Equal(neighbourX - 1f, Neighbour.transform.position.x, 3);
			Host.Execute("wait 0.1");
			Assert.True(Plays(necklace, ItemAnimationState.N2TrickItemUseNormal));
		}

		[Fact]
		public void Level206ArmsTheHarpoonWhenTheLaunchPadIsTrickedHidesItForTheShotAndShowsItTrickedAfter()
		{
			SearchItem harpoon = null;
			Start(() =>
			{
				Level206Behavior behavior = Attach<Level206Behavior>(Neighbour);
				behavior.Harpoon = Scenes.Prop<Item>(4, "Harpoon", -2f, 10);
				behavior.LaunchPad = Scenes.Prop<TrickItem>(4, "LaunchPad", -1f, 10);
				behavior.LaunchPad.Tricked = true;
				behavior.FifiHarpoon = harpoon = Scenes.Prop<SearchItem>(4, "FifiHarpoon", 0f, 10, ItemAnimationState.N2TrickItemIdleTricked, ItemAnimationState.N2TrickItemExtra1);
				Scenes.NeighbourUses(10, AnimationState.FifiFire, AnimationState.WaitInFear, AnimationState.FixMid, AnimationState.LookAround);
			});
			// Right after Start the harpoon is primed with Extra1 and drawn at LevelFence, because
			// the launch pad was tricked in the build.
			Assert.Equal(ItemAnimationState.N2TrickItemExtra1, harpoon.PrimedAnimation);
			Assert.Equal(GUIDepth.LevelFence, harpoon.AnimController.AnimationGUIDepth);
			UntilPlays(Neighbour, AnimationState.FifiFire);
			Assert.True(Hidden(harpoon));
			// During FifiFire the harpoon is hidden and drawn at Items depth; by WaitInFear it
			// shows again, playing the tricked idle.
			Assert.Equal(GUIDepth.Items, harpoon.AnimController.AnimationGUIDepth);
			UntilPlays(Neighbour, AnimationState.WaitInFear);
			Assert.False(Hidden(harpoon));
			Assert.True(Plays(harpoon, ItemAnimationState.N2TrickItemIdleTricked));
			UntilPlays(Neighbour, AnimationState.LookAround);
			// One more step after LookAround starts is needed before the primed animation and
			// LevelFence depth are back.
			Host.Execute("wait 0.03");
			Assert.Equal(ItemAnimationState.N2TrickItemExtra1, harpoon.PrimedAnimation);
			Assert.Equal(GUIDepth.LevelFence, harpoon.AnimController.AnimationGUIDepth);
		}

		/// <summary>Level212's behaviour (nothing happens on its cow crash) is the Behavior here, Level208's a secondary one.</summary>
		[Fact]
		public void Level208TakesTheShoeOffRidesAndCrashesTheCowAndLetsTheCowCrapBeUsedAtFrame27OfItsPrimedAnimation()
		{
			Item shoe = null, crap = null;
			TrickItem cow = null;
			Start(() =>
			{
				// Level212's behaviour takes the Behavior field, so Level208's is placed in
				// SecondaryBehaviors to run alongside it.
				Attach<Level212Behavior>(Neighbour).FireChannel = Scenes.Prop<Item>(4, "FireChannel", -3f, 10);
				Level208Behaviors behavior = new GameObject("Level208Behaviors").AddComponent<Level208Behaviors>();
				Neighbour.SecondaryBehaviors = new ActorBehavior[] { behavior };
				foreach (string name in new[] { "FireChannel", "TadjMahal", "Drain", "Coal", "Though" })
					typeof(Level208Behaviors).GetField(name).SetValue(behavior, Scenes.Prop<Item>(3, name, -2f, 10));
				behavior.HotShoe = shoe = Scenes.Prop<Item>(4, "HotShoe", -1f, 10, ItemAnimationState.N2TrickItemIdleNormal);
				behavior.Cow = cow = Scenes.Prop<TrickItem>(4, "Cow", 0f, 30, ItemAnimationState.N2TrickItemIdleNormal, ItemAnimationState.N2TrickItemUseNormal, ItemAnimationState.N2TrickItemPrimedNormal);
				cow.IdleNormal = ItemAnimationState.N2TrickItemIdleNormal;
				behavior.CowCrap = crap = Scenes.Prop<Item>(4, "CowCrap", -2f, 10);
				// The dropping starts with its collider off, so that the behaviour turning it on
				// is observable.
				crap.GetComponent<Collider>().enabled = false;
				Scenes.NeighbourUses(30, AnimationState.ShoeOff, AnimationState.CowRide, AnimationState.CowCrash, AnimationState.FixMid);
			});
			UntilPlays(Neighbour, AnimationState.ShoeOff);
			Assert.True(Hidden(shoe));
			// The test plays the cow's primed animation itself; the dropping's collider is enabled
			// when that animation reaches frame 27.
			cow.PlayItemAnimation(ItemAnimationState.N2TrickItemPrimedNormal);
			Until(() => crap.GetComponent<Collider>().enabled);
			Assert.Equal(27, cow.AnimController.CurrentAnimation.CurrentFrame);
			UntilPlays(Neighbour, AnimationState.CowRide);
			// The hot shoe, hidden during ShoeOff, is shown again once CowRide plays.
			Assert.False(Hidden(shoe));
			UntilPlays(Neighbour, AnimationState.CowCrash);
			// At CowCrash the cow plays its use animation while hidden. At FixMid it is shown
			// again on IdleNormal.
			Assert.True(Plays(cow, ItemAnimationState.N2TrickItemUseNormal));
			Assert.True(Hidden(cow));
			UntilPlays(Neighbour, AnimationState.FixMid);
			Assert.False(Hidden(cow));
			Assert.True(Plays(cow, ItemAnimationState.N2TrickItemIdleNormal));
		}

		[Fact]
		public void Level210ShowsAndPrimesTheTurbanFifiAtFrame12TicklesTheTrickedDogBasketAndPutsAwayTheBat()
		{
			Item turbanFifi = null;
			TrickItem basket = null, bat = null;
			Start(() =>
			{
				Level210Behavior behavior = Attach<Level210Behavior>(Neighbour);
				behavior.Elephant = Scenes.Prop<TrickItem>(4, "Elephant", -3f, 10);
				behavior.CricketBat = bat = Scenes.Prop<TrickItem>(4, "CricketBat", -2f, 10);
				// The chained assignment tricks both the elephant and the bat.
				behavior.Elephant.Tricked = bat.Tricked = true;
				behavior.FifiElephant = Scenes.Prop<Item>(4, "FifiElephant", -3f, 10);
				behavior.TurbanShop = Neighbour.ActionManager.Actions[0].Item;
				behavior.FifiTurban = turbanFifi = Scenes.Prop<Item>(4, "FifiTurban", 0f, 10);
				behavior.DogBasket = basket = Scenes.Prop<TrickItem>(4, "DogBasket", -1f, 10, ItemAnimationState.N2TrickItemExtra1, ItemAnimationState.N2TrickItemIdleTricked);
				basket.Tricked = true;
				Scenes.NeighbourUses(15, AnimationState.FifiPutLeft, AnimationState.RottTickle, AnimationState.Stand_Right);
			});
			UntilPlays(Neighbour, AnimationState.FifiPutLeft);
			// The test hides the turban Fifi after FifiPutLeft starts. At frame 12 of that
			// animation she is both primed and shown again.
			turbanFifi.SetObjectHidden(true);
			Until(() => turbanFifi.Primed);
			Assert.Equal(12, Neighbour.AnimController.CurrentAnimation.CurrentIndex);
			Assert.False(Hidden(turbanFifi));
			UntilPlays(Neighbour, AnimationState.RottTickle);
			// The tricked basket plays Extra1 during RottTickle and its tricked idle by
			// Stand_Right.
			Assert.True(Plays(basket, ItemAnimationState.N2TrickItemExtra1));
			UntilPlays(Neighbour, AnimationState.Stand_Right);
			Assert.True(Plays(basket, ItemAnimationState.N2TrickItemIdleTricked));
			Assert.True(Hidden(bat));
			// The bat is hidden with its collider off. Physics.Raycast skips disabled colliders,
			// so the bat can no longer be hit.
			Assert.False(bat.GetComponent<Collider>().enabled);
		}

		[Fact]
		public void Level211HidesOlgaAndTheToiletWhileTheyPukeAndBreaksTheBoatAfterItsFall()
		{
			Olga olga = null;
			Item kid = null, toilet = null;
			TrickItem boat = null;
			Start(() =>
			{
				Level211Behavior behavior = Attach<Level211Behavior>(Neighbour);
				behavior.Olga = olga = Scenes.Bystander<Olga>(4, "Olga", -2f);
				behavior.Kid = kid = Scenes.Prop<Item>(4, "Kid", -3f, 10);
				behavior.ToiletMen = toilet = Scenes.Prop<Item>(4, "ToiletMen", -1f, 10);
				behavior.ToiletWomen = Scenes.Prop<Item>(4, "ToiletWomen", 0f, 10);
				behavior.Sweets = Scenes.Prop<Item>(4, "Sweets", 2f, 10);
				behavior.Boat = boat = Scenes.Prop<TrickItem>(3, "Boat", 0f, 10, ItemAnimationState.N2TrickItemIdleFuckedup);
				Scenes.NeighbourUses(10, AnimationState.PukeFemale, AnimationState.PukeMale, AnimationState.FallBoat, AnimationState.WaitInFear2);
			});
			UntilPlays(Neighbour, AnimationState.PukeFemale);
			// During PukeFemale Olga is hidden and the kid is drawn at LevelFence depth.
			Assert.True(olga.AnimController.Hidden);
			Assert.Equal(GUIDepth.LevelFence, kid.AnimController.AnimationGUIDepth);
			UntilPlays(Neighbour, AnimationState.PukeMale);
			// The men's toilet is hidden for PukeMale and shown again by FallBoat.
			Assert.True(Hidden(toilet));
			UntilPlays(Neighbour, AnimationState.FallBoat);
			Assert.False(Hidden(toilet));
			// At FallBoat the boat's IdleNormal becomes the broken idle. It is playing that idle
			// by WaitInFear2, with its collider off and Olga visible again.
			Assert.Equal(ItemAnimationState.N2TrickItemIdleFuckedup, boat.IdleNormal);
			UntilPlays(Neighbour, AnimationState.WaitInFear2);
			Assert.True(Plays(boat, ItemAnimationState.N2TrickItemIdleFuckedup));
			Assert.False(boat.GetComponent<Collider>().enabled);
			Assert.False(olga.AnimController.Hidden);
		}

		[Fact]
		public void Level211LifeBoatShowsTheBoatAgainWhenTheNeighbourCatchesWoodyThere()
		{
			TrickItem boat = null;
			Level211LifeBoatBehavior behavior = null;
			Start(() =>
			{
				boat = Scenes.Prop<TrickItem>(3, "LifeBoat", -0.5f, 10, ItemAnimationState.N2TrickItemIdleNormal);
				(behavior = Attach<Level211LifeBoatBehavior>(Neighbour)).LifeBoat = boat;
				Scenes.Bystander<Olga>(4, "Olga", -2f); // the lifeboat step makes her watch
				Scenes.NeighbourUses(boat, 300, AnimationState.LookAround);
			});
			// Hidden by the test, so that showing the boat after the catch is the behaviour's
			// doing.
			boat.SetObjectHidden(true);
			UntilPlays(Neighbour, AnimationState.LookAround);
			// Woody is tapped to the garden door while LookAround plays. The test then waits for
			// the game ending and checks that the behaviour recorded the catch.
			Host.Execute(Tap("GardenDoor"));
			Until(() => GameInfo.Instance.GameEnding);
			Assert.True(behavior.CaughtWoody);
			Assert.False(Hidden(boat));
			Assert.True(Plays(boat, ItemAnimationState.N2TrickItemIdleNormal));
		}

		[Fact]
		public void Level213DrawsThemBehindThePicnicAndHidesTheBullWhileHeStartsIt()
		{
			Olga olga = null;
			Item bull = null, controls = null;
			Start(() =>
			{
				Level213Behavior behavior = Attach<Level213Behavior>(Neighbour);
				behavior.Olga = olga = Scenes.Bystander<Olga>(4, "Olga", -2f);
				behavior.Rottweiler = Neighbour;
				behavior.Bull = bull = Scenes.Prop<Item>(4, "Bull", -1f, 10);
				behavior.BullControls = controls = Scenes.Prop<Item>(4, "BullControls", 0f, 10);
				behavior.BoatCoinSlot = Scenes.Prop<Item>(3, "BoatCoinSlot", 0f, 10);
				behavior.BoatPicnic = Scenes.Prop<Item>(3, "BoatPicnic", 1f, 10);
				Scenes.Learn(olga, 10, AnimationState.PicnicEnter);
				Scenes.NeighbourUses(10, AnimationState.PicnicEnter, AnimationState.BullActivateManip, AnimationState.FixMid);
			});
			olga.AnimController.PlaySingleAnimation(AnimationState.PicnicEnter);
			Host.Execute("wait 0.03");
			Assert.Equal(GUIDepth.LevelFence, olga.AnimController.AnimationGUIDepth);
			UntilPlays(Neighbour, AnimationState.PicnicEnter);
			Assert.Equal(GUIDepth.LevelFence, Neighbour.AnimController.AnimationGUIDepth);
			UntilPlays(Neighbour, AnimationState.BullActivateManip);
			Assert.Equal(GUIDepth.Rottweiler, Neighbour.AnimController.AnimationGUIDepth);
			Assert.True(Hidden(bull));
			Assert.True(Hidden(controls));
			UntilPlays(Neighbour, AnimationState.FixMid);
			Assert.False(Hidden(controls));
			Assert.Equal(GUIDepth.Alerters, olga.AnimController.AnimationGUIDepth);
		}

		[Fact]
		public void BirdMovementFliesTheBirdAwayWhileWoodyIsInItsZoneAndBackWhenHeLeaves()
		{
			TrickItem bird = null;
			// The perch's z is kept when the bird flies off; the away position differs from it
			// only in x and y.
			Vector3 perch = new Vector3(-2.318666f, 1.763572f, -0.04999953f);
			Start(() =>
			{
				bird = Scenes.Prop<TrickItem>(2, "Bird", 0f, 10, ItemAnimationState.N2TrickItemIdleNormal, ItemAnimationState.N2TrickItemUseNormal, ItemAnimationState.N2TrickItemUseTricked);
				bird.IdleNormal = ItemAnimationState.N2TrickItemIdleNormal;
				bird.transform.position = perch;
				BirdMovementBehavior flight = Attach<BirdMovementBehavior>(bird);
				flight.Bird = bird;
				flight.Glass = Scenes.Prop<TrickItem>(2, "Glass", 1f, 10);
				flight.BirdDead = Scenes.Prop<Item>(2, "BirdDead", 1f, 10);
				flight.BirdDead.gameObject.SetActive(false);
			});
			// The flight starts right after Start. Once the bird is away, its component is
			// disabled and it sits at (-7.8, 2.5).
			Assert.True(Plays(bird, ItemAnimationState.N2TrickItemUseNormal));
			Until(() => !bird.enabled);
			Assert.Equal(new Vector3(-7.8f, 2.5f, -0.04999953f), bird.transform.position);

			Until(() => !Woody.InputLocked);
			Host.Execute(Tap("GardenDoor"));
			// Woody entering Zone03 re-enables the bird and starts its tricked return, which ends
			// on its idle exactly back on the perch.
			Until(() => Woody.Zone.name == "Zone03");
			Assert.True(bird.enabled);
			Assert.True(Plays(bird, ItemAnimationState.N2TrickItemUseTricked));
			Until(() => Plays(bird, ItemAnimationState.N2TrickItemIdleNormal));
			Assert.Equal(perch, bird.transform.position);
		}

		[Fact]
		public void BirdPerchEndsOlgasEndlessAnimationSomeSecondsAfterItsStartAnimation()
		{
			Olga olga = null;
			BirdPerchBehavior perch = null;
			Start(() =>
			{
				olga = Scenes.Bystander<Olga>(4, "Olga", -2f);
				Scenes.Learn(olga, 10, AnimationState.SunBath);
				// SunBath is the last animation learned, and making it endless means only the
				// behaviour can end it.
				olga.AnimController.Animations.Last().InfiniteLoop = true;
				perch = Attach<BirdPerchBehavior>(Neighbour);
				perch.Olga = olga;
				perch.StartAnimation = AnimationState.LookAround;
				perch.TimeToStopAnimation = 1f;
				Scenes.NeighbourUses(90, AnimationState.LookAround);
			});
			olga.AnimController.PlaySingleAnimation(AnimationState.SunBath);
			// The behaviour stays disabled until StartAnimation (LookAround) plays.
			Assert.False(perch.enabled);
			UntilPlays(Neighbour, AnimationState.LookAround);
			Assert.True(perch.enabled);
			// Worked timing: 0.9 s is under the TimeToStopAnimation of 1 s, so SunBath must still
			// play. Once Olga switches to Stand_Down, the behaviour disables itself.
			Host.Execute("wait 0.9");
			Assert.True(olga.AnimController.IsPlaying(AnimationState.SunBath));
			UntilPlays(olga, AnimationState.Stand_Down);
			Assert.False(perch.enabled);
		}

		[Fact]
		public void FifiWalksTheTakenFifiAwayWhenTrickedAndTheFixPutsHerBack()
		{
			TrickItem fifi = null, taken = null;
			Start(() =>
			{
				FifiBehavior behavior = Attach<FifiBehavior>(Neighbour);
				behavior.Fifi = fifi = Scenes.Prop<TrickItem>(4, "Fifi", -1f, 10, ItemAnimationState.N2TrickItemIdleNormal);
				fifi.IdleNormal = ItemAnimationState.N2TrickItemIdleNormal;
				behavior.TakeFifi = taken = Scenes.Prop<TrickItem>(4, "TakeFifi", 0f, 10, ItemAnimationState.N2TrickItemExtra1, ItemAnimationState.N2TrickItemExtra2);
				behavior.FifiSpeed = 10f;
				Scenes.NeighbourUses(10, AnimationState.FifiTakeLeft, AnimationState.FixLow, AnimationState.LookAround);
			});
			// This is checked before anything is tricked, so TakeFifi has been placed there by the
			// end of Start.
			Assert.Equal(new Vector3(5.09f, -3.049f, -0.04999987f), taken.transform.position);
			fifi.Tricked = true;
			Host.Execute("wait 0.1");
			// Tricking Fifi marks her UseOnce and starts TakeFifi on Extra1. It walks to x -1.0
			// and plays Extra2 one step later.
			Assert.True(fifi.UseOnce);
			Assert.True(Plays(taken, ItemAnimationState.N2TrickItemExtra1));
			Until(() => taken.transform.position == new Vector3(-1.0f, -3.049f, -0.04999987f));
			Host.Execute("wait 0.03");
			Assert.True(Plays(taken, ItemAnimationState.N2TrickItemExtra2));
			UntilPlays(Neighbour, AnimationState.FifiTakeLeft);
			// TakeFifi is hidden during FifiTakeLeft, shown at FixLow, and hidden again by
			// LookAround, with Fifi back on her idle.
			Assert.True(Hidden(taken));
			UntilPlays(Neighbour, AnimationState.FixLow);
			Assert.False(Hidden(taken));
			UntilPlays(Neighbour, AnimationState.LookAround);
			Assert.True(Hidden(taken));
			Assert.True(Plays(fifi, ItemAnimationState.N2TrickItemIdleNormal));
		}

		[Fact]
		public void IndianPlatformStartsTheMagicianOverTheTrickedPlatformAndHidesTheRakeAndKidForACrash()
		{
			TrickItem magician = null;
			Item rake = null, bowl = null, kid = null;
			Start(() =>
			{
				IndianPlatformBehavior behavior = Attach<IndianPlatformBehavior>(Neighbour);
				behavior.Kid = kid = Scenes.Prop<Item>(4, "Kid", -3f, 10);
				behavior.IndianPlatform = Scenes.Prop<TrickItem>(4, "IndianPlatform", -2f, 10);
				behavior.IndianPlatform.LinkedItemTrick = Scenes.Prop<TrickItem>(4, "Seesaw", 2f, 10);
				// The platform and its linked seesaw are both tricked, so the magician plays its
				// tricked use sequence when PlatformHover starts.
				behavior.IndianPlatform.Tricked = behavior.IndianPlatform.LinkedItemTrick.Tricked = true;
				behavior.Magician = magician = Scenes.Prop<TrickItem>(4, "Magician", -1f, 10, ItemAnimationState.N2TrickItemUseTricked);
				magician.UseTrickedSequence = new[] { ItemAnimationState.N2TrickItemUseTricked };
				behavior.ArmsBowl = bowl = Scenes.Prop<Item>(4, "ArmsBowl", 0f, 10, ItemAnimationState.N2TrickItemIdleNormal);
				behavior.Rake = rake = Scenes.Prop<Item>(4, "Rake", -0.5f, 10);
				Scenes.NeighbourUses(10, AnimationState.PlatformHover, AnimationState.RakeBazarCrash, AnimationState.TakeSnake, AnimationState.SeesawCrash, AnimationState.FixMid);
			});
			// Hidden by the test first, so the kid being shown at FixMid, after the SeesawCrash,
			// is the behaviour's doing.
			kid.SetObjectHidden(true);
			UntilPlays(Neighbour, AnimationState.PlatformHover);
			Assert.True(Plays(magician, ItemAnimationState.N2TrickItemUseTricked));
			UntilPlays(Neighbour, AnimationState.RakeBazarCrash);
			// The rake is hidden for RakeBazarCrash and shown again at TakeSnake.
			Assert.True(Hidden(rake));
			UntilPlays(Neighbour, AnimationState.TakeSnake);
			Assert.False(Hidden(rake));
			// The bowl gets its first animation, the idle, at frame 3 of TakeSnake.
			Until(() => bowl.AnimController.CurrentAnimation != null);
			Assert.Equal(3, Neighbour.AnimController.CurrentAnimation.CurrentIndex);
			Assert.True(Plays(bowl, ItemAnimationState.N2TrickItemIdleNormal));
			UntilPlays(Neighbour, AnimationState.SeesawCrash);
			Assert.True(Hidden(kid));
			UntilPlays(Neighbour, AnimationState.FixMid);
			Assert.False(Hidden(kid));
		}

		[Fact]
		public void MugHidesTheMugFromFrame25To57OfTheCaptainsIdleAndItCannotBeTappedMeanwhile()
		{
			TrickItem captain = null;
			Item mug = null;
			Start(() =>
			{
				captain = Scenes.Prop<TrickItem>(2, "Captain", 1f, 60, ItemAnimationState.N2TrickItemIdleNormal);
				captain.IdleNormal = ItemAnimationState.N2TrickItemIdleNormal;
				MugBehavior behavior = Attach<MugBehavior>(captain);
				behavior.Captain = captain;
				behavior.Mug = mug = Scenes.Prop<Item>(2, "Mug", 1.5f, 10);
			});
			// The mug hides at frame 25 of the captain's idle and returns at 57. Its collider is
			// off meanwhile, and Physics.Raycast skips disabled colliders, so the mug cannot be
			// hit in that window.
			Until(() => Hidden(mug));
			Assert.Equal(25, captain.AnimController.CurrentAnimation.CurrentIndex);
			Assert.False(mug.GetComponent<Collider>().enabled);
			Until(() => !Hidden(mug));
			Assert.Equal(57, captain.AnimController.CurrentAnimation.CurrentIndex);
			Assert.True(mug.GetComponent<Collider>().enabled);
		}

		/// <summary>The ledge jump's behaviour is the Behavior, the ledge fall's a secondary one (its drag is the jump's, for the crash).</summary>
		[Fact]
		public void ParrotLedgeSetsTheCigarBoxExitsHidesTheBullAndBoatRemovesTheDroppingsAndDragsHimDownTheCliff()
		{
			ParrotLedgeJumpBehavior jump = null;
			Start(() =>
			{
				jump = Attach<ParrotLedgeJumpBehavior>(Neighbour);
				jump.Rottweiler = Neighbour;
				jump.Acceleration = new Vector3(0f, 1f, 0f);
				foreach (string name in new[] { "CigarBox", "Bull", "ParrotCrap", "Boat", "BoatCoins", "ParrotLedge", "SleepBench" })
					typeof(ParrotLedgeJumpBehavior).GetField(name).SetValue(jump, Scenes.Prop<Item>(4, name, -2f, 10));
				ParrotLedgeFallBehavior fall = new GameObject("ParrotLedgeFallBehavior").AddComponent<ParrotLedgeFallBehavior>();
				fall.Rottweiler = Neighbour;
				fall.Acceleration = new Vector3(0f, 60f, 0f);
				Neighbour.SecondaryBehaviors = new ActorBehavior[] { fall };
				Scenes.NeighbourUses(45, AnimationState.BenchCrash, AnimationState.CliffBoatCrash, AnimationState.CliffJump, AnimationState.CliffCrash);
			});
			// The assigned y of 1 has been rescaled to 768/987, about 0.7781, by the end of Start.
			// The fall's 60 is not rescaled: its one-frame drag of 2 below is 60 / 30.
			Assert.Equal(768f / 987f, jump.Acceleration.y, 4);
			UntilPlays(Neighbour, AnimationState.BenchCrash);
			// BenchCrash sets the cigar box's exit delta to (0, -0.2, 0) and hides the bull. By
			// CliffBoatCrash the bull shows again and the boat object is inactive.
			Assert.Equal(new Vector3(0f, -0.2f, 0f), jump.CigarBox.RottweilerUseExitDelta);
			Assert.True(Hidden(jump.Bull));
			UntilPlays(Neighbour, AnimationState.CliffBoatCrash);
			Assert.False(Hidden(jump.Bull));
			Assert.False(jump.Boat.gameObject.activeSelf);
			// Each frame of the drag moves him by the acceleration's length over a frame's time.
			UntilPlays(Neighbour, AnimationState.CliffJump);
			Vector3 ledge = Neighbour.transform.position, cliff = new Vector3(5.7f, -4.25f, -0.05f);
			Until(() => Neighbour.transform.position != ledge);
			// The jump's drag first moves him at frame 13 of CliffJump, by about 0.7781 / 30 ≈
			// 0.0259 in one frame.
			Assert.Equal(13, Neighbour.AnimController.CurrentAnimation.CurrentIndex);
			Assert.Equal(768f / 987f / 30f, Vector3.Distance(ledge, Neighbour.transform.position), 3);
			UntilPlays(Neighbour, AnimationState.CliffCrash);
			Until(() => !jump.ParrotCrap.gameObject.activeSelf);
			// The droppings go at frame 5 of CliffCrash. The fall's drag starts at frame 40,
			// moving him 2 in one frame, and ends exactly on the cliff point.
			Assert.Equal(5, Neighbour.AnimController.CurrentAnimation.CurrentIndex);
			ledge = Neighbour.transform.position;
			Until(() => Neighbour.transform.position != ledge);
			Assert.Equal(40, Neighbour.AnimController.CurrentAnimation.CurrentIndex);
			Assert.Equal(2f, Vector3.Distance(ledge, Neighbour.transform.position), 3);
			Until(() => Neighbour.transform.position == cliff);
		}

		[Fact]
		public void PoolJumpHidesTheBoardForTheDiveDropsTheAwningAndHidesTheMotherForTheLinkedCrash()
		{
			Item board = null, pole = null;
			TrickItem awning = null;
			Mother mother = null;
			Start(() =>
			{
				PoolJumpBehavior pool = Attach<PoolJumpBehavior>(Neighbour);
				pool.PoolBoard = board = Scenes.Prop<TrickItem>(4, "PoolBoard", -1f, 10);
				board.Tricked = true;
				pool.PoolAwning = awning = Scenes.Prop<TrickItem>(4, "PoolAwning", -2f, 10);
				// The awning starts untappable, so the behaviour enabling its collider later is
				// observable.
				awning.GetComponent<Collider>().enabled = false;
				pool.Pole = pole = Scenes.Prop<Item>(4, "Pole", -3f, 10, ItemAnimationState.N2TrickItemIdleNormal);
				pool.Mother = mother = Scenes.Bystander<Mother>(4, "Mother", 0f);
				pool.Rottweiler = Neighbour;
				Scenes.NeighbourUses(10, AnimationState.PoolDive, AnimationState.PoolGetOut, AnimationState.PoolAwningFall, AnimationState.CrashMother, AnimationState.WaitWatch);
			});
			UntilPlays(Neighbour, AnimationState.PoolDive);
			// The tricked board is hidden for the dive and shown at PoolGetOut, when the pole is
			// deactivated and the awning primed.
			Assert.True(Hidden(board));
			UntilPlays(Neighbour, AnimationState.PoolGetOut);
			Assert.False(Hidden(board));
			Assert.False(pole.gameObject.activeSelf);
			Assert.True(awning.Primed);
			UntilPlays(Neighbour, AnimationState.PoolAwningFall);
			Assert.True(Hidden(awning));
			// During the fall the awning is hidden. Its collider comes on at frame 6, with the
			// pole playing its idle.
			Until(() => awning.GetComponent<Collider>().enabled);
			Assert.Equal(6, Neighbour.AnimController.CurrentAnimation.CurrentIndex);
			Assert.True(Plays(pole, ItemAnimationState.N2TrickItemIdleNormal));
			// The test tricks the awning itself to reach the linked crash. The mother is hidden
			// for CrashMother and shown at WaitWatch, where the neighbour ends at (-3.2, 1.2, 0).
			awning.Tricked = true;
			UntilPlays(Neighbour, AnimationState.CrashMother);
			Assert.False(Hidden(awning));
			Assert.True(mother.AnimController.Hidden);
			UntilPlays(Neighbour, AnimationState.WaitWatch);
			Assert.False(mother.AnimController.Hidden);
			Assert.Equal(new Vector3(-3.2f, 1.2f, 0f), Neighbour.transform.position);
		}

		[Fact]
		public void ToiletHidesThePaperFromFrame100To120OfTheRiceToiletAndItCannotBeTappedMeanwhile()
		{
			Item paper = null;
			Start(() =>
			{
				ToiletBehavior toilet = Attach<ToiletBehavior>(Neighbour);
				toilet.Toilet = Scenes.Prop<Item>(4, "Toilet", -2f, 10);
				toilet.Paper = paper = Scenes.Prop<Item>(4, "Paper", -1f, 10);
				Scenes.NeighbourUses(130, AnimationState.RiceToiletPaper);
			});
			// Same pattern as the mug: the paper is hidden, and its collider off, from frame 100
			// to frame 120 of RiceToiletPaper.
			Until(() => Hidden(paper));
			Assert.Equal(100, Neighbour.AnimController.CurrentAnimation.CurrentIndex);
			Assert.False(paper.GetComponent<Collider>().enabled);
			Until(() => !Hidden(paper));
			Assert.Equal(120, Neighbour.AnimController.CurrentAnimation.CurrentIndex);
			Assert.True(paper.GetComponent<Collider>().enabled);
		}

		[Fact]
		public void VacuumShowsTheDustAfterTheExplosionFollowsHisAngerAndCleaningAndPacksAwayWhenHeWalksRight()
		{
			Item vacuum = null;
			VacuumBehavior behavior = null;
			Start(() =>
			{
				vacuum = Scenes.Prop<Item>(4, "Vacuum", -1f, 10, ItemAnimationState.CarpetDust, ItemAnimationState.CarpetDustVacuum, ItemAnimationState.VacuumNormal);
				(behavior = Attach<VacuumBehavior>(Neighbour)).Vacuum = vacuum;
				Scenes.NeighbourUses(10, AnimationState.VacuumDustExplosion, AnimationState.AngryEasyDown, AnimationState.VacuumLoop, AnimationState.Walk_Right);
			});
			// Hidden by the test. It is shown at frame 8 of VacuumDustExplosion, playing
			// CarpetDust.
			vacuum.SetObjectHidden(true);
			UntilPlays(Neighbour, AnimationState.VacuumDustExplosion);
			Until(() => !Hidden(vacuum));
			Assert.Equal(8, Neighbour.AnimController.CurrentAnimation.CurrentIndex);
			Assert.True(Plays(vacuum, ItemAnimationState.CarpetDust));
			UntilPlays(Neighbour, AnimationState.AngryEasyDown);
			// The vacuum follows his animations: CarpetDustVacuum while he is angry and CarpetDust
			// during VacuumLoop.
			Assert.True(Plays(vacuum, ItemAnimationState.CarpetDustVacuum));
			UntilPlays(Neighbour, AnimationState.VacuumLoop);
			Assert.True(Plays(vacuum, ItemAnimationState.CarpetDust));
			UntilPlays(Neighbour, AnimationState.Walk_Right);
			// When he walks right, the vacuum goes back to VacuumNormal and is hidden, and the
			// behaviour disables itself.
			Assert.True(Plays(vacuum, ItemAnimationState.VacuumNormal));
			Assert.True(Hidden(vacuum));
			Assert.False(behavior.enabled);
		}

		[Fact]
		public void WashbucketBringsTheBucketOnceThenTheClothAndChangesTheShowerForOlga()
		{
			GameObject bucket = null, cloth = null;
			TrickItem shower = null;
			WashbucketBehavior behavior = null;
			Start(() =>
			{
				behavior = Attach<WashbucketBehavior>(Neighbour);
				behavior.Washbucket = bucket = new GameObject("Washbucket");
				behavior.Cloth = cloth = new GameObject("Cloth");
				// Both objects start inactive, so their activation by the behaviour is observable.
				bucket.SetActive(false);
				cloth.SetActive(false);
				behavior.Shower = shower = Scenes.Prop<TrickItem>(4, "Shower", -1f, 10);
				// Placeholder array. Assert.Same below checks that the prime animation becomes
				// this very array instance, not an equal copy.
				shower.RottweilerUseAnimation = new[] { AnimationState.BrushTeeth };
				behavior.Bucket = Scenes.Prop<Item>(4, "Bucket", -2f, 10);
				behavior.BucketAnimation = AnimationState.BucketLook;
				behavior.ClothAnimation = AnimationState.RedCloth;
				behavior.EndAnimation = AnimationState.BucketCrash;
				Scenes.NeighbourUses(10, AnimationState.BucketLook, AnimationState.RedCloth, AnimationState.BucketCrash);
			});
			UntilPlays(Neighbour, AnimationState.BucketLook);
			Assert.True(bucket.activeSelf);
			Assert.Same(shower.RottweilerUseAnimation, shower.RottweilerPrimeAnimation);
			// The behaviour is disabled right after the bucket appears, so the bucket is brought
			// only once.
			Assert.False(behavior.enabled);
			UntilPlays(Neighbour, AnimationState.RedCloth);
			Assert.True(cloth.activeSelf);
			UntilPlays(Neighbour, AnimationState.BucketCrash);
			// At BucketCrash the shower's Olga use sequence becomes the ship shower's enter, then
			// its idle.
			Assert.Equal(new[] { AnimationState.OlgaShipShowerEnter, AnimationState.OlgaShipShowerIdle }, shower.OlgaUseAnimation);
		}

		[Fact]
		public void SandCastleMakesTheKidCryPrimesTheCastleForTheBeachLogoAndDropsARoutineStep()
		{
			Olga olga = null;
			Kid kid = null;
			Item logo = null;
			TrickItem castle = null;
			Start(() =>
			{
				SandCastleBehavior behavior = Attach<SandCastleBehavior>(Neighbour);
				olga = Scenes.Bystander<Olga>(4, "Olga", -2f);
				behavior.Kid = kid = Scenes.Bystander<Kid>(4, "Kid", -3f);
				kid.olga = olga;
				Scenes.Learn(kid, 10, AnimationState.Cry);
				kid.UseCryingSequence = true;
				kid.CryingSequence = new[] { AnimationState.Cry };
				behavior.Rottweiler = Neighbour;
				behavior.SameZone = Neighbour.Zone;
				behavior.BeachLogo = logo = Scenes.Prop<Item>(4, "BeachLogo", -1f, 10);
				behavior.SandCastle = castle = Scenes.Prop<TrickItem>(4, "SandCastle", 0f, 10, ItemAnimationState.N2TrickItemIdleNormal);
				behavior.DestroyCastleAnimation = AnimationState.SandCastleLift;
				RoutineActionUse[] routine = Neighbour.ActionManager.Actions;
				// The routine becomes five actions alternating its first two. After SandCastleFall
				// the count is still five, and the active action is the one whose item is the
				// logo.
				Neighbour.ActionManager.Actions = new[] { routine[0], routine[1], routine[0], routine[1], routine[0] };
				Scenes.NeighbourUses(logo, 10, AnimationState.SandCastleLift, AnimationState.BeachLogo, AnimationState.SandCastleFall, AnimationState.SplashCrayfish);
			});
			// Olga is drawn at LevelFence depth right after Start.
			Assert.Equal(GUIDepth.LevelFence, olga.AnimController.AnimationGUIDepth);
			UntilPlays(Neighbour, AnimationState.SandCastleLift);
			// The kid cries as soon as SandCastleLift plays.
			Assert.True(kid.AnimController.IsPlaying(AnimationState.Cry));
			UntilPlays(Neighbour, AnimationState.BeachLogo);
			Assert.True(Hidden(logo));
			// At BeachLogo the logo is hidden and the castle primed. By SandCastleFall the logo is
			// shown and primed, and the castle is locked.
			Assert.True(castle.Primed);
			Vector3 before = Neighbour.transform.position;
			UntilPlays(Neighbour, AnimationState.SandCastleFall);
			Assert.False(Hidden(logo));
			Assert.True(logo.Primed);
			Assert.True(castle.Locked);
			// At SandCastleFall the neighbour is shifted by (-2.5, -0.5, 0) from where he stood
			// during BeachLogo, and the kid is drawn at Rottweiler depth.
			Assert.Equal(before + new Vector3(-2.5f, -0.5f, 0f), Neighbour.transform.position);
			Assert.Equal(5, Neighbour.ActionManager.Actions.Length);
			Assert.Same(logo, Neighbour.ActionManager.Actions[Neighbour.ActionManager.ActiveActionIndex].Item);
			Assert.Equal(GUIDepth.Rottweiler, kid.AnimController.AnimationGUIDepth);
			UntilPlays(Neighbour, AnimationState.SplashCrayfish);
			// During SplashCrayfish the castle returns to its idle, at frame 8 of his animation.
			Until(() => Plays(castle, ItemAnimationState.N2TrickItemIdleNormal));
			Assert.Equal(8, Neighbour.AnimController.CurrentAnimation.CurrentIndex);
		}

		[Fact]
		public void SkiDrivesTheNeighbourAcrossFromTheStartAndTheNailedRunEndsAtItsSpotWithoutTheSpareSki()
		{
			SkiBehavior ski = null;
			Item spare = null;
			Start(() =>
			{
				ski = Attach<SkiBehavior>(Neighbour);
				// The behaviour starts disabled. It is enabled when Ski plays, with the neighbour
				// placed at x -10.5 and the spare ski active.
				ski.enabled = false;
				ski.Skii = Scenes.Prop<Item>(4, "Skii", -1f, 10);
				ski.SkiiAux = spare = Scenes.Prop<Item>(4, "SkiiAux", -2f, 10);
				spare.gameObject.SetActive(false);
				Scenes.NeighbourUses(30, AnimationState.SkiStartNail, AnimationState.Ski, AnimationState.FixMid, AnimationState.SkiHandleReturn);
			});
			UntilPlays(Neighbour, AnimationState.Ski);
			Assert.True(ski.enabled);
			Assert.Equal(-10.5f, Neighbour.transform.position.x);
			Assert.True(spare.gameObject.activeSelf);
			Host.Execute("wait 0.5");
			// Worked speed: after 0.5 s he is at -10.5 + 1.2 = -9.3, compared to one decimal
			// place, so about 2.4 units per second.
			Assert.Equal(-10.5f + 1.2f, Neighbour.transform.position.x, 1);
			UntilPlays(Neighbour, AnimationState.SkiHandleReturn);
			// At SkiHandleReturn the behaviour is off, he stands at the nailed run's fixed spot
			// and the spare ski is inactive again.
			Assert.False(ski.enabled);
			Assert.Equal(new Vector3(-5.745195f, -1.984f, -0.01f), Neighbour.transform.position);
			Assert.False(spare.gameObject.activeSelf);
		}

		[Fact]
		public void RollerSkaterSkatesToTheWindowFallsComesBackBreathesShoutsAndEnds()
		{
			RollerSkaterBehavior skater = null;
			TrickItem skates = null;
			Start(() =>
			{
				skater = Attach<RollerSkaterBehavior>(Neighbour);
				// The behaviour starts disabled and is enabled once SlideSkate plays, with the
				// skates hidden.
				skater.enabled = false;
				skater.Rottweiler = Neighbour;
				skater.WindowX = 9f;
				skater.Velocity = new Vector3(-3f, 0f, 0f);
				skater.FallDelay = 1f;
				skater.FallHideFrame = 5;
				skater.EntranceZone = skater.BreathZone = Neighbour.Zone;
				skater.EntranceLocation = new Vector3(13.5f, -1f, 0f);
				skater.BreathLocation = new Vector3(11f, -1f, 0f);
				skater.BreathEndFrame = 5;
				skater.RollerSkater = skates = Scenes.Prop<TrickItem>(4, "RollerSkater", 1.5f, 10);
				skater.Fish = Scenes.Prop<Item>(4, "Fish", -2f, 10);
				Neighbour.FinishedEntrance = true; // he stands where a walk ends (without it he would greet)
				Scenes.Learn(Neighbour, 10, AnimationState.FallWindow, AnimationState.Breath);
				Scenes.NeighbourUses(skates, 60, AnimationState.SlideSkate);
			});
			UntilPlays(Neighbour, AnimationState.SlideSkate);
			Assert.True(skater.enabled);
			Assert.True(Hidden(skates));
			UntilPlays(Neighbour, AnimationState.FallWindow);
			// He falls within 0.3 of WindowX = 9, having moved toward negative x at Velocity -3
			// per second.
			Assert.InRange(Neighbour.transform.position.x, 8.7f, 9.3f);
			Until(() => Neighbour.AnimController.Hidden);
			// While he is hidden he cannot see Woody.
			Assert.False(Neighbour.CanSeeWoody());
			Until(() => !Neighbour.AnimController.Hidden);
			// He reappears at EntranceLocation x 13.5 and breathes at BreathLocation x 11, with
			// the routine frozen.
			Assert.Equal(13.5f, Neighbour.transform.position.x, 1);
			UntilPlays(Neighbour, AnimationState.Breath);
			Assert.Equal(11f, Neighbour.transform.position.x, 1);
			Assert.True(Neighbour.ActionManager.Frozen);
			UntilPlays(Neighbour, AnimationState.AngryEasyUp);
			// After AngryEasyUp starts the skates are shown. Once the behaviour disables itself,
			// the routine is unfrozen and he can see Woody again.
			Assert.False(Hidden(skates));
			Until(() => !skater.enabled);
			Assert.False(Neighbour.ActionManager.Frozen);
			Assert.True(Neighbour.CanSeeWoody());
		}
	}
}
