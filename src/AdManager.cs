/*
 * Shows a video ad through Unity Ads from one component that survives scene loads. Awake stores
 * the instance in a static field, and Start initializes the ads service once. ShowAd checks
 * CanShowAdvertisement, records a real-time start stamp and starts a coroutine. That coroutine
 * waits until the placement is ready or a timeout passes, then shows the ad while a second
 * coroutine freezes game time until the ad stops showing. Callers poll AddCompleted, which turns
 * true on timeout or when any show result arrives.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Start passes only the Android game id to Initialize; the placement code is what both
    /// coroutines wait on and show.
    /// </summary>
    private static string AD_ANDROID_GAME_ID = "YOUR_ANDROID_GAME_ID";
    private static string AD_IOS_GAME_ID = "YOUR_IOS_GAME_ID";
    private static string AD_SKIPVIDEO_CODE = "video";

    /// <summary>
    /// Setting EnableAds to false makes CanShowAdvertisement refuse every ad.
    /// </summary>
    private static bool EnableAds = true;
    private static bool TestMode = false;
    /// <summary>
    /// Compared against unscaled real time, so the timeout still runs while Time.timeScale is zero.
    /// </summary>
    private static float TimeOutTimeSeconds = 5;

    /// <summary>
    /// ShowAd resets this to false, and the timeout branch or HandleShowResult sets it back to
    /// true.
    /// </summary>
    public bool AddCompleted = false;
    /// <summary>
    /// A start at 10.0 s with the 5 s timeout gives up once realtimeSinceStartup reaches 15.0 s.
    /// </summary>
    private float TimeSpentOnStartAd = 0.0f;

    private AdManager()
    {
    }

    private static AdManager ThisInstance;

    /// <summary>
    /// Returns the component that last ran Awake, or null before any Awake.
    /// </summary>
    public static AdManager Instance
    {
        get
        {
            return ThisInstance;
        }
    }

    void Awake()
    {
        ThisInstance = this;
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        string gameId = AD_ANDROID_GAME_ID;

        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize(gameId, TestMode);
        }
    }

    public bool ShowAd()
    {
        if (CanShowAdvertisement())
        {
            // The stamp must be set before StartCoroutine, because the coroutine runs its first
            // step immediately and reads it.
            TimeSpentOnStartAd = Time.realtimeSinceStartup;
            StartCoroutine(WaitForAdToStart(AD_SKIPVIDEO_CODE));
            AddCompleted = false;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Refuses when ads are disabled, when LevelUnlocker reports the application unlocked, or when
    /// there is no network.
    /// </summary>
    public bool CanShowAdvertisement()
    {
        if (!EnableAds)
        {
            return false;
        }

        if (LevelUnlocker.IsApplicationUnlocked())
        {
            return false;
        }

        if (UnityEngine.Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }

        return true;
    }

    IEnumerator WaitForAdToStart(string zoneid)
    {
        // Polls once per frame and exits when the service is initialized and the placement is
        // ready, or when the deadline is reached.
        while ((!Advertisement.isInitialized || (!Advertisement.IsReady(zoneid))) && (Time.realtimeSinceStartup < (TimeSpentOnStartAd + TimeOutTimeSeconds)))
        {
            yield return null;
        }

        if (Time.realtimeSinceStartup >= (TimeSpentOnStartAd + TimeOutTimeSeconds))
        {
            // No ad was shown, but callers are released from waiting all the same.
            AddCompleted = true;
            StopCoroutine("WaitForAdToStart");

            yield return null;
        }
        else
        {
            if (Advertisement.IsReady(zoneid))
            {
                ShowOptions options = new ShowOptions();
                options.resultCallback = HandleShowResult;

                // Started before Show so that game time is frozen while the ad plays.
                StartCoroutine(WaitForAdToEnd());

                Advertisement.Show(zoneid, options);
            }
        }
    }

    IEnumerator WaitForAdToEnd()
    {
        float currentTimeScale = Time.timeScale;
        // Zero time scale pauses scaled game time; the old scale is restored once the ad is no
        // longer showing.
        Time.timeScale = 0.0f;

        // One frame is skipped first, so Show, which is called right after this coroutine starts,
        // has begun before isShowing is checked.
        yield return null;

        while (Advertisement.isShowing)
        {
            yield return null;
        }

        Time.timeScale = currentTimeScale;
    }


    /// <summary>
    /// All three results are treated alike; only AddCompleted changes.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }

        AddCompleted = true;
    }
}
