namespace BackazonEngine.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using App.Limits;
    using Buffering;
    using ManagedThreading;
    using Memory;
    using Memory.Pooling;
    using Responses;
    using Transfers.Throttling;
    using Uploads;
    using Xunit;

    public class BufferTests
    {
        private static byte[] Data(int length)
        {
            // Values wrap past 255, which is harmless here.
            return Enumerable.Range(0, length).Select(i => (byte)i).ToArray();
        }

        [Fact]
        public void RequestsHandOnEachFullBufferAndTheLastOnClose()
        {
            var requests = new Func<RequestHandler, UploadRequestBase>[]
            {
                handler => new BufferedChannel(100, handler),
                handler => new ResponseStreamBuffer(100, handler)
            };
            byte[] data = Data(250);
            foreach (var create in requests)
            {
                var buffers = new List<byte[]>();
                using (UploadRequestBase request = create(buffers.Add))
                {
                    // Writes of 7 and 243 bytes cross the 100-byte buffer boundary in the middle
                    // of a call.
                    request.Write(data, 0, 7);
                    request.Write(data, 7, 243);
                    // Before close, only the two full buffers have been handed on; the last 50
                    // bytes go on Dispose.
                    Assert.Equal(2, buffers.Count);
                }
                Assert.Equal(new[] { 100, 100, 50 }, buffers.Select(b => b.Length));
                Assert.Equal(data, buffers.SelectMany(b => b));
            }
        }

        [Fact]
        public void ChannelGrowthWaitsForThePoolAndGivesItsMemoryBack()
        {
            var channel = new BufferedChannel(100, data => { });
            MemoryPool pool = channel.GetMemoryManager();
            int total = SizeLimits.MaxMemoryBufferBytes();
            // Holding all but 10 bytes of the pool leaves too little for the channel's buffer, so
            // the write below must block.
            Assert.True(Task.Run(() => pool.Acquire(total - 10)).Wait(5000));
            Task write = Task.Run(() => channel.Write(Data(50), 0, 50));
            // 300 ms without finishing is taken as proof that the write is waiting.
            Assert.False(write.Wait(300));
            pool.Release(total - 10);
            Assert.True(write.Wait(5000));
            channel.Close();
            // The whole pool can be taken again only if Close gave the channel's memory back.
            Assert.True(Task.Run(() => pool.Acquire(total)).Wait(5000));
            pool.Release(total);

            // Asking a pool for more than its total throws instead of waiting forever.
            Assert.Throws<MemoryLimitException>(() => new MemoryPool(100).Acquire(101));
        }

        [Fact]
        public void ThrottleWaitsUntilAStreamIsClosed()
        {
            using (var throttle = new TransferThrottle(200, 100))
            {
                // Third can get through only after first is closed, even though second stays open.
                ThrottledStream first = throttle.AcquireStream(100);
                ThrottledStream second = throttle.AcquireStream(0);
                second.Write(Data(60), 0, 60);
                Task<ThrottledStream> third = Task.Run(() => throttle.AcquireStream(100));
                Assert.False(third.Wait(300));
                first.Close();
                Assert.True(third.Wait(5000));
            }
        }

        [Fact]
        public void ThreadPoolRunsQueuedWorkAndDropsClearedWork()
        {
            var started = new ManualResetEvent(false);
            var proceed = new ManualResetEvent(false);
            var ran = new List<string>();
            using (var pool = new ManagedThreadPool(1))
            {
                // With one worker, "a" holds the only thread, so "b" is still queued when
                // ClearWorkItems runs and is dropped.
                pool.QueueWorkItem(new Work(() => { started.Set(); proceed.WaitOne(); ran.Add("a"); }));
                pool.QueueWorkItem(new Work(() => ran.Add("b")));
                // Waits until "a" is running, so the clear cannot drop it.
                Assert.True(started.WaitOne(5000));
                pool.ClearWorkItems();
                pool.QueueWorkItem(new Work(() => ran.Add("c")));
                proceed.Set();
                pool.WaitUntilIdle();
                Assert.Equal(new[] { "a", "c" }, ran);
            }
        }

        /// <summary>
        /// A minimal task: never cancelled, and Stop does nothing.
        /// </summary>
        private class Work : Tasks.ITask
        {
            private readonly Action action;

            public Work(Action action)
            {
                this.action = action;
            }

            public bool IsCancelled
            {
                get { return false; }
            }

            public void Start()
            {
                action();
            }

            public void Stop()
            {
            }
        }
    }
}
