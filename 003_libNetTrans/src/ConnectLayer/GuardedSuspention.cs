/*
 * Blocking queue shared between threads: Enqueue adds an item under a lock on the inner queue and
 * wakes one waiting reader, and Dequeue waits on that same lock until an item is present. Null
 * items are accepted like any other, which InternalTcpClient uses as a stop signal.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace libNetTrans.ConnectLayer
{
    /// <summary>スレッドセーフな標準Queueです。</summary>
    public class GuardedSuspention<T>
    {
        private Queue<T> queue = new Queue<T>();
        // エンキュー
        public void Enqueue(T t)
        {
            lock (queue)
            {
                queue.Enqueue(t);
                Monitor.Pulse(queue);
            }
        }
        // デキュー
        public T Dequeue()
        {
            T t;
            lock (queue)
            {
                // The count is re-checked after every wake-up, so a reader proceeds only when an
                // item is actually there; exceptions from Wait are ignored and waiting resumes.
                while (queue.Count == 0)
                {
                    try
                    {
                        Monitor.Wait(queue);
                    }
                    catch (Exception) { }
                }
                t = queue.Dequeue();
            }
            return t;
        }
        /// <summary>スレッドセーフQueue内の要素数を返す。</summary>
        /// <returns>Queue内の要素数</returns>
        public int Count()
        {
            int cnt = 0;
            lock (queue)
            {
                cnt = queue.Count;
            }
            return cnt;

        }
    }
}
