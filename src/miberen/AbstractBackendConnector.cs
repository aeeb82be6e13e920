using UnityEngine;
using System;
using System.Collections.Generic;

/**
 * \brief   Abstract base class for all HG plugin backend connectors
 *
 * Each communication between different frontend infrastructures and the
 * different backends is handled by a connector. This class is the root class of
 * all connectors handling the communication between api classes implemented in
 * c# and its platform specific implementation.
 */
namespace miberen
{
	public abstract class AbstractBackendConnector 
	{
		public string ModuleIdentifier { get; private set; }
		public string ModuleType { get; private set; }
		public string ModuleClass { get; private set; }
		
		public AbstractBackendConnector(string moduleIdentifier, string moduleType, string moduleClass) 
		{ 
			ModuleIdentifier = moduleIdentifier; 
			ModuleType = moduleType; 
			ModuleClass = moduleClass; 
		}
		
		public abstract bool Create();
		public abstract void Init();
		public abstract void Dispose();

#if UNITY_ANDROID		
		protected AndroidJavaObject convertDictionary(Dictionary<string, string> data) 
		{
			AndroidJavaObject dictionary = new AndroidJavaObject("java.util.HashMap");
			IntPtr putMethodID = AndroidJNIHelper.GetMethodID(dictionary.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
			
			object[] args = new object[2];
			foreach (KeyValuePair<string, string> entry in data) 
			{
				using (AndroidJavaObject k = new AndroidJavaObject("java.lang.String", entry.Key))
				using (AndroidJavaObject v = new AndroidJavaObject("java.lang.String", entry.Value))
				{
					args[0] = k;
					args[1] = v;
					AndroidJNI.CallObjectMethod(dictionary.GetRawObject(),
					                            putMethodID, AndroidJNIHelper.CreateJNIArgArray(args));
				}
			}
			return dictionary;
		}
#endif
	}
}
