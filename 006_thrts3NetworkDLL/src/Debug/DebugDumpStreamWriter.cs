/*
 * Buffers debug text in memory and appends it to a file inside a "log" directory, writing the
 * buffer out whenever the next string would reach its capacity. The constructor creates or
 * truncates the file and writes a timestamp header. Close writes out the buffer, then clears the
 * file name so every later Write or Flush returns at once.
 */
using System;
using System.IO;
using System.Text;

namespace thrts3NetworkDLL.Debug
{
	internal class DebugDumpStreamWriter
	{
		const int Capacity = 0x10000;
		readonly StringBuilder _log;
		string _filename;
		public string FileName { get { return _filename; } set { } }
		readonly string logDir = "log";

		public DebugDumpStreamWriter(string filename)
		{
			if (!Directory.Exists(logDir))
			{
				Directory.CreateDirectory(logDir);
			}
			_filename = logDir + "/" + filename;
			_log = new StringBuilder(Capacity);
			
			var sw = new StreamWriter(_filename);
			sw.WriteLine(DateTime.Now.ToString());
			sw.WriteLine();
			sw.Close();
		}

		public void WriteLine(string str)
		{
			Write(str);
			Write(Environment.NewLine);
		}

		public void WriteLine()
		{
			Write(Environment.NewLine);
		}

		public void Write(string str)
		{
			if (_filename == null)
			{
				return;
			}
			// For example, with 65530 characters buffered, a 10-character string forces a flush
			// first. A single string longer than Capacity is still appended whole.
			if (_log.Length + str.Length >= Capacity)
			{
				Flush();
			}
			_log.Append(str);
		}

		public void Flush()
		{
			if (_filename == null)
			{
				return;
			}
			var sw = new StreamWriter(_filename, true);
			sw.Write(_log.ToString());
			sw.Close();
			_log.Clear();
		}

		public void Close()
		{
			Flush();
			_filename = null;
		}
	}
}
