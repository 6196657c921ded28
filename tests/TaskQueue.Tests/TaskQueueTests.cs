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
            for (int i = 0; i < 3; i++)
            {
                int item = i;
                queue.EnqueueWorkItem(() => { Thread.Sleep(50); ran.Add(item); });
            }

            await queue.StopBackgroundWorkAsync(true);

            Assert.Equal(new[] { 0, 1, 2 }, ran);
        }
    }
}
