/*
 * Checks the rules under the first level's play by setting fields on GameInfo, Woody and the
 * neighbour directly and calling the rule methods, rather than by playing. Enter replays the level
 * and skips its intro. EnterWithRoutine reloads the level with a neighbour routine built from
 * named items and edited by a callback, then skips the intro. The routine tests wait with Until on
 * the routine's slot and item, as read by Doing, and most of them also check that no exception
 * line reached Output.
 */
using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The rules the level's play rests on, checked on the first level after its intro.</summary>
	public class PlayRulesTests : TestWorld
	{
		static GameInfo Game => GameInfo.Instance;
		static Woody Woody => GameInfo.Instance.Woody;
		static Rottweiler Neighbour => GameInfo.Instance.Rottweiler;
		static Zone Zone(string name) => GameObject.Find(name).GetComponent<Zone>();
		/// <summary>
		/// Counts the items drawn under this name in the last frame, so one drawing can be told
		/// apart from two.
		/// </summary>
		static int Drawn(string name) => Engine.LastFrame.Count(d => d.Text == name);

		/// <summary>
		/// One second of intro, a tap that skips it, then two seconds for Woody's entrance before
		/// the test's own commands.
		/// </summary>
		void Enter(params string[] commands) => Play(Scenes.Level01, new[] { "wait 1", "tap 500 300", "wait 2" }.Concat(commands).ToArray());

		/// <summary>Starts the level with the neighbour's routine of these items, changed by <paramref name="wire"/>, and skips the intro.</summary>
		void EnterWithRoutine(Action<RoutineActionUse[]> wire, params string[] items)
		{
			// The level is first played bare, then loaded again through LoadLevel01With, with the
			// routine set up in its callback.
			Play(Scenes.Level01);
			Scenes.LoadLevel01With(() =>
			{
				// Each item name becomes one routine slot in the given order, so a name listed
				// twice gives two slots.
				Scenes.NeighbourRoutine(items.Select(Scenes.Named<Item>).ToArray());
				// wire receives the neighbour's Actions array itself, so it can change a slot in
				// place or replace it.
				wire(Scenes.Named<Rottweiler>("Neighbour").ActionManager.Actions);
			});
			// No wait follows the tap, so the tests' Until calls start checking as soon as the
			// intro is skipped.
			Do("wait 1", "tap 500 300");
		}

		/// <summary>
		/// True only when the routine stands at this index and the current action's item has this
		/// name. A missing action or item yields false through the null-conditional reads.
		/// </summary>
		static bool Doing(int index, string item) => Neighbour.ActionManager.getActiveIndex == index && Neighbour.ActionManager.CurrentAction?.Item?.name == item;

		/// <summary>A step of the neighbour's routine where he only walks to x in the bathroom.</summary>
		static RoutineActionUse WalkInTheBathroom(float x) => new RoutineActionUse { MoveOnly = true, MoveZone = Zone("Zone04"), MoveLocation = new Vector3(x, -1f, 0f), MoveThreshold = 0.5f, DoorsToUnlock = new Door[0], ItemsToUnlock = new Item[0], ItemsToUnlockWhenTricked = new Item[0] };

		[Fact]
		public void TheNeighbourSeesWoodyInHisZoneUnlessHiddenAsleepIgnoringOrBusyWhileWoodySneaks()
		{
			// One second in and before the tap, the neighbour does not see Woody, even with both
			// in one zone.
			Play(Scenes.Level01, "wait 1");
			Woody.Zone = Neighbour.Zone;
			Assert.False(Game.CanRottweilerSeeWoody());

			// Each flag below is set alone and reset straight after, so every check tests one
			// condition.
			Enter("wait 1");
			Woody.Zone = Neighbour.Zone;
			Assert.True(Neighbour.AnimController.IsPlayingBlockingAnimation());
			// He is in a blocking animation and still sees Woody; sneaking then hides Woody.
			Assert.True(Game.CanRottweilerSeeWoody());
			Woody.Sneaking = true;
			Assert.False(Game.CanRottweilerSeeWoody());
			Woody.Sneaking = false;
			Woody.Hiding = true;
			Assert.False(Game.CanRottweilerSeeWoody());
			Woody.Hiding = false;
			Neighbour.IsSleeping = true;
			Assert.False(Game.CanRottweilerSeeWoody());
			Neighbour.IsSleeping = false;
			Neighbour.IgnoreWoody = true;
			Assert.False(Game.CanRottweilerSeeWoody());
			Neighbour.IgnoreWoody = false;
			// A zone other than the neighbour's own hides Woody.
			Woody.Zone = Zone("Zone03");
			Assert.False(Game.CanRottweilerSeeWoody());

			// At his bed he sees Woody only when Woody moves, and then even while he sleeps.
			Woody.Zone = Neighbour.Zone;
			// Only the item's name is changed, and the bed rule is checked on that name here.
			Neighbour.ActionManager.CurrentAction.Item.name = "Bed";
			Neighbour.IsSleeping = true;
			Assert.False(Game.CanRottweilerSeeWoody());
			// A velocity of 1 along x makes Woody visible to the sleeping neighbour at the bed.
			Woody.Velocity = new Vector3(1f, 0f, 0f);
			Assert.True(Game.CanRottweilerSeeWoody());
		}

		[Fact]
		public void TheMotherSeesWoodyOnlyWithARoutineActionInHisZoneAndAwake()
		{
			Enter();
			// Before any mother is added, the check gives false.
			Assert.False(Game.CanMotherSeeWoody());

			// A minimal Mother built by hand: one looping standing animation and an ActionManager
			// owned by her, placed in Woody's zone.
			var go = new GameObject("Mother");
			Mother mother = go.AddComponent<Mother>();
			mother.AnimController = go.AddComponent<PawnAnimationController>();
			mother.AnimController.Animations = new[] { new PawnAnimationInstance { Name = AnimationState.Stand_Down, Type = AnimationType.Looping, TextureFileName = "mother", Sounds = new AnimationSound[0], Pattern = new int[0], SheetColumns = 1, SheetRows = 1, FrameRate = 10 } };
			mother.ActionManager = go.AddComponent<ActionManager>();
			mother.ActionManager.Owner = mother;
			mother.Zone = Woody.Zone;
			Game.Mother = mother;
			// In the same zone and awake, but with no action started, she still does not see
			// Woody.
			Assert.False(Game.CanMotherSeeWoody());

			// A RoutineActionWaitInFear counts as a routine action. After it, sleeping or another
			// zone each turn the check off again.
			mother.ActionManager.StartAction(new RoutineActionWaitInFear { FearAnimation = AnimationState.Stand_Down });
			Assert.True(Game.CanMotherSeeWoody());
			mother.IsSleeping = true;
			Assert.False(Game.CanMotherSeeWoody());
			mother.IsSleeping = false;
			mother.Zone = Zone("Zone03");
			Assert.False(Game.CanMotherSeeWoody());
		}

		[Theory]
		[InlineData(false, 2, 45, 1, false, 92, "Good job!")]
		[InlineData(false, 2, 45, 9, false, 98, "Good job!")]
		[InlineData(false, 2, 60, 1, false, 100, "Excellent!")]
		[InlineData(false, 1, 30, 0, false, 30, "Passed")]
		[InlineData(false, 0, 0, 0, false, 0, "Failed")]
		[InlineData(true, 1, 0, 1, false, 55, "Passed")]
		[InlineData(true, 1, 0, 1, true, 45, "Passed")]
		[InlineData(true, 2, 0, 2, false, 90, "Good job!")]
		public void ScoreAndRatingOfBothPathsAreSaved(bool nfh2Path, int tricks, int trickScore, int angryTicks, bool ignoreScore, int rating, string text)
		{
			// Each row sets the path, the ignore flag and the angry ticks directly, then calls
			// TrickDone once per trick with the row's score.
			Enter();
			Woody.NFH2Path = nfh2Path;
			Game.IgnoreScore = ignoreScore;
			Neighbour.AngryCountTicks = angryTicks;
			for (int i = 0; i < tricks; i++) Game.TrickDone(trickScore);

			// Rows one and two differ only in angry ticks, 1 against 9, giving 92 against 98. On
			// NFH2Path, ignoreScore takes the one-trick rating from 55 to 45.
			Game.CalculateScore();
			Assert.Equal(rating, Game.FinalViewerRating);
			Assert.Equal(text, Game.Rating);
			// CalculateScore also stores the rating and the trick count under keys ending in the
			// level index.
			Assert.Equal(rating, PlayerPrefs.GetInt("RatingAchieved" + Scenes.Level01LevelIndex));
			Assert.Equal(tricks, PlayerPrefs.GetInt("TricksPlayed" + Scenes.Level01LevelIndex));
		}

		[Fact]
		public void PathsCrossZonesByTheirDoorsEndInsideThePlayAreaAndNotThroughLockedDoors()
		{
			Enter();
			// From Zone02 to Zone04 the path goes through GardenDoor, then BathDoor, then a last
			// door-less step to the target x of 12.
			nfh.Path path = Helpers.FindPath(Zone("Zone02"), Zone("Zone04"), new Vector3(12f, -1f, 0f), false, null, Woody);
			Assert.Equal(new[] { "GardenDoor", "BathDoor", null }, path.Steps.Select(s => s.TargetDoor?.name));
			Assert.Equal(12f, path.Steps[2].TargetLocation.x);

			// Within one zone, a target at -20 is moved to -6.7, to three decimals.
			path = Helpers.FindPath(Zone("Zone02"), Zone("Zone02"), new Vector3(-20f, -1f, 0f), false, null, Woody);
			Assert.Equal(-6.7f, path.Steps.Single().TargetLocation.x, 3);

			// Locking BathDoor makes FindPath return null for the same trip.
			GameObject.Find("BathDoor").GetComponent<Door>().Locked = true;
			Assert.Null(Helpers.FindPath(Zone("Zone02"), Zone("Zone04"), new Vector3(12f, -1f, 0f), false, null, Woody));

			// The neighbour, who finds no path to his sofa now, stays in his bathroom.
			Until(() => Neighbour.ActionManager.CurrentAction is RoutineActionMove);
			Do("wait 2");
			Assert.Equal("Zone04", Neighbour.Zone.name);
			Assert.DoesNotContain(Output, l => l.StartsWith("[exception]"));
		}

		[Fact]
		public void InventoryRemovesTheFirstOfATypeAndTheBarBrowsesPastFiveItems()
		{
			Enter();
			// Six items with the saw twice. The bar is expected to show items two to six at first:
			// one saw and the marbles.
			InventoryType[] types = { InventoryType.IT_Saw, InventoryType.IT_Saw, InventoryType.IT_Glue, InventoryType.IT_Key, InventoryType.IT_Soap, InventoryType.IT_Marbles };
			Woody.InvManager.AddInventory(types.Select(t => new Inventory { Type = t }).ToArray());
			Host.Execute("wait 0.1");
			Assert.Equal(1, Drawn("I_saw_norm"));
			Assert.Equal(1, Drawn("I_marbles_norm"));

			// One step back shows items one to five: both saws and no marbles.
			Host.Execute("press inventory_previous_normal");
			Assert.Equal(2, Drawn("I_saw_norm"));
			Assert.Equal(0, Drawn("I_marbles_norm"));

			// Removing a saw leaves 6 - 1 = 5 items, and removing the never-added balloon changes
			// nothing. The second saw, now at index 0, is still there.
			Woody.InvManager.RemoveInventory(InventoryType.IT_Saw);
			Woody.InvManager.RemoveInventory(InventoryType.IT_Balloon);
			Assert.Equal(5, Woody.InvManager.InventoryItems.Count);
			Assert.True(Woody.InvManager.HasInventory(InventoryType.IT_Saw));
			Assert.Same(Woody.InvManager.InventoryItems[0], Woody.InvManager.InventoryItems.First(i => i.Type == InventoryType.IT_Saw));
		}

		[Fact]
		public void ATimedClockCountsDownFromTheIntrosEndAnUntimedOneCountsUp()
		{
			// Three seconds into the intro, the clock still stands at 120.
			Play(Scenes.Level01, "wait 3");
			Assert.Equal(120f, Game.TimeSeconds);
			Host.Execute("tap 500 300");
			Host.Execute("wait 10");
			// Ten seconds after the tap it reads about 110, and the text 01:49 is drawn twice.
			Assert.InRange(Game.TimeSeconds, 109.5f, 110.5f);
			Assert.Equal(2, Drawn("01:49"));

			// With TimedGame at 0 the clock reads about 10 after ten seconds, so it counts up, and
			// --:-- is drawn twice instead of a time.
			PlayerPrefs.SetInt("TimedGame", 0);
			PlayerPrefs.Save();
			Play(Scenes.Level01, "wait 1", "tap 500 300", "wait 10");
			Assert.InRange(Game.TimeSeconds, 9.5f, 10.5f);
			Assert.Equal(2, Drawn("--:--"));
		}

		[Fact]
		public void TimeStopsWhileTheMenuOrAQuestionIsOpenAndRunsOnAfter()
		{
			// Escape opens the menu, and twenty seconds change nothing.
			Enter("key Escape");
			float time = Game.TimeSeconds;
			Host.Execute("wait 20");
			Assert.Equal(time, Game.TimeSeconds);

			// Once the menu is closed again, five seconds take about five off the timed clock,
			// within 0.2.
			Host.Execute("key Escape");
			Host.Execute("wait 5");
			Assert.InRange(time - Game.TimeSeconds, 4.8f, 5.2f);

			// An open exit question stops the clock just as the menu does; it stays unanswered for
			// these five seconds.
			Level.CurrentLevel.ExitMessage.ShowExitConfirmation("?", accept => true);
			time = Game.TimeSeconds;
			Host.Execute("wait 5");
			Assert.Equal(time, Game.TimeSeconds);
		}

		[Fact]
		public void TheRoutineWrapsWhenASkipOrAGoNextLeavesItsLastSlot()
		{
			// The gramophone's skip at the last slot starts the routine again from its start index.
			EnterWithRoutine(a => { Scenes.Named<Rottweiler>("Neighbour").ActionManager.ActionStartIndex = 2; Scenes.Named<Item>("Sofa").NextActionAfterGramaphoneTricked = true; }, "Sofa", "Sofa", "Toothbrush", "Sofa");
			Until(() => Doing(2, "Toothbrush"));
			Do("wait 20");
			// After twenty seconds the flag is used up and the routine is back at slot 2.
			Assert.False(Named<Item>("Sofa").NextActionAfterGramaphoneTricked);
			Assert.True(Doing(2, "Toothbrush"));
			Assert.DoesNotContain(Output, l => l.StartsWith("[exception]"));

			// Back from an urgent walk, an action marked to go on to the next one at the last slot goes on to the first.
			EnterWithRoutine(a => Scenes.Named<Rottweiler>("Neighbour").ToiletAction = WalkInTheBathroom(9f), "Toothbrush", "Sofa");
			Until(() => Neighbour.ActionManager.CurrentAction is RoutineActionMove && Neighbour.ActionManager.ActualAction.Item.name == "Sofa");
			// The sofa is marked while he walks to the last slot, then he is sent to the toilet.
			// On his return he goes on to slot 0, and the mark is cleared.
			Named<Item>("Sofa").GoNextAction = true;
			Neighbour.MoveToToilet(false);
			Until(() => Doing(0, "Toothbrush"));
			Assert.False(Named<Item>("Sofa").GoNextAction);
		}

		[Fact]
		public void AFrozenDurationHoldsOnlyItsOwnFinishedActionAndAdvancesOnce()
		{
			EnterWithRoutine(a =>
			{
				// Slot 1 gets a one-second freeze, and slot 2 becomes a bare walk to slot 0's
				// toothbrush x between the toothbrush slots.
				a[1].frozenDuration = 1f;
				a[2] = WalkInTheBathroom(a[0].Item.transform.position.x);
			}, "Toothbrush", "Toothbrush", "Toothbrush", "Toothbrush", "Sofa");
			// Slot 1 is expected to be current still after five seconds; slot 3 is then reached
			// and is still current five seconds later.
			Until(() => Doing(1, "Toothbrush"));
			Do("wait 5");
			Assert.True(Doing(1, "Toothbrush"));
			Until(() => Doing(3, "Toothbrush"));
			Do("wait 5");
			Assert.True(Doing(3, "Toothbrush"));
		}

		[Fact]
		public void AnAngerAtATrickThatRushesToTheToiletSendsTheNeighbourThere()
		{
			EnterWithRoutine(a =>
			{
				Scenes.Named<Rottweiler>("Neighbour").ToiletAction = WalkInTheBathroom(9f);
				TrickItem sofa = Scenes.Named<TrickItem>("Sofa");
				// The sofa starts tricked and marked to rush to the toilet, so his sit in slot 0
				// should end at the toilet walk.
				sofa.Tricked = sofa.RushToToilet = true;
			}, "Sofa", "Toothbrush");
			Until(() => Neighbour.AnimController.IsPlaying(AnimationState.SitFall));
			Until(() => Neighbour.ActionManager.ActualAction == Neighbour.ToiletAction);
			// The trick is used up once he has fallen for it.
			Assert.False(Named<TrickItem>("Sofa").Tricked);
		}
	}
}
