/*
 * Keeps a pool of fixed 8 KB byte arrays so network frames reuse memory instead of allocating per
 * message. Create takes a buffer from a shared queue, allocating a new one only when the queue
 * yields none; Discard clears it and returns it. The _isInManager flag tracks whether a buffer
 * currently sits in the pool, and the count of every buffer ever allocated lets DoesNotLeek report
 * whether all of them have come back.
 */
using System;
using System.Collections.Generic;

namespace libNetTrans.ConnectLayer
{
    internal class BufferObject
    {
        /// <summary>
        /// 8192 bytes per buffer; this also caps the body length InternalTcpClient accepts on
        /// receive.
        /// </summary>
        public const int BufferSize = 1024 * 8;

        class BufferObjectManager
        {
            static readonly ThreadSafeQueue<BufferObject> Buffers = new ThreadSafeQueue<BufferObject>();
            static int _generatedBufferCount = 0;

            static BufferObjectManager()
            {
                // Pre-allocates BufferSize / 2048 = 4 buffers when the pool is first used.
                for (int i = 0; i < BufferSize / 2048; i++)
                {
                    _generatedBufferCount++;
                    Buffers.Enqueue(new BufferObject());
                }
            }
            static public bool DoesNotLeek()
            {
                // True only when every buffer ever allocated is back in the queue, that is, none
                // is still held by a sender, receiver or caller.
                return _generatedBufferCount == Buffers.Count;
            }
            static public BufferObject Pop()
            {
                var bo = Buffers.TryDequeue();
                if (bo != null)
                { bo.Reset(); }
                else
                {
                    // The pool grows on demand; the new buffer is counted so DoesNotLeek still
                    // balances once it is returned.
                    _generatedBufferCount++;
                    bo = new BufferObject();
                }
                bo._isInManager = false;
                return bo;
            }
            static public void Push(BufferObject buffer)
            {
                if (buffer == null) { throw new Exception(); }
                // Rejects a buffer that is already in the pool, so discarding the same buffer
                // twice throws instead of queueing it twice.
                if (buffer._isInManager) { throw new Exception(); }
                buffer._isInManager = true;
                Buffers.Enqueue(buffer);
            }
        }

        /// <summary>
        /// Starts true; Pop clears it when a buffer is handed out and Push sets it again on return.
        /// </summary>
        private bool _isInManager = true;
        public byte[] Buffer { get; private set; }
        public int AvailableSize = 0;
        /// <summary>
        /// Free slot travelling with the buffer; InternalTcpClient stores the expected body length
        /// here while a frame is being received.
        /// </summary>
        public object UserData = null;

        private BufferObject()
        {
            Buffer = new byte[BufferSize];
        }
        static public BufferObject Create()
        {
            return BufferObjectManager.Pop();
        }
        static public BufferObject Create(BufferObject buffer)
        {
            if (buffer == null) { return null; }
            var res = BufferObjectManager.Pop();
            // Copies the whole 8 KB array, not just the first AvailableSize bytes.
            buffer.Buffer.CopyTo(res.Buffer, 0);
            res.AvailableSize = buffer.AvailableSize;
            res.UserData = buffer.UserData;
            return res;
        }
        /// <summary>
        /// After this call the buffer belongs to the pool and may be handed to another Create
        /// caller, so it must not be used again.
        /// </summary>
        public void Discard()
        {
            Reset();
            BufferObjectManager.Push(this);
        }
        public void Reset()
        {
            // Only the bookkeeping is cleared; old bytes stay in Buffer until the next writer
            // overwrites them.
            AvailableSize = 0;
            UserData = null;
        }

        internal static bool DoesNotLeek()
        {
            return BufferObjectManager.DoesNotLeek();
        }
    }
}
