/*
 * Queues a work item printing each command-line argument, then stops the queue gracefully.
 */
#:project ../src/TaskQueue/TaskQueue.csproj
using System;

TaskQueue.TaskQueue queue = new TaskQueue.TaskQueue();
foreach (string word in args)
{
    queue.EnqueueWorkItem(() => Console.WriteLine(word));
}
queue.StopBackgroundWork(true);
Console.WriteLine("Stopped.");
