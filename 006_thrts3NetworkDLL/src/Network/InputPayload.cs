/*
 * Defines one input record and its binary form, with subclasses for mouse, keyboard, command, hash
 * and chat inputs. The static defaults for game, player, user and frame stamp every payload built
 * with the parameterless constructor; IncFrame, DecFrame, ResetFrameNum and Reset change them.
 * Serialize writes a 32-byte block of fixed fields ending with InputData's length, then InputData,
 * then an int length and AppData. Deserialize reads the type first and picks the subclass, whose
 * DeserializeInputData then rebuilds its own fields from the raw bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace thrts3NetworkDLL.Network
{
	public class InputPayload
	{
		public enum InputPayloadType
		{
			Nothing,
			MouseInput,
			KeyboardInput,
			CommandInput,
			NetworkInternalCommandInput,
			HashInput,
			ChatInput
		}

		public int GameId { get; set; }
		public int PlayerId { get; set; }
		public int UserId { get; set; }
		public int FrameNum { get; set; }
		/// <summary>
		/// Holds DateTime.ToBinary of the creation time. InputParameter's sort uses it as the last
		/// tie-breaker.
		/// </summary>
		public long TimeBin { get; set; }

		public InputPayloadType PayloadType { get; set; }
		public byte[] InputData { get; set; }
		protected byte[] AppData { get; set; }

		/// <summary>
		/// Within this class it is changed only by Reset.
		/// </summary>
		static int _defaultGameId = -1;
		public static int DefaultPlayerId = -1;
		public static int DefaultUserId = 0;
		public static int DefaultFrameNum = 0;

		public static void IncFrame() { DefaultFrameNum++; }
		public static void DecFrame() { DefaultFrameNum--; }
		public static void ResetFrameNum() { DefaultFrameNum = 0; }

		public static void Reset()
		{
			_defaultGameId = -1;
			DefaultPlayerId = -1;
			DefaultUserId = 0;
			DefaultFrameNum = 0;
		}

		public InputPayload()
		{
			GameId = _defaultGameId;
			PlayerId = DefaultPlayerId;
			UserId = DefaultUserId;
			FrameNum = DefaultFrameNum;
			TimeBin = DateTime.Now.ToBinary();
			PayloadType = InputPayloadType.Nothing;
			InputData = new byte[0];
			AppData = new byte[0];
		}

		/// <summary>
		/// Unlike the parameterless constructor, this one leaves UserId and TimeBin at 0 and takes
		/// frame as given rather than DefaultFrameNum. Passing -1 for pId or gId selects the static
		/// default.
		/// </summary>
		public InputPayload(InputPayloadType type, int pId = -1, int gId = -1, int frame = 0)
		{
			PayloadType = type;
			PlayerId = pId != -1 ? pId : DefaultPlayerId;
			GameId = gId != -1 ? gId : _defaultGameId;
			FrameNum = frame;

			InputData = new byte[0];
			AppData = new byte[0];
		}

		public virtual byte[] Serialize()
		{
			// The 32 bytes are five int fields (20), TimeBin (8) and InputData's length (4). For
			// example, 3 bytes of InputData with a 64-byte AppData give 32 + 3 + 4 + 64 = 103
			// bytes.
			var arraySize = 32 + InputData.Length + 4 + AppData.Length;
			var position = 0;
			var result = new byte[arraySize];
			BitConverter.GetBytes((int)PayloadType).CopyTo(result, position); position += 4;
			BitConverter.GetBytes(UserId).CopyTo(result, position); position += 4;
			BitConverter.GetBytes(GameId).CopyTo(result, position); position += 4;
			BitConverter.GetBytes(PlayerId).CopyTo(result, position); position += 4;
			BitConverter.GetBytes(FrameNum).CopyTo(result, position); position += 4;
			BitConverter.GetBytes(TimeBin).CopyTo(result, position); position += 8;
			BitConverter.GetBytes(InputData.Length).CopyTo(result, position); position += 4;
			InputData.CopyTo(result, position); position += InputData.Length;
			BitConverter.GetBytes(AppData.Length).CopyTo(result, position); position += 4;
			AppData.CopyTo(result, position); position += AppData.Length;
			return result;
		}

		void LocalDeserialize(byte[] data, int startIndex)
		{
			// If fewer than 32 bytes remain after startIndex, every field keeps its constructed
			// value.
			if (data.Length - startIndex < 8 * 4)
			{
				return;
			}
			// fixed length
			PayloadType = (InputPayloadType)BitConverter.ToInt32(data, startIndex);
			startIndex += 4;
			UserId = BitConverter.ToInt32(data, startIndex);
			startIndex += 4;
			GameId = BitConverter.ToInt32(data, startIndex);
			startIndex += 4;
			PlayerId = BitConverter.ToInt32(data, startIndex);
			startIndex += 4;
			FrameNum = BitConverter.ToInt32(data, startIndex);
			startIndex += 4;
			TimeBin = BitConverter.ToInt64(data, startIndex);
			startIndex += 8;

			// variable length
			var inputDataLength = BitConverter.ToInt32(data, startIndex);
			startIndex += 4;
			// Declared lengths are clamped to the bytes that remain, so 10 declared with 6 left
			// gives a 6-byte InputData. A negative length stops reading and keeps the arrays
			// already set.
			if (data.Length - startIndex < inputDataLength)
			{
				inputDataLength = data.Length - startIndex;
			}
			if (inputDataLength < 0)
			{
				return;
			}
			InputData = new byte[inputDataLength];
			Array.Copy(data, startIndex, InputData, 0, inputDataLength);
			startIndex += inputDataLength;
			// Without an AppData length field, AppData stays as constructed, for example the
			// 64-byte zero buffer of a mouse payload.
			if (data.Length - startIndex < 4)
			{
				return;
			}
			var appDataLength = BitConverter.ToInt32(data, startIndex);
			startIndex += 4;
			if (data.Length - startIndex < appDataLength)
			{
				appDataLength = data.Length - startIndex;
			}
			if (appDataLength < 0)
			{
				return;
			}
			AppData = new byte[appDataLength];
			Array.Copy(data, startIndex, AppData, 0, appDataLength);
			startIndex += appDataLength;
		}

		public static InputPayload Deserialize(byte[] data, int startIndex)
		{
			// If fewer than 4 bytes remain, the type counts as Nothing and a generic InputPayload
			// is built.
			var type = (startIndex >= 0 && data.Length - startIndex >= 4)
				? (InputPayloadType)BitConverter.ToInt32(data, startIndex)
				: InputPayloadType.Nothing;
			if (type == InputPayloadType.MouseInput)
			{
				var input = new MouseInputPayload();
				input.LocalDeserialize(data, startIndex);
				input.DeserializeInputData();
				return input;
			}
			else if (type == InputPayloadType.KeyboardInput)
			{
				var input = new KeyboardInputPayload(null);
				input.LocalDeserialize(data, startIndex);
				input.DeserializeInputData();
				return input;
			}
			else if (type == InputPayloadType.CommandInput ||
				type == InputPayloadType.NetworkInternalCommandInput)
			{
				var input = new CommandInputPayload();
				input.LocalDeserialize(data, startIndex);
				input.DeserializeInputData();
				return input;
			}
			else if (type == InputPayloadType.HashInput)
			{
				var input = new HashInputPayload();
				input.LocalDeserialize(data, startIndex);
				input.DeserializeInputData();
				return input;
			}
			else if (type == InputPayloadType.ChatInput)
			{
				var input = new ChatInputPayload();
				input.LocalDeserialize(data, startIndex);
				input.DeserializeInputData();
				return input;
			}
			// Nothing and any unlisted type value end up here; the cast keeps the unlisted value
			// in PayloadType.
			var genInput = new InputPayload();
			genInput.LocalDeserialize(data, startIndex);
			genInput.DeserializeInputData();
			return genInput;
		}

		/// <summary>
		/// The base version does nothing. Subclasses override it to rebuild their fields from
		/// InputData or AppData after LocalDeserialize has filled them.
		/// </summary>
		public virtual void DeserializeInputData()
		{
			// abstract
		}
	}

	internal class MouseInputPayload : InputPayload
	{
		public object Mouse { get; private set; }

		public MouseInputPayload()
		{
			// Mouse payloads start with a 64-byte AppData, so with empty InputData they serialize
			// to 32 + 4 + 64 = 100 bytes.
			AppData = new byte[64];
			PayloadType = InputPayloadType.MouseInput;
		}

		public MouseInputPayload(object mouse)
		{
			AppData = new byte[64];
			PayloadType = InputPayloadType.MouseInput;
			Mouse = mouse;
		}

		public override byte[] Serialize()
		{
			return base.Serialize();
		}

		public override void DeserializeInputData()
		{
			Mouse = new object();
		}
	}

	internal class KeyboardInputPayload : InputPayload
	{
		public object Keyboard;

		public KeyboardInputPayload()
		{
			PayloadType = InputPayloadType.KeyboardInput;
			Keyboard = new object();
			AppData = new byte[128];
		}

		public KeyboardInputPayload(object keyboard)
		{
			PayloadType = InputPayloadType.KeyboardInput;
			Keyboard = keyboard;
			AppData = new byte[128];
		}

		/// <summary>
		/// Packs the bools eight to a byte, lowest bit first, and pads a partial last byte with
		/// zeros. For example, {true, false, true} becomes one byte, 0x05.
		/// </summary>
		static byte[] BitsToBytes(bool[] bits)
		{
			var bytes = ((bits.Length + 7) / 8);
			var res = new byte[bytes];
			for (var i = 0; i < bytes; ++i)
			{
				byte tmp = 0;
				for (var j = 0; j < 8; ++j)
				{
					if (i * 8 + j < bits.Length)
					{
						tmp |= (byte)(bits[i * 8 + j] ? 1 << j : 0);
					}
				}
				res[i] = tmp;
			}
			return res;
		}

		/// <summary>
		/// Returns false, reading nothing, when bits cannot hold count values. Otherwise it reads
		/// count/8 whole bytes lowest bit first and advances pos once per byte, so count 16 reads
		/// two bytes and adds 2 to pos.
		/// </summary>
		static bool BytesToBits(byte[] bytes, ref bool[] bits, ref int pos, int count)
		{
			if (bits.Length < count)
			{
				return false;
			}
			for (var i = 0; i < (count / 8); ++i)
			{
				for (var j = 0; j < 8; ++j)
				{
					if (i * 8 + j < count)
					{
						bits[i * 8 + j] = ((bytes[pos] & (1 << j)) != 0) ? true : false;
					}
				}
				pos++;
			}
			return true;
		}

		public override byte[] Serialize()
		{
			return base.Serialize();
		}

		public override void DeserializeInputData()
		{
			Keyboard = new object();
		}
	}

	internal class CommandInputPayload : InputPayload
	{
		public CommandInputPayload(byte[] data = null)
		{
			PayloadType = InputPayloadType.CommandInput;
			// With null data, the empty InputData set by the base constructor stays.
			if (data != null)
			{
				InputData = data;
			}
		}

		public override byte[] Serialize()
		{
			return base.Serialize();
		}

		public override void DeserializeInputData()
		{
		}
	}

	internal class HashInputPayload : InputPayload
	{
		public Dictionary<int, int> Hashes = new Dictionary<int, int>();

		/// <summary>
		/// AppData is sized here when hashes are passed; Serialize sizes it again from the current
		/// Hashes.
		/// </summary>
		public HashInputPayload(Dictionary<int, int> hashes = null)
		{
			PayloadType = InputPayloadType.HashInput;
			if (hashes != null)
			{
				Hashes = hashes;
				AppData = new byte[4 + 8 * Hashes.Count()];
			}
		}

		public override byte[] Serialize()
		{
			var pos = 0;
			// AppData holds an int count followed by a key int and a value int per entry, so 3
			// hashes take 4 + 24 = 28 bytes.
			AppData = new byte[4 + 8 * Hashes.Count()];
			BitConverter.GetBytes(Hashes.Count()).CopyTo(AppData, pos); pos += 4;
			foreach (var i in Hashes)
			{
				BitConverter.GetBytes(i.Key).CopyTo(AppData, pos); pos += 4;
				BitConverter.GetBytes(i.Value).CopyTo(AppData, pos); pos += 4;
			}
			return base.Serialize();
		}

		public override void DeserializeInputData()
		{
			var pos = 0;
			Hashes.Clear();
			if (AppData == null || AppData.Length < 4)
			{
				return;
			}
			var count = BitConverter.ToInt32(AppData, pos); pos += 4;
			// The loop stops at the stored count or when fewer than 8 bytes remain. A repeated key
			// keeps its last value.
			for (var i = 0; i < count && AppData.Length - pos >= 8; ++i)
			{
				var key = BitConverter.ToInt32(AppData, pos); pos += 4;
				var value = BitConverter.ToInt32(AppData, pos); pos += 4;
				Hashes[key] = value;
			}
		}
	}

	internal class ChatInputPayload : InputPayload
	{
		public string Message { get; set; }

		public ChatInputPayload()
		{
			PayloadType = InputPayloadType.ChatInput;
			Message = string.Empty;
		}

		public override byte[] Serialize()
		{
			// Every Serialize encodes Message again as UTF-16 and replaces whatever InputData
			// held.
			InputData = Encoding.Unicode.GetBytes(Message);
			return base.Serialize();
		}

		public override void DeserializeInputData()
		{
			// Decodes InputData as the UTF-16 that Serialize wrote.
			Message = Encoding.Unicode.GetString(InputData);
		}
	}
}
