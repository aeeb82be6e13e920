/*
 * Drives the first level with scripted input and asserts on drawn frame text, on animation names
 * and on item state. Each test wires its own items through Enter, which loads the level with the
 * wiring and taps past the intro. NeighbourUses and DirectorFaces then poll the game a tenth of a
 * second at a time and collapse repeated samples into one entry per change. The asserted sequences
 * therefore list transitions, not frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The item subclasses and their parts added to the first level as a level wires them, run where the game calls
	/// them: Woody's taps (the use, its tooltip, the end of his use animation) and the neighbour's routine (his use of the item).</summary>
	public class ItemHookTests : TestWorld
	{
		/// <summary>
		/// Both properties read GameInfo afresh on each access, so they always refer to the
		/// characters of the level loaded last.
		/// </summary>
		static Rottweiler Neighbour => GameInfo.Instance.Rottweiler;
		static Woody Woody => GameInfo.Instance.Woody;

		/// <summary>Starts the level with the objects <paramref name="wire"/> adds, skips the intro and lets Woody enter.</summary>
		void Enter(Action wire, bool letWoodyEnter = true)
		{
			Play(Scenes.Level01);
			Scenes.LoadLevel01With(wire);
			// The tap skips the intro; with letWoodyEnter false no time passes after it, so
			// sampling can start from the level's first moments.
			Do("wait 1", "tap 500 300", letWoodyEnter ? "wait 2" : "wait 0");
		}




		/// <summary>The animations the neighbour played meanwhile while using the item, sampled every tenth of a second.</summary>
		List<string> NeighbourUses(string item, Func<bool> until, float seconds = 40f)
		{
			var seen = new List<string>();
			// The loop stops early as soon as until() holds; at 0.1 s a step, the default 40 s
			// allows about 400 samples.
			for (float t = 0; t < seconds && !until(); t += 0.1f)
			{
				Host.Execute("wait 0.1");
				RoutineAction action = Neighbour.ActionManager.CurrentAction;
				string name = Neighbour.AnimController.CurrentAnimation.Name.ToString();
				// A sample counts only while the neighbour's current action is a use of the named
				// item, and a name equal to the last recorded one is skipped. A SitLoop held for
				// many samples appears once, yet a name can come back after another one, as FixMid
				// does in the drawing test.
				if (action is RoutineActionUse && action.Item.name == item && (seen.Count == 0 || seen[seen.Count - 1] != name)) seen.Add(name);
			}
			// Fails if time ran out before the condition held, and also if any exception was
			// logged during the sampling.
			Assert.True(until());
			Assert.DoesNotContain(Output, l => l.StartsWith("[exception]"));
			return seen;
		}

		[Fact]
		public void AHideItemThatHidesWoodyPlaysItsHideAnimationUntilHeLeaves()
		{
			Enter(() =>
			{
				HideItem bin = Scenes.PlaceItem<HideItem>("Zone02", "Bin", 0.5f);
				bin.HideString = "I_CURTAIN";
				bin.Animation = AnimationState.BinHideIn;
				bin.LeaveAnimation = AnimationState.BinHideOut;
				// With HideWoody and the two item states set, the bin's drawn picture switches
				// from bin_doorbackclosed to bin_doorback while Woody is hidden, as the asserts
				// below check.
				bin.HideWoody = true;
				bin.IdleAnim = ItemAnimationState.DoorBackClosed;
				bin.HideAnim = ItemAnimationState.DoorBack;
				Scenes.ItemAnimations(bin, ItemAnimationState.DoorBackClosed, ItemAnimationState.DoorBack);
				Scenes.AddAnimations(Scenes.Named<Woody>("Woody"), true, AnimationState.BinHideIn, AnimationState.BinHideOut);
			});
			Assert.True(Drawn("bin_doorbackclosed"));
			Do(Tap("Bin"));
			Until(() => Woody.Hiding);
			Do("wait 2");
			Assert.True(Drawn("bin_doorback"));
			// While he is hidden, no Woody picture other than woody_idle may be drawn.
			Assert.DoesNotContain(Engine.LastFrame, d => d.Text.StartsWith("woody_") && d.Text != "woody_idle");

			// A tap on another item makes him leave: within 0.2 s Hiding is cleared, his leave
			// animation plays and the bin is closed again, before he goes on until his inventory
			// holds two items.
			Do(Tap("Toolbox"), "wait 0.2");
			Assert.False(Woody.Hiding);
			Assert.True(Drawn("woody_binhideout"));
			Assert.True(Drawn("bin_doorbackclosed"));
			Until(() => Woody.InvManager.InventoryItems.Count == 2);
		}

		[Fact]
		public void AHideItemUsedAfterTheAnimationHidesWoodyWhenItEndsAndStaysOutOfSightUntilHeHasLeft()
		{
			Enter(() =>
			{
				HideItem wardrobe = Scenes.PlaceItem<HideItem>("Zone02", "Wardrobe", 0.5f);
				wardrobe.HideString = "I_CURTAIN";
				wardrobe.LeaveAnimation = AnimationState.Hide_Out;
				// UseAfterAnimation delays hiding until woody_hide_in has played, so Hiding is
				// still false meanwhile. HideDuringWoodyAnim takes the wardrobe picture away while
				// he hides and keeps it away during his leave animation.
				wardrobe.UseAfterAnimation = true;
				wardrobe.HideDuringWoodyAnim = true;
				Scenes.ItemAnimations(wardrobe, ItemAnimationState.DoorBackClosed);
				wardrobe.IdleAnim = ItemAnimationState.DoorBackClosed;
			});
			Do(Tap("Wardrobe"));
			Until(() => Drawn("woody_hide_in"));
			Assert.False(Woody.Hiding);
			Assert.True(Drawn("wardrobe_doorbackclosed"));
			Until(() => Woody.Hiding);
			Do("wait 1");
			Assert.False(Drawn("wardrobe_doorbackclosed"));

			Do(Tap("Toolbox"), "wait 0.1");
			Assert.True(Drawn("woody_hide_out"));
			Assert.False(Drawn("wardrobe_doorbackclosed"));
			Until(() => Woody.InvManager.InventoryItems.Count == 2);
			// The closed picture returns only once he has walked off and the toolbox item is in
			// his inventory.
			Assert.True(Drawn("wardrobe_doorbackclosed"));

			// Leaving used up the completion of the leave animation: the next hide waits for its animation again.
			Do(Tap("Wardrobe"));
			Until(() => Drawn("woody_hide_in"));
			Assert.False(Woody.Hiding);
			Until(() => Woody.Hiding);
		}

		[Fact]
		public void GroundAndInspectItemsOnlyDescribeTheInspectedOneTellingWhetherItsLinkedItemWasTricked()
		{
			Enter(() =>
			{
				Scenes.PlaceItem<GroundItem>("Zone02", "Puddle", -1.5f).DescriptionString = "I_PUDDLE_DESC";
				InspectItem window = Scenes.PlaceItem<InspectItem>("Zone02", "Window", 0.5f);
				window.DescriptionString = "I_SOFA_DESC";
				window.DescriptionPrimedString = "I_SOFA_SAWN";
				window.ItemThatChangesTooltip = Scenes.Named<Item>("Sofa");
			});
			// The puddle only describes itself, and Woody ends in a Stand_ animation instead of a
			// use.
			Do(Tap("Puddle"), "wait 2");
			Assert.True(Drawn("A puddle on the path. Nothing to pick up."));
			Assert.StartsWith("Stand_", Woody.AnimController.CurrentAnimation.Name.ToString());

			Do(Tap("Window"), "wait 2");
			Assert.True(Drawn("His favourite sofa. A saw would do wonders."));
			// Tricking the sofa, the item linked through ItemThatChangesTooltip, makes the next
			// window tap show DescriptionPrimedString instead of DescriptionString.
			Scenes.Named<Item>("Sofa").GotTricked = true;
			Do(Tap("Toolbox"), "wait 2");
			Do(Tap("Window"), "wait 2");
			Assert.True(Drawn("sawn sofa"));
		}

		[Fact]
		public void AnUnprimedItemIsWalkedToAtItsOwnOffsetAndPrimingAddsThePrimedOne()
		{
			Enter(() =>
			{
				InspectItem window = Scenes.PlaceItem<InspectItem>("Zone02", "Window", -1.5f);
				window.DescriptionString = "I_SOFA_DESC";
				window.DeltaLocation = new Vector3(1f, 0f, 0f);
				window.DeltaPrimedLocation = new Vector3(0.5f, 0f, 0f);
			});
			Item item = Scenes.Named<Item>("Window");
			Assert.Equal(new Vector3(1f, 0f, 0f), item.DeltaLocation);
			Do(Tap("Window"), "wait 2");
			// Woody stops at the item's x plus DeltaLocation.x (here 1), compared to one decimal
			// place.
			Assert.Equal(item.transform.position.x + 1f, Woody.transform.position.x, 1);
			item.SetPrimed(true);
			// SetPrimed(true) adds DeltaPrimedLocation to the unprimed offset: 1 + 0.5 gives 1.5
			// on x.
			Assert.Equal(new Vector3(1.5f, 0f, 0f), item.DeltaLocation);
		}

		[Fact]
		public void TheToiletPlaysItsNoPaperSequenceOnceWoodyHasTakenThePaper()
		{
			Enter(() =>
			{
				SearchItem paper = Scenes.PlaceItem<SearchItem>("Zone02", "ToiletPaper", 0.5f);
				paper.InventoryItems = new[] { new Inventory { Type = InventoryType.IT_Wcpaper } };
				Toilet toilet = Scenes.PlaceItem<Toilet>("Zone04", "Toilet", 1.5f);
				toilet.ToiletPaper = paper;
				toilet.RottweilerUseAnimation = new[] { AnimationState.SitLoop, AnimationState.SitUp };
				toilet.RottweilerNoPaperAnimation = new[] { AnimationState.SitLoop, AnimationState.FindLeftFar };
				// The routine takes the neighbour from the toilet to the sofa, so reaching the
				// sofa ends each sampled toilet visit.
				Scenes.NeighbourRoutine(toilet, Scenes.Named<Item>("Sofa"));
			});
			Func<bool> atTheSofa = () => Neighbour.ActionManager.CurrentAction.Item == Scenes.Named<Item>("Sofa");
			// While the paper is still in place, the toilet plays RottweilerUseAnimation.
			Assert.Equal(new[] { "SitLoop", "SitUp" }, NeighbourUses("Toilet", atTheSofa));

			Do(Tap("ToiletPaper"));
			// Waits for the paper to reach Woody, then for the neighbour to leave the sofa, so the
			// next sampling covers a whole new toilet visit.
			Until(() => Woody.InvManager.InventoryItems.Count == 1);
			Until(() => !atTheSofa());
			Assert.Equal(new[] { "SitLoop", "FindLeftFar" }, NeighbourUses("Toilet", atTheSofa));
		}

		[Theory]
		[InlineData(false, false)]
		[InlineData(true, false)]
		[InlineData(true, true)]
		public void TheRakeStopsTheNeighboursUseUnlessItIsTrickedTwice(bool tricked, bool compoundTricked)
		{
			Enter(() =>
			{
				Rake rake = Scenes.PlaceItem<Rake>("Zone04", "Rake", 1.5f);
				rake.Tricked = tricked;
				rake.Compound = true;
				rake.CompoundTricked = compoundTricked;
				rake.RottweilerUseAnimation = new[] { AnimationState.AngryHard };
				rake.RottweilerUseTrickedAnimation = new[] { AnimationState.SlipRight };
				rake.RottweilerCompoundUseTricked = new[] { AnimationState.SlipLeft };
				Scenes.NeighbourRoutine(rake, Scenes.Named<Item>("Sofa"));
			});
			List<string> seen = NeighbourUses("Rake", () => Neighbour.ActionManager.ActualAction.Item.name == "Sofa");
			// SlipLeft, the compound tricked sequence, is expected only when both flags are true.
			// In all three cases neither AngryHard nor SlipRight may appear.
			Assert.Equal(tricked && compoundTricked, seen.Contains("SlipLeft"));
			Assert.DoesNotContain("AngryHard", seen);
			Assert.DoesNotContain("SlipRight", seen);
		}

		/// <summary>Olga plays along only with the use the item has a sequence for (the other may be empty or null); the item plays
		/// its tricked animation for any user, as no one is excluded.</summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ATrickedUseShowsTheItemsTrickedAnimationAndOlgaPlaysAlongOnlyThen(bool otherIsNull)
		{
			Enter(() =>
			{
				TrickItem bench = Scenes.PlaceItem<TrickItem>("Zone04", "Bench", 1.5f);
				bench.Animating = bench.Looping = true;
				bench.UseTricked = ItemAnimationState.N2TrickItemUseTricked;
				Scenes.ItemAnimations(bench, ItemAnimationState.N2TrickItemUseTricked);
				// Both uses play the same sequence, so only Olga's animation and the bench's own
				// animation tell a tricked use apart.
				bench.RottweilerUseAnimation = bench.RottweilerUseTrickedAnimation = new[] { AnimationState.SitLoop };
				bench.RottweilerUseTrickedOlgaAnimationSequence = new[] { AnimationState.SunBath };
				// In one case the plain Olga sequence is null, in the other it is left untouched;
				// the expected result is the same in both.
				if (otherIsNull) bench.RottweilerUseOlgaAnimationSequence = null;
				Scenes.Learn(Scenes.Bystander<Olga>(4, "Olga", -2f), 10, AnimationState.SunBath);
				Scenes.NeighbourRoutine(bench, Scenes.Named<Item>("Sofa"));
			});
			Olga olga = GameInfo.Instance.Olga;
			Func<bool> atTheSofa = () => Neighbour.ActionManager.CurrentAction.Item == Scenes.Named<Item>("Sofa");
			Assert.Equal(new[] { "SitLoop" }, NeighbourUses("Bench", atTheSofa));
			Assert.False(olga.AnimController.IsPlaying(AnimationState.SunBath));

			TrickItem tricked = Scenes.Named<TrickItem>("Bench");
			// Before the trick the bench plays nothing, even though Animating and Looping are set.
			Assert.Null(tricked.AnimController.CurrentAnimation);
			// Tricking it between uses makes the next use the tricked one: Olga joins with
			// SunBath, and the bench plays its UseTricked animation.
			tricked.Tricked = true;
			Until(() => olga.AnimController.IsPlaying(AnimationState.SunBath));
			Assert.True(tricked.AnimController.IsPlaying(ItemAnimationState.N2TrickItemUseTricked));
		}

		[Fact]
		public void TheNeighbourFixesTheTrickedPlainItemThatHisItemDependsOn()
		{
			Enter(() =>
			{
				Item fuse = Scenes.PlaceItem<Item>("Zone04", "Fuse", 0.5f);
				// The fuse starts tricked with FixDirectly set. Because the lamp depends on it,
				// the neighbour repairs the fuse first and then carries on to the sofa.
				fuse.Tricked = fuse.GotTricked = fuse.FixDirectly = true;
				fuse.RottweilerUseTrickedAnimation = new[] { AnimationState.SitLoop };
				TrickItem lamp = Scenes.PlaceItem<TrickItem>("Zone04", "Lamp", 1.5f);
				lamp.DependsOn = fuse;
				Scenes.NeighbourRoutine(lamp, Scenes.Named<Item>("Sofa"));
			});
			Item fuse = Scenes.Named<Item>("Fuse");
			Until(() => !fuse.Tricked);
			Until(() => Neighbour.ActionManager.CurrentAction.Item == Scenes.Named<Item>("Sofa"));
		}

		[Fact]
		public void TheNeighbourDrawsTheNextPictureAtEachUseAndCleansTheBoardAfterTheSixthAnEmptyBoardRefusesWoody()
		{
			Enter(() =>
			{
				Drawing board = Scenes.PlaceItem<Drawing>("Zone04", "Board", 1.5f);
				board.Animating = board.Looping = true;
				board.RottweilerUseAnimation = new[] { AnimationState.FixMid };
				Scenes.ItemAnimations(board, ItemAnimationState.Drawing1, ItemAnimationState.Drawing2, ItemAnimationState.Drawing3,
					ItemAnimationState.Drawing4, ItemAnimationState.Drawing5, ItemAnimationState.Drawing6);
				Scenes.AddAnimations(Scenes.Named<Rottweiler>("Neighbour"), false, AnimationState.GoldCupClean);
				Scenes.NeighbourRoutine(board);
				Drawing empty = Scenes.PlaceItem<Drawing>("Zone02", "EmptyBoard", 0.5f);
				empty.EmptyDrawingString = "I_BOARD_EMPTY";
				empty.Animation = AnimationState.MakeTrick;
				Scenes.ItemAnimations(empty);
			}, false);
			ItemAnimationController board = Scenes.Named<Item>("Board").AnimController;
			var drawings = new List<string>();
			List<string> uses = NeighbourUses("Board", () =>
			{
				// A hidden board is recorded as "none"; as with the uses, a repeat of the last
				// entry is dropped.
				string drawing = board.Hidden ? "none" : board.CurrentAnimation.Name.ToString();
				if (drawings.Count == 0 || drawings[drawings.Count - 1] != drawing) drawings.Add(drawing);
				// The nine changes are the empty board, six drawings, then Drawing1 and Drawing2
				// again. After Drawing6 the neighbour plays GoldCupClean and starts over, and the
				// collapsed uses read FixMid, GoldCupClean, FixMid.
				return drawings.Count == 9;
			});
			Assert.Equal(new[] { "none", "Drawing1", "Drawing2", "Drawing3", "Drawing4", "Drawing5", "Drawing6", "Drawing1", "Drawing2" }, drawings);
			Assert.Equal(new[] { "FixMid", "GoldCupClean", "FixMid" }, uses);

			Do(Tap("EmptyBoard"), "wait 2");
			Assert.True(Drawn("An empty board. Nothing drawn on it yet."));
			// The empty board shows its EmptyDrawingString and is not used, so Woody never plays
			// the MakeTrick animation set on it.
			Assert.False(Woody.AnimController.IsPlaying(AnimationState.MakeTrick));
		}

		[Fact]
		public void TheTelevisionBreaksAfterWoodysTrickAndWorksAgainOnceTheNeighbourFixesIt()
		{
			Enter(() =>
			{
				Television tv = Scenes.PlaceItem<Television>("Zone03", "Television", -0.5f);
				tv.Animation = AnimationState.MakeTrick;
				tv.Animating = tv.Looping = true;
				tv.TVOn = new GameObject("TVOn");
				tv.TVBad = new GameObject("TVBad");
				tv.TVOn.transform.parent = tv.TVBad.transform.parent = tv.transform;
				// TVBad starts inactive. The trick swaps which child is active and the neighbour's
				// fix swaps them back, as the asserts on activeSelf show.
				tv.TVBad.SetActive(false);
				tv.RottweilerUseAnimation = new[] { AnimationState.SitLoop };
				tv.RottweilerUseTrickedAnimation = new[] { AnimationState.AngryHard };
				Scenes.ItemAnimations(tv, ItemAnimationState.TVOn, ItemAnimationState.TVBad);
				Scenes.NeighbourRoutine(Scenes.Named<Item>("Toothbrush"), tv);
			});
			Television television = Scenes.Named<Television>("Television");
			Assert.True(Drawn("television_tvon"));
			Do(Tap("GardenDoor"));
			Until(() => Woody.Zone.name == "Zone03" && !Woody.IsMoving());
			Do("press woody_idle", "wait 1");
			Do(Tap("Television"));
			Until(() => Woody.AnimController.IsPlaying(AnimationState.TrickLaugh));
			Assert.True(television.Tricked);
			Assert.False(television.TVOn.activeSelf);
			Assert.True(television.TVBad.activeSelf);
			Assert.True(Drawn("television_tvbad"));

			// The curtain tap moves Woody away. Sampling then runs until the neighbour's fix
			// clears Tricked, and his first use of the set must be the tricked AngryHard sequence.
			Do(Tap("Curtain"));
			List<string> uses = NeighbourUses("Television", () => !television.Tricked);
			Assert.Equal("AngryHard", uses[0]);
			Assert.True(television.TVOn.activeSelf);
			Assert.False(television.TVBad.activeSelf);
			Do("wait 0.1");
			Assert.True(Drawn("television_tvon"));
		}

		[Fact]
		public void AProgressBarPutsTheNeighbourToSleepOnTheSofaAndFillsHisHUDFaceHiddenWhileTheMenuIsOpen()
		{
			Enter(() => Scenes.SleepProgressBar(Scenes.Named<Item>("Sofa"), 2, 3, 3f));
			// The fill is the drawn height of neighbor_sleep_fill, or 0 when that picture is not
			// drawn.
			Func<float> fill = () => Engine.LastFrame.Where(d => d.Text == "neighbor_sleep_fill").Select(d => d.Rect.height).DefaultIfEmpty(0f).First();
			Until(() => Neighbour.IsSleeping);
			Assert.True(Neighbour.AnimController.IsPlaying(AnimationState.SitLoop));
			Do("wait 1");
			float first = fill();
			Assert.InRange(first, 1f, 114f);
			Do("key Escape", "wait 0.2");
			Assert.True(Drawn("Resume"));
			// While the menu is open, the bar is not drawn at all.
			Assert.Equal(0f, fill());
			Do("press Resume", "wait 0.5");
			// After resuming, the height must be at least 1 below the first sample, so the bar
			// shrinks as the sleep goes on.
			Assert.InRange(fill(), 1f, first - 1f);

			Until(() => !Neighbour.IsSleeping);
			Assert.True(Neighbour.AnimController.IsPlaying(AnimationState.SitUp));
			// Once he wakes with SitUp, the bar is no longer drawn and the sofa's progress bar
			// object is inactive.
			Assert.Equal(0f, fill());
			Assert.False(Scenes.Named<Item>("Sofa").ProgressBarObject.activeSelf);
		}

		/// <summary>The director's faces (pictures named PREFIXdirectorN) drawn meanwhile, one entry per change.</summary>
		List<string> DirectorFaces(string prefix, float seconds)
		{
			var faces = new List<string>();
			for (float t = 0; t < seconds; t += 0.1f)
			{
				Host.Execute("wait 0.1");
				// Takes the first drawn text that starts with prefix + "director" and strips the
				// prefix, so "hint_director2" is recorded as "director2". Samples with no such
				// picture are skipped and do not break a run of equal faces.
				string face = Engine.LastFrame.Select(d => d.Text).FirstOrDefault(d => d.StartsWith(prefix + "director"))?.Substring(prefix.Length);
				if (face != null && (faces.Count == 0 || faces[faces.Count - 1] != face)) faces.Add(face);
			}
			return faces;
		}

		[Fact]
		public void TheDirectorNodsTwiceAtEachTutorialHintAndAllAlongTheExitConfirmation()
		{
			Play(Scenes.Level01);
			Scenes.LoadLevel01With(() => Scenes.DirectorHints(Scenes.Named<Item>("Toolbox"), new Vector2(-12f, -1f)));
			// Two nods, each going 2, 3, 2, with face 1 between them, within 4 s.
			string[] twice = { "director2", "director3", "director2", "director1", "director2", "director3", "director2" };
			Assert.Equal(twice, DirectorFaces("hint_", 4f));
			Do("tap 500 300", "wait 2");
			Do(Tap("Toolbox"));
			Until(() => Woody.InvManager.InventoryItems.Count == 2);
			Assert.Equal(twice, DirectorFaces("hint_", 4f));

			Do(Tap("GardenGate"));
			Until(() => Drawn("Leave the house and end the episode?"));
			// The confirmation pauses the game with timeScale 0, yet the sampled faces still
			// change.
			Assert.Equal(0f, Time.timeScale);
			List<string> faces = DirectorFaces("", 4f);
			Assert.Equal(new[] { "director2", "director3", "director2", "director1", "director2", "director3", "director2", "director1" }, faces.Take(8));
			// The first eight entries make one full cycle, and 14 to 18 changes in 4 s show the
			// nod keeps looping while the confirmation stays open.
			Assert.InRange(faces.Count, 14, 18);
		}
	}
}
