using System.Collections.Generic;
using System.Threading;
using Disposal2;
using Tasks;

namespace ManagedThreading
{
    /// <summary>
    /// Fixed set of background threads that take queued tasks in FIFO order, one task per thread at
    /// a time.
    /// </summary>
    public class ManagedThreadPool : DisposableBase
    {
        private Queue<ITask> workItems = new Queue<ITask>();
        private Thread[] threads;
        private int busyCount;
        private bool stopping;
        private object syncRoot = new object();

        public ManagedThreadPool(int threadCount)
        {
            // A count of zero accepts work that never runs, and WaitUntilIdle then blocks for good
            // once anything is queued. A negative count throws here.
            threads = new Thread[threadCount];
            for (int i = 0; i < threadCount; i++)
            {
                threads[i] = new Thread(Work);
                // Background threads do not keep the process alive when Dispose is never called.
                threads[i].IsBackground = true;
                threads[i].Start();
            }
        }

        public void QueueWorkItem(ITask task)
        {
            lock (syncRoot)
            {
                workItems.Enqueue(task);
                // PulseAll is used because idle workers and WaitUntilIdle callers wait on the same
                // monitor, and a single Pulse could wake the wrong waiter.
                Monitor.PulseAll(syncRoot);
            }
        }

        public void WaitUntilIdle()
        {
            lock (syncRoot)
            {
                while (workItems.Count > 0 || busyCount > 0)
                {
                    Monitor.Wait(syncRoot);
                }
            }
        }

        public void ClearWorkItems()
        {
            lock (syncRoot)
            {
                workItems.Clear();
                Monitor.PulseAll(syncRoot);
            }
        }

        private void Work()
        {
            while (true)
            {
                ITask task;
                lock (syncRoot)
                {
                    while (workItems.Count == 0 && !stopping)
                    {
                        Monitor.Wait(syncRoot);
                    }
                    // Stopping takes priority over any queued items, which Dispose has already
                    // cleared anyway.
                    if (stopping)
                    {
                        return;
                    }
                    task = workItems.Dequeue();
                    // The task counts as busy inside the same lock as the dequeue, so
                    // WaitUntilIdle never sees an empty queue and a zero count while a taken task
                    // has yet to run.
                    busyCount++;
                }
                try
                {
                    // A cancelled task is skipped, but it still passes through the busy count.
                    if (!task.IsCancelled)
                    {
                        task.Start();
                    }
                }
                finally
                {
                    lock (syncRoot)
                    {
                        busyCount--;
                        Monitor.PulseAll(syncRoot);
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && !IsDisposed)
                {
                    lock (syncRoot)
                    {
                        stopping = true;
                        workItems.Clear();
                        Monitor.PulseAll(syncRoot);
                    }
                    // Join waits for running tasks to finish, so a task that never returns blocks
                    // Dispose.
                    foreach (Thread thread in threads)
                    {
                        thread.Join();
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
