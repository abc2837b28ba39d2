// Stand-in for the Android bridge (the device): the game plugin's device id answers from a setting, UI-thread runnables run at once.
using System;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		/// The device's native web view, as the game plugin opened it: the URL and margins, or null when closed.
		public static string webView;
		protected readonly string className;
		public AndroidJavaObject(string className) { this.className = className; }

		public void Call(string methodName, params object[] args)
		{
			if (methodName == "runOnUiThread" && args.Length == 1 && args[0] is AndroidJavaRunnable run)
				run();
		}

		public void CallStatic(string methodName, params object[] args)
		{
			if (methodName == "openWebView")
				webView = string.Join(" ", Array.ConvertAll(args, a => Convert.ToString(a)), 1, args.Length - 1);
			else if (methodName == "closeWebView")
				webView = null;
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			object value = null;
			if (methodName == "getDeviceID")
				value = Environment.GetEnvironmentVariable("BQ_DEVICE_ID") ?? "device-0001";
			return (ReturnType)value;
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return (FieldType)(object)new AndroidJavaObject(fieldName);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
