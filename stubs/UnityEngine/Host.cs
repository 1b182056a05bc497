// Stand-in for UnityEngine (Unity 4): the host API that the Player and the tests drive the engine with.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		// Scenes and resources.
		public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }
		public static void RegisterResource(string path, Object asset) { Engine.resources[path] = asset; }

		// A GameObject outside the scene (a prefab): no messages, Find does not see it, nor anything under it.
		public static GameObject CreatePrefab(string name) { return new GameObject(name) { prefab = true }; }

		// The project's script execution order: Start and the updates of a script type with a lower
		// number run first; unset is 0.
		public static void SetExecutionOrder(Type script, int order) { Engine.order[script] = order; }

		public static void LoadScene(string name) { Engine.Load(name); }
		public static string LoadedLevel { get { return Engine.loadedLevel; } }

		// Input, screen, prefs folder, quality.
		public static void SetTouches(params Touch[] touches) { Input.current = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }
		public static Touch MakeTouch(int fingerId, Vector2 position, TouchPhase phase) { return new Touch { fingerId = fingerId, position = position, phase = phase }; }
		public static void SetScreen(int width, int height) { Screen.w = width; Screen.h = height; }
		public static string PersistentDataPath { get; set; } = DefaultDataPath;
		static string DefaultDataPath { get { return System.IO.Path.Combine(System.IO.Path.GetTempPath(), "UnityStandIn"); } }
		public static string[] QualityNames
		{
			get { return QualitySettings.names; }
			set { QualitySettings.list = value == null ? new string[0] : (string[])value.Clone(); QualitySettings.SetQualityLevel(QualitySettings.level); }
		}
		public static void SetAcceleration(Vector3 a) { Input.tilt = a; }
		public static void SetKey(KeyCode k, bool down) { if (down) Input.keys.Add(k); else Input.keys.Remove(k); }
		public static void SetAxis(string name, float v) { Input.axes[name] = v; }

		// The loop: one frame is 0.02 s of real time.
		public static void Frame() { Engine.Frame(); }
		public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }
		public static bool QuitRequested { get { return Engine.quit; } }

		// Every log line, error, opened URL and loaded scene.
		public static Action<string> Output = Console.WriteLine;

		// Inspection for the Player: every live scene object, active or not.
		public static IEnumerable<GameObject> SceneObjects
		{
			get { foreach (var go in Engine.objects.ToArray()) if (!go.destroyed && go.InScene) yield return go; }
		}

		// The screen rect that a GUITexture's or GUIText's HitTest uses.
		public static Rect ScreenRect(Component guiElement)
		{
			var e = guiElement as GUIElement;
			if (e == null) throw new ArgumentException("ScreenRect needs a GUITexture or GUIText");
			return e.ScreenRect();
		}

		// Starts afresh: every object (kept ones and prefabs too) destroyed, and all engine state back
		// to its defaults; prefs are read again from PersistentDataPath when next used. Output stays.
		public static void Reset()
		{
			Engine.Reset();
			Input.Reset();
			Screen.Reset();
			QualitySettings.Reset();
			RenderSettings.Reset();
			AudioListener.pause = false;
			Random.Reset();
			PlayerPrefs.Reset();
		}
	}
}
