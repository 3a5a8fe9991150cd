// Stand-in for the game engine (ace): resource files, looked up in the root folders added with AddRootDirectory.
// The class is reached as Engine.File; its own name differs from System.IO.File so that files importing both
// namespaces still bind File.Exists and the like to System.IO.
using System.Collections.Generic;
using System.IO;

namespace ace
{
	public class FileSystem
	{
		readonly List<string> roots = new List<string>();

		public void AddRootDirectory(string path)
		{
			roots.Add(Path.GetFullPath(path));
		}

		/// <summary>Whole file as bytes; a missing file is an empty buffer.</summary>
		public StaticFile CreateStaticFile(string path)
		{
			var full = Resolve(path);
			return new StaticFile(full == null ? new byte[0] : System.IO.File.ReadAllBytes(full));
		}

		/// <summary>The path in the first root folder (added order) that holds it, else as given; null when missing.</summary>
		internal string Resolve(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			path = path.Replace('\\', Path.DirectorySeparatorChar);
			foreach (var root in roots)
			{
				var full = Path.Combine(root, path);
				if (System.IO.File.Exists(full)) return full;
			}
			return System.IO.File.Exists(path) ? Path.GetFullPath(path) : null;
		}

		internal void Clear()
		{
			roots.Clear();
		}
	}

	public class StaticFile
	{
		internal StaticFile(byte[] buffer)
		{
			Buffer = buffer;
		}

		public byte[] Buffer { get; }
	}
}
