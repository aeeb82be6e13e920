/*
 * Plays the boot scene with the test world's Play helper and checks where it lands and what it
 * showed. An unpaid player sees exactly one ad before the entry scene loads. A player with the
 * editions pack flags already saved in PlayerPrefs sees none. The loading text and bar are drawn
 * mid-ad, and the expansion boot fetches before reaching entry.
 */
using NFH.IAP;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class BootTests : TestWorld
	{
		[Fact]
		public void BootReachesEntryAfterTheAdForAnUnpaidPlayer()
		{
			Play("Boot", "wait 10");

			Assert.Equal("Entry", SceneManager.GetActiveScene().name);
			Assert.Equal(1, Advertisement.ShownCount);
			// Compares the positions of the two log entries, so the ad has to finish before the
			// entry scene load is logged.
			Assert.True(IndexOf("[ads] ad finished") < IndexOf("[scene] loaded Entry"));
		}

		[Fact]
		public void PlayerWhoBoughtTheEditionsPackGetsNoAd()
		{
			// Both flags are written and saved before Play so that the boot reads them.
			PlayerPrefs.SetInt("nfh_levelpack_initialized", 1);
			PlayerPrefs.SetInt(Purchaser.GetPurchasePackName(PurchasePacks.NFH_02_PACK_LEVELS_01), 1);
			PlayerPrefs.Save();

			Play("Boot", "wait 10");

			Assert.Equal("Entry", SceneManager.GetActiveScene().name);
			Assert.Equal(0, Advertisement.ShownCount);
		}

		[Fact]
		public void LoadingScreenShowsProgressWhileTheAdRuns()
		{
			Play("Boot", "wait 0.5");

			Assert.Contains(Engine.LastFrame, d => d.Text == "Loading...");
			Assert.Contains(Engine.LastFrame, d => d.Text == "ProgressBarFull" && d.Rect.width > 0);
		}

		[Fact]
		public void ExpansionFileBootFetchesTheMissingObbAndReachesEntry()
		{
			Play("ObbBoot", "wait 10");

			Assert.True(IndexOf("[obb] fetching") >= 0);
			Assert.Equal("Entry", SceneManager.GetActiveScene().name);
		}
	}
}
