/// <summary>
/// A queue item that stores a delegate and its argument array and calls it on Execute, skipping a
/// null delegate.
/// </summary>
public class GeneralQueueItem : IProducerConsumerQueueItem
{
    public GeneralQueueItemMethod Method = null;
    public object[] Args = null;

    public GeneralQueueItem(GeneralQueueItemMethod Method, object[] Args)
    {
        this.Method = Method;
        this.Args = Args;
    }

    public void Execute()
    {
        if (this.Method != null)
            this.Method(this.Args);
    }
}
