/// <summary>
/// A screen rectangle with mouse handlers that joins or leaves ZenmevelRawGUIManager's enabled-zone
/// list through Enable and Disable. A local IsEnabled flag is kept in step with that list, so
/// repeated calls do nothing. Mark and Sweep form a mark-and-sweep cycle: mark every zone, then
/// call Enable on the zones still wanted, which clears their mark. Sweep then disables the rest and
/// reports them for removal.
/// </summary>
public class ZenmevelRawGUIActiveScreenZone
{
    public ZenmevelRectangle ScreenRectangle = ZenmevelRectangle.AllZerosInstance;
    public RawGUIMouseEventHandler HandleMouseEventDelegate;
    public RawGUIMouseEventHandler HandleLackOfMouseEventDelegate;
    public int RelatedEntityID = -1;
    public bool ForMouseCursorPurposes_CanBeClicked = false;
    public bool RelatedBool = false;
    public string DebugName = string.Empty;
    public UnityEngine.Color DebugOverrideColor = ColorMath.Transparent;
    bool IsEnabled = false;
    bool NeedsMark = false;
    /// <summary>
    /// Set by the manager whenever the mouse position falls inside this zone; only ForgetHadEvent
    /// clears it.
    /// </summary>
    public bool MouseCursorWasInThisZoneSinceLastForget = false;

    private ZenmevelRawGUIActiveScreenZone( string DebugName, bool ForMouseCursorPurposes_CanBeClicked )
    {
        this.DebugName = DebugName;
        this.ForMouseCursorPurposes_CanBeClicked = ForMouseCursorPurposes_CanBeClicked;
    }
    public static ZenmevelRawGUIActiveScreenZone Create( string DebugName, bool ForMouseCursorPurposes_CanBeClicked )
    {
        ZenmevelRawGUIActiveScreenZone ToReturn = new ZenmevelRawGUIActiveScreenZone(DebugName, ForMouseCursorPurposes_CanBeClicked);
        return ToReturn;
    }
    /// <summary>
    /// Clears the mark even when the zone is already enabled, which is what keeps a live zone
    /// through Sweep.
    /// </summary>
    public void Enable()
    {
        NeedsMark = false;
        if ( IsEnabled )
            return;
        IsEnabled = true;
        ZenmevelRawGUIManager.Instance.EnableActiveScreenZone( this );
    }
    public void Disable()
    {
        if ( !IsEnabled )
            return;
        IsEnabled = false;
        ZenmevelRawGUIManager.Instance.DisableActiveScreenZone( this );
    }
    public void Mark()
    {
        NeedsMark = true;
    }

    /// <summary>
    /// If true, it's outdated and no longer valid and can be deleted from your data structure without any hesitation.
    /// </summary>
    public bool Sweep()
    {
        if ( NeedsMark )
        {
            Disable();
            return true;
        }
        return false;
    }
    public void ForgetHadEvent()
    {
        MouseCursorWasInThisZoneSinceLastForget = false;
    }

    /// <summary>
    /// True when any enabled zone in the collection contains the point; disabled zones are skipped
    /// even when their rectangle matches.
    /// </summary>
    public static bool CollectionContainsPoint<T>( ZenmevelSparseLookup<T,ZenmevelRawGUIActiveScreenZone> Collection, ZenmevelPoint ScreenPoint )
    {
        int count = Collection.GetPairCount();
        for ( int i = 0; i < count; i++ )
        {
            ZenmevelRawGUIActiveScreenZone zone = Collection.GetPairByIndex( i ).Value;
            if ( !zone.IsEnabled )
                continue;
            if ( !zone.ScreenRectangle.ContainsPoint( ScreenPoint ) )
                continue;
            return true;
        }
        return false;
    }
}
