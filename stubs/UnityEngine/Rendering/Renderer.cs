// Stand-in of Unity's renderers, materials, shaders, textures and meshes (engine host): they keep what the code sets; nothing draws.
using System;
using System.Collections.Immutable;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		int owner;   // id of the renderer whose own copies `shared` holds; a copy made by Instantiate makes its own

		public bool enabled = true;

		public Material sharedMaterial
		{
			get => shared.Length > 0 ? shared[0] : null;
			set { shared = new[] { value }; owner = 0; }
		}

		/// <summary>This renderer's own copy of its first material, made on first use.</summary>
		public Material material
		{
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set { shared = new[] { value }; owner = GetInstanceID(); }
		}

		/// <summary>This renderer's own copies of its materials, made on first use.</summary>
		public Material[] materials
		{
			get
			{
				if (owner != GetInstanceID())
				{
					shared = shared.Length == 0 ? new[] { new Material() } : Array.ConvertAll(shared, m => m == null ? null : new Material(m));
					owner = GetInstanceID();
				}
				return shared;
			}
			set { shared = value ?? new Material[0]; owner = GetInstanceID(); }
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }

	public class Shader : Object
	{
		/// <summary>A shader of that name.</summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	/// <summary>A shader and its colour properties by name; `color` is "_Color".</summary>
	public class Material : Object
	{
		// Immutable, so that a copy made by Instantiate (a field-by-field clone) keeps its own colours.
		ImmutableDictionary<string, Color> colors = ImmutableDictionary<string, Color>.Empty.Add("_Color", Color.white);
		public Shader shader;
		public Texture mainTexture;
		public int renderQueue = 2000;

		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name + " (Instance)";
			shader = source.shader; mainTexture = source.mainTexture; renderQueue = source.renderQueue;
			colors = source.colors;
		}

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public void SetColor(string propertyName, Color color) => colors = colors.SetItem(propertyName, color);
		public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out Color c) ? c : new Color(0, 0, 0, 0);
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public enum TextureFormat { ARGB32 = 5 }

	/// <summary>A texture with its pixels in memory (row by row from the bottom).</summary>
	public class Texture2D : Texture
	{
		Color[] pixels = new Color[0];

		public Texture2D() { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height;
			pixels = new Color[width * height];
		}

		/// <summary>Points outside the texture are left out.</summary>
		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
		}

		/// <summary>Copies the screen's rectangle to (destX, destY): there is no screen, so the pixels come blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					SetPixel(destX + x, destY + y, new Color(0, 0, 0, 0));
		}

		/// <summary>Would upload the pixels to the graphics card; there is none.</summary>
		public void Apply() { }
	}

	public class RenderTexture : Texture { }

	public class Mesh : Object
	{
		Vector3[] vertexArray = new Vector3[0];
		int[] triangleArray = new int[0];
		Color[] colorArray = new Color[0];
		// Unity hands out copies of the mesh's arrays.
		public Vector3[] vertices { get => (Vector3[])vertexArray.Clone(); set => vertexArray = (Vector3[])value.Clone(); }
		public int[] triangles { get => (int[])triangleArray.Clone(); set => triangleArray = (int[])value.Clone(); }
		public Color[] colors { get => (Color[])colorArray.Clone(); set => colorArray = (Color[])value.Clone(); }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f);
		public static bool fog;
		public static Color fogColor = Color.grey;
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public enum TextAnchor { UpperRight = 2 }
}
