/*
 * Data subtype used as the decoded form of Data and SpecialOperation frames and as the argument of
 * the ExecOp hook. The constructors chain down to the four-argument one, filling omitted parts
 * with -1 ids, DataType.None or Load, and an empty payload. Serialization is inherited, and Resume
 * reads the same 20-byte header layout but produces a DataCarrier.
 */
using System;
using System.Collections.Generic;

namespace libNetTrans.ConnectLayer
{
    public class DataCarrier : Data
    {
        public DataCarrier() : this(-1, DataType.None, new byte[0]){}
        public DataCarrier(int fromId) : this(fromId, DataType.None, new byte[0]) { }
        /// <summary>
        /// Supplying a payload without a type marks it as Load; the parameterless and id-only forms
        /// use None.
        /// </summary>
        public DataCarrier(int fromId, byte[] buf) : this(fromId, DataType.Load, buf) { }
        public DataCarrier(int fromId, DataType type, byte[] buf) : this(fromId, -1, type, buf) { }
        public DataCarrier(int fromId, int toId, DataType type, byte[] buf)
        {
            DType =     type;
            FromId =    fromId;
            ToId =      toId;
            if (buf != null)
            {
                // The payload is copied, so later changes to the caller's array do not alter this
                // object.
                Buffer = new byte[buf.Length];
                buf.CopyTo(Buffer, 0);
            }
            else
            { Buffer = new byte[0]; }
        }
        public override byte[] Serialize()
        {
            /* 現状は基底クラスの呼び出しのみ。
             */
            return base.Serialize();
        }
        /// <summary>
        /// Declared with new to hide Data.Resume, so callers naming DataCarrier get the derived
        /// type back.
        /// </summary>
        public new static DataCarrier Resume(byte[] buf, int pos = 0)
        {
            DataCarrier ret = new DataCarrier();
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
            if (length < 0 || length > buf.Length - pos) { throw new ArgumentOutOfRangeException("buf"); }
            ret.Buffer = new byte[length];
            // An empty payload skips the copy but still ends up with a zero-length, non-null
            // Buffer.
            if (length > 0)
            {
                Array.Copy(buf, pos, ret.Buffer, 0, length);
            }

            return ret;
        }
    }
}
