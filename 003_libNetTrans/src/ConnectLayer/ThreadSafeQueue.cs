/*
 * Keeps a double-ended queue in a private linked list, and every member locks that list so calls
 * from different threads never interleave. Enqueue and PushBack add at the tail and PushFront at
 * the head; Dequeue, PopFront and PopBack take items off and throw on an empty list, while the Try
 * variants return default(T) instead.
 */
using System.Collections.Generic;
using System.Linq;

namespace libNetTrans.ConnectLayer
{
    public class ThreadSafeQueue<T>
    {
        /// <summary>
        /// The list is also the lock object, and since it is private no outside code can lock on
        /// it.
        /// </summary>
        private readonly LinkedList<T> _queue;

        public ThreadSafeQueue()
        {
            _queue = new LinkedList<T>();
        }

        public void Enqueue(T item)
        {
            lock (_queue)
                _queue.AddLast(item);
        }

        public void PushBack(T item)
        {
            lock (_queue)
                _queue.AddLast(item);
        }

        public void PushFront(T item)
        {
            lock (_queue)
                _queue.AddFirst(item);
        }

        public T Dequeue()
        {
            lock (_queue)
            {
                // Enumerable.First throws InvalidOperationException when the list is empty.
                var val = _queue.First();
                _queue.RemoveFirst();
                return val;
            }
        }

        public T PopBack()
        {
            lock (_queue)
            {
                var val = _queue.Last();
                _queue.RemoveLast();
                return val;
            }
        }

        public T PopFront()
        {
            lock (_queue)
            {
                var val = _queue.First();
                _queue.RemoveFirst();
                return val;
            }
        }

        public T TryDequeue()
        {
            lock (_queue)
            {
                // Dequeue takes the same lock again, which works because C# locks are reentrant on
                // the same thread; the count check and the removal share one lock, so no other
                // thread can empty the list in between.
                return _queue.Count > 0 ? Dequeue() : default(T);
            }
        }

        public T TryPopBack()
        {
            lock (_queue)
            {
                // For a value type T, a returned default such as 0 looks the same as a stored 0.
                if (_queue.Count <= 0) return default(T);

                var val = _queue.Last();
                _queue.RemoveLast();
                return val;
            }
        }

        public T TryPopFront()
        {
            lock (_queue)
            {
                if (_queue.Count <= 0) return default(T);

                var val = _queue.First();
                _queue.RemoveFirst();
                return val;
            }
        }

        public void Clear()
        {
            lock (_queue)
                _queue.Clear();
        }

        public bool Contains(T item)
        {
            lock (_queue)
                return _queue.Contains(item);
        }

        public T First()
        {
            // Reads the head without removing it, and throws on an empty list.
            lock (_queue)
                return _queue.First();
        }

        public int Count
        {
            get
            {
                // The count can change as soon as the lock is released.
                lock (_queue)
                    return _queue.Count;
            }
        }
    }
}
