using UnityEngine;
using miberen;

namespace galrerel
{
    public class CoreFrameworkObject : MonoBehaviour
    {
        public CoreFrameworkObject()
        {
#if UNITY_ANDROID
            mApplicationClass = new AndroidJavaClass("com.hg.android.cocos2dx.Application");
#endif
        }
        
        public void Update()
        {
#if UNITY_ANDROID
            NativeMessageHandler.ProcessMessages();

            if (Input.GetKeyUp(KeyCode.Escape))
            {
                mApplicationClass.CallStatic("onForwardKeyEvent", 27);
            }
#endif
        }

#if UNITY_ANDROID
        private AndroidJavaClass mApplicationClass;
#endif
    }
}
