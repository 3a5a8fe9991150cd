/*
 * Round-trip-time probe carried over the connection. A request stamps PostTime when created; the
 * receiver calls StampReactionTime, which marks it as a reply, and sends it back. Only IsReturn
 * and the two timestamps are serialized, in 17 bytes, so the Data header fields such as Frame are
 * not transmitted.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace libNetTrans.ConnectLayer
{
    public class RttData : Data
    {
        public bool IsReturn { get; set; }
        public long PostTime { get; set; }
        public long ReactionTime { get; set; }

        public RttData(bool isReturn = false)
        {
            // Times are stored as DateTime.ToBinary values of UTC clock readings.
            PostTime = DateTime.UtcNow.ToBinary();
            IsReturn = isReturn;
            DType = DataType.Rtt;
        }

        /// <summary>
        /// DateTime.UtcNow.ToBinaryを取得し、格納する
        /// </summary>
        public void StampPostTime()
        {
            this.IsReturn = false;
            PostTime = DateTime.UtcNow.ToBinary();
        }
        /// <summary>
        /// DateTime.UtcNow.ToBinaryを取得し、格納する
        /// </summary>
        public void StampReactionTime()
        {
            this.IsReturn = true;
            ReactionTime = DateTime.UtcNow.ToBinary();
        }
        public override byte[] Serialize()
        {
            // Layout: byte 0 holds IsReturn, bytes 1-8 PostTime, bytes 9-16 ReactionTime.
            var buffer = new byte[17];
            int pos = 0;
            BitConverter.GetBytes(IsReturn).CopyTo(buffer, pos);pos += 1;
            BitConverter.GetBytes(PostTime).CopyTo(buffer, pos);pos += 8;
            BitConverter.GetBytes(ReactionTime).CopyTo(buffer, pos);pos += 8;
            return buffer;
        }
        public static RttData Resume(byte[] buf, int pos)
        {
            // The constructor stamps the current time, but the value read from buf replaces it.
            var ret = new RttData(false);
            ret.IsReturn = BitConverter.ToBoolean(buf, pos);pos++;
            ret.PostTime = BitConverter.ToInt64(buf, pos);pos += 8;
            ret.ReactionTime = BitConverter.ToInt64(buf, pos);pos += 8;
            return ret;
        }
    }
}
