/*
 * A FIFO queue guarded by one lock object that also drops an item already waiting in it. Enqueue,
 * Clear and TryDequeue each hold that lock for their whole body, so calls from different threads
 * never interleave.
 */
using System.Collections.Generic;

namespace PELRIMEX.Common.Interface.Models
{
    public class ConcurrentQueue<TType>
    {
        private Queue<TType> _queue;
        private object _queueLock;

        public ConcurrentQueue()
        {
            _queue = new Queue<TType>();
            _queueLock = new object();
        }

        public void Enqueue(TType data)
        {
            lock (_queueLock)
            {
                // The duplicate check scans every waiting item using the element type's Equals. An
                // item that has already been dequeued can be enqueued again.
                if (!_queue.Contains(data))
                {
                    _queue.Enqueue(data);
                }
            }
        }

        public void Clear()
        {
            lock (_queueLock)
            {
                _queue.Clear();
            }
        }

        /// <summary>
        /// When the queue is empty this returns false and leaves data at its default, rather than
        /// throwing as Queue.Dequeue does.
        /// </summary>
        public bool TryDequeue(out TType data)
        {
            data = default(TType);
            bool success = false;

            lock (_queueLock)
            {
                if (_queue.Count > 0)
                {
                    data = _queue.Dequeue();
                    success = true;
                }
            }

            return success;
        }
    }
}
