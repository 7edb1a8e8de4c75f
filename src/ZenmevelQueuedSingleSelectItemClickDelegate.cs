/// <summary>
/// Captures a single-select selection change and its item so it can run later; Execute passes the
/// item to the delegate.
/// </summary>
public class ZenmevelQueuedSingleSelectItemClickDelegate<T> : ZenmevelQueuedClickDelegate
{
    ZenmevelSingleSelectSelectionChangedDelegate<T> Delegate;
    T Item;
    public ZenmevelQueuedSingleSelectItemClickDelegate( ZenmevelSingleSelectSelectionChangedDelegate<T> Delegate, T Item )
    {
        this.Delegate = Delegate;
        this.Item = Item;
    }
    public override void Execute()
    {
        this.Delegate( Item );
    }
}
