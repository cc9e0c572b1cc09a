// Stand-in for the Unity engine (UnityEngine): textures, materials, cameras, renderers, meshes, physics queries; they hold values and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode { Point, Bilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { RGBA32 = 4 }
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }

	public partial class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
		public float mipMapBias;
	}

	public partial class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		/// <summary>
		/// Format and mipmap are ignored; Unity uses them for the pixel format and mip chain.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		/// <summary>
		/// Unlike Unity, which decodes PNG or JPG into the texture and resizes it to the image,
		/// this stub only reads the size from a PNG header and leaves the pixels empty; JPG data is
		/// accepted with the size unchanged.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
				pixels = new Color[width * height];
				return true;
			}
			return data[0] == 0xFF && data[1] == 0xD8;
		}
		public void Apply() { }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void SetPixels(Color[] colors) => Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
	}

	public partial class RenderTexture : Texture
	{
		public int depth;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
	}

	public partial class Sprite : Object { }

	public partial class Shader : Object
	{
		/// <summary>
		/// Gives a new shader for any name; Unity returns null when no shader has that name.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public partial class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();
		internal override void Fresh() { base.Fresh(); props = new Dictionary<string, object>(props); }
		public Shader shader;
		public int renderQueue = 2000;
		public Material(Shader shader) { this.shader = shader; name = shader?.name; }
		T Get<T>(string n, T d) => props.TryGetValue(n, out object v) && v is T t ? t : d;
		public Color color { get => Get("_Color", Color.white); set => SetColor("_Color", value); }
		public Texture mainTexture { get => Get<Texture>("_MainTex", null); set => SetTexture("_MainTex", value); }
		public void SetColor(string n, Color c) => props[n] = c;
		public void SetFloat(string n, float v) => props[n] = v;
		public void SetInt(string n, int v) => props[n] = (float)v;
		public void SetTexture(string n, Texture t) => props[n] = t;
		public void SetTextureOffset(string n, Vector2 o) => props[n + "_Offset"] = o;
		public Vector2 GetTextureOffset(string n) => Get(n + "_Offset", Vector2.zero);
	}

	public partial class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Bounds bounds;
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
		public void RecalculateNormals() { }
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
	}

	public partial class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public partial class Renderer : Component
	{
		Material[] mats = new Material[0];
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set => mats = new[] { value }; }
		/// <summary>
		/// Returns the shared material itself; Unity copies it on first access so changes stay with
		/// this renderer.
		/// </summary>
		public Material material { get => sharedMaterial; set => sharedMaterial = value; }
		public Material[] materials { get => mats; set => mats = value; }
		/// <summary>
		/// A zero-size box at the transform's position; Unity gives the world bounds of the drawn
		/// geometry.
		/// </summary>
		public Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}
	public partial class MeshRenderer : Renderer { }
	public partial class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; public bool updateWhenOffscreen; }
	public partial class LineRenderer : Renderer { }

	public partial class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public partial class Camera : Behaviour
	{
		public Color backgroundColor;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public float depth;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture;
		public float aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;
		public int pixelWidth => (int)(Screen.width * rect.width);
		public int pixelHeight => (int)(Screen.height * rect.height);

		float HalfHeight(float z) => orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(l.z);
			return h == 0 ? new Vector3(0.5f, 0.5f, l.z) : new Vector3(l.x / (2 * h * aspect) + 0.5f, l.y / (2 * h) + 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2 * h * aspect, (v.y - 0.5f) * 2 * h, v.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3((p.x - rect.x * Screen.width) / pixelWidth, (p.y - rect.y * Screen.height) / pixelHeight, p.z);
		public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth + rect.x * Screen.width, v.y * pixelHeight + rect.y * Screen.height, v.z);
		public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
		public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 a = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			return new Ray(a, orthographic ? transform.forward : a - transform.position);
		}
	}

	public partial struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public partial struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider { get; internal set; }
	}

	public partial class Collider : Component
	{
		public bool enabled = true;
		internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			if (!enabled || !gameObject.activeInHierarchy) return false;
			Bounds b = LocalBounds;
			Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			float tmin = 0, tmax = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < b.min[i] || o[i] > b.max[i]) return false; continue; }
				float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
				if (tmin > tmax) return false;
			}
			Vector3 w = transform.TransformPoint(o + d * tmin);
			float dist = (w - ray.origin).magnitude;
			if (dist > maxDistance) return false;
			hitInfo = new RaycastHit { point = w, distance = dist, collider = this };
			return true;
		}
	}
	public partial class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Bounds LocalBounds => new Bounds(center, size);
	}

	public static partial class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			List<RaycastHit> l = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
				if (c.Raycast(ray, out RaycastHit h, float.PositiveInfinity)) l.Add(h);
			return l.ToArray();
		}
	}

	public partial struct LayerMask
	{
		static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		/// <summary>
		/// A name not in the list is added as a new layer here, while Unity returns -1 for layers
		/// not defined in the project.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			int i = layers.IndexOf(layerName);
			if (i >= 0 || string.IsNullOrEmpty(layerName)) return i;
			if (layers.Count >= 32) return -1;
			layers.Add(layerName);
			return layers.Count - 1;
		}
	}
}
