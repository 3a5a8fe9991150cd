/*
 * Describes how a game starts: the mission name, the number of teams and one record per player. It
 * can turn that description into a byte buffer and back. Serialize writes fields through a
 * BufferExporter and Deserialize reads them through a BufferImporter in exactly the same order, so
 * the two methods must always change together. The player count is written ahead of the player
 * records so the reader knows how many records to rebuild.
 */
namespace thrts3
{
	/// <summary>
	/// ゲームの初期化に使用するパラメータを定義したクラスです。
	/// </summary>
	public class InitializationParameter
	{
		/// <summary>
		/// ミッションを格納したプロパティです。
		/// </summary>
		public string Mission;

		/// <summary>
		/// チームの数を格納したプロパティです。
		/// </summary>
		public int TheNumberOfTeam = 0;

		/// <summary>
		/// プレイヤーのパラメータのコレクションを格納したプロパティです。
		/// </summary>
		public PlayerParameter[] PlayerParameters = new PlayerParameter[0];

		/// <summary>
		/// パラメータをバイト列に変換します。
		/// </summary>
		public byte[] Serialize()
		{
			var exporter = new Utils.BufferExporter();

			// The write order is the format: mission, team count, player count, then name, team,
			// faction and human flag for each player.
			exporter.Export(Mission);
			exporter.Export(TheNumberOfTeam);
			// This length prefix lets Deserialize size its array before it reads any records; an
			// empty array writes 0 and no records follow.
			exporter.Export(PlayerParameters.Length);
			foreach (var player in PlayerParameters)
			{
				exporter.Export(player.Name);
				exporter.Export(player.Team);
				exporter.Export(player.Faction);
				exporter.Export(player.IsHuman);
			}

			return exporter.GetBuffer();
		}

		/// <summary>
		/// Serializeで変換したバイト列を、offsetの位置から読み込みます。
		/// </summary>
		public void Deserialize(byte[] buffer, int offset)
		{
			// Reading starts at offset, so the buffer may carry other data before this block.
			var importer = new Utils.BufferImporter(buffer, offset);

			Mission = importer.ImportAsString();
			TheNumberOfTeam = importer.ImportAsInt();
			// The previous array is replaced entirely, and its size is the count that Serialize
			// wrote.
			PlayerParameters = new PlayerParameter[importer.ImportAsInt()];
			for (int i = 0; i < PlayerParameters.Length; i++)
			{
				PlayerParameters[i] = new PlayerParameter();
				PlayerParameters[i].Name = importer.ImportAsString();
				PlayerParameters[i].Team = importer.ImportAsInt();
				PlayerParameters[i].Faction = importer.ImportAsString();
				PlayerParameters[i].IsHuman = importer.ImportAsBool();
			}
		}

		/// <summary>
		/// プレイヤーのパラメータを定義したクラスです。
		/// </summary>
		public class PlayerParameter
		{
			/// <summary>
			/// プレイヤー名を格納したプロパティです。
			/// </summary>
			public string Name = "";

			/// <summary>
			/// 所属チーム番号を格納したプロパティです。
			/// </summary>
			public int Team = 0;

			/// <summary>
			/// 陣営を格納したプロパティです。
			/// </summary>
			public string Faction = "";

			/// <summary>
			/// 人間が操作するかどうかを格納したプロパティです。
			/// </summary>
			public bool IsHuman = false;
		}
	}
}
