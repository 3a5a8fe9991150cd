/*
 * Holds one lobby entry from the lounge listing. Its server text is split on commas into candidate
 * addresses, and ServerIndex picks which one Server returns.
 */
using System;

namespace thrts3
{
	public class LobbyRoom
	{
		public int ID { get; private set; }
		public string Server
		{
			get
			{
				// For a server text of "a,b", index 1 gives "b" and index 2 gives null instead of
				// throwing.
				if (adress == null || adress.Length <= ServerIndex) return null; else return adress[ServerIndex];
			}
		}
		string[] adress { get; set; }
		public int Key { get; set; }
		public string Name { get; private set; }
		public bool Locked { get; private set; }
		public string Category { get; private set; }
		public string Mode { get; private set; }
		public string Note { get; private set; }
		public string Version { get; private set; }
		public int ServerIndex { get; set; }

		/// <summary>
		/// server must be non-null because it is split immediately; ServerIndex starts at the first
		/// address.
		/// </summary>
		public LobbyRoom(int id, int key, string server, string version, string name, string category, string mode, string note, bool locked)
		{
			this.ID = id;
			this.Key = key;
			this.adress = server.Split(',');
			this.Version = version;
			this.Name = name;
			this.Category = category;
			this.Mode = mode;
			this.Note = note;
			this.Locked = locked;
			this.ServerIndex = 0;
		}
	}
}
