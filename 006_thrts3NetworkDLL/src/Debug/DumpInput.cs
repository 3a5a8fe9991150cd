/*
 * Static holder of one DebugDumpStreamWriter that records each input parameter as a hex dump, plus
 * timestamped log lines. InitInputDumpFile must run first; until it does, DumpInputParam and
 * WriteLog return without doing anything.
 */
using System;
using System.Linq;
using thrts3NetworkDLL.Network;

namespace thrts3NetworkDLL.Debug
{
	internal class DumpInput
	{
		static readonly DumpInput instance = new DumpInput();
		static DebugDumpStreamWriter _ds;

		private static string _inputDumpFileName = String.Empty;

		public static string FileName { get { return _inputDumpFileName; } set { } }

		private DumpInput() { }

		public static DumpInput Instance { get { return instance; } }

		public static void InitInputDumpFile(int uID, int pID, int mID)
		{
			var name = string.Empty;
			// Ids are written as four hex digits, so mID 26 and uID 255 give
			// "InputDump_001A_00FF.log". pID is not part of the name.
			name += "_" + mID.ToString("X4") + "_" + uID.ToString("X4");
			_inputDumpFileName = "InputDump" + name + ".log";

			if (_ds != null)
			{	// 二重に InitGame されたら念のため既存のファイルを閉じておく
				_ds.Close();
				_ds = null;
			}
			_ds = new DebugDumpStreamWriter(_inputDumpFileName);
		}

		public static void DumpInputParam(InputParameter param)
		{
			if (_ds == null)
			{
				return;
			}
			try
			{
				// The frame printed is the shared InputPayload.DefaultFrameNum counter, not
				// param.FrameNum.
				_ds.WriteLine("gameFrame:\t" + InputPayload.DefaultFrameNum);
				_ds.WriteLine("inputs:");
				foreach (var input in param.Inputs.OrderBy(p => p.PlayerId))
				{
					_ds.WriteLine("\tPlayer:\t" + input.PlayerId.ToString("D2") + " [ " + input.UserId.ToString("x4") + " ]");
					_ds.WriteLine("\tFrameNum:\t " + input.FrameNum.ToString("D2"));
					var len = 0;
					// Each serialized payload is printed as two hex digits per byte, with a space
					// after every 4 bytes and a line break after every 64 bytes.
					foreach (var b in input.Serialize())
					{
						_ds.Write(b.ToString("X2"));
						if (len % 4 == 3)
						{
							_ds.Write(" ");
						}
						if (len % 64 == 63)
						{
							_ds.WriteLine();
						}
						len++;
					}
					_ds.WriteLine();
				}
			}
			catch (Exception)
			{
			}
		}

		public static void WriteLog(string str)
		{
			if (_ds == null)
			{
				return;
			}
			_ds.WriteLine("[ " + DateTime.Now.ToString("HH:mm:ss:fff") + " ] " + str);
		}

		public static void Close()
		{
			if (_ds != null)
			{
				_ds.Close();
			}
		}
	}
}
