/*
 * Tests the second season's level selection, the store and the ads from the menu scenes, reading
 * the drawn frame and the log. Store traffic goes through NativeMessageHandler:
 * StoreReportsPurchase fires the completed-transaction callback at the BillingManager's receiver
 * id, and StoreListener records the failures reported back. A level's lock is read from the frame
 * by matching rectangles. The order of scene loads is read from the positions of log lines.
 */
using System.Collections.Generic;
using System.Linq;
using galrerel;
using miberen;
using NFH.IAP;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class LevelSelectionTests : TestWorld
	{
		/// <summary>
		/// The product whose purchase unlocks levels 20 and 21 in the tests below.
		/// </summary>
		const string SecondPack = "nfh.02pack_levels";

		/// <summary>Boots to Entry (the store is set up there), skips the intro and opens this edition's level selection from the main menu.</summary>
		void OpenSecondSeason(string firstScene = "Boot")
		{
			// Tests that do not need the store start at Entry; the same wait, tap and press then
			// run either way.
			Play(firstScene, "wait 10", "tap 20 20", "press Play", "wait 0.2");
		}

		/// <summary>
		/// A level counts as locked when the lock picture sits in exactly the rectangle of the
		/// first picture named level&lt;N&gt;_; First throws if no such picture is drawn.
		/// </summary>
		static bool Locked(int level) => Engine.LastFrame.Any(d => d.Text == "nfh2_locked_level" && d.Rect == Engine.LastFrame.First(l => l.Text.StartsWith("level" + level + "_")).Rect);

		class StoreListener : BillingManager.Delegate
		{
			public readonly List<string> Failures = new List<string>();
			public void OnInAppPurchaseAvailable(string moduleIdentifier, bool inAppPurchaseAvailable) { }
			public void OnPurchaseSuccess(string moduleIdentifier, string itemIdentifier) { }
			public void OnPurchaseRestored(string moduleIdentifier, string itemIdentifier) { }
			public void OnPurchaseFailure(string moduleIdentifier, string itemIdentifier, BillingManager.Error errorCode) { Failures.Add(itemIdentifier + ":" + errorCode); }
			public void OnReceivedProductInformation(string moduleIdentifier) { }
		}

		/// <summary>What the store sends when a purchase completes: only a test makes this call.</summary>
		static void StoreReportsPurchase(string item)
		{
			// The callback is only queued here; the wait that follows each call gives the game
			// time to deliver it.
			NativeMessageHandler.FireNativeCallback(BillingManager.Instance.GetReceiverId(), (int)BillingConnector.CallbackMethods.CALLBACK_FIRE_ON_COMPLETE_TRANSACTION, "BillingModule", new[] { item });
		}

		[Fact]
		public void SelectingALevelShowsItsData()
		{
			OpenSecondSeason("Entry");
			Host.Execute("press level19_normal");
			Host.Execute("wait 0.2");

			Assert.True(Drawn("level19_normal_pressed"));
			Assert.True(Drawn("Episode 2"));
			Assert.True(Drawn("level19"));
		}

		[Fact]
		public void TheLastPlayedLevelIsSelectedWhenTheWindowOpens()
		{
			// Index 1 selects the season's second level, so level19 is drawn pressed and level18
			// is not.
			PlayerPrefs.SetInt(SettingKey.LastLoadedLevel2.ToString(), 1);
			PlayerPrefs.Save();

			OpenSecondSeason("Entry");

			Assert.True(Drawn("level19_normal_pressed"));
			Assert.True(Drawn("level18_normal"));
		}

		[Fact]
		public void LevelsOfAPackNotBoughtAreLocked()
		{
			OpenSecondSeason("Entry");

			Assert.False(Locked(18));
			Assert.False(Locked(19));
			Assert.True(Locked(20));
			Assert.True(Locked(21));
		}

		[Fact]
		public void TappingALockedLevelStartsAPurchaseThatFailsAndLeavesItLocked()
		{
			OpenSecondSeason();
			var store = new StoreListener();
			BillingManager.Instance.AddDelegate(store);

			Host.Execute("press level20");
			Host.Execute("wait 0.2");

			// Exactly one failure is reported, for the pack; the level stays locked and no level
			// scene loads.
			Assert.Equal(new[] { SecondPack + ":" + BillingManager.Error.ERROR_DEVELOPER_ERROR }, store.Failures);
			Assert.True(Locked(20));
			Assert.Equal("Entry", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void RestoringPurchasesRestoresNothing()
		{
			OpenSecondSeason();

			Host.Execute("press Restore purchases");
			Host.Execute("wait 0.2");

			Assert.True(Locked(20));
			Assert.False(LevelUnlocker.IsApplicationUnlocked());
		}

		[Fact]
		public void AReportedPurchaseUnlocksThePackForGoodAndStopsTheAds()
		{
			OpenSecondSeason();

			StoreReportsPurchase(SecondPack);
			Host.Execute("wait 0.2");

			Assert.False(Locked(20));
			Assert.True(LevelUnlocker.IsApplicationUnlocked());
			// Once the application is unlocked, ShowAd returns false.
			Assert.False(AdManager.Instance.ShowAd());

			// Reopening Entry still shows the pack as bought, so level 21 is open as well.
			OpenSecondSeason("Entry");
			Assert.False(Locked(21));
		}

		[Fact]
		public void PlayShowsTheAdAndHoldsTheLevelUntilItEnds()
		{
			OpenSecondSeason("Entry");

			Host.Execute("press level18_normal");
			Host.Execute("press Play");
			Host.Execute("wait 3");

			// IndexOf compares positions in the log: the ad must finish before the level scene is
			// loaded.
			Assert.Equal(1, Advertisement.ShownCount);
			Assert.Equal(Example.Scenes.LevelNames[0], SceneManager.GetActiveScene().name);
			Assert.True(IndexOf("[ads] ad finished") < IndexOf("[scene] loaded " + Example.Scenes.LevelNames[0]));
		}

		[Fact]
		public void DoubleTapOnALevelPlaysIt()
		{
			OpenSecondSeason("Entry");

			Host.Execute("press level18_normal");
			Host.Execute("press level18_normal");
			Host.Execute("wait 3");

			Assert.Equal(Example.Scenes.LevelNames[0], SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void ReturningFromALevelReopensItsSeasonsWindow()
		{
			// Set before Entry loads, these open the season-2 window instead of the main menu, and
			// the flag is cleared once used.
			Level.OpenLevelSelection = true;
			Level.MenuLoader = 2;

			Play("Entry", "wait 0.5");

			Assert.True(Level.CurrentLevel.LevelSelectionMenu2.activeSelf);
			Assert.False(Level.CurrentLevel.MainMenu.activeSelf);
			Assert.False(Level.OpenLevelSelection);
		}

		[Fact]
		public void LeavingALevelGoesThroughTheTransitionScene()
		{
			Play(Example.Scenes.Level01, "wait 1");

			Level.CurrentLevel.LevelLoader.LoadLevel("Entry");
			Host.Execute("wait 3");

			Assert.Equal("Entry", SceneManager.GetActiveScene().name);
			// The load passes through the Transition scene first; without an ad argument, no ad is
			// shown.
			Assert.True(IndexOf("[scene] loaded Transition") < IndexOf("[scene] loaded Entry"));
			Assert.Equal(0, Advertisement.ShownCount);
		}

		[Fact]
		public void WithAnAdTheTransitionWaitsForTheAdToEnd()
		{
			Play(Example.Scenes.Level01, "wait 1");

			// ShowAd's result is handed to LoadLevel; while the ad runs, the level stays active
			// with its progress bar drawn full.
			Level.CurrentLevel.LevelLoader.LoadLevel("Entry", AdManager.Instance.ShowAd());
			Host.Execute("wait 0.6");
			Assert.Equal(Example.Scenes.Level01, SceneManager.GetActiveScene().name);
			Assert.True(Engine.LastFrame.Any(d => d.Text == "ProgressBarFull"));

			Host.Execute("wait 3");
			Assert.Equal("Entry", SceneManager.GetActiveScene().name);
			Assert.True(IndexOf("[ads] ad finished") < IndexOf("[scene] loaded Transition"));
			Assert.DoesNotContain(Output, l => l.StartsWith("[exception]"));
		}

		[Fact]
		public void DebugLoaderLoadsByBuildIndexWithItsProgressBar()
		{
			Play("DebugMenu", "press S3lect Level", "press L3v3l 1", "wait 0.1");

			Assert.True(Drawn("ProgressBarFull"));
			Host.Execute("wait 1");
			// Pressing the index 1 button ends in Entry.
			Assert.Equal("Entry", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void DebugLoaderAsksBeforeQuitting()
		{
			Play("DebugMenu", "press Qu1t", "wait 0.1");
			Assert.True(Drawn("Really qu1t?"));

			// N0 goes back to the main menu without quitting; Y3s requests the quit at once, with
			// no wait.
			Host.Execute("press N0");
			Host.Execute("wait 0.1");
			Assert.True(Drawn("Main M3nu"));
			Assert.False(Engine.QuitRequested);

			Host.Execute("press Qu1t");
			Host.Execute("press Y3s");
			Assert.True(Engine.QuitRequested);
		}
	}
}
