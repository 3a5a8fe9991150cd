/*
 * Reads and writes an object's binary parameters: a list of named 3D points with elevation and
 * azimuth angles, and a list of motions, each holding timed visual and sound effect events. Load
 * and Save traverse the same nested structure, writing each array as a count followed by its
 * elements, so the two methods must keep identical field order. The version number is written as
 * 0, and on load it is read but never used to branch.
 */
using System.Linq;
using thrts3.Utils;

namespace thrts3
{
	/// <summary>
	/// バイナリ仕様書は「3. メインプログラム\データ標準\マップファイル\ObjectParameterFile.xlsx」を参照。
	/// </summary>
	public class ObjectParameterFile
	{
		const int Version = 0;

		public class Crenel
		{
			public string Name;
			public Vector3DF Position;
			public float AngleOfElevation;
			public float AngleOfAzimuth;
		}

		public class VisualEffectEvent
		{
			public int Time;
			public string Effect;
			public Vector3DF Position;
			public float AngleOfElevation;
			public float AngleOfAzimuth;
		}

		public class SoundEffectEvent
		{
			public int Time;
			public string Effect;
		}

		public class Motion
		{
			public string Name;
			/// <summary>
			/// These arrays start empty rather than null, so Save can count and iterate a motion
			/// whose events were never filled in.
			/// </summary>
			public VisualEffectEvent[] VisualEffectEvents = new VisualEffectEvent[0];
			public SoundEffectEvent[] SoundEffectEvents = new SoundEffectEvent[0];
		}

		/// <summary>
		/// The empty defaults let Save run on a fresh object, producing only the version and two
		/// zero counts.
		/// </summary>
		public Crenel[] Crenels = new Crenel[0];
		public Motion[] Motions = new Motion[0];

		public void Load(byte[] buffer)
		{
			var importer = new BufferImporter(buffer, 0);

			var version = importer.ImportAsInt();

			{
				var size = importer.ImportAsInt();
				Crenels = Enumerable.Range(0, size).Select(_ =>
				{
					var c = new Crenel();
					c.Name = importer.ImportAsString();
					c.Position.X = importer.ImportAsFloat();
					c.Position.Y = importer.ImportAsFloat();
					c.Position.Z = importer.ImportAsFloat();
					c.AngleOfElevation = importer.ImportAsFloat();
					c.AngleOfAzimuth = importer.ImportAsFloat();
					return c;
				}).ToArray();
			}

			{
				var size = importer.ImportAsInt();
				Motions = Enumerable.Range(0, size).Select(_ =>
				{
					var m = new Motion();
					m.Name = importer.ImportAsString();

					{
						var size2 = importer.ImportAsInt();
						m.VisualEffectEvents = Enumerable.Range(0, size2).Select(__ =>
						{
							var v = new VisualEffectEvent();
							// The file stores Effect before Time, which is the reverse of the
							// class's field order; the matching loop in Save uses the same
							// sequence.
							v.Effect = importer.ImportAsString();
							v.Time = importer.ImportAsInt();
							v.Position.X = importer.ImportAsFloat();
							v.Position.Y = importer.ImportAsFloat();
							v.Position.Z = importer.ImportAsFloat();
							v.AngleOfElevation = importer.ImportAsFloat();
							v.AngleOfAzimuth = importer.ImportAsFloat();
							return v;
						}).ToArray();
					}

					{
						var size2 = importer.ImportAsInt();
						m.SoundEffectEvents = Enumerable.Range(0, size2).Select(__ =>
						{
							// Object initializers are evaluated in the order written, so Effect is
							// read before Time, matching Save. Swapping the two lines would
							// misread the stream.
							return new SoundEffectEvent()
							{
								Effect = importer.ImportAsString(),
								Time = importer.ImportAsInt()
							};
						}).ToArray();
					}

					return m;
				}).ToArray();
			}
		}


		public byte[] Save()
		{
			var exporter = new BufferExporter();

			// Always writes Version 0, while Load accepts any version the buffer holds.
			exporter.Export(Version);
			exporter.Export(Crenels.Count());

			foreach (var c in Crenels)
			{
				exporter.Export(c.Name);
				exporter.Export(c.Position.X);
				exporter.Export(c.Position.Y);
				exporter.Export(c.Position.Z);
				exporter.Export(c.AngleOfElevation);
				exporter.Export(c.AngleOfAzimuth);
			}

			exporter.Export(Motions.Count());
			foreach (var m in Motions)
			{
				exporter.Export(m.Name);
				exporter.Export(m.VisualEffectEvents.Count());
				foreach (var v in m.VisualEffectEvents)
				{
					exporter.Export(v.Effect);
					exporter.Export(v.Time);
					exporter.Export(v.Position.X);
					exporter.Export(v.Position.Y);
					exporter.Export(v.Position.Z);
					exporter.Export(v.AngleOfElevation);
					exporter.Export(v.AngleOfAzimuth);
				}
				exporter.Export(m.SoundEffectEvents.Count());
				foreach (var s in m.SoundEffectEvents)
				{
					exporter.Export(s.Effect);
					exporter.Export(s.Time);
				}
			}

			return exporter.GetBuffer();
		}
	}
}
