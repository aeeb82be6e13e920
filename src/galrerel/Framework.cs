using UnityEngine;
using System;
using System.Collections.Generic;

namespace galrerel
{
#if UNITY_ANDROID
    internal class Framework
    {
        private static AndroidJavaClass sFrameworkClass;
        
        public static void Startup()
        {
            if (!sIsInitialized)
            {
                sFrameworkClass = new AndroidJavaClass("com.hg.framework.FrameworkWrapper");
                sFrameworkClass.CallStatic("startup");
                
                sIsInitialized = true;
            }
        }
        
        public static Platform GetPlatform()
        {
            return Platform.ANDROID;
        }

        public static void CheckNewsItems(Action<int, int> completionCallback, string platform = "", string url = "")
        {
            int receiverIdentifier = 0, actionIdentifier = 0;
            if (completionCallback != null)
            {
                receiverIdentifier = miberen.LambdaReceiver.Instance.GetReceiverId();
                actionIdentifier = miberen.LambdaReceiver.CreateReceiver((args, data) => {
                    int newNewsCount = Convert.ToInt32(args[0]);
                    int totalNewsCount = Convert.ToInt32(args[1]);
                    completionCallback(newNewsCount, totalNewsCount);
                }, true);
            }
            
            sFrameworkClass.CallStatic("checkNewsItems", receiverIdentifier, actionIdentifier, platform, url);
        }
        
        public static bool CheckPermission(string permission)
        {
            return sFrameworkClass.CallStatic<bool>("checkPermission", permission);
        }
        
        public static void DisplaySystemDialog(string title, string message)
        {
            DisplaySystemDialog(title, message, LocalizationManager.GetString("T_INFO_OK"), null, null, null);
        }
        
        public static void DisplaySystemDialog(string title, string message, string buttonText, Action buttonAction)
        {
            DisplaySystemDialog(title, message, buttonText, buttonAction, null, null);
        }
        
        public static void DisplaySystemDialog(string title, string message, string defaultButtonText, Action defaultButtonAction, string cancelButtonText, Action cancelButtonAction)
        {
            int receiverIdentifier = 0, actionIdentifier = 0;
            if ((defaultButtonAction != null) || (cancelButtonAction != null))
            {
                receiverIdentifier = miberen.LambdaReceiver.Instance.GetReceiverId();
                actionIdentifier = miberen.LambdaReceiver.CreateReceiver((args, data) => {
                    int resultCode = -1;
                    if (args.Length > 0)
                    {
                        resultCode = Convert.ToInt32(args[0]);
                    }
                    
                    if ((resultCode == 0) && (cancelButtonAction != null))
                    {
                        cancelButtonAction();
                    }
                    else if ((resultCode == 1) && (defaultButtonAction != null))
                    {
                        defaultButtonAction();
                    }
                }, true);
            }

            sFrameworkClass.CallStatic("displaySystemDialog", receiverIdentifier, actionIdentifier, 
                                       title, message, defaultButtonText, cancelButtonText);
        }
        
        public static string FormatTimestampToLocalizedDate(DateTime pointInTime)
        {
            DateTime refDate = new DateTime(1970, 1, 1);
            long timeStamp = (pointInTime.ToUniversalTime().Ticks - refDate.Ticks) / TimeSpan.TicksPerSecond;

            return sFrameworkClass.CallStatic<string>("formatTimestampToLocalizedDate", timeStamp * 1000);
        }
        
        public static string FormatTimestampToLocalizedDateLong(DateTime pointInTime)
        {
            DateTime refDate = new DateTime(1970, 1, 1);
            long timeStamp = (pointInTime.ToUniversalTime().Ticks - refDate.Ticks) / TimeSpan.TicksPerSecond;

            return sFrameworkClass.CallStatic<string>("formatTimestampToLocalizedDateLong", timeStamp * 1000);
        }
        
        public static Locale GetCurrentLocale()
        {
            string locale = sFrameworkClass.CallStatic<string>("getCurrentLocale");
            if ((locale != null) && (locale.Length >= 5))
            {
                string language = locale.Substring(0, 2);
                string countryCode = locale.Substring(3, 2);
                return new Locale(language, countryCode);
            }
            
            return Locale.US;
        }
        
