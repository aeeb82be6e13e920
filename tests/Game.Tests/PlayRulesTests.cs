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
		static int Drawn(string name) => Engine.LastFrame.Count(d => d.Text == name);

		void Enter(params string[] commands) => Play(Scenes.Level01, new[] { "wait 1", "tap 500 300", "wait 2" }.Concat(commands).ToArray());

		[Fact]
		public void TheNeighbourSeesWoodyInHisZoneUnlessHiddenAsleepIgnoringOrBusyWhileWoodySneaks()
		{
			Play(Scenes.Level01, "wait 1");
			Woody.Zone = Neighbour.Zone;
			Assert.False(Game.CanRottweilerSeeWoody());

			Enter("wait 1");
			Woody.Zone = Neighbour.Zone;
			Assert.True(Neighbour.AnimController.IsPlayingBlockingAnimation());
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
			Woody.Zone = Zone("Zone03");
			Assert.False(Game.CanRottweilerSeeWoody());

			// At his bed he sees Woody only when Woody moves, and then even while he sleeps.
			Woody.Zone = Neighbour.Zone;
			Neighbour.ActionManager.CurrentAction.Item.name = "Bed";
			Neighbour.IsSleeping = true;
			Assert.False(Game.CanRottweilerSeeWoody());
			Woody.Velocity = new Vector3(1f, 0f, 0f);
			Assert.True(Game.CanRottweilerSeeWoody());
		}

		[Fact]
		public void TheMotherSeesWoodyOnlyWithARoutineActionInHisZoneAndAwake()
		{
			Enter();
			Assert.False(Game.CanMotherSeeWoody());

			var go = new GameObject("Mother");
			Mother mother = go.AddComponent<Mother>();
			mother.AnimController = go.AddComponent<PawnAnimationController>();
			mother.AnimController.Animations = new[] { new PawnAnimationInstance { Name = AnimationState.Stand_Down, Type = AnimationType.Looping, TextureFileName = "mother", Sounds = new AnimationSound[0], Pattern = new int[0], SheetColumns = 1, SheetRows = 1, FrameRate = 10 } };
			mother.ActionManager = go.AddComponent<ActionManager>();
			mother.ActionManager.Owner = mother;
			mother.Zone = Woody.Zone;
			Game.Mother = mother;
			Assert.False(Game.CanMotherSeeWoody());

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
			Enter();
			Woody.NFH2Path = nfh2Path;
			Game.IgnoreScore = ignoreScore;
			Neighbour.AngryCountTicks = angryTicks;
			for (int i = 0; i < tricks; i++) Game.TrickDone(trickScore);

			Game.CalculateScore();
			Assert.Equal(rating, Game.FinalViewerRating);
			Assert.Equal(text, Game.Rating);
			Assert.Equal(rating, PlayerPrefs.GetInt("RatingAchieved" + Scenes.Level01LevelIndex));
			Assert.Equal(tricks, PlayerPrefs.GetInt("TricksPlayed" + Scenes.Level01LevelIndex));
		}

		[Fact]
		public void PathsCrossZonesByTheirDoorsEndInsideThePlayAreaAndNotThroughLockedDoors()
		{
			Enter();
			nfh.Path path = Helpers.FindPath(Zone("Zone02"), Zone("Zone04"), new Vector3(12f, -1f, 0f), false, null, Woody);
			Assert.Equal(new[] { "GardenDoor", "BathDoor", null }, path.Steps.Select(s => s.TargetDoor?.name));
			Assert.Equal(12f, path.Steps[2].TargetLocation.x);

			path = Helpers.FindPath(Zone("Zone02"), Zone("Zone02"), new Vector3(-20f, -1f, 0f), false, null, Woody);
			Assert.Equal(-6.7f, path.Steps.Single().TargetLocation.x, 3);

			GameObject.Find("BathDoor").GetComponent<Door>().Locked = true;
			Assert.Null(Helpers.FindPath(Zone("Zone02"), Zone("Zone04"), new Vector3(12f, -1f, 0f), false, null, Woody));
		}

		[Fact]
		public void InventoryRemovesTheFirstOfATypeAndTheBarBrowsesPastFiveItems()
		{
			Enter();
			InventoryType[] types = { InventoryType.IT_Saw, InventoryType.IT_Saw, InventoryType.IT_Glue, InventoryType.IT_Key, InventoryType.IT_Soap, InventoryType.IT_Marbles };
			Woody.InvManager.AddInventory(types.Select(t => new Inventory { Type = t }).ToArray());
			Host.Execute("wait 0.1");
			Assert.Equal(1, Drawn("I_saw_norm"));
			Assert.Equal(1, Drawn("I_marbles_norm"));

			Host.Execute("press inventory_previous_normal");
			Assert.Equal(2, Drawn("I_saw_norm"));
			Assert.Equal(0, Drawn("I_marbles_norm"));

			Woody.InvManager.RemoveInventory(InventoryType.IT_Saw);
			Woody.InvManager.RemoveInventory(InventoryType.IT_Balloon);
			Assert.Equal(5, Woody.InvManager.InventoryItems.Count);
			Assert.True(Woody.InvManager.HasInventory(InventoryType.IT_Saw));
			Assert.Same(Woody.InvManager.InventoryItems[0], Woody.InvManager.InventoryItems.First(i => i.Type == InventoryType.IT_Saw));
		}

		[Fact]
		public void ATimedClockCountsDownFromTheIntrosEndAnUntimedOneCountsUp()
		{
			Play(Scenes.Level01, "wait 3");
			Assert.Equal(120f, Game.TimeSeconds);
			Host.Execute("tap 500 300");
			Host.Execute("wait 10");
			Assert.InRange(Game.TimeSeconds, 109.5f, 110.5f);
			Assert.Equal(2, Drawn("01:49"));

			PlayerPrefs.SetInt("TimedGame", 0);
			PlayerPrefs.Save();
			Play(Scenes.Level01, "wait 1", "tap 500 300", "wait 10");
			Assert.InRange(Game.TimeSeconds, 9.5f, 10.5f);
			Assert.Equal(2, Drawn("--:--"));
		}

		[Fact]
		public void TimeStopsWhileTheMenuOrAQuestionIsOpenAndRunsOnAfter()
		{
			Enter("key Escape");
			float time = Game.TimeSeconds;
			Host.Execute("wait 20");
			Assert.Equal(time, Game.TimeSeconds);

			Host.Execute("key Escape");
			Host.Execute("wait 5");
			Assert.InRange(time - Game.TimeSeconds, 4.8f, 5.2f);

			Level.CurrentLevel.ExitMessage.ShowExitConfirmation("?", accept => true);
			time = Game.TimeSeconds;
			Host.Execute("wait 5");
			Assert.Equal(time, Game.TimeSeconds);
		}
	}
}
