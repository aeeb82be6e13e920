/*
 * Checks what happens to Olga's routine when Woody takes her bra on the first level. Each test
 * loads the level with Olga and her bra, taps the intro away and taps the bra at its on-screen
 * position. It then inspects Olga's remaining routine actions, the bra's collider and Woody's
 * inventory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Woody's search behaviour (Woody.SearchBehavior), told by a search item when Woody takes what it holds, on the
	/// first level with Olga showering and doing yoga in the living room and her bra in the garden.</summary>
	public class SearchBehaviorHookTests : TestWorld
	{
		[Fact]
		public void TakingTheBraDropsOlgasMatAndSendsHerToTheShowerForTheWaterOnly()
		{
			Play(Scenes.Level01);
			Scenes.LoadLevel01With(Scenes.OlgaAndHerBra);
			Olga olga = GameInfo.Instance.Olga;
			// Name of the item Olga is using, or null while her current action is anything other
			// than a RoutineActionUse, such as a walk.
			Func<string> doing = () => olga.ActionManager.CurrentAction is RoutineActionUse ? olga.ActionManager.CurrentAction.Item.name : null;
			foreach (string command in new[] { "wait 1", "tap 500 300" }) Host.Execute(command);
			// Polls in 0.1-second steps for up to 10 seconds until she is on the yoga mat, so the
			// bra is taken mid-yoga.
			for (float t = 0; t < 10f && doing() != "YogaMat"; t += 0.1f) Host.Execute("wait 0.1");
			Assert.True(olga.AnimController.IsPlaying(AnimationState.Yoga));

			Vector3 bra = Camera.main.WorldToScreenPoint(GameObject.Find("Bra").transform.position + new Vector3(0f, 0.75f, 0f));
			// Screen y is flipped because WorldToScreenPoint counts from the bottom while the tap
			// takes y from the top.
			Host.Execute(FormattableString.Invariant($"tap {bra.x} {Screen.height - bra.y}"));
			// The routine starts with two actions; polling for up to 3 seconds stops as soon as
			// the count changes.
			for (float t = 0; t < 3f && olga.ActionManager.Actions.Length == 2; t += 0.1f) Host.Execute("wait 0.1");
			Assert.Equal("Shower", olga.ActionManager.Actions[0].Item.name);
			Assert.Single(olga.ActionManager.Actions);
			Assert.Equal(new[] { AnimationState.OlgaShowerWater }, olga.ActionManager.Actions[0].Item.OlgaUseAnimation);
			Assert.False(GameObject.Find("Bra").GetComponent<Collider>().enabled);
			Assert.Single(GameInfo.Instance.Woody.InvManager.InventoryItems);

			var played = new List<string>();
			// Collects each distinct animation name seen over 10 seconds while Olga uses the
			// shower.
			for (float t = 0; t < 10f; t += 0.1f)
			{
				Host.Execute("wait 0.1");
				if (doing() == "Shower" && !played.Contains(olga.AnimController.CurrentAnimation.Name.ToString())) played.Add(olga.AnimController.CurrentAnimation.Name.ToString());
			}
			Assert.Equal(new[] { "OlgaShowerWater" }, played);
			Assert.DoesNotContain(Output, l => l.StartsWith("[exception]"));
		}

		[Fact]
		public void TakingTheBraDropsOnlyTheMatFromARoutineWithAWalk()
		{
			Play(Scenes.Level01);
			Scenes.LoadLevel01With(() =>
			{
				Scenes.OlgaAndHerBra();
				ActionManager routine = Scenes.Named<Olga>("Olga").ActionManager;
				// Appends a move-only action with no item that walks to x = 2 in the first
				// action's zone.
				routine.Actions = routine.Actions.Append(new RoutineActionUse { MoveOnly = true, MoveZone = routine.Actions[0].Item.Zone, MoveLocation = new Vector3(2f, -1f, 0f), DoorsToUnlock = new Door[0], ItemsToUnlock = new Item[0], ItemsToUnlockWhenTricked = new Item[0] }).ToArray();
			});
			Do("wait 1", "tap 500 300", "wait 1");
			Do(Tap("Bra"));
			Until(() => !GameObject.Find("Bra").GetComponent<Collider>().enabled, 5f);
			// Item?.name gives null for the itemless walk, so the expected list is the shower then
			// the kept walk, with the mat gone.
			Assert.Equal(new[] { "Shower", null }, GameInfo.Instance.Olga.ActionManager.Actions.Select(a => a.Item?.name));
		}
	}
}
