// Stand-in for the Android Java bridge: there is no Java VM. Every call is logged; a call that
// returns a Java object gives a new stand-in object for it, any other return type its default
// (false, 0, null), so the game's own fallbacks take over.
using System;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string mClassName;

		public AndroidJavaObject(string className, params object[] args)
		{
			mClassName = className;
			if (!(this is AndroidJavaClass)) Log("new", args);
		}

		protected void Log(string method, object[] args) =>
			Engine.Emit("[java] " + mClassName + "." + method + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.mClassName : a?.ToString() ?? "null")) + ")");

		static T Result<T>(string className) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "#result") : default(T);

		public void Call(string methodName, params object[] args) { Log(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { Log(methodName, args); return Result<T>(methodName); }
		public void CallStatic(string methodName, params object[] args) { Log(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { Log(methodName, args); return Result<T>(methodName); }
		public T Get<T>(string fieldName) { Log(fieldName, null); return Result<T>(fieldName); }
		public T GetStatic<T>(string fieldName) { Log(fieldName, null); return Result<T>(fieldName); }
		public IntPtr GetRawClass() => IntPtr.Zero;
		public IntPtr GetRawObject() => IntPtr.Zero;
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public struct jvalue { public IntPtr l; }

	public static class AndroidJNI
	{
		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { Engine.Emit("[java] JNI CallObjectMethod"); return IntPtr.Zero; }
	}

	public static class AndroidJNIHelper
	{
		public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) => IntPtr.Zero;
		public static jvalue[] CreateJNIArgArray(object[] args) => new jvalue[args.Length];
	}
}
