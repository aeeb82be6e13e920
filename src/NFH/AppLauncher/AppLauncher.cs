/*
 * Singleton that opens a sibling app on Android. It resolves an AppName to its Android package id,
 * asks the current Unity activity's package manager for a launch intent, and starts that intent.
 * When no intent comes back or the lookup throws, it opens the store page for the package instead.
 * GetAppToSearch pairs NFH1 and NFH2 with each other and defaults to NFH1.
 */
using UnityEngine;

namespace NFH.AppLauncher
{
    public sealed class AppLauncher {

        private AppLauncher()
        {

        }

        /// <summary>
        /// Created by the static initializer; with the constructor private, Instance is the only
        /// way to reach an AppLauncher.
        /// </summary>
        private static readonly AppLauncher instance = new AppLauncher();

        private static readonly string PlayStorePrefix = "market://details?id=";

        private static readonly string NFH1_APP_ID_ANDROID = "YOUR_NFH1_ANDROID_APP_ID";
        private static readonly string NFH2_APP_ID_ANDROID = "YOUR_NFH2_ANDROID_APP_ID";

        private static readonly string NFH1_APP_ID_IOS = "YOUR_NFH1_IOS_APP_ID";
        private static readonly string NFH2_APP_ID_IOS = "YOUR_NFH2_IOS_APP_ID";

        public static AppLauncher Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// The launch target and the store fallback are both given the requested app's own package
        /// id.
        /// </summary>
        public void LauchApplication(AppName app)
        {
            string APP_ID = GetAppBundleId(app);
            string apptoSearch = GetAppBundleId(GetAppToSearch(app));
            AndroidAppLaunch(APP_ID, APP_ID);
        }

        /// <summary>
        /// Only Android ids are returned. Any AppName other than NFH1 or NFH2 yields an empty
        /// string, which makes AndroidAppLaunch do nothing.
        /// </summary>
        public string GetAppBundleId(AppName app)
        {
            switch (app)
            {
                case AppName.NFH1:
                    return NFH1_APP_ID_ANDROID;
                case AppName.NFH2:
                    return NFH2_APP_ID_ANDROID;
                default:
                    return string.Empty;
            }
        }

        public AppName GetAppToSearch(AppName app)
        {
            switch (app)
            {
                case AppName.NFH1:
                    return AppName.NFH2;
                case AppName.NFH2:
                    return AppName.NFH1;
                default:
                    return AppName.NFH1;
            }
        }

        /// <summary>
        /// Reaches the activity through com.unity3d.player.UnityPlayer, so it only works inside a
        /// running Android player; empty ids skip everything.
        /// </summary>
        private void AndroidAppLaunch(string bundleId, string bundleToPlayStore)
        {
            if (!string.IsNullOrEmpty(bundleId) && !string.IsNullOrEmpty(bundleToPlayStore))
            {
                AndroidJavaClass     up         = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject    ca         = up.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject    packageManager = ca.Call<AndroidJavaObject>("getPackageManager");

                AndroidJavaObject launchIntent = null;
                bool goToPlayStore = false;
                try
                {
                    // getLaunchIntentForPackage returns null when the package is not installed;
                    // both that case and any exception send the user to the store instead.
                    launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleId);
                    if (launchIntent == null)
                        goToPlayStore = true;

                }
                catch (System.Exception)
                {
                    goToPlayStore = true;
                }

                if (goToPlayStore == true)
                {
                    // The prefix uses the market scheme, so OpenURL hands the request to the
                    // device's store app.
                    string app_url = PlayStorePrefix + bundleToPlayStore;
                    Application.OpenURL(app_url);
                }
                else
                {
                    ca.Call("startActivity", launchIntent);
                }

                // Releases the JNI references held by the wrappers once the intent or URL has been
                // handed off.
                if (up != null) up.Dispose();
                if (ca != null) ca.Dispose();
                if (packageManager != null) packageManager.Dispose();
                if (launchIntent != null) launchIntent.Dispose();
            }

        }
    }
}