        public static string GetDefaultInfoText(string customText)
        {
            string infoText = LocalizationManager.GetString("T_INFO_COPYRIGHT") + "\n";
            infoText += LocalizationManager.GetString("T_INFO_VENDOR") + "\n";
            infoText += LocalizationManager.GetString("T_APPNAME") + "\n";
            infoText += LocalizationManager.GetString("T_INFO_SUPPORT_EMAIL") + "\n";
            infoText += LocalizationManager.GetString("v.") + GetVersionNumber() + "\n\n";
            if (!String.IsNullOrEmpty(customText))
            {
                infoText += customText + "\n\n";
            }
            List<string> disclaimerMacros = new List<string>();
            foreach (PluginDescriptor plugin in PluginRegistry.GetRegisteredPlugins())
            {
                string macro = plugin.DisclaimerMacro;
                if (!String.IsNullOrEmpty(macro) && !disclaimerMacros.Contains(macro))
                {
                    disclaimerMacros.Add(macro);
                }
            }
            bool isFirstMacro = true;
            foreach (string disclaimerMacro in disclaimerMacros)
            {
                if (!isFirstMacro)
                {
                    infoText += "\n\n";
                }
                infoText += LocalizationManager.GetString(disclaimerMacro);
                isFirstMacro = false;
            }
            return infoText;
        }

        public static string GetDeviceName()
        {
            return sFrameworkClass.CallStatic<string>("getDeviceName");
        }
        
        public static int GetDisplayDensity()
        {
            return sFrameworkClass.CallStatic<int>("getDisplayDensity");
        }
        
        public static string GetExternalStorageDirectory()
        {
            return sFrameworkClass.CallStatic<string>("getExternalStorageDirectory");
        }
        
        public static Vector2 GetMediumLiveTileSize()
        {
            return Vector2.zero;
        }
        
        public static Vector2 GetLargeLiveTileSize()
        {
            return Vector2.zero;
        }
        
        public static long GetMemorySize()
        {
            return sFrameworkClass.CallStatic<long>("getMemorySize");
        }
        
        public static string GetPackageName()
        {
            return sFrameworkClass.CallStatic<string>("getPackageName");
        }
        
        public static string GetRandomUUID()
        {
            return sFrameworkClass.CallStatic<string>("getRandomUUID");
        }
        
        public static int GetSDKVersion()
        {
            return sFrameworkClass.CallStatic<int>("getSDKVersion");
        }
        
        public static string GetUniqueInstallationID()
        {
            return sFrameworkClass.CallStatic<string>("getUniqueInstallationID");
        }
        
        public static string GetVendorName()
        {
            return sFrameworkClass.CallStatic<string>("getVendorName");
        }

        public static string GetVersionNumber()
        {
            return sFrameworkClass.CallStatic<string>("getVersionNumber");
        }
        
        public static ViewState GetViewState()
        {
            return ViewState.VIEWSTATE_FULLSCREEN;
        }

        public static void HttpGetRequest(string url, Action<int, byte[]> completionCallback)
        {
            int receiverIdentifier = 0, actionIdentifier = 0;
            if (completionCallback != null)
            {
                receiverIdentifier = miberen.LambdaReceiver.Instance.GetReceiverId();
                actionIdentifier = miberen.LambdaReceiver.CreateReceiver((args, data) => {
                    int resultCode = Convert.ToInt32(args[0]);
                    completionCallback(resultCode, data);
                }, true);
            }
            
            sFrameworkClass.CallStatic<string>("httpGetRequest", receiverIdentifier, actionIdentifier, url);
        }

        public static void HttpRequest(string url, string method, byte[] bodyData, Dictionary<string, string> httpHeaders, Action<int, byte[]> completionCallback)
        {
        }
        
        public static bool IsVibraSupported()
        {
            return sFrameworkClass.CallStatic<bool>("isVibraSupported");
        }
        
        public static void OpenRateMe(string param)
        {
            sFrameworkClass.CallStatic("openRateMe", param);
        }
        
        public static void OpenURL(string url)
        {			
            sFrameworkClass.CallStatic("openURL", url);
        }
        
        public static void RemoveAllNotifications()
        {
            sFrameworkClass.CallStatic("removeAllNotifications");
        }
        
        public static void RequestNotificationPermission()
        {
        }
        
        public static void RequestPermission(string permission, string explanation, Action<string, bool> callback)
        {
            int receiverIdentifier = 0, actionIdentifier = 0;
            if (callback != null)
            {
                receiverIdentifier = miberen.LambdaReceiver.Instance.GetReceiverId();
                actionIdentifier = miberen.LambdaReceiver.CreateReceiver((args, data) => {
                    string requestedPermission = args[0];
                    bool decision = args[1].Equals("1");
                    callback(requestedPermission, decision);
                }, true);
            }
            
            sFrameworkClass.CallStatic("requestPermission", receiverIdentifier, actionIdentifier, permission, explanation);
        }
        
