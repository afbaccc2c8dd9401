/*
 * A blocking priority queue for passing items between threads. LimitedPriorityQueue keeps one FIFO
 * queue per level; its converter maps a priority to a queue index and sets how many levels exist.
 * ThreadPriorityQueue adds a lock and a manual-reset event so that popOrWait can wait for a push.
 * IntPriorityConverter maps an int straight to an index across four levels.
 */
using System.Collections.Generic;
using System.Threading;

namespace Intel.STC.Utils
{
    public class ThreadPriorityQueue<T, P>
    {
        private readonly LimitedPriorityQueue<T, P> _queue;
        private readonly ManualResetEvent _signal = new ManualResetEvent(false);

        public ThreadPriorityQueue(IPriorityConverter<P> converter)
        {
            _queue = new LimitedPriorityQueue<T, P>(converter);
        }

        public void signal()
        {
            _signal.Set();
        }

        public void push(T item, P priority)
        {
            lock (this)
            {
                _queue.Enqueue(item, priority);
                _signal.Set();
            }
        }

        /// <summary>
        /// A timeout of -1 waits indefinitely and 0 does not wait. Returns default(T) if the queue
        /// is still empty after the wait, which also happens when signal() wakes it, and callers
        /// use that as a stop value. Resetting the event under the lock keeps a push made just
        /// before WaitOne from being missed.
        /// </summary>
        public T popOrWait(int timeout)
        {
            var hadData = false;
            var rv = default(T);

            lock (this)
            {
                if (!_queue.IsEmpty)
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
                _signal.WaitOne(timeout);
                
                lock (this)
                {
                    if (!_queue.IsEmpty)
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
                    isEmpty = _queue.IsEmpty;
                }
                return isEmpty;
            }
        }
    }

	public class IntPriorityConverter : IPriorityConverter<int>
    {
	    int IPriorityConverter<int>.Convert(int priority)
        {
            return priority;
        }

	    int IPriorityConverter<int>.PriorityCount
        {
            get { return 4; }
        }
    }

	public class LimitedPriorityQueue<T, P>
    {
        private readonly IPriorityConverter<P> converter;
        private readonly Queue<T>[] queueList;
    
        public LimitedPriorityQueue(IPriorityConverter<P> converter)
        {
            this.converter = converter;
            // The number of levels is read once. Convert must return an index below it, or the
            // array access throws IndexOutOfRangeException.
            queueList = new Queue<T>[converter.PriorityCount];
            for (var i = 0; i < queueList.Length; i++)
                queueList[i] = new Queue<T>();
        }

        public void Enqueue(T item, P priority)
        {
            var seqNum = converter.Convert(priority);
            queueList[seqNum].Enqueue(item);
        }

        /// <summary>
        /// Scans from index 0 upward, so lower indices come out first and items within one level
        /// come out in push order. Returns default(T) when every queue is empty. For items pushed
        /// at priorities 2 then 0, the priority-0 item comes out first.
        /// </summary>
        public T Dequeue()
        {
            foreach (var queue in queueList)
            {
                if (queue.Count == 0) continue;
                var item = queue.Dequeue();
                return item;
            }
            return default(T);
        }

        public bool IsEmpty
        {
            get
            {
                foreach (var queue in queueList)
                {
                    if (queue.Count > 0) return false;
                }
                return true;
            }
        }
    }
}
