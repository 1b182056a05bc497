// Stand-in for UnityEngine (Unity 4): cameras, lights, renderers, materials, textures, GUI elements and particles; state only.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float depth;
		public float nearClipPlane = 0.3f;
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

		// Half the view's height and width at distance z along the camera's forward.
		void Half(float z, out float w, out float h)
		{
			h = orthographic ? orthographicSize : Mathf.Abs(z) * (float)System.Math.Tan(fieldOfView * System.Math.PI / 360.0);
			w = h * Screen.width / Screen.height;
		}

		// The camera's own space ignores its transform's scale, as Unity's view matrix does.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var t = transform;
			var p = Quaternion.Inverse(t.rotation) * (position - t.position);
			float w, h;
			Half(p.z, out w, out h);
			return new Vector3(w == 0 ? 0.5f : 0.5f + p.x / (2 * w), h == 0 ? 0.5f : 0.5f + p.y / (2 * h), p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float w, h;
			Half(position.z, out w, out h);
			var p = new Vector3((position.x - 0.5f) * 2 * w, (position.y - 0.5f) * 2 * h, position.z);
			return transform.position + transform.rotation * p;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}
	}

	public class Light : Behaviour { }

	public class LensFlare : Behaviour { }

	public class Skybox : Behaviour
	{
		public Material material;
	}

	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public static class RenderSettings
	{
		public static Color ambientLight;
		public static bool fog;
		public static Color fogColor;
		public static float fogDensity;
		public static FogMode fogMode;
		public static Material skybox;

		static RenderSettings() { Reset(); }
		internal static void Reset()
		{
			ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);
			fog = false;
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1);
			fogDensity = 0.01f;
			fogMode = FogMode.ExponentialSquared;
			skybox = null;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int lightmapIndex = -1;
		Material[] mats = new Material[0];
		[System.NonSerialized] Material instance;

		public Material[] sharedMaterials
		{
			get { return (Material[])mats.Clone(); }
			set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		// The renderer's own copy of its first material, made on first use as Unity does.
		public Material material
		{
			get
			{
				if (instance != null && mats.Length > 0 && mats[0] == instance) return instance;
				var shared = mats.Length > 0 ? mats[0] : null;
				instance = shared != null ? new Material(shared) : new Material();
				instance.name = (shared != null ? shared.name : "Default-Diffuse") + " (Instance)";
				if (mats.Length == 0) mats = new Material[1];
				mats[0] = instance;
				return instance;
			}
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
		}

		// A unit cube centred on the object, scaled by the transform.
		public Bounds bounds
		{
			// Unity uses the mesh's own bounds and the rotation; here rotation has no effect, and
			// a lossy scale of (2, -1, 3) gives a size of (2, 1, 3) whatever the mesh.
			get { var s = transform.lossyScale; return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z))); }
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];
		public void SetVertexCount(int count) { System.Array.Resize(ref positions, System.Math.Max(count, 0)); }
		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= positions.Length) Debug.LogError("LineRenderer.SetPosition index out of bounds!");
			else positions[index] = position;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public Material() { }
		public Material(Material source)
		{
			objName = source.objName;
			color = source.color;
			textures = new Dictionary<string, Texture>(source.textures);
			scales = new Dictionary<string, Vector2>(source.scales);
		}

		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
	}

	public class Texture : Object
	{
		internal int w, h;
		public virtual int width { get { return w; } }
		public virtual int height { get { return h; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { w = width; h = height; }

		// A texture sized from a PNG's header; null when the bytes are not a PNG.
		internal static Texture2D FromPng(byte[] b)
		{
			if (b == null || b.Length < 24 || b[0] != 0x89 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G') return null;
			return new Texture2D(Int(b, 16), Int(b, 20));
		}
		static int Int(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class GUIElement : Behaviour
	{
		internal virtual Rect ScreenRect() { return new Rect(); }
		public bool HitTest(Vector3 screenPosition) { return ScreenRect().Contains(new Vector2(screenPosition.x, screenPosition.y)); }
	}

	public class GUITexture : GUIElement
	{
		public Rect pixelInset;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);

		internal override Rect ScreenRect()
		{
			var p = transform.position;
			// The transform's scale is ignored here. In Unity a GUITexture's scale, taken as a
			// fraction of the screen, adds to the pixelInset size, so only a zero scale gives the
			// same rect as this stub.
			return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
		}
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public int fontSize;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public FontStyle fontStyle;
		public Vector2 pixelOffset;
		Material mat;

		public Material material { get { return mat ?? (mat = new Material { name = "Font Material" }); } set { mat = value; } }

		// A plain text box: half the font size wide per character, one font size tall per line, placed by the anchor.
		internal override Rect ScreenRect()
		{
			float size = fontSize == 0 ? 16 : fontSize, longest = 0;
			var lines = (text ?? "").Split('\n');
			foreach (var l in lines) longest = Mathf.Max(longest, l.Length);
			float w = longest * size * 0.5f, h = lines.Length * size;
			var p = transform.position;
			float x = p.x * Screen.width + pixelOffset.x, y = p.y * Screen.height + pixelOffset.y;
			int col = (int)anchor % 3, row = (int)anchor / 3;
			return new Rect(x - w * col * 0.5f, y - h + h * row * 0.5f, w, h);
		}
	}

	public class ParticleSystem : Component
	{
		bool playing;
		public float emissionRate = 10f;
		public float gravityModifier;
		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public Vector3 localVelocity;
	}

	public class ParticleAnimator : Component
	{
		public Vector3 force;
		Color[] colors = { Color.white, Color.white, Color.white, Color.white, Color.white };
		public Color[] colorAnimation { get { return (Color[])colors.Clone(); } set { colors = (Color[])value.Clone(); } }
	}
}
