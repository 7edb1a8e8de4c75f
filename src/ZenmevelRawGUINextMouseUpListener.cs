/// <summary>
/// Registers a mouse-up delegate with ZenmevelRawGUIManager through Enable and removes it through
/// Disable; a local flag makes repeated calls do nothing.
/// </summary>
public class ZenmevelRawGUINextMouseUpListener
{
    public RawGUIMouseEventHandler Delegate;
    private bool IsEnabled = false;
    public ZenmevelRawGUINextMouseUpListener()
    {

    }
    public void Enable()
    {
        if ( IsEnabled )
            return;
        IsEnabled = true;

        ZenmevelRawGUIManager.Instance.EnableNextMouseUpListener( this );
    }
    public void Disable()
    {
        if ( !IsEnabled )
            return;
        IsEnabled = false;

        ZenmevelRawGUIManager.Instance.DisableNextMouseUpListener( this );
    }
}
