/*
 * Defines the basic message unit and its binary form: a 20-byte header of five Int32 values
 * (Frame, FromId, ToId, DType, payload length) followed by the payload bytes. Serialize writes
 * this layout and Resume reads it back from any offset in a larger array.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace libNetTrans.ConnectLayer
{
    public class Data
    {
        public DataType DType{ get; set; }
        public int Frame { get; set; }
        public int FromId { get; set;}
        public int ToId { get; set; }
        public byte[] Buffer { get; set; }
        /// <summary>
        /// Defaults are ids of -1, DType Load, and an empty, non-null Buffer so Serialize works
        /// without further setup.
        /// </summary>
        public Data()
        {
            Frame = 0;
            FromId = -1;
            ToId = -1;
            DType = DataType.Load;
            Buffer = new byte[0];
        }
        public virtual byte[] Serialize()
        {
            // Example: a 5-byte Buffer gives a 25-byte array, with the header in bytes 0-19 and
            // the payload in 20-24.
            var buffer = new byte[20 + Buffer.Length];
            int pos = 0;
            BitConverter.GetBytes(Frame).CopyTo(buffer, pos);
            pos += 4;
            BitConverter.GetBytes(FromId).CopyTo(buffer, pos);
            pos += 4;
            BitConverter.GetBytes(ToId).CopyTo(buffer, pos);
            pos += 4;
            BitConverter.GetBytes((int)DType).CopyTo(buffer, pos);
            pos += 4;
            BitConverter.GetBytes(Buffer.Length).CopyTo(buffer, pos);
            pos += 4;
            Array.Copy(Buffer, 0, buffer, pos, Buffer.Length);
            pos += Buffer.Length;
            return buffer;
        }
        /// <summary>
        /// pos lets the caller start reading after a frame's own prefix, such as the 4-byte
        /// BufferType tag.
        /// </summary>
        public static Data Resume(byte[] buf, int pos = 0)
        {
            var ret = new Data();
            ret.Frame = BitConverter.ToInt32(buf, pos);
            pos += 4;
            ret.FromId = BitConverter.ToInt32(buf, pos);
            pos += 4;
            ret.ToId = BitConverter.ToInt32(buf, pos);
            pos += 4;
            ret.DType = (DataType)BitConverter.ToInt32(buf, pos);
            pos += 4;
            var length = BitConverter.ToInt32(buf, pos);
            pos += 4;
            // Rejects a negative length or one reaching past the end of buf before the payload
            // array is allocated.
            if (length < 0 || length > buf.Length - pos) { throw new ArgumentOutOfRangeException("buf"); }
            ret.Buffer = new byte[length];
            Array.Copy(buf, pos, ret.Buffer, 0, length);

            return ret;
        }
    }
}
