// Each test starts from a fresh engine, a fresh prefs folder and the game's statics as they were at
// load, boots the Player and drives it with the commands a user types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class PlayerTest : IDisposable
{
	static readonly List<KeyValuePair<FieldInfo, object>> statics = typeof(Locks).Assembly.GetTypes().Concat(typeof(UIButton).Assembly.GetTypes())
		.Where(t => !t.IsGenericTypeDefinition)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.Select(f => new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null)))).ToList();

	protected Player Player;
	protected readonly List<string> Log = new List<string>();
	readonly string prefs = Directory.CreateTempSubdirectory("player-test").FullName;

	protected PlayerTest ()
	{
		Restart();
	}

	/// <summary>Starts the game again as a new run of the app: only the prefs folder is kept.</summary>
	protected void Restart ()
	{
		foreach (var pair in statics)
			pair.Key.SetValue(null, Copy(pair.Value));
		Host.Reset();
		AppStore.Reset();
		Host.PersistentDataPath = prefs;
		Host.Output = Log.Add;
		Player = new Player();
		Player.Boot();
	}

	static object Copy (object value)
	{
		return value is Array ? ((Array)value).Clone() : value;
	}

	public void Dispose ()
	{
		Host.Reset();
		Directory.Delete(prefs, true);
	}

	protected void Run (params string[] commands)
	{
		foreach (var command in commands)
			Player.Execute(command);
	}

	protected static T Get<T> (string name) where T : Component
	{
		return Player.Find(name).GetComponent<T>();
	}

	protected static bool Active (string name)
	{
		return Host.SceneObjects.Any(o => o.name == name && o.activeInHierarchy);
	}

	protected static string Text (string name)
	{
		return Get<UILabel>(name).text;
	}

	/// <summary>State that a stand-in keeps where only the engine would render or play it.</summary>
	protected static T Kept<T> (object target, string field)
	{
		return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	/// <summary>From the main menu to the flight scene with that environment, plane and mission.</summary>
	protected void Fly (string environment = "day", string plane = "Cessna182S", int mission = 1)
	{
		Run("click Play", "click " + environment, "click " + plane);
		if (Active("RateAlert"))
			Run("click RateNo");
		Run("click Mission" + mission);
	}

	protected static PlaneMovement Plane
	{
		get { return Get<Settings>("Settings").planeMovement; }
	}

	protected static Transform PlaneTransform
	{
		get { return Plane.transform; }
	}

	/// <summary>Full throttle to take-off speed, then the stick pulled back for a second.</summary>
	protected void TakeOff ()
	{
		Run("drag Throttle 0 1", "frames 360", "drag Stick 0 -1", "frames 60", "release Stick");
	}
}
