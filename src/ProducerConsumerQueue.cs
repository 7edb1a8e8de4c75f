/*
 * A lock-guarded FIFO of work items: EnqueueTask may be called from any thread, and DoTasks drains
 * the queue, running each item in order and skipping nulls.
 */
using System.Collections.Generic;
using UnityEngine;
using Lidgren.Network;

public class ProducerConsumerQueue
{
    private object locker = new object();
    private Queue<IProducerConsumerQueueItem> tasks = new Queue<IProducerConsumerQueueItem>();

    public ProducerConsumerQueue()
    {
    }

    public void EnqueueTask( IProducerConsumerQueueItem Task )
    {
        lock ( this.locker )
        {
            this.tasks.Enqueue(Task);
        }
    }

    public void DoTasks()
    {
        IProducerConsumerQueueItem Task = null;
        // The lock is held while tasks run, so EnqueueTask calls from other threads wait until the
        // drain finishes.
        lock (this.locker)
        {
            while (this.tasks.Count > 0)
            {
                Task = this.tasks.Dequeue();
                if (Task == null)
                    continue;
                else if (Task != null)
                    Task.Execute();
            }
        }
    }
}
