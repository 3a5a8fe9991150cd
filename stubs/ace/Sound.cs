// Stand-in for the game engine (ace): sound. Nothing is heard; each Play gives a new id, and an id plays until
// Stop, or until a FadeOut's time has passed (counted in frames at 60 a second).
using System.Collections.Generic;

namespace ace
{
	public class SoundSource
	{
		internal string Path;

		public bool IsLoopingMode { get; set; }
		public float LoopStartingPoint { get; set; }
	}

	public class Sound
	{
		int lastId;
		/// <summary>Playing ids and the frame at which each one stops (-1: not fading out).</summary>
		readonly Dictionary<int, long> playing = new Dictionary<int, long>();

		public SoundSource CreateSoundSource(string path, bool isDecompressed) => new SoundSource { Path = path };

		public int Play(SoundSource source)
		{
			playing[++lastId] = -1;
			return lastId;
		}

		public bool IsPlaying(int id) => playing.ContainsKey(id);

		public void Stop(int id)
		{
			playing.Remove(id);
		}

		public void FadeIn(int id, float second) { }

		public void FadeOut(int id, float second)
		{
			if (playing.ContainsKey(id)) playing[id] = Engine.Frame + (long)System.Math.Round(second * 60);
		}

		/// <summary>Drops the ids whose fade-out has ended by this frame.</summary>
		internal void Update(long frame)
		{
			var ended = new List<int>();
			foreach (var p in playing) if (p.Value >= 0 && p.Value <= frame) ended.Add(p.Key);
			foreach (var id in ended) playing.Remove(id);
		}
	}
}
