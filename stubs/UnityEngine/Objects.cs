// Stand-in for UnityEngine (Unity 4): objects, game objects, components, transforms and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal string objName = "";
		[NonSerialized] internal bool destroyed;

		public string name
		{
			get { var c = this as Component; return c != null && c.go != null ? c.go.objName : objName; }
			set { var c = this as Component; if (c != null && c.go != null) c.go.objName = value; else objName = value; }
		}

		// A destroyed object equals null and is false, as in Unity.
		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { bool da = Dead(a), db = Dead(b); return da || db ? da && db : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }

		public override string ToString() { return name + " (" + GetType() + ")"; }

		public static Object Instantiate(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			return Cloner.Clone(original);
		}

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { if (obj != null) Engine.destroyQueue.Add(new Engine.PendingDestroy { obj = obj, delayed = t > 0, due = Engine.time + t }); }

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.go;
			if (go != null) go.keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (var go in Engine.objects)
				if (go.Live) foreach (var c in go.components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool prefab, keep, self = true;
		/// <summary>
		/// Any string is accepted here. Unity rejects a tag that is not defined in its tag manager,
		/// and its CompareTag logs an error for such a tag, where this stub just compares.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is kept here, whereas Unity only takes layers 0 to 31 and logs an error for
		/// other values.
		/// </summary>
		public int layer;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			objName = name;
			transform = new Transform { go = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && (transform.parent == null || transform.parent.go.activeInHierarchy); } }
		internal bool InScene { get { var t = transform; while (t.parent != null) t = t.parent; return !t.go.prefab && !destroyed; } }
		internal bool Live { get { return !destroyed && activeInHierarchy && InScene; } }

		public void SetActive(bool value)
		{
			if (self == value) return;
			bool was = Live;
			self = value;
			Engine.Transition(this, was);
		}

		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)Add(typeof(T)); }
		internal Component Add(Type type)
		{
			// Only one required type is added per attribute: this stub's RequireComponent holds a
			// single type, while Unity's can name up to three.
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) Add(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			Cloner.FillEmpty(c);
			c.go = this;
			components.Add(c);
			if (Engine.deferDepth > 0) { c.pending = true; Engine.pending.Add(c); }
			else if (Live) Engine.Wake(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (var c in components) if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in components) if (!c.destroyed && c is T t) list.Add(t);
			return list.ToArray();
		}

		public void SendMessage(string methodName) { Engine.Send(this, methodName, null, false, true); }
		public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, true, true); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, true, options == SendMessageOptions.RequireReceiver); }

		public static GameObject Find(string name)
		{
			// Only a whole name is matched, unlike Unity, which follows a name containing '/' as a
			// path through the hierarchy.
			foreach (var go in Engine.objects) if (go.objName == name && go.Live) return go;
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		[NonSerialized] internal bool awoken, started, live, pending;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) { return go.tag == t; }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }

		public Camera camera { get { return go.GetComponent<Camera>(); } }
		public Renderer renderer { get { return go.GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return go.GetComponent<Rigidbody>(); } }
		public GUIText guiText { get { return go.GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return go.GetComponent<GUITexture>(); } }
		public ParticleSystem particleSystem { get { return go.GetComponent<ParticleSystem>(); } }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

		// Engine components that react to being enabled or disabled (an AudioSource's playOnAwake).
		internal virtual void EnableChanged(bool on) { }
	}

	public class Behaviour : Component
	{
		bool on = true;
		public bool enabled
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (go == null) return;
				if (value && awoken && !live && go.Live) Engine.Enable(this);
				else if (!value && live) Engine.Disable(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (go == null || !go.Live)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(co);
			Engine.Step(co);
			return co;
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public enum Space { World = 0, Self = 1 }

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform par;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		[NonSerialized] internal Vector3 lpos, lscale = Vector3.one;
		[NonSerialized] internal Quaternion lrot = Quaternion.identity;

		public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
		public Quaternion localRotation { get { return lrot; } set { lrot = value; } }
		public Vector3 localScale { get { return lscale; } set { lscale = value; } }
		public Vector3 localEulerAngles { get { return lrot.eulerAngles; } set { lrot = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return par == null ? lpos : par.TransformPoint(lpos); }
			set { lpos = par == null ? value : par.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return par == null ? lrot : par.rotation * lrot; }
			set { lrot = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		internal Vector3 lossyScale { get { return par == null ? lscale : Vector3.Scale(par.lossyScale, lscale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		internal Vector3 TransformPoint(Vector3 p)
		{
			var q = lpos + lrot * Vector3.Scale(lscale, p);
			return par == null ? q : par.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (par != null) p = par.InverseTransformPoint(p);
			var q = Quaternion.Inverse(lrot) * (p - lpos);
			return new Vector3(Div(q.x, lscale.x), Div(q.y, lscale.y), Div(q.z, lscale.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
		internal Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		// Keeps the world position, rotation and scale, as Unity's transform.parent = does.
		public Transform parent
		{
			get { return par; }
			set
			{
				if (par == value) return;
				bool was = go.Live;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (par != null) par.children.Remove(this);
				par = value;
				if (par != null) par.children.Add(this);
				position = p;
				rotation = r;
				var ps = par == null ? Vector3.one : par.lossyScale;
				lscale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
				Engine.Transition(go, was);
			}
		}

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			var e = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) lrot = lrot * e;
			else rotation = e * rotation;
		}

		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition)
		{
			var d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, Vector3.up);
		}

		public Transform FindChild(string name)
		{
			// Only direct children are searched, by whole name; Unity's FindChild also follows a
			// path written with '/'.
			foreach (var c in children) if (c.go.objName == name) return c;
			return null;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	// Instantiate's copy and AddComponent's serializer defaults.
	static class Cloner
	{
		internal static Object Clone(Object original)
		{
			var srcGo = original as GameObject ?? (original as Component)?.go;
			if (srcGo == null)
			{
				var copy = original is Material m ? new Material(m) : (Object)CloneAsset(original);
				copy.objName = original.objName + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			Engine.deferDepth++;
			GameObject root;
			try
			{
				root = CopyTree(srcGo, null, map, pairs);
				root.objName = srcGo.objName + "(Clone)";
				root.transform.lpos = srcGo.transform.position;
				root.transform.lrot = srcGo.transform.rotation;
				foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			}
			finally { Engine.EndDefer(); }
			return (Object)map[original];
		}

		static Object CloneAsset(Object o)
		{
			var c = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
			c.destroyed = false;
			return c;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.objName) { tag = src.tag, layer = src.layer, self = src.self };
			map[src] = go;
			map[src.transform] = go.transform;
			var t = go.transform;
			t.lpos = src.transform.lpos; t.lrot = src.transform.lrot; t.lscale = src.transform.lscale;
			if (parent != null) { t.par = parent; parent.children.Add(t); }
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = go;
				go.components.Add(n);
				n.pending = true;
				Engine.pending.Add(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (var child in src.transform.children) CopyTree(child.go, t, map, pairs);
			return go;
		}

		// Serialized fields: every field of the engine's own types, public or [SerializeField] ones
		// of scripts and plug-ins; never [NonSerialized], static, readonly or delegate fields.
		static IEnumerable<FieldInfo> Serialized(Type type)
		{
			for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (t.Assembly == typeof(Object).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
				}
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (var f in Serialized(src.GetType())) f.SetValue(dst, Remap(f.GetValue(src), map));
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
			var t = v.GetType();
			if (t.IsArray)
			{
				var a = (Array)v;
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
				return n;
			}
			if (t.IsValueType || v is string) return v;
			if (v is IList list && t.IsGenericType)
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (var e in list) n.Add(Remap(e, map));
				return n;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
			{
				var n = Activator.CreateInstance(t, true);
				CopyFields(v, n, map);
				return n;
			}
			// Any other reference, such as a Dictionary, is handed over as is, so the copy shares
			// it with the original. Unity does not serialize such a field, so its copy keeps the
			// value the new component was built with.
			return v;
		}

		// As Unity's serializer leaves a new script: no public array or string field null.
		internal static void FillEmpty(Component c)
		{
			// Only strings and arrays are filled here. Unity's serializer also gives a new script
			// empty lists for null List<T> fields and new instances for fields of [Serializable]
			// classes, which stay null in this stub.
			foreach (var f in Serialized(c.GetType()))
			{
				if (f.GetValue(c) != null) continue;
				if (f.FieldType == typeof(string)) f.SetValue(c, "");
				else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
			}
		}
	}
}
