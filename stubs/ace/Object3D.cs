// Stand-in for the game engine (ace): 3D objects. They keep what is set on them; the lifecycle runs from their layer.
using System.Collections.Generic;

namespace ace
{
	public class Object3D
	{
		internal Layer3D layer;
		bool started;

		public Vector3DF Position { get; set; }
		public Vector3DF Rotation { get; set; }
		internal bool IsAlive { get; private set; } = true;

		/// <summary>Marks the object dead; its layer drops it at the end of the frame.</summary>
		public void Vanish()
		{
			IsAlive = false;
		}

		protected virtual void OnStart() { }
		protected virtual void OnUpdate() { }
		protected virtual void OnDrawAdditionally() { }

		internal void Update()
		{
			if (!IsAlive) return;
			if (!started)
			{
				started = true;
				OnStart();
			}
			if (IsAlive) OnUpdate();
		}

		internal void Draw()
		{
			if (IsAlive) OnDrawAdditionally();
		}

		internal virtual string Content => "";
	}

	public class CameraObject3D : Object3D
	{
		readonly List<PostEffect> postEffects = new List<PostEffect>();

		public Vector2DI WindowSize { get; set; }
		public Vector3DF Focus { get; set; }
		public bool HDRMode { get; set; }
		public float FieldOfView { get; set; }
		public float ZFar { get; set; }
		public float ZNear { get; set; }

		public void AddPostEffect(PostEffect postEffect)
		{
			postEffects.Add(postEffect);
		}

		public void ClearPostEffects()
		{
			postEffects.Clear();
		}

		/// <summary>
		/// The window point where a field point is seen (right-handed look-at and perspective, as the game's own
		/// picking computes it); false behind the camera.
		/// </summary>
		internal bool ToScreen(Vector3DF p, out Vector2DF screen)
		{
			var size = WindowSize.X > 0 ? WindowSize : Engine.WindowSize;
			var projection = new Matrix44().SetPerspectiveFovRH(FieldOfView / 180.0f * (float)System.Math.PI, (float)size.X / size.Y, ZNear, ZFar);
			var view = new Matrix44().SetLookAtRH(Position, Focus, new Vector3DF(0, 1, 0));
			var q = (projection * view).Transform3D(p);
			screen = new Vector2DF((q.X + 1) * size.X / 2, (1 - q.Y) * size.Y / 2);
			return Vector3DF.Dot(p - Position, Focus - Position) > 0;
		}

		internal override string Content => "focus=" + Focus;
	}

	public class DirectionalLightObject3D : Object3D
	{
		public Color Color { get; set; } = Color.White;
		public float Intensity { get; set; }
	}

	public class ModelObject3D : Object3D
	{
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		readonly Dictionary<int, string> animations = new Dictionary<int, string>();
		readonly Dictionary<(int, int), MaterialPropertyBlock> blocks = new Dictionary<(int, int), MaterialPropertyBlock>();
		Model model;

		public void SetModel(Model model)
		{
			this.model = model;
		}

		/// <summary>The clip of that name, made on first use and kept, so settings on it stay.</summary>
		public AnimationClip GetAnimationClip(string name)
		{
			if (!clips.TryGetValue(name, out var clip)) clips[name] = clip = new AnimationClip();
			return clip;
		}

		public void PlayAnimation(int index, string name)
		{
			animations[index] = name;
		}

		public void CrossFadeAnimation(int index, string name, float time)
		{
			animations[index] = name;
		}

		public void SetMaterialPropertyBlock(int meshIndex, int materialIndex, MaterialPropertyBlock block)
		{
			blocks[(meshIndex, materialIndex)] = block;
		}

		internal override string Content => "model=" + model?.Path + (animations.TryGetValue(0, out var a) ? " animation=" + a : "");
	}

	public class MassModelObject3D : Object3D
	{
		MassModel model;
		MaterialPropertyBlock block;
		string animation;

		public void SetModel(MassModel model)
		{
			this.model = model;
		}

		public void PlayAnimation(string name)
		{
			animation = name;
		}

		public void CrossFadeAnimation(string name, float time)
		{
			animation = name;
		}

		public void SetMaterialPropertyBlock(MaterialPropertyBlock block)
		{
			this.block = block;
		}

		internal override string Content => "model=" + model?.Path + (animation != null ? " animation=" + animation : "");
	}

	public class EffectObject3D : Object3D
	{
		static int nextHandle;
		Effect effect;
		bool playing;

		public void SetEffect(Effect effect)
		{
			this.effect = effect;
		}

		/// <summary>Starts the set effect and returns a new handle.</summary>
		public int Play()
		{
			playing = true;
			return ++nextHandle;
		}

		/// <summary>Stops every playing instance at once.</summary>
		public void Stop()
		{
			playing = false;
		}

		/// <summary>Stops the roots; with nothing drawn, the instances end with them.</summary>
		public void StopRoot()
		{
			playing = false;
		}

		/// <summary>True from Play until Stop or StopRoot: a headless effect has no length of its own.</summary>
		public bool IsPlaying()
		{
			return playing;
		}

		internal override string Content => "effect=" + effect?.Path;
	}

	public class TerrainObject3D : Object3D
	{
		Terrain3D terrain;
		MaterialPropertyBlock block;

		public void SetTerrain(Terrain3D terrain)
		{
			this.terrain = terrain;
		}

		public void SetMaterialPropertyBlock(MaterialPropertyBlock block)
		{
			this.block = block;
		}
	}
}
