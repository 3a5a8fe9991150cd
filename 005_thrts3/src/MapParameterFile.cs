/*
 * Reads and writes a map's binary parameter file: a version number, the map size, lighting and
 * height-fog settings, a zip-compressed map data block, and counted arrays of factions, units,
 * buildings, resources, accessories and two kinds of areas. Save and Load must walk the fields in
 * exactly the same order, because nothing in the stream marks where a field starts, and each
 * nested class's Export and Import mirror one another. Load branches on the stored version so that
 * older files skip the blocks they lack. Save always writes the current Version and every block.
 * Save also needs MapData and all seven arrays to be set beforehand.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using thrts3.Utils;

namespace thrts3
{
	/// <summary>
	/// バイナリ仕様書は「3. メインプログラム\データ標準\マップファイル\MapParameterFile仕様書.xlsx」を参照。
	/// </summary>
	public class MapParameterFile
	{
		// 2017/8/23時点でセーブファイルのバージョンは2
		const int Version = 2;

		/// <summary>
		/// Load sets this to the version read from the buffer. Save ignores it and always writes
		/// Version, so loading an older file and saving it again produces a file in the current
		/// format.
		/// </summary>
		public int FileVersion { get; set; }

		public Vector2DI MapSize { get; set; }

		public string MapChip { get; set; }
		public float DirecitonalLightIntensity { get; set; }
		public string EnvironmentMap { get; set; }
		public float EnvironmentMapDiffuseIntensity { get; set; }
		public float EnvironmentMapSpecularIntensity { get; set; }

		public float LightBloomThreshold { get; set; }
		public float LightBloomExposure { get; set; }
		public float LightBloomIntensity { get; set; }
		public float CameraExposure { get; set; }

		public bool IsHeightFogEnabled;
		/// <summary>
		/// Only R, G and B are stored, and alpha is neither written nor read. For files older than
		/// version 2, all of these height-fog fields keep their initial values.
		/// </summary>
		public Color HeightFogColor = new Color(255, 255, 255, 255);
		public float HeightFogDensity = 0.1f;
		public float HeightFogFalloff = 1.0f;
		public float HeightFogStartDistance = 10.0f;

		public Faction[] Factions { get; set; }
		public Unit[] Units { get; set; }
		public Building[] Buildings { get; set; }
		public Resource[] Resources { get; set; }
		public MapAccessory[] MapAccessories { get; set; }
		public Area[] EventAreas { get; set; }
		public Area[] KeepoutAreas { get; set; }

		
		/// <summary>
		/// Holds the uncompressed map data. Save zips it into an entry. Load refills it only for
		/// version 1 and later files, so loading a version 0 file leaves the previous contents in
		/// place.
		/// </summary>
		byte[] mapData;

		public byte[] MapData
		{
			get { return mapData; }
			set { mapData = value; }
		}

		/// <summary>
		/// Stored as its int value, so the member order here is part of the file format, with
		/// Disabled as 0. Reordering the members would change what existing files decode to.
		/// </summary>
		public enum PlayerType
		{
			Disabled, Human, Com, HumanAndCom,
		}

		public class Faction
		{
			public string Kind = string.Empty;
			public int Team = -1;
			public PlayerType Player;
			public string Name = string.Empty;

			internal void Import(BufferImporter importer)
			{
				Kind = importer.ImportAsString();
				Team = importer.ImportAsInt();
				Player = (PlayerType) importer.ImportAsInt();
				Name = importer.ImportAsString();
			}

			internal void Export(BufferExporter exporter)
			{
				exporter.Export(Kind);
				exporter.Export(Team);
				exporter.Export((int)Player);
				exporter.Export(Name);
			}
		}
		public class Unit
		{
			public string Kind = string.Empty;
			public int FactionIndex = -1;
			public ace.Vector2DF Position;

			internal void Import(BufferImporter importer)
			{
				Kind = importer.ImportAsString();
				FactionIndex = importer.ImportAsInt();
				Position.X = importer.ImportAsFloat();
				Position.Y = importer.ImportAsFloat();
			}

			internal void Export(BufferExporter exporter)
			{
				exporter.Export(Kind);
				exporter.Export(FactionIndex);
				exporter.Export(Position.X);
				exporter.Export(Position.Y);
			}
		}
		public class Building
		{
			public string Kind = string.Empty;
			public int FactionIndex = -1;
			public ace.Vector2DI Position;

			internal void Import(BufferImporter importer)
			{
				Kind = importer.ImportAsString();
				FactionIndex = importer.ImportAsInt();
				Position.X = importer.ImportAsInt();
				Position.Y = importer.ImportAsInt();
			}

			internal void Export(BufferExporter exporter)
			{
				exporter.Export(Kind);
				exporter.Export(FactionIndex);
				exporter.Export(Position.X);
				exporter.Export(Position.Y);
			}
		}
		/// <summary>
		/// Holds either a float position (circle) or an int position (square). Whichever one is
		/// unused keeps the MaxValue sentinel set by the constructor, and Export relies on that
		/// sentinel to choose the form.
		/// </summary>
		public class Resource
		{
			public string Kind = string.Empty;
			public ace.Vector2DF Position_Circle;
			public ace.Vector2DI Position_Square;
			public float Angle;
			public int ModelIndex;

			public Resource()
			{
				Position_Circle.X = float.MaxValue;
				Position_Circle.Y = float.MaxValue;
				Position_Square.X = int.MaxValue;
				Position_Square.Y = int.MaxValue;
			}

			internal void Import(BufferImporter importer, int version)
			{
				Kind = importer.ImportAsString();
				// A flag of 1 selects the float pair. Any other value selects the int pair, so a
				// flag of 2 is also read as square.
				var query = importer.ImportAsInt();
				if (query == 1)
				{
					Position_Circle.X = importer.ImportAsFloat();
					Position_Circle.Y = importer.ImportAsFloat();
				}
				else
				{
					Position_Square.X = importer.ImportAsInt();
					Position_Square.Y = importer.ImportAsInt();
				}

				//バージョンが1以上のときは角度とモデルIndexを読み込む
				if (version >= 1)
				{
					Angle = importer.ImportAsFloat();
					ModelIndex = importer.ImportAsInt();
				}
			}

			internal void Export(BufferExporter exporter)
			{
				exporter.Export(Kind);
				// Example: a resource imported with flag 0 at (3, 4) leaves Position_Circle.X at
				// float.MaxValue. This branch then writes 0, 3, 4, so the resource round-trips
				// unchanged.
				if (Position_Circle.X != float.MaxValue)
				{
					exporter.Export(1);
					exporter.Export(Position_Circle.X);
					exporter.Export(Position_Circle.Y);
				}
				else
				{
					exporter.Export(0);
					exporter.Export(Position_Square.X);
					exporter.Export(Position_Square.Y);
				}
				// These are written unconditionally because Save always writes version 2, so
				// Import will read them back. For version 0 input they stay at 0 and are saved as
				// 0.
				exporter.Export(Angle);
				exporter.Export(ModelIndex);
			}
		}
		public class MapAccessory
		{
			public string Kind = string.Empty;
			public ace.Vector2DF Position;
			public float Angle;
			public int ModelIndex;

			public MapAccessory()
			{
				Position.X = float.MaxValue;
				Position.Y = float.MaxValue;
			}

			internal void Import(BufferImporter importer, int version)
			{
				Kind = importer.ImportAsString();
				Position.X = importer.ImportAsFloat();
				Position.Y = importer.ImportAsFloat();

				//バージョンが1以上のときは角度とモデルIndexを読み込む
				if (version >= 1)
				{
					Angle = importer.ImportAsFloat();
					ModelIndex = importer.ImportAsInt();
				}
			}

			internal void Export(BufferExporter exporter)
			{
				exporter.Export(Kind);
				exporter.Export(Position.X);
				exporter.Export(Position.Y);
				exporter.Export(Angle);
				exporter.Export(ModelIndex);
			}
		}
		public class Area
		{
			public string Name = string.Empty;
			public Vector2DI Starting;
			public Vector2DI Ending;

			internal void Import(BufferImporter importer)
			{
				Name = importer.ImportAsString();
				Starting.X = importer.ImportAsInt();
				Starting.Y = importer.ImportAsInt();
				Ending.X = importer.ImportAsInt();
				Ending.Y = importer.ImportAsInt();
			}

			internal void Export(BufferExporter exporter)
			{
				exporter.Export(Name);
				exporter.Export(Starting.X);
				exporter.Export(Starting.Y);
				exporter.Export(Ending.X);
				exporter.Export(Ending.Y);
			}
		}

		
		/// <summary>
		/// Builds the buffer in the same order that Load reads it. It throws if MapData or any of
		/// the seven arrays is null, because both the MemoryStream constructor and Count() reject
		/// null.
		/// </summary>
		public byte[] Save()
		{
			var exporter = new BufferExporter();

			exporter.Export(Version);

			exporter.Export(MapSize.X);
			exporter.Export(MapSize.Y);

			exporter.Export(MapChip);
			exporter.Export(DirecitonalLightIntensity);
			exporter.Export(EnvironmentMap);
			exporter.Export(EnvironmentMapDiffuseIntensity);
			exporter.Export(EnvironmentMapSpecularIntensity);

			exporter.Export(LightBloomThreshold);
			exporter.Export(LightBloomExposure);
			exporter.Export(LightBloomIntensity);
			exporter.Export(CameraExposure);

			exporter.Export(IsHeightFogEnabled);
			exporter.Export((int)HeightFogColor.R);
			exporter.Export((int)HeightFogColor.G);
			exporter.Export((int)HeightFogColor.B);
			exporter.Export(HeightFogDensity);
			exporter.Export(HeightFogFalloff);
			exporter.Export(HeightFogStartDistance);


			MemoryStream outStream = new MemoryStream();

			//圧縮
			MemoryStream inStream = new MemoryStream(MapData);
			// The archive must be disposed before outStream.ToArray below, since a zip's closing
			// records are written only on dispose. Disposing also closes outStream, but
			// MemoryStream.ToArray still works on a closed stream.
			using (ZipArchive ZipArchive = new ZipArchive(outStream, ZipArchiveMode.Create))
			{
				//エントリに書き込む
				ZipArchiveEntry entry = ZipArchive.CreateEntry("Map");

				using (Stream writer = entry.Open())
				{
					inStream.CopyTo(writer);
				}
			}

			var mapdata = outStream.ToArray();
			exporter.Export(mapdata);
			//それ以外は圧縮しない
			exporter.Export(Factions.Count());
			// Each array is written uncompressed, as its count followed by its elements.
			foreach (var f in Factions)
			{
				f.Export(exporter);
			}
			exporter.Export(Units.Count());
			foreach (var u in Units)
			{
				u.Export(exporter);
			}
			exporter.Export(Buildings.Count());
			foreach (var f in Buildings)
			{
				f.Export(exporter);
			}
			exporter.Export(Resources.Count());
			foreach (var r in Resources)
			{
				r.Export(exporter);
			}
			exporter.Export(MapAccessories.Count());
			foreach (var a in MapAccessories)
			{
				a.Export(exporter);
			}
			exporter.Export(EventAreas.Count());
			foreach (var e in EventAreas)
			{
				e.Export(exporter);
			}
			exporter.Export(KeepoutAreas.Count());
			foreach (var k in KeepoutAreas)
			{
				k.Export(exporter);
			}
			return exporter.GetBuffer();
		}

		/// <summary>
		/// Reads the sections in the fixed order and replaces every array. The settings blocks and
		/// MapData are overwritten only when the stored version includes them.
		/// </summary>
		public void Load(byte[] buffer)
		{
			var importer = new BufferImporter(buffer, 0);

			var version = importer.ImportAsInt();
			FileVersion = version;

			//マップサイズはバージョンに関わらず必ず絶対包含
			MapSize = new Vector2DI(importer.ImportAsInt(), importer.ImportAsInt());


			// Version 0 files carry no rendering settings. In that case these properties keep
			// their current values, which are null or 0 on a fresh object.
			if (version >= 1)
			{
				MapChip = importer.ImportAsString();
				DirecitonalLightIntensity = importer.ImportAsFloat();
				EnvironmentMap = importer.ImportAsString();
				EnvironmentMapDiffuseIntensity = importer.ImportAsFloat();
				EnvironmentMapSpecularIntensity = importer.ImportAsFloat();

				LightBloomThreshold = importer.ImportAsFloat();
				LightBloomExposure = importer.ImportAsFloat();
				LightBloomIntensity = importer.ImportAsFloat();
				CameraExposure = importer.ImportAsFloat();
			}

			if (version >= 2)
			{
				IsHeightFogEnabled = importer.ImportAsBool();
				// Each int is cast to byte without a range check, so only its low 8 bits survive;
				// for example, 300 becomes 44.
				HeightFogColor.R = (byte)importer.ImportAsInt();
				HeightFogColor.G = (byte)importer.ImportAsInt();
				HeightFogColor.B = (byte)importer.ImportAsInt();
				HeightFogDensity = importer.ImportAsFloat();
				HeightFogFalloff = importer.ImportAsFloat();
				HeightFogStartDistance = importer.ImportAsFloat();
			}
			

			// The compressed block sits after the fog settings and before the counted arrays. It
			// must be consumed here so that the importer is positioned at the first count.
			if (version >= 1)
			{
				//マップ情報は圧縮して書き込まれているので、解凍して書き込む
				byte[] buf = importer.ImportAsBuffer();

				MemoryStream inStream = new MemoryStream(buf);
				MemoryStream outStream = new MemoryStream();

				// Only the entry named "Map", which is the one Save creates, is extracted; any
				// other entries are ignored.
				using (ZipArchive ZipArchive = new ZipArchive(inStream, ZipArchiveMode.Read))
				{
					//圧縮されていたファイルを取り出す
					ZipArchiveEntry entry = ZipArchive.GetEntry("Map");
					using (var reader = entry.Open())
					{
						reader.CopyTo(outStream);
					}
				}

				// ToArray copies only the bytes written, without the stream's unused capacity.
				MapData = outStream.ToArray();
			}




			{
				// Each count is read first, and ToArray runs the Select immediately. This consumes
				// all of a section's elements before the next count is read, whereas deferred
				// evaluation would read the stream out of order. A negative count makes
				// Enumerable.Range throw.
				var size = importer.ImportAsInt();
				Factions = Enumerable.Range(0, size).Select(_ =>
				{
					var i = new Faction();
					i.Import(importer);
					return i;
				}).ToArray();
			}

			{
				var size = importer.ImportAsInt();
				Units = Enumerable.Range(0, size).Select(_ =>
				{
					var i = new Unit();
					i.Import(importer);
					return i;
				}).ToArray();
			}

			{
				var size = importer.ImportAsInt();
				Buildings = Enumerable.Range(0, size).Select(_ =>
				{
					var i = new Building();
					i.Import(importer);
					return i;
				}).ToArray();
			}

			{
				var size = importer.ImportAsInt();
				Resources = Enumerable.Range(0, size).Select(_ =>
				{
					var i = new Resource();
					// Resources and accessories receive the file version so that they skip Angle
					// and ModelIndex when reading version 0 files.
					i.Import(importer, version);
					return i;
				}).ToArray();
			}

			{
				var size = importer.ImportAsInt();
				MapAccessories = Enumerable.Range(0, size).Select(_ =>
				{
					var i = new MapAccessory();
					i.Import(importer, version);
					return i;
				}).ToArray();
			}

			{
				var size = importer.ImportAsInt();
				EventAreas = Enumerable.Range(0, size).Select(_ =>
				{
					var i = new Area();
					i.Import(importer);
					return i;
				}).ToArray();
			}

			{
				var size = importer.ImportAsInt();
				KeepoutAreas = Enumerable.Range(0, size).Select(_ =>
				{
					var i = new Area();
					i.Import(importer);
					return i;
				}).ToArray();
			}
		}
	}
}