        public static void SaveToGallery(Texture2D texture, string galleryName, string fileName, Action<bool, string> callback)
        {
            int receiverIdentifier = 0, actionIdentifier = 0;
            if (callback != null)
            {
                receiverIdentifier = miberen.LambdaReceiver.Instance.GetReceiverId();
                actionIdentifier = miberen.LambdaReceiver.CreateReceiver((args, data) => {
                    bool resultCode = args[0].Equals("1");
                    string filePath = args[1];
                    callback(resultCode, filePath);
                }, true);
            }
            
            if (texture == null)
            {
                if (receiverIdentifier != 0)
                {
                    miberen.NativeMessageHandler.FireNativeCallback(receiverIdentifier, actionIdentifier, String.Empty, 
                                                                       new string[] { "0", String.Empty } );
                }
                
                return;
            }
            
            string fileNameLower = fileName.ToLower();
            if (!fileNameLower.EndsWith(".jpg") && !fileNameLower.EndsWith(".jpeg"))
            {
                fileName += ".jpg";
            }
            
            string path = Framework.GetExternalStorageDirectory() + "/TalriTia/" + galleryName;
            if (!path.EndsWith("/"))
            {
                path += '/';
            }
            System.IO.Directory.CreateDirectory(path);
            
            path += fileName;
            System.IO.File.WriteAllBytes(path, texture.EncodeToJPG());
            
            Framework.UpdateDeviceGallery(path);
            
            if (receiverIdentifier != 0)
            {
                miberen.NativeMessageHandler.FireNativeCallback(receiverIdentifier, actionIdentifier, String.Empty,
                                                                   new string[] { "1", path } );
            }
        }
        
        public static void SaveToGallery(string inputFilePath, string galleryName, string outputFileName, Action<bool, string> callback)
        {
            int receiverIdentifier = 0, actionIdentifier = 0;
            if (callback != null)
            {
                receiverIdentifier = miberen.LambdaReceiver.Instance.GetReceiverId();
                actionIdentifier = miberen.LambdaReceiver.CreateReceiver((args, data) => {
                    bool resultCode = args[0].Equals("1");
                    string filePath = args[1];
                    callback(resultCode, filePath);
                }, true);
            }
            
            string path = Framework.GetExternalStorageDirectory() + "/TalriTia/" + galleryName;
            if (!path.EndsWith("/"))
            {
                path += '/';
            }
            System.IO.Directory.CreateDirectory(path);
            
            path += outputFileName;
            System.IO.File.Copy(inputFilePath, path, true);

            Framework.UpdateDeviceGallery(path);

            if (receiverIdentifier != 0)
            {
                miberen.NativeMessageHandler.FireNativeCallback(receiverIdentifier, actionIdentifier, String.Empty,
                                                                   new string[] { "1", path } );
            }
        }
        
        public static void Share(string title, string message, string imagePath)
        {	
            sFrameworkClass.CallStatic("share", 0, 0, title, message, imagePath);
        }
        
        public static void Share(string title, string message, Texture2D texture)
        {			
            if (texture == null)
            {
                return;
            }
            
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/galrerel_shared/");
            string path = Application.persistentDataPath + "/galrerel_shared/Framework-" + System.IO.Path.GetRandomFileName() + ".jpg";
            System.IO.File.WriteAllBytes(path, texture.EncodeToJPG(100));
            
            int receiverIdentifier = miberen.LambdaReceiver.Instance.GetReceiverId();
            int actionIdentifier = miberen.LambdaReceiver.CreateReceiver((args, data) => {
                System.IO.File.Delete(path);
            }, true);
            sFrameworkClass.CallStatic("share", receiverIdentifier, actionIdentifier, title, message, path);
        }
        
        public static void ShowNewsPage(Action completionCallback, string platform = "", string url = "")
        {
            int receiverIdentifier = 0, actionIdentifier = 0;
            if (completionCallback != null)
            {
                receiverIdentifier = miberen.LambdaReceiver.Instance.GetReceiverId();
                actionIdentifier = miberen.LambdaReceiver.CreateReceiver((args, data) => {
                    completionCallback();
                }, true);
            }
            
            sFrameworkClass.CallStatic("showNewsPage", receiverIdentifier, actionIdentifier, platform, url);
        }
        
        public static void SetKeepScreenOn(bool enable)
        {
            sFrameworkClass.CallStatic("setKeepScreenOn", enable);
        }
        
        public static void ScheduleNotification(string title, string message, int delayInSeconds)
        {
            ScheduleNotification(title, message, String.Empty, "notification", false, delayInSeconds);
        }
        
        public static void ScheduleNotification(string title, string message, string soundName, string iconName, bool displayBadge, int delayInSeconds)
        {
            sFrameworkClass.CallStatic("scheduleNotification", title, message, soundName, iconName, displayBadge, delayInSeconds, String.Empty);
        }
        
        public static void UpdateDeviceGallery(string path)
        {
            sFrameworkClass.CallStatic("updateDeviceGallery", path);
        }
        
        public static void UpdateLiveTiles(string mediumImagePath, string largeImagePath, string smallBackgroundImage, 
                                           string mediumBackgroundImage, string largeBackgroundImage,
                                           string appTitle, bool hasBackTitle)
        {			
        }
                
        public static void Vibrate(float timeInSeconds) {
            sFrameworkClass.CallStatic("vibrate", timeInSeconds);
        }

        private static bool sIsInitialized = false;
    }

#endif
}
