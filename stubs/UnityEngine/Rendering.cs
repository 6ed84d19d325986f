// Stand-in for Unity's renderers, meshes, materials, textures, fonts and text meshes: state and bounds, nothing is drawn (BookBuddy runs outside Unity; see README)
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		[NotCloned] bool ownsMaterial;   // `material` makes this renderer's own copy once, like Unity

		// Nothing is drawn, so a renderer without a material gets a plain one rather than null.
		public Material sharedMaterial {
			get { if (shared == null) shared = new Material { name = "Default-Diffuse" }; return shared; }
			set { shared = value; ownsMaterial = false; }
		}
		public Material material {
			get {
				if (!ownsMaterial) {
					shared = shared == null ? new Material { name = "Default-Diffuse" } : new Material(sharedMaterial);
					ownsMaterial = true;
				}
				return shared;
			}
			set { shared = value; ownsMaterial = true; }
		}

		// World-space box: from the TextMesh text, else the mesh, else a unit quad.
		public Bounds bounds {
			get {
				TextMesh text = GetComponent<TextMesh>();
				if (text != null) return text.LocalBox(transform);
				MeshFilter filter = GetComponent<MeshFilter>();
				if (filter != null && filter.sharedMesh != null && filter.sharedMesh.vertexCount > 0) {
					return Geometry.WorldBox(transform, filter.sharedMesh.bounds);
				}
				return Geometry.WorldBox(transform, new Bounds(Vector3.zero, new Vector3(1, 1, 0)));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		Mesh shared;
		[NotCloned] bool ownsMesh;
		public Mesh sharedMesh { get { return shared; } set { shared = value; ownsMesh = false; } }
		public Mesh mesh {
			get {
				if (shared == null) { shared = new Mesh(); ownsMesh = true; }
				else if (!ownsMesh) { shared = shared.Copy(); ownsMesh = true; }
				return shared;
			}
			set { shared = value; ownsMesh = true; }
		}
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		Vector2[] uvs = new Vector2[0], uvs2 = new Vector2[0];
		Color[] cols = new Color[0];
		int[] tris = new int[0];

		// like Unity, the arrays are copied in and out
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		public Vector2[] uv2 { get { return (Vector2[])uvs2.Clone(); } set { uvs2 = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = (Color[])value.Clone(); } }
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
		public int vertexCount { get { return verts.Length; } }
		public void Clear()
		{
			verts = new Vector3[0]; norms = new Vector3[0]; uvs = new Vector2[0]; uvs2 = new Vector2[0];
			cols = new Color[0]; tris = new int[0];
		}
		public Bounds bounds {
			get {
				if (verts.Length == 0) return new Bounds();
				Bounds b = new Bounds(verts[0], Vector3.zero);
				foreach (Vector3 v in verts) b.Encapsulate(v);
				return b;
			}
		}
		internal Mesh Copy() { Mesh m = (Mesh)MemberwiseClone(); m.name = name; return m; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset = Vector2.zero;
		public Vector2 mainTextureScale = new Vector2(1, 1);
		public Material(Material source)
		{
			name = source.name;
			color = source.color; mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
		}
		public Material() { }
	}

	public class Texture : Object
	{
		protected int w, h;
		public int width { get { return w; } }
		public int height { get { return h; } }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		/// <summary>
		/// The format and mipmap arguments are ignored; each texture just holds one Color per
		/// pixel.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			w = width; h = height;
			pixels = new Color[Math.Max(0, width * height)];
		}
		/// <summary>
		/// Coordinates outside the texture are dropped by SetPixel and read as Color.clear by
		/// GetPixel, whereas Unity clamps or repeats them according to wrapMode.
		/// </summary>
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = c; }
		public Color GetPixel(int x, int y) { return x >= 0 && y >= 0 && x < w && y < h ? pixels[y * w + x] : Color.clear; }
		/// <summary>
		/// Apply does nothing here; SetPixel already changes what GetPixel reads, and nothing is
		/// uploaded or drawn.
		/// </summary>
		public void Apply() { }
	}

	public class Font : Object
	{
		public Material material = new Material();
	}

	public class TextAsset : Object
	{
		internal string textValue;
		internal byte[] bytesValue;
		public string text { get { return textValue; } }
		public byte[] bytes { get { return bytesValue; } }
		public override string ToString() { return textValue; }
	}

	// Text is not drawn; its size is (characters x 0.5 x characterSize) by (lines x characterSize), scaled by the transform.
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public FontStyle fontStyle = FontStyle.Normal;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public TextAlignment alignment = TextAlignment.Left;
		public float characterSize = 1f;
		public float lineSpacing = 1f;
		public float offsetZ;
		public Color color = Color.white;

		internal Bounds LocalBox(Transform t)
		{
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = Math.Max(longest, line.TrimEnd('\r').Length);
			float w = longest * characterSize * 0.5f;
			float h = text == null || text.Length == 0 ? 0f : lines.Length * characterSize * lineSpacing;
			int a = (int)anchor;
			float left = a % 3 == 0 ? 0f : a % 3 == 1 ? -w / 2 : -w;
			float top = a / 3 == 0 ? 0f : a / 3 == 1 ? h / 2 : h;
			return Geometry.WorldBox(t, new Bounds(new Vector3(left + w / 2, top - h / 2, offsetZ), new Vector3(w, h, 0)));
		}
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	static class Geometry
	{
		// The world-space box around a local box's eight corners.
		internal static Bounds WorldBox(Transform t, Bounds local)
		{
			Vector3 mn = local.min, mx = local.max;
			Bounds b = new Bounds(t.TransformPoint(mn), Vector3.zero);
			for (int i = 1; i < 8; i++) {
				b.Encapsulate(t.TransformPoint(new Vector3((i & 1) == 0 ? mn.x : mx.x, (i & 2) == 0 ? mn.y : mx.y, (i & 4) == 0 ? mn.z : mx.z)));
			}
			return b;
		}
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }
}
