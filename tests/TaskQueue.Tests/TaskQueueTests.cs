/*
 * Checks both stop modes of the queue. A graceful stop must run every queued item in enqueue
 * order, even after an earlier item throws. An immediate stop must let the running item finish,
 * drop the pending one, and leave the queue accepting new work.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace TaskQueue.Tests
{
    public class TaskQueueTests
    {
        [Fact]
        public async Task GracefulStopRunsEveryItemInOrder()
        {
            TaskQueue queue = new TaskQueue();
            List<int> ran = new List<int>();
            // Throws first, proving a failing item does not stop the items behind it.
            queue.EnqueueWorkItem(() => throw new InvalidOperationException());
            for (int i = 0; i < 3; i++)
            {
                int item = i;
                queue.EnqueueWorkItem(() => { Thread.Sleep(50); ran.Add(item); });
            }

            await queue.StopBackgroundWorkAsync(true);

            Assert.Equal(new[] { 0, 1, 2 }, ran);
        }

        [Fact]
        public async Task ImmediateStopDropsPendingItemsAndEnqueueAfterItRuns()
        {
            TaskQueue queue = new TaskQueue();
            List<int> ran = new List<int>();
            ManualResetEventSlim started = new ManualResetEventSlim();
            ManualResetEventSlim gate = new ManualResetEventSlim();
            queue.EnqueueWorkItem(() => { started.Set(); gate.Wait(); ran.Add(1); });
            queue.EnqueueWorkItem(() => ran.Add(2));
            started.Wait();

            // Requested while item 1 blocks on the gate, so item 2 is still queued.
            Task stop = queue.StopBackgroundWorkAsync(false);
            gate.Set();
            await stop;
            Assert.Equal(new[] { 1 }, ran);

            queue.EnqueueWorkItem(() => ran.Add(3));
            queue.StopBackgroundWork(true);
            Assert.Equal(new[] { 1, 3 }, ran);
        }
    }
}
