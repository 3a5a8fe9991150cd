/*
 * Collects the input payloads for a frame, keeps them sorted, and converts the set to and from a
 * byte buffer. The buffer holds an int count, then for each payload an int size followed by that
 * payload's InputPayload bytes. Deserialize and AppendInputsBySerializedParam read this layout
 * back and stop at the first entry whose header or body runs past the end. FrameNum only moves up,
 * and only when a payload carries the current default user id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace thrts3NetworkDLL.Network
{
	public class InputParameter
	{
		public int FrameNum { get; private set; }
		public List<InputPayload> Inputs { get; private set; }

		private readonly List<byte> _buf = new List<byte>();

		public InputParameter(int flame)
		{
			FrameNum = flame;
			Inputs = new List<InputPayload>();
		}

		public InputParameter() : this(-1)
		{
		}

		public bool AppendInputByData(byte[] data, int len = -1)
		{
			if (data == null)
			{
				return false;
			}
			if (len < 0)
			{
				len = data.Length;
			}
			var payload = new InputPayload();
			payload.InputData = new byte[len];
			// len must not exceed data.Length; a smaller len keeps only the first len bytes.
			Array.Copy(data, payload.InputData, len);
			return AppendInput(payload);
		}

		public bool AppendInputBySerializedPayload(byte[] serializedData, int pos = 0)
		{
			if (serializedData == null)
			{
				return false;
			}
			return AppendInput(InputPayload.Deserialize(serializedData, pos));
		}

		public bool AppendInput(InputPayload payload)
		{
			if (payload == null)
			{
				return false;
			}
			lock (Inputs)
			{
				// Only payloads from the default user can raise FrameNum, and never lower it. For
				// example, FrameNum 5 plus such a payload at frame 7 becomes 7.
				if (payload.UserId == InputPayload.DefaultUserId
				    && FrameNum < payload.FrameNum)
				{
					FrameNum = payload.FrameNum;
				}
				Inputs.Add(payload);
				// The list is sorted again after every add: by frame, player, type, data length
				// and data bytes, then user, game and timestamp. Payloads that differ in any of
				// these fields therefore land in the same order however they arrive.
				Inputs.Sort(
				(a, b) => {
				  if (a.FrameNum != b.FrameNum) {
					return a.FrameNum - b.FrameNum;
				  }
				  if (a.PlayerId != b.PlayerId) {
					return a.PlayerId - b.PlayerId;
				  }
				  if (a.PayloadType != b.PayloadType) {
					return a.PayloadType - b.PayloadType;
				  }
				  if (a.InputData.Length != b.InputData.Length) {
					return a.InputData.Length - b.InputData.Length;
				  }
				  for (var i = 0; i < a.InputData.Length; ++i) {
					if (a.InputData[i] != b.InputData[i]) {
					  return a.InputData[i] - b.InputData[i];
					}
				  }
				  if (a.FrameNum != b.FrameNum) {
					return a.FrameNum - b.FrameNum;
				  }
				  if (a.UserId != b.UserId) {
					return a.UserId - b.UserId;
				  }
				  if (a.GameId != b.GameId) {
					return a.GameId - b.GameId;
				  }
				  if (a.TimeBin != b.TimeBin) {
					return a.TimeBin > b.TimeBin ? 1 : -1;
				  }
				  return 0;
				}
				);
			}
			return true;
		}

		public int AppendInputsByParam(InputParameter param)
		{
			if (param == null)
			{
				return -1;
			}
			var success = 0;
			lock (Inputs)
			{
				// Count with a predicate calls AppendInput once per non-null entry and counts the
				// true results. The lock on Inputs is re-entrant, so the lock taken inside
				// AppendInput does not block.
				success += param.Inputs.Where(a => null != a).Count(AppendInput);
			}
			return success;
		}

		public int AppendInputsBySerializedParam(byte[] buf)
		{
			if (buf == null || buf.Length < 4)
			{
				return -1;
			}
			var success = 0;
			var pos = 0;
			var paramCount = BitConverter.ToInt32(buf, pos);
			pos += 4;
			for (var i = 0; i < paramCount; ++i)
			{
				if (buf.Length < pos + 4)
				{
					break;
				}
				var payloadSize = BitConverter.ToInt32(buf, pos);
				pos += 4;
				if (buf.Length < pos + payloadSize)
				{
					break;
				}
				// A zero-size entry has no body, so only its size field is used up. Otherwise pos
				// moves by the declared size, however many bytes the payload itself read.
				if (payloadSize > 0)
				{
					if (AppendInputBySerializedPayload(buf, pos))
					{
						success++;
					}
					pos += payloadSize;
				}
			}
			return success;
		}

		public bool RemoveInput(InputPayload payload)
		{
			if (!(Inputs.Contains(payload)))
			{
				return false;
			}
			Inputs.Remove(payload);
			return true;
		}

		public void Clear(int frame = -1)
		{
			FrameNum = frame;
			Inputs.Clear();
		}

		public byte[] Serialize()
		{
			_buf.Clear();
			_buf.AddRange(BitConverter.GetBytes(Inputs.Count()));

			foreach (var input in Inputs)
			{
				var serializedInput = input.Serialize();
				_buf.AddRange(BitConverter.GetBytes(serializedInput.Length));
				_buf.AddRange(serializedInput);
			}
			return _buf.ToArray();
		}

		public static InputParameter Deserialize(byte[] buf)
		{
			var param = new InputParameter();
			if (buf.Length < 4)
			{
				return param;
			}
			int pos = 0;
			var count = BitConverter.ToInt32(buf, pos);
			pos += 4;
			for (var i = 0; i < count; ++i)
			{
				if (buf.Length < pos + 4)
				{
					break;
				}
				var intputSize = BitConverter.ToInt32(buf, pos);
				pos += 4;
				if (buf.Length < pos + intputSize)
				{
					break;
				}
				if (intputSize > 0)
				{
					param.AppendInputBySerializedPayload(buf, pos);
					pos += intputSize;
				}
			}
			return param;
		}
	}
}
