/*
 * Runs queued Action delegates one at a time on a single background consumer task, awaiting each
 * before taking the next. A BlockingCollection feeds that consumer, and a cancellation source lets
 * a non-graceful stop end it early. Stopping closes the queue to new items; a later enqueue drains
 * the old consumer and rebuilds queue, token and consumer through createNew.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace TaskQueue
{
    public class TaskQueue
    {
        Task backgroundWorkQueueTask;
        BlockingCollection<Action> workQueue = new BlockingCollection<Action>();
        System.Threading.CancellationTokenSource backgroundWorkCancellationSource = new System.Threading.CancellationTokenSource();

        public TaskQueue()
        {
            createNew();
        }

        private void createNew()
        {
            workQueue = new BlockingCollection<Action>();
            backgroundWorkCancellationSource = new System.Threading.CancellationTokenSource();

            backgroundWorkQueueTask = Task.Run(async () =>
            {
                try
                {
                    // Blocks until an item arrives; ends once adding is complete and the queue is
                    // empty, or throws OperationCanceledException on cancellation, which the outer
                    // catch absorbs.
                    foreach (Action workItem in workQueue.GetConsumingEnumerable(backgroundWorkCancellationSource.Token))
                    {
                        try
                        {
                            // A failing work item is swallowed, so the loop continues with the
                            // next one.
                            await Task.Run(() => { workItem.Invoke(); });
                        }
                        catch (Exception)
                        {
                        }

                    }
                }
                catch (OperationCanceledException)
                {
                }
            });
        }

        //Passing in Action type instead of Task type ensures that tasks are not prematurely ran.
        public void EnqueueWorkItem(Action action)
        {
            if (!workQueue.IsAddingCompleted)
            {
                workQueue.Add(action);
            }
            else
            {
                // Graceful, so items already queued still run before the rebuild.
                StopBackgroundWork(true);

                while (!workQueue.IsCompleted && !backgroundWorkCancellationSource.IsCancellationRequested) { }

                // Replaces all three fields, so the old consumer must have finished first.
                createNew();
                workQueue.Add(action);
            }
        }

        public void StopBackgroundWork(bool graceful)
        {
            workQueue.CompleteAdding();

            // Without cancellation, the consumer drains every queued item before the wait returns.
            if (!graceful)
            {
                backgroundWorkCancellationSource.Cancel();
            }

            backgroundWorkQueueTask.Wait();
        }

        public async Task StopBackgroundWorkAsync(bool graceful)
        {
            workQueue.CompleteAdding();
            
            if (!graceful)
            {
                backgroundWorkCancellationSource.Cancel();
            }

            await backgroundWorkQueueTask;
        }
    }
}
