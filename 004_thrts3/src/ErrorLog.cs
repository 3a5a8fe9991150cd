/*
 * Collects diagnostic text lines in a static in-memory list and writes them to a file on demand.
 * The two diagnostic helpers append to that same list. One reports whether the executable and two
 * engine DLLs sit beside the entry assembly, and the other reports the OS, processor, GPU and
 * memory through WMI queries. Lines build up until Save writes them out and empties the list, so
 * the shared log holds only what was added since the last Save or Clear.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Windows;

namespace thrts3
{
	class ErrorLog
	{
		static List<string> log = new List<string>();

		public static void WriteLine(string s)
		{
			log.Add(s);
		}

		public static void WriteLine()
		{
			log.Add(string.Empty);
		}

		public static string[] GetLog()
		{
			return log.ToArray();
		}

		public static void Clear()
		{
			log.Clear();
		}

		public static void Save(string path, bool append)
		{
			// With append false an existing file at path is overwritten; with true the lines go
			// after its current content.
			StreamWriter w = new StreamWriter(path, append);

			foreach(var i in log) w.WriteLine(i);

			w.Flush();
			w.Close();

			// Emptying after the write means a later Save with append true adds only the new lines
			// instead of repeating earlier ones.
			Clear();
		}

		public static void CheckRequiredFilesExist()
		{
			Action<string> output = (s) =>
			{
				if (System.IO.File.Exists(s))
				{
					FileInfo fi = new System.IO.FileInfo(s);
					WriteLine(Path.GetFileName(s) + " is found. FileSize = " + fi.Length + ".");
				}
				else
				{
					WriteLine(Path.GetFileName(s) + " is not found.");
				}
			};

			Assembly assembly = Assembly.GetEntryAssembly();

			string a = assembly.Location;
			// Paths are resolved against the entry assembly's folder, not the current working
			// directory.
			string s1 = Path.GetDirectoryName(a) + "/thrts3.exe";
			string s2 = Path.GetDirectoryName(a) + "/ace_core.dll";
			string s3 = Path.GetDirectoryName(a) + "/ace_cs.dll";

			output(s1);
			output(s2);
			output(s3);
			WriteLine();
		}

		public static void ExportEnvironment()
		{
			string os = Environment.OSVersion.ToString();
			if (Environment.Is64BitOperatingSystem) os += "(64)"; else os += "(32)";

			WriteLine("OS : " + os);

			try
			{
				ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Processor");
				foreach (ManagementObject process in searcher.Get())
				{
					// One line is written for each processor object the query returns.
					WriteLine("Processeor : " + process.Properties["Name"].Value.ToString());
				}
			}
			catch
			{
				WriteLine("Processeor : Unknown");
			}

			try
			{
				ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_VideoController");
				foreach (ManagementObject process in searcher.Get())
				{
					foreach (var property in process.Properties)
					{
						if (property.Name == "Caption")
						{
							WriteLine("GPU : " + property.Value.ToString());
							break;
						}
					}

					// Only the first video controller is reported, even on machines with several.
					break;
				}
			}
			catch
			{
				WriteLine("GPU : Unknown");
			}

			try
			{
				ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");
				foreach (ManagementObject process in searcher.Get())
				{
					var size = process.Properties["TotalVisibleMemorySize"].Value;
					int size2 = int.Parse(size.ToString());

					// TotalVisibleMemorySize is in kilobytes, so 16,000,000 is logged as 16000,
					// roughly megabytes.
					WriteLine("Memory : " + (size2 / 1000).ToString());
					break;
				}
			}
			catch
			{
				WriteLine("Memory : Unknown");
			}

			WriteLine();
		}
	}
}
