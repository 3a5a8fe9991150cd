/*
 * Reads values back in the order BufferExporter wrote them, advancing one offset through the
 * array: 4 bytes for int and float, 1 for bool, and a 4-byte length before string and byte-array
 * data. Types are not checked, so reading out of order yields wrong values.
 */
using System;
using System.Text;

namespace thrts3.Utils
{
	class BufferImporter
	{
		private int offset;
		private byte[] buffer;

		public BufferImporter(byte[] buffer, int offset = 0)
		{
			this.buffer = buffer;
			this.offset = offset;
		}

		public int ImportAsInt()
		{
			int value = BitConverter.ToInt32(buffer, offset);
			offset += 4;
			return value;
		}

		public float ImportAsFloat()
		{
			float value = BitConverter.ToSingle(buffer, offset);
			offset += 4;
			return value;
		}

		public bool ImportAsBool()
		{
			bool value = BitConverter.ToBoolean(buffer, offset);
			offset += 1;
			return value;
		}

		public string ImportAsString()
		{
			int len;
			var value = ImportString(buffer, offset, out len);
			offset += len;
			return value;
		}

		public byte[] ImportAsBuffer()
		{
			int arrayLen = 0;

			try
			{
				arrayLen = BitConverter.ToInt32(buffer, offset);
				offset += 4;

				// A negative or oversized length fails here or in Array.Copy; only out-of-memory
				// is wrapped with the size.
				var value = new byte[arrayLen];
				Array.Copy(buffer, offset, value, 0, arrayLen);
				offset += arrayLen;

				return value;
			}
			catch (OutOfMemoryException ex)
			{
				throw new Exception("Data size is " + arrayLen, ex);
			}
		}

		/// <summary>
		/// True once the offset reaches or passes the end of the array.
		/// </summary>
		public bool IsEnd()
		{
			return buffer.Length <= offset;
		}

		private string ImportString(byte[] buffer, int startIndex, out int length)
		{
			int strLen = 0;
			try
			{
				strLen = BitConverter.ToInt32(buffer, startIndex);
				string result = Encoding.Unicode.GetString(buffer, startIndex + 4, strLen);
				length = 4 + strLen;
				return result;
			}
			catch (Exception ex)
			{
				var buf = string.Empty;

				foreach (var b in buffer)
				{
					buf = buf + b.ToString("X2") + ",";
				}

				throw new Exception(
					string.Format("ImportStringError len={0}, startIndex={1} buf={2}", strLen, startIndex, buf), ex);
			}
		}
	}
}
