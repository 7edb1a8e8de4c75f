/// <summary>
/// Holds a button click delegate and its right-click flag so the click can run later; Execute calls
/// the delegate with that flag.
/// </summary>
public class ZenmevelQueuedButtonClickDelegate : ZenmevelQueuedClickDelegate
{
    ZenmevelButtonClickDelegate Delegate;
    bool WasRightClick;
    public ZenmevelQueuedButtonClickDelegate( ZenmevelButtonClickDelegate Delegate, bool WasRightClick )
    {
        this.Delegate = Delegate;
        this.WasRightClick = WasRightClick;
    }
    public override void Execute()
    {
        this.Delegate( WasRightClick );
    }
}
