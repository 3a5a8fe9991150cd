/*
 * Turns outgoing messages into pooled frame buffers and turns received frames back into objects.
 * Every buffer starts with a 4-byte BufferType tag, followed by the serialized payload: one Data,
 * a count plus a length-prefixed list of Data, an RttData, or a DataCarrier. Each builder takes a
 * buffer from the BufferObject pool, stamps the payload's Frame with the shared Counter before
 * serializing it, advances Counter, and records the bytes written in AvailableSize. GetBufferType
 * and ResumeData read the same layout in reverse, and ResumeData returns a different object type
 * depending on the tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace libNetTrans.ConnectLayer
{
    internal class BufferController
    {
        /// <summary>
        /// Frame number stamped into each outgoing payload; it rises by one per buffer built, not
        /// per Data item, and is shared by all callers of this class.
        /// </summary>
        public static int Counter = 0;

        public static BufferObject CreateData(Data data, BufferType type = BufferType.Data)
        {
            if (data.Buffer == null) { throw new Exception(); }
            // BufferSize - 20 leaves 8172 bytes for the payload bytes themselves; a larger Buffer
            // is rejected before any pool buffer is taken.
            if (data.Buffer.Length > BufferObject.BufferSize - 20) { throw new Exception("バッファサイズが大きすぎます。"); }

            // Frame must be set before Serialize runs, since Data.Serialize writes Frame into the
            // first four bytes of its header.
            data.Frame = Counter;

            var buffer = BufferObject.Create();
            Counter++;
            int pos = 0;

            //　バッファ種別
            BitConverter.GetBytes((int)(type)).CopyTo(buffer.Buffer, pos);
            // The tag occupies bytes 0-3, so the serialized payload begins at offset 4;
            // GetBufferType and ResumeData rely on this fixed position.
            pos += 4;

            //　本体データ
            var temp = data.Serialize();
            temp.CopyTo(buffer.Buffer, pos);
            pos += temp.Length;
            
            // AvailableSize marks how many bytes of the 8 KB pool array are meaningful; the sender
            // transmits only this many.
            buffer.AvailableSize = pos;

            return buffer;
        }

        /// <summary>
        /// Packs several Data items into one frame: tag, item count, then for each item its
        /// serialized length followed by its bytes. Example: two items with 3- and 5-byte Buffers
        /// serialize to 23 and 25 bytes, giving 4 + 4 + (4+23) + (4+25) = 64 bytes.
        /// </summary>
        public static BufferObject CreateDataArray(List<Data> data)
        {
            int bufferSize = 0;
            if(data == null){ throw new ArgumentNullException(); }
            foreach (var d in data)
            {
                if(d.Buffer == null){ throw new Exception(); }
                bufferSize += d.Buffer.Length;
                // Every item in the list gets the same Frame value, because Counter is advanced
                // only once below.
                d.Frame = Counter;
            }
            if(bufferSize > BufferObject.BufferSize - 20) { throw new Exception("バッファサイズが大きすぎます。"); }
            
            var buffer = BufferObject.Create();
            Counter++;
            int pos = 0;

            //　バッファ種別
            BitConverter.GetBytes((int)(BufferType.DataArray)).CopyTo(buffer.Buffer, pos);
            pos += 4;

            //　本体データ数
            BitConverter.GetBytes(data.Count()).CopyTo(buffer.Buffer, pos);
            pos += 4;
            
            /* 本体データ構成
             *      サイズ(int)
             *      本体データ(bytes[])
            */
            foreach (var d in data)
            {
                //　本体データ
                var temp = d.Serialize();
                // The per-item length prefix lets ResumeData step to the next item without knowing
                // the payload layout.
                BitConverter.GetBytes(temp.Length).CopyTo(buffer.Buffer, pos);
                pos += 4;
                temp.CopyTo(buffer.Buffer, pos);
                pos += temp.Length;
            }

            buffer.AvailableSize = pos;

            return buffer;
        }

        /// <summary>
        /// The tag is chosen from IsReturn, so a request goes out as SendRtt and a reply, after
        /// StampReactionTime sets IsReturn, goes out as ReturnRtt.
        /// </summary>
        public static BufferObject Serialize(RttData data)
        {
            data.Frame = Counter;
            var buffer = BufferObject.Create();
            Counter++;
            int pos = 0;

            //　バッファ種別
            if (data.IsReturn)
            {
                BitConverter.GetBytes((int)(BufferType.ReturnRtt)).CopyTo(buffer.Buffer, pos);
                pos += 4;
            }
            else
            {
                BitConverter.GetBytes((int)(BufferType.SendRtt)).CopyTo(buffer.Buffer, pos);
                pos += 4;
            }

            //　本体データ
            var temp = data.Serialize();
            temp.CopyTo(buffer.Buffer, pos);
            pos += temp.Length;

            buffer.AvailableSize = pos;

            return buffer;
        }

        /// <summary>
        /// SpecialOperation frames are recognised by InternalTcpClient and routed to its ExecOp
        /// hook instead of the received queue.
        /// </summary>
        public static BufferObject Serialize(DataCarrier data)
        {
            data.Frame = Counter;
            var buffer = BufferObject.Create();
            Counter++;
            int pos = 0;

            //　バッファ種別
            BitConverter.GetBytes((int)(BufferType.SpecialOperation)).CopyTo(buffer.Buffer, pos);
            pos += 4;

            //　本体データ
            var temp = data.Serialize();
            temp.CopyTo(buffer.Buffer, pos);
            pos += temp.Length;

            buffer.AvailableSize = pos;

            return buffer;
        }

        public static BufferType GetBufferType(BufferObject buffer)
        {
            var type = BufferType.Unknown;
            // A frame shorter than the 4-byte tag has no type, so Unknown is returned instead of
            // reading past the valid data.
            if (buffer.AvailableSize < 4)
            { return type; }

            int pos = 0;
            type = (BufferType)(BitConverter.ToInt32(buffer.Buffer, pos));
            return type;
        }

        /// <summary>バッファを復元させる。</summary>
        /// <returns>[DataCarrier][Dataのリスト][RttData]を入れたObj</returns>
        public static object ResumeData(BufferObject buffer)
        {
            BufferType type = BufferType.Unknown;
            int pos = 0;
            
            // バッファ種別
            type = GetBufferType(buffer);
            // pos skips the tag even when GetBufferType returned Unknown; that case falls through
            // every branch to the exception at the end.
            pos += 4;

            if (type == BufferType.Data)
            {
                // A plain Data frame is decoded as a DataCarrier, the derived type, which reads
                // the same header layout.
                return DataCarrier.Resume(buffer.Buffer, pos);
            }
            else if (type == BufferType.DataArray)
            {
                var size = BitConverter.ToInt32(buffer.Buffer, pos);
                pos += 4;
                if (size < 0) { return null; }
                // Each listed item needs at least its 4-byte length prefix, so a count larger than
                // the remaining bytes divided by four cannot fit; e.g. with AvailableSize 40 and
                // pos 8, at most 8 items are accepted.
                if (size > (buffer.AvailableSize - pos) / 4) { return null; }
                var dataList = new List<Data>(size);
                while (dataList.Count < size)
                {
                    // Checks that the next 4-byte length prefix lies within the valid data before
                    // reading it.
                    if (pos > buffer.AvailableSize - 4) { return null; }
                    var len = BitConverter.ToInt32(buffer.Buffer, pos);
                    pos += 4;
                    // A negative length or one running past AvailableSize marks a malformed frame,
                    // and the whole list is dropped by returning null.
                    if (len < 0 || len > buffer.AvailableSize - pos) { return null; }
                    dataList.Add(DataCarrier.Resume(buffer.Buffer, pos));
                    // Advancing by the prefix length rather than by what Resume consumed keeps pos
                    // aligned with the sender's layout.
                    pos += len;
                }
                return dataList;
            }
            else if (type == BufferType.ReturnRtt || type == BufferType.SendRtt)
            {
                return RttData.Resume(buffer.Buffer, pos);
            }
            else if (type == BufferType.SpecialOperation)
            {
                return DataCarrier.Resume(buffer.Buffer, pos);
            }
            // Reached for Unknown or any tag not handled above.
            throw new Exception();
        }
    }
}
