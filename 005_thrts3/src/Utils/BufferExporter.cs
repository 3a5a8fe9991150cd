/*
 * Serializes values into a list of byte chunks in BitConverter's native byte order, and GetBuffer
 * concatenates them into one array. Strings and byte arrays get a 4-byte length prefix, the layout
 * BufferImporter reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace thrts3.Utils
{
	class BufferExporter
	{
		List<byte[]> data = new List<byte[]>();

		public void Export(int value)
		{
			data.Add(BitConverter.GetBytes(value));
		}

		public void Export(float value)
		{
			data.Add(BitConverter.GetBytes(value));
		}

		public void Export(bool value)
		{
			// A bool takes a single byte.
			data.Add(BitConverter.GetBytes(value));
		}

		public void Export(string value)
		{
			data.Add(ExportString(value));
		}

		/// <summary>
		/// Writes the length first, then a copy, so later changes to the caller's array do not
		/// reach the buffer.
		/// </summary>
		public void Export(byte[] value)
		{
			var buffer = new byte[value.Length];
			data.Add(BitConverter.GetBytes(value.Length));
			value.CopyTo(buffer, 0);
			data.Add(buffer);
		}

		public byte[] GetBuffer()
		{
			int size = 0;
			foreach (var bytes in data)
			{
				size += bytes.Length;
			}

			byte[] outputBuffer = null;

			// On out-of-memory it forces two full collections with finalizers in between and
			// retries once; a second failure is rethrown with the requested size.
			try
			{
				outputBuffer = new byte[size];
			}
			catch (OutOfMemoryException)
			{
				System.GC.AddMemoryPressure(size);

				System.GC.Collect(System.GC.MaxGeneration, GCCollectionMode.Forced);
				System.GC.WaitForPendingFinalizers();
				System.GC.Collect(System.GC.MaxGeneration, GCCollectionMode.Forced);

				System.GC.RemoveMemoryPressure(size);

				try
				{
					outputBuffer = new byte[size];
				}
				catch (OutOfMemoryException ex)
				{
					throw new Exception(size.ToString() + "byteのメモリを確保できませんでした。", ex);
				}
			}

			int offset = 0;
			foreach (var bytes in data)
			{
				bytes.CopyTo(outputBuffer, offset);
				offset += bytes.Length;
			}

			return outputBuffer;
		}


		public IEnumerable<byte> GetBufferAsEnumerable()
		{
			return data.SelectMany(a => a);
		}

		private byte[] ExportString(string s)
		{
			List<byte[]> buffer = new List<byte[]>();
			// The prefix counts UTF-16 bytes, not characters: "ab" gives a prefix of 4 and then 4
			// bytes.
			byte[] strData = Encoding.Unicode.GetBytes(s);
			buffer.Add(BitConverter.GetBytes(strData.Count()));
			buffer.Add(strData);
			return buffer.SelectMany(a => a).ToArray();
		}
	}
}
