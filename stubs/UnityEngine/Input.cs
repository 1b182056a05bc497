// Stand-in for UnityEngine (Unity 4): touches, keys, axes and tilt set by the host; screen, device and Android bridge.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum KeyCode { None = 0, Space = 32, L = 108, P = 112 }

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		internal static Touch[] current = new Touch[0];
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Vector3 tilt;

		internal static void Reset() { current = new Touch[0]; keys.Clear(); axes.Clear(); tilt = Vector3.zero; }

		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		/// <summary>
		/// An axis that was never set gives 0 in this stub, unlike Unity, which raises an error for
		/// an axis not set up in the Input Manager.
		/// </summary>
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static Vector3 acceleration { get { return tilt; } }
	}

	public static class Screen
	{
		internal static int w = 1280, h = 720;
		public static int width { get { return w; } }
		public static int height { get { return h; } }
		/// <summary>
		/// Always 96 in this stub, unlike Unity, which reports the display's actual DPI.
		/// </summary>
		public static float dpi { get { return 96f; } }
		public static int sleepTimeout { get; set; } = -2;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		internal static void Reset() { w = 1280; h = 720; sleepTimeout = -2; autorotateToLandscapeLeft = autorotateToLandscapeRight = true; }
	}

	// The machine the stand-in runs on; a PC has no graphics details to report.
	public static class SystemInfo
	{
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string deviceModel { get { return string.IsNullOrEmpty(Environment.MachineName) ? "PC" : Environment.MachineName; } }
		public static string graphicsDeviceName { get { return ""; } }
		public static int graphicsMemorySize { get { return 0; } }
		public static int graphicsShaderLevel { get { return 0; } }
	}

	// The Java bridge exists only on Android; everywhere else making one throws.
	public sealed class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
		public override string ToString() { return "AndroidJavaException: " + Message; }
	}

	public class AndroidJavaObject
	{
		internal static Exception None() { return new AndroidJavaException("the Java bridge is only available on Android"); }
		protected AndroidJavaObject() { }
		public AndroidJavaObject(string className, params object[] args) { throw None(); }
		public T GetStatic<T>(string fieldName) { throw None(); }
		public T Get<T>(string fieldName) { throw None(); }
		public void Call(string methodName, params object[] args) { throw None(); }
		public T Call<T>(string methodName, params object[] args) { throw None(); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { throw None(); }
	}
}
