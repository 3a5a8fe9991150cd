// Stand-in for the game engine (ace): scenes, layers and transitions, updated frame by frame by Engine.Update.
using System.Collections.Generic;
using System.Linq;

namespace ace
{
	public class Scene
	{
		internal readonly List<Layer> layers = new List<Layer>();
		bool started;

		public bool HDRMode { get; set; }

		public void AddLayer(Layer layer)
		{
			layers.Add(layer);
		}

		protected virtual void OnUpdateForTheFirstTime() { }
		protected virtual void OnUpdating() { }
		protected virtual void OnUpdated() { }

		internal void Update()
		{
			if (!started)
			{
				started = true;
				OnUpdateForTheFirstTime();
			}
			OnUpdating();
			foreach (var layer in layers.ToArray()) layer.Update();
			OnUpdated();
		}

		internal void Draw()
		{
			foreach (var layer in layers.ToArray()) layer.Draw();
		}

		internal void EndFrame()
		{
			foreach (var layer in layers) layer.RemoveVanished();
		}
	}

	public class Layer
	{
		protected virtual void OnUpdating() { }
		protected virtual void OnUpdated() { }
		protected virtual void OnDrawAdditionally() { }

		internal virtual IEnumerable<object> LiveObjects => Enumerable.Empty<object>();
		internal virtual void UpdateObjects() { }
		internal virtual void DrawObjects() { }
		internal virtual void RemoveVanished() { }

		internal void Update()
		{
			OnUpdating();
			UpdateObjects();
			OnUpdated();
		}

		internal void Draw()
		{
			OnDrawAdditionally();
			DrawObjects();
		}
	}

	public class Layer2D : Layer
	{
		readonly List<Object2D> objects = new List<Object2D>();

		public IEnumerable<Object2D> Objects => objects;

		public void AddObject(Object2D o)
		{
			o.layer = this;
			objects.Add(o);
		}

		/// <summary>Accepted and dropped: the stand-in draws nothing.</summary>
		public void DrawSpriteAdditionally(Vector2DF upperLeftPos, Vector2DF upperRightPos, Vector2DF lowerRightPos, Vector2DF lowerLeftPos,
			Color upperLeftCol, Color upperRightCol, Color lowerRightCol, Color lowerLeftCol,
			Vector2DF upperLeftUV, Vector2DF upperRightUV, Vector2DF lowerRightUV, Vector2DF lowerLeftUV,
			Texture2D texture, AlphaBlendMode alphaBlend, int priority) { }

		internal override IEnumerable<object> LiveObjects => objects.Where(o => o.IsAlive);
		internal override void UpdateObjects() { foreach (var o in objects.ToArray()) o.Update(); }
		internal override void DrawObjects() { foreach (var o in objects.ToArray()) o.Draw(); }
		internal override void RemoveVanished() { objects.RemoveAll(o => !o.IsAlive); }
	}

	public class Layer3D : Layer
	{
		readonly List<Object3D> objects = new List<Object3D>();

		public Layer3D(RenderSettings settings = null)
		{
			Settings = settings ?? new RenderSettings();
		}

		public RenderSettings Settings { get; set; }
		public float SSAO_Bias { get; set; }
		public float SSAO_FarPlain { get; set; }
		public float SSAO_Intensity { get; set; }
		public float SSAO_Radius { get; set; }

		public void AddObject(Object3D o)
		{
			o.layer = this;
			objects.Add(o);
		}

		public void RemoveObject(Object3D o)
		{
			if (objects.Remove(o)) o.layer = null;
		}

		/// <summary>
		/// These six methods accept their arguments and do nothing in this stub, unlike the
		/// engine's Layer3D, whose post-effect, ambient and environment settings change how the
		/// layer is rendered.
		/// </summary>
		public void ClearPostEffects() { }
		public void SetAmbientColorIntensity(float intensity) { }
		public void SetEnvironmentColor(CubemapTexture diffuseColor, CubemapTexture specularColor) { }
		public void SetEnvironmentColorIntensity(float diffuseColorIntensity, float specularColorIntensity) { }
		public void SetGroundAmbientColor(Color color) { }
		public void SetSkyAmbientColor(Color color) { }

		/// <summary>Accepted and dropped: the stand-in draws nothing.</summary>
		public void DrawSpriteAdditionally(Vector3DF upperLeftPos, Vector3DF upperRightPos, Vector3DF lowerRightPos, Vector3DF lowerLeftPos,
			Color upperLeftCol, Color upperRightCol, Color lowerRightCol, Color lowerLeftCol,
			Vector2DF upperLeftUV, Vector2DF upperRightUV, Vector2DF lowerRightUV, Vector2DF lowerLeftUV,
			Texture2D texture, AlphaBlendMode alphaBlend, bool depthWrite, bool depthTest) { }

		internal override IEnumerable<object> LiveObjects => objects.Where(o => o.IsAlive);
		internal override void UpdateObjects() { foreach (var o in objects.ToArray()) o.Update(); }
		internal override void DrawObjects() { foreach (var o in objects.ToArray()) o.Draw(); }
		internal override void RemoveVanished()
		{
			foreach (var o in objects.Where(o => !o.IsAlive)) o.layer = null;
			objects.RemoveAll(o => !o.IsAlive);
		}
	}

	public enum VisualizedBufferType
	{
		No, FinalImage, DiffuseColor, SpecularColor, Normal, Smoothness, Environment, Occlusion,
	}

	public class RenderSettings
	{
		public bool IsLightweightMode { get; set; }
		public VisualizedBufferType VisualizedBuffer { get; set; }
	}

	public abstract class Transition
	{
		internal abstract int ClosingFrames { get; }
		internal abstract int OpeningFrames { get; }
	}

	/// <summary>Fade out, change the scene, fade in; the times are seconds, run as frames at 60 a second.</summary>
	public class TransitionFade : Transition
	{
		readonly float closingTime, openingTime;

		public TransitionFade(float closingTime, float openingTime)
		{
			this.closingTime = closingTime;
			this.openingTime = openingTime;
		}

		internal override int ClosingFrames => (int)System.Math.Round(closingTime * 60);
		internal override int OpeningFrames => (int)System.Math.Round(openingTime * 60);
	}
}
