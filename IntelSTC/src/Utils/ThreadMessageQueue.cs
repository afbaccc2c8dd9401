/*
 * A FIFO queue that one thread can block on while others push items, with a manual-reset event
 * signalling that data may be available. GetNext returns the oldest item, or default(T) when the
 * wait times out or when Signal wakes it with nothing queued.
 */
using System.Collections.Generic;
using System.Threading;

namespace Intel.STC.Utils
{
    public class ThreadMessageQueue<T>
    {
        private readonly Queue<T> _queue = new Queue<T>();
        private readonly ManualResetEvent _signal = new ManualResetEvent(false);

        public void Signal()
    {
        _signal.Set();
    }

        public void Push(T item)
        {
            lock (this)
            {
                _queue.Enqueue(item);
                _signal.Set();
            }
        }

        /// <summary>
        /// The event is reset inside the same lock that saw the queue empty. A Push made between
        /// releasing that lock and WaitOne therefore leaves the event set, the wait returns at
        /// once, and no item is missed.
        /// </summary>
        public T GetNext(int timeout)
        {
            var hadData = false;
            var rv = default(T);

            lock (this)
            {
                if (_queue.Count > 0)
                {
                    rv = _queue.Dequeue();
                    hadData = true;
                }
                else
                {
                    _signal.Reset();
                }
            }

            if (!hadData)
            {
                // Wait for new data (timeout if needed).
                _signal.WaitOne(timeout);

                // Something has happened.  Lock and try dequeue again.
                lock (this)
                {
                    if (_queue.Count > 0)
                    {
                        rv = _queue.Dequeue();
                    }
                    else
                    {
                        _signal.Reset();
                    }
                }
            }

            return rv;
        }

        public bool IsEmpty
        {
            get
            {
                bool isEmpty;
                lock (this)
                {
                    isEmpty = _queue.Count == 0;
                }
                return isEmpty;
            }
        }
    }
}
