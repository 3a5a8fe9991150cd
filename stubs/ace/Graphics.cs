// Stand-in for the game engine (ace): graphics resources. Nothing is drawn; each resource keeps its path, its size
// and what is set on it. A missing file gives a blank placeholder, never an error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace ace
{
	public enum GraphicsDeviceType { Default, DirectX11, OpenGL }
	public enum TextureFormat { R8G8B8A8_UNORM, R8G8B8A8_UNORM_SRGB, R16G16_FLOAT, R8_UNORM }
	public enum TextureFilterType { Nearest, Linear }
	public enum AlphaBlendMode { Opacity, Blend, Add, Sub, Mul, Normal }
	public enum WritingDirection { Vertical, Horizontal }

	public class Graphics
	{
		internal GraphicsDeviceType deviceType = GraphicsDeviceType.DirectX11;

		public GraphicsDeviceType GraphicsDeviceType => deviceType;

		public Texture2D CreateTexture2D(string path) => Texture2D.FromFile(path);
		public Texture2D CreateTexture2DAsRawData(string path) => Texture2D.FromFile(path);

		public Texture2D CreateEmptyTexture2D(int width, int height, TextureFormat format) =>
			new Texture2D("(empty)", new Vector2DI(width, height));

		public CubemapTexture CreateCubemapTextureFromSingleImageFile(string path) => new CubemapTexture { Path = path };
		public Font CreateFont(string path) => new Font { Path = path };
		public ImagePackage CreateImagePackage(string path) => new ImagePackage(path);
		public Model CreateModel(string path) => new Model { Path = path };
		public MassModel CreateMassModel(string path) => new MassModel { Path = path };
		public Effect CreateEffect(string path) => new Effect { Path = path };
		public Terrain3D CreateTerrain3D() => new Terrain3D();
		public Shader2D CreateShader2D(string shaderText) => new Shader2D();
		public Shader3D CreateShader3D(string shaderText) => new Shader3D();
		public Material2D CreateMaterial2D(Shader2D shader) => new Material2D();
		public Material3D CreateMaterial3D(Shader3D shader) => new Material3D();
		public MaterialPropertyBlock CreateMaterialPropertyBlock() => new MaterialPropertyBlock();
	}

	public class Texture2D
	{
		/// <summary>Size of a texture whose file is missing or unreadable.</summary>
		internal static readonly Vector2DI PlaceholderSize = new Vector2DI(64, 64);

		byte[] pixels;
		GCHandle pin;

		internal Texture2D(string path, Vector2DI size)
		{
			Path = path;
			Size = size;
		}

		internal string Path { get; }
		public Vector2DI Size { get; }

		/// <summary>The size comes from the PNG header where the file exists, else the placeholder size.</summary>
		internal static Texture2D FromFile(string path)
		{
			var size = PlaceholderSize;
			var full = Engine.File.Resolve(path);
			if (full != null)
			{
				var head = new byte[24];
				using (var s = System.IO.File.OpenRead(full))
				{
					if (s.Read(head, 0, 24) == 24 && head[1] == 'P' && head[2] == 'N' && head[3] == 'G')
						size = new Vector2DI(BigEndian(head, 16), BigEndian(head, 20));
				}
			}
			return new Texture2D(path, size);
		}

		static int BigEndian(byte[] b, int i) => (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];

		/// <summary>Gives a writable buffer of width x height x 4 bytes, kept between locks, until Unlock.</summary>
		public bool Lock(ref TextureLockInfomation info)
		{
			if (pin.IsAllocated) return false;
			if (pixels == null) pixels = new byte[Size.X * Size.Y * 4];
			pin = GCHandle.Alloc(pixels, GCHandleType.Pinned);
			info = new TextureLockInfomation(pin.AddrOfPinnedObject(), Size);
			return true;
		}

		public void Unlock()
		{
			if (pin.IsAllocated) pin.Free();
		}
	}

	public class RenderTexture2D : Texture2D
	{
		internal RenderTexture2D(Vector2DI size) : base("(render target)", size) { }
	}

	public class CubemapTexture
	{
		internal string Path;
	}

	public struct TextureLockInfomation
	{
		internal TextureLockInfomation(IntPtr pixels, Vector2DI size)
		{
			Pixels = pixels;
			Size = size;
		}

		public IntPtr Pixels { get; }
		internal Vector2DI Size { get; }
	}

	public class Font
	{
		/// <summary>Width and height of one glyph: the stand-in has no font data, so every glyph is this square.</summary>
		internal const int GlyphSize = 16;

		internal string Path;

		/// <summary>The size follows the text: longest line by number of lines, in glyphs.</summary>
		public Vector2DI CalcTextureSize(string text, WritingDirection writingDirection = WritingDirection.Horizontal)
		{
			var lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (var l in lines) longest = Math.Max(longest, l.Length);
			var along = longest * GlyphSize;
			var across = lines.Length * GlyphSize;
			return writingDirection == WritingDirection.Horizontal ? new Vector2DI(along, across) : new Vector2DI(across, along);
		}
	}

	/// <summary>
	/// Named images with their areas. The stand-in reads a plain text form of the package file:
	/// one image a line, "name x y width height" (blank lines and lines starting with # are skipped).
	/// Each image is a blank texture of its area's size. A missing file is an empty package.
	/// </summary>
	public class ImagePackage
	{
		readonly List<(string name, RectI area, Texture2D image)> images = new List<(string, RectI, Texture2D)>();

		internal ImagePackage(string path)
		{
			var full = Engine.File.Resolve(path);
			if (full == null) return;
			foreach (var line in System.IO.File.ReadAllLines(full))
			{
				var t = line.Trim();
				if (t.Length == 0 || t.StartsWith("#")) continue;
				var p = t.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				int n = p.Length;
				if (n < 5) continue;
				var name = string.Join(" ", p, 0, n - 4);
				var area = new RectI(int.Parse(p[n - 4]), int.Parse(p[n - 3]), int.Parse(p[n - 2]), int.Parse(p[n - 1]));
				images.Add((name, area, new Texture2D(path + "#" + name, new Vector2DI(area.Width, area.Height))));
			}
		}

		public int ImageCount => images.Count;
		public string GetImageName(int index) => images[index].name;
		public RectI GetImageArea(int index) => images[index].area;
		public Texture2D GetImage(int index) => images[index].image;
	}

	public class Shader2D { }
	public class Shader3D { }

	public class Material2D
	{
		internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

		public void SetFloat(string name, float value) { Values[name] = value; }
		public void SetTexture2D(string name, Texture2D value) { Values[name] = value; }
		public void SetVector2DF(string name, Vector2DF value) { Values[name] = value; }
	}

	public class Material3D { }

	public class MaterialPropertyBlock
	{
		internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

		public void SetFloat(string name, float value) { Values[name] = value; }
		public void SetTexture2D(string name, Texture2D value) { Values[name] = value; }
		public void SetTextureFilterType(string name, TextureFilterType value) { Values[name + "#filter"] = value; }
		public void SetVector4DF(string name, Vector4DF value) { Values[name] = value; }
	}

	/// <summary>A post effect added to a camera. The stand-in renders nothing, so OnDraw is never called.</summary>
	public class PostEffect
	{
		public virtual void OnDraw(RenderTexture2D dst, RenderTexture2D src) { }

		protected void DrawOnTexture2DWithMaterial(RenderTexture2D target, Material2D material) { }
	}

	public class PostEffectLightBloom : PostEffect
	{
		public float Intensity { get; set; }
		public float Power { get; set; }
		public float Threshold { get; set; }
	}

	public class Mesh
	{
		readonly Dictionary<int, Material3D> materials = new Dictionary<int, Material3D>();

		public void SetMaterial(int materialIndex, Material3D material) { materials[materialIndex] = material; }
	}

	public class AnimationSource
	{
		public float Length { get; internal set; }
	}

	public class AnimationClip
	{
		public bool IsLoopingMode { get; set; }
		public AnimationSource Source { get; } = new AnimationSource();
	}

	/// <summary>A model. The stand-in reads no model data: it has no animation clips, and meshes are made on first use.</summary>
	public class Model
	{
		readonly Dictionary<int, Mesh> meshes = new Dictionary<int, Mesh>();
		readonly List<(string name, AnimationClip clip)> clips = new List<(string, AnimationClip)>();

		internal string Path;

		public Mesh GetMesh(int index)
		{
			if (!meshes.TryGetValue(index, out var mesh)) meshes[index] = mesh = new Mesh();
			return mesh;
		}

		public int AnimationClipCount => clips.Count;
		public AnimationClip GetAnimationClip(int index) => clips[index].clip;
		public string GetAnimationClipName(int index) => clips[index].name;
	}

	/// <summary>A mass model. The stand-in reads no model data: it has no animations.</summary>
	public class MassModel
	{
		readonly Dictionary<int, Material3D> materials = new Dictionary<int, Material3D>();
		readonly List<string> animations = new List<string>();
		readonly Dictionary<string, bool> looping = new Dictionary<string, bool>();

		internal string Path;

		public void SetMaterial(int materialIndex, Material3D material) { materials[materialIndex] = material; }
		public int AnimationCount => animations.Count;
		public string GetAnimationName(int index) => animations[index];
		public float GetAnimationLength(string name) => 0;
		public void SetIsAnimationLoopingMode(string name, bool isLoopingMode) { looping[name] = isLoopingMode; }
	}

	public class Terrain3D
	{
		readonly List<string> surfaces = new List<string>();
		readonly Dictionary<int, Material3D> materials = new Dictionary<int, Material3D>();
		float gridSize;
		int gridWidthCount, gridHeightCount;

		public void New(float gridSize, int gridWidthCount, int gridHeightCount)
		{
			this.gridSize = gridSize;
			this.gridWidthCount = gridWidthCount;
			this.gridHeightCount = gridHeightCount;
			surfaces.Clear();
		}

		public void AddSurface(string name, float size, string color, string normal, string specular)
		{
			if (!surfaces.Contains(name)) surfaces.Add(name);
		}

		/// <summary>Index of a surface added with AddSurface, or -1.</summary>
		public int GetSurfaceIndex(string name) => surfaces.IndexOf(name);

		public void AssignSurfaceWithCircle(int surfaceIndex, float x, float y, float radius, float value, float fallout) { }

		public void SetMaterial(int materialIndex, Material3D material) { materials[materialIndex] = material; }
	}

	public class Effect
	{
		internal string Path;
	}
}
