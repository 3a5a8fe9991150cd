using System.Collections.Generic;

namespace thrts3.Utils
{
	/// <summary>
	/// Thread-safe pool of reusable buffers. PopBuffer hands back a discarded object after Reset,
	/// or a new one when the pool is empty.
	/// </summary>
	class RecycleContainer<T> where T : class, IResettable, new()
	{
		Stack<T> buffers = new Stack<T>();

		public T PopBuffer()
		{
			T buffer = null;

			lock (buffers)
			{
				if (buffers.Count > 0)
				{
					buffer = buffers.Pop();
				}
			}

			if (buffer == null)
			{
				return new T();
			}

			buffer.Reset();
			return buffer;
		}

		/// <summary>
		/// The caller must not touch the buffer afterwards; it may be handed out again at once.
		/// </summary>
		public void DiscardBuffer(T buffer)
		{
			lock (buffers)
			{
				buffers.Push(buffer);
			}
		}
	}
}
