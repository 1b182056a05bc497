// The Player's commands: what a user types to drive the game (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class Player
{
	readonly Dictionary<string, Touch> held = new Dictionary<string, Touch>();
	int nextFinger;

	/// <summary>Registers the scenes and starts at the first one, which goes on to the main menu.</summary>
	public void Boot ()
	{
		Scenes.Register();
		Host.LoadScene("Start");
		Settle();
	}

	public void Execute (string line)
	{
		var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		try {
			switch (words[0]) {
			case "frames": Frames(int.Parse(words[1])); break;
			case "click": Click(words[1]); break;
			case "tap": if (words.Length == 3) Tap(new Vector2(Number(words[1]), Number(words[2]))); else Tap(Center(Find(words[1]))); break;
			case "drag": Drag(words[1], Number(words[2]), Number(words[3])); break;
			case "release": Release(words[1]); break;
			case "send": Send(Find(words[1]), words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null); break;
			case "axis": Host.SetAxis(words[1], Number(words[2])); break;
			case "pref": PlayerPrefs.SetString(words[1], string.Join(" ", words.Skip(2))); PlayerPrefs.Save(); break;
			case "show": if (words.Length > 1) ShowObject(Find(words[1])); else ShowScene(); break;
			default: Say("unknown command: " + words[0]); break;
			}
		}
		catch (Exception e) when (e is PlayerException || e is FormatException || e is IndexOutOfRangeException) {
			Say(e is PlayerException ? e.Message : "usage: " + words[0] + " (see README)");
		}
	}

	public void Frames (int count)
	{
		for (int i = 0; i < count && !Host.QuitRequested; i++) {
			Host.SetTouches(held.Values.ToArray());
			Host.Frame();
		}
	}

	// Runs the frame in which a command acts, and one more for each scene that loads, so that the new
	// scene has started (as on a screen, where a user sees it before touching it).
	void Settle ()
	{
		var level = Host.LoadedLevel;
		Frames(1);
		Started(level);
	}

	void Started (string level)
	{
		while (level != Host.LoadedLevel && !Host.QuitRequested) {
			level = Host.LoadedLevel;
			Frames(1);
		}
	}

	void Click (string name)
	{
		var button = Find(name).GetComponent<UIButton>();
		if (button == null || !button.gameObject.activeInHierarchy)
			throw new PlayerException(name + " is not a button on the screen");
		// As NGUI does, the button is pressed and released before its click.
		if (button.isEnabled) {
			button.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			button.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		}
		button.Click();
		Settle();
	}

	void Tap (Vector2 point)
	{
		int finger = nextFinger++;
		var level = Host.LoadedLevel;
		Touches(Host.MakeTouch(finger, point, TouchPhase.Began));
		Touches(Host.MakeTouch(finger, point, TouchPhase.Ended));
		Started(level);
	}

	// Begins a touch on the object and moves it to X,Y of its half size from its centre; it is held
	// (stationary) through later frames until released.
	void Drag (string name, float x, float y)
	{
		var rect = Host.ScreenRect(Element(Find(name)));
		var point = new Vector2(rect.x + rect.width * (1 + x) / 2, rect.y + rect.height * (1 + y) / 2);
		Touch touch;
		if (!held.TryGetValue(name, out touch)) {
			touch = Host.MakeTouch(nextFinger++, Center(Find(name)), TouchPhase.Began);
			Touches(touch);
		}
		held.Remove(name);
		Touches(Host.MakeTouch(touch.fingerId, point, TouchPhase.Moved));
		held[name] = Host.MakeTouch(touch.fingerId, point, TouchPhase.Stationary);
	}

	void Release (string name)
	{
		Touch touch;
		if (!held.TryGetValue(name, out touch))
			throw new PlayerException("no touch held on " + name);
		held.Remove(name);
		var level = Host.LoadedLevel;
		Touches(Host.MakeTouch(touch.fingerId, touch.position, TouchPhase.Ended));
		Started(level);
	}

	// Runs one frame with the held touches plus this one.
	void Touches (Touch touch)
	{
		Host.SetTouches(held.Values.Append(touch).ToArray());
		Host.Frame();
	}

	void Send (GameObject target, string method, string argument)
	{
		if (argument == null)
			target.SendMessage(method);
		else
			target.SendMessage(method, Argument(argument));
		Settle();
	}

	static object Argument (string text)
	{
		int i;
		float f;
		bool b;
		if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
		if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
		if (bool.TryParse(text, out b)) return b;
		return text;
	}

	static float Number (string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>The scene object of that name, an active one first.</summary>
	public static GameObject Find (string name)
	{
		var all = Host.SceneObjects.Where(o => o && o.name == name).ToList();
		var found = all.FirstOrDefault(o => o.activeInHierarchy) ?? all.FirstOrDefault();
		if (found == null)
			throw new PlayerException("no object " + name);
		return found;
	}

	static Component Element (GameObject go)
	{
		Component element = go.GetComponent<GUITexture>();
		if (element == null)
			element = go.GetComponent<GUIText>();
		if (element == null)
			throw new PlayerException(go.name + " has no GUITexture or GUIText");
		return element;
	}

	static Vector2 Center (GameObject go)
	{
		var rect = Host.ScreenRect(Element(go));
		return new Vector2(rect.x + rect.width / 2, rect.y + rect.height / 2);
	}

	void ShowScene ()
	{
		foreach (var go in Host.SceneObjects.Where(o => o && o.activeInHierarchy)) {
			var text = Text(go);
			Say(go.name + (text != null ? ": \"" + text.Replace("\n", "\\n") + "\"" : ""));
		}
	}

	static string Text (GameObject go)
	{
		var label = go.GetComponent<UILabel>();
		if (label != null)
			return label.text;
		var guiText = go.GetComponent<GUIText>();
		return guiText != null ? guiText.text : null;
	}

	void ShowObject (GameObject go)
	{
		Say(go.name + (go.activeInHierarchy ? "" : " (inactive)") + " position " + go.transform.position + " rotation " + go.transform.eulerAngles);
		foreach (var component in go.GetComponents<Component>().Where(c => !(c is Transform))) {
			Say("  " + component.GetType().Name + (component is Behaviour && !((Behaviour)component).enabled ? " (disabled)" : ""));
			foreach (var field in Fields(component))
				Say("    " + field.Name + " = " + Value(field.GetValue(component), !(component is MonoBehaviour)));
		}
	}

	// A script's public fields; an engine component's (or material's) every field that the stand-in
	// keeps, private ones too (materials, points, playing), but not what Behaviour, Component and
	// Object hold.
	static IEnumerable<FieldInfo> Fields (UnityEngine.Object target)
	{
		if (target is MonoBehaviour)
			return target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
		var fields = new List<FieldInfo>();
		for (var type = target.GetType(); type != typeof(Behaviour) && type != typeof(Component) && type != typeof(UnityEngine.Object); type = type.BaseType)
			fields.InsertRange(0, type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false)));
		return fields;
	}

	// An object by its name; an engine component's material with its state too.
	static string Value (object value, bool engine = false)
	{
		var material = value as Material;
		if (engine && material)
			return material.name + " (" + string.Join(", ", Fields(material).Select(f => f.Name + " = " + Value(f.GetValue(material)))) + ")";
		if (value is UnityEngine.Object)
			return (UnityEngine.Object)value ? ((UnityEngine.Object)value).name : "null";
		if (value is Array)
			return "[" + string.Join(", ", ((Array)value).Cast<object>().Select(v => Value(v, engine))) + "]";
		var map = value as System.Collections.IDictionary;
		if (map != null)
			return "{" + string.Join(", ", map.Keys.Cast<object>().Select(k => k + ": " + Value(map[k]))) + "}";
		if (value is UIRect.AnchorPoint)
			return Value(((UIRect.AnchorPoint)value).absolute);
		return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	static void Say (string text)
	{
		Host.Output(text);
	}
}

public class PlayerException : Exception
{
	public PlayerException (string message) : base(message) {}
}
