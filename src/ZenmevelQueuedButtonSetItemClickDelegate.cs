/// <summary>
/// Captures a button-set item click with its item, double-click flag and right-click flag so a
/// queue can run it later; Execute passes all three to the delegate.
/// </summary>
public class ZenmevelQueuedButtonSetItemClickDelegate<T> : ZenmevelQueuedClickDelegate
{
    ZenmevelButtonSetItemClicked<T> Delegate;
    T Item;
    bool IsDoubleClick;
    bool IsRightClick;
    public ZenmevelQueuedButtonSetItemClickDelegate( ZenmevelButtonSetItemClicked<T> Delegate, T Item, bool IsDoubleClick, bool IsRightClick )
    {
        this.Delegate = Delegate;
        this.Item = Item;
        this.IsDoubleClick = IsDoubleClick;
        this.IsRightClick = IsRightClick;
    }
    public override void Execute()
    {
        this.Delegate( Item, IsDoubleClick, IsRightClick );
    }
}
