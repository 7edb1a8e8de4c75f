/*
 * A single shared instance keeps the zones and next-mouse-up listeners that are currently enabled,
 * in the order they were enabled, and offers each mouse event to them. The zone and listener
 * classes add and remove themselves through the Enable and Disable methods here, and a Contains
 * check refuses duplicates. Listeners are asked in order until one returns true. All zones are
 * visited, but once one handler claims the event, the later zones no longer get their main
 * handler. A debug pass outlines every enabled zone and its name.
 */
using System.Collections.Generic;

public class ZenmevelRawGUIManager
{
    private List<ZenmevelRawGUIActiveScreenZone> EnabledActiveScreenZones = new List<ZenmevelRawGUIActiveScreenZone>();
    private List<ZenmevelRawGUINextMouseUpListener> EnabledNextMouseUpListeners = new List<ZenmevelRawGUINextMouseUpListener>();

    public bool DebugDisplayOn;
    public int DebugPhase = 1;
    /// <summary>
    /// Last zone in list order that contained the mouse point; DrawAllEnabledScreenZones draws it
    /// in red. It is not cleared when that zone is disabled.
    /// </summary>
    ZenmevelRawGUIActiveScreenZone lastTriggeredZone;
    private ZenmevelRawGUIManager() { }
    public static ZenmevelRawGUIManager Instance = new ZenmevelRawGUIManager();

    public void EnableActiveScreenZone( ZenmevelRawGUIActiveScreenZone Zone )
    {
        if ( !EnabledActiveScreenZones.Contains( Zone ) )
            EnabledActiveScreenZones.Add( Zone );
    }
    public void DisableActiveScreenZone( ZenmevelRawGUIActiveScreenZone Zone )
    {
        if ( EnabledActiveScreenZones.Contains( Zone ) )
            EnabledActiveScreenZones.Remove( Zone );
    }

    public void EnableNextMouseUpListener( ZenmevelRawGUINextMouseUpListener Listener )
    {
        if ( !EnabledNextMouseUpListeners.Contains( Listener ) )
            EnabledNextMouseUpListeners.Add( Listener );
    }
    public void DisableNextMouseUpListener( ZenmevelRawGUINextMouseUpListener Listener )
    {
        if ( EnabledNextMouseUpListeners.Contains( Listener ) )
            EnabledNextMouseUpListeners.Remove( Listener );
    }

    public void ReinitializeForNewGame()
    { }

    /// <summary>
    /// Stops at the first listener whose delegate returns true and reports true; false means no
    /// listener took the mouse-up.
    /// </summary>
    public bool LetNextMouseUpListenersProcessMouseUp( ZenmevelMouseInput MouseInput )
    {
        for ( int i = 0; i < EnabledNextMouseUpListeners.Count; i++ )
        {
            ZenmevelRawGUINextMouseUpListener rgui_nmul = EnabledNextMouseUpListeners[i];
            if ( rgui_nmul.Delegate( MouseInput ) )
                return true;
        }
        return false;
    }

    /// <summary>
    /// Every enabled zone is visited. A zone that contains the point gets
    /// MouseCursorWasInThisZoneSinceLastForget set. Until some handler has returned true, it also
    /// gets its HandleMouseEventDelegate called. After that, later zones that contain the point get
    /// HandleLackOfMouseEventDelegate instead, and so does every zone that does not contain the
    /// point. A containing zone with no main handler also gets the lack handler. Example: zones A
    /// and B both contain the point and A returns true, so B gets only the lack call.
    /// </summary>
    public bool LetZonesProcessMouseInput( ZenmevelMouseInput MouseInput )
    {
        ZenmevelPoint ScreenPoint = MouseInput.ScreenPoint;

        ZenmevelRawGUIActiveScreenZone Zone;
        bool HaveGottenValidResult = false;
        for ( int i = 0; i < EnabledActiveScreenZones.Count; i++ )
        {
            Zone = EnabledActiveScreenZones[i];
            if ( Zone.ScreenRectangle.ContainsPoint( ScreenPoint ) )
            {
                lastTriggeredZone = Zone;
                Zone.MouseCursorWasInThisZoneSinceLastForget = true;
                if ( !HaveGottenValidResult && Zone.HandleMouseEventDelegate != null )
                {
                    // The clickable-cursor flag is set before the handler runs, whether or not the
                    // handler then returns true.
                    if ( Zone.ForMouseCursorPurposes_CanBeClicked )
                        Game.Instance.MouseCursorWasOverClickableElementSinceLastCheck = true;
                    HaveGottenValidResult = Zone.HandleMouseEventDelegate( MouseInput );
                } else if ( Zone.HandleLackOfMouseEventDelegate != null )
                    Zone.HandleLackOfMouseEventDelegate( MouseInput );
            } else if ( Zone.HandleLackOfMouseEventDelegate != null )
                Zone.HandleLackOfMouseEventDelegate( MouseInput );
        }

        return HaveGottenValidResult;
    }

    public void DrawAllEnabledScreenZones( UnityRenderer R )
    {
        int EnabledZoneCount = EnabledActiveScreenZones.Count;
        for ( int i = 0; i < EnabledZoneCount; i++ )
        {
            ZenmevelRawGUIActiveScreenZone Zone = EnabledActiveScreenZones[i];
            UnityEngine.Color Color;
            if (Zone == lastTriggeredZone )
                Color = ColorMath.LightRed;
            else
                Color = ColorMath.LightGreen;
            // Four outline lines on the debug text layer, plus the zone's DebugName at its
            // top-left corner in size 11 text.
            R.DrawLineHorizontal( Zone.ScreenRectangle.Left, Zone.ScreenRectangle.Right, Zone.ScreenRectangle.Top, ZenmevelLineType.Basic, 0.5f, Color, DrawIn.ScreenUnits, DrawLayer.DebugText );
            R.DrawLineHorizontal( Zone.ScreenRectangle.Left, Zone.ScreenRectangle.Right, Zone.ScreenRectangle.Bottom, ZenmevelLineType.Basic, 0.5f, Color, DrawIn.ScreenUnits, DrawLayer.DebugText );
            R.DrawLineVertical( Zone.ScreenRectangle.Left, Zone.ScreenRectangle.Top, Zone.ScreenRectangle.Bottom, ZenmevelLineType.Basic, 0.5f, Color, DrawIn.ScreenUnits, DrawLayer.DebugText );
            R.DrawLineVertical( Zone.ScreenRectangle.Right, Zone.ScreenRectangle.Top, Zone.ScreenRectangle.Bottom, ZenmevelLineType.Basic, 0.5f, Color, DrawIn.ScreenUnits, DrawLayer.DebugText );
            R.DrawSpriteText( Zone.DebugName, Zone.ScreenRectangle.Left, Zone.ScreenRectangle.Top, 11, Color, BitmapFontType.ZektonWhiteBold, DrawIn.ScreenUnits, DrawLayer.DebugText );
        }
    }

    public void AddDebugDisplayRectangle( ZenmevelRectangle Rectangle, string DebugName, UnityEngine.Color Color, int DebugPhase )
    {
        // Only requests whose phase matches the current DebugPhase create a zone; the Rect
        // overload converts its rectangle and forwards here.
        if (this.DebugPhase != DebugPhase)
            return;
        if ( Game.Instance.DebugOutputOn )
            ZenmevelDebugging.ZenmevelDebugLog( "AddDebugDisplayRectangle:" + DebugName + ":" + Rectangle, Verbosity.Silent );
        ZenmevelRawGUIActiveScreenZone Zone = ZenmevelRawGUIActiveScreenZone.Create( "Debug:" + DebugName, false );
        Zone.ScreenRectangle = Rectangle;
        Zone.DebugOverrideColor = Color;
    }

    public void AddDebugDisplayRectangle( UnityEngine.Rect Rectangle, string DebugName, UnityEngine.Color Color, int DebugPhase )
    {
        AddDebugDisplayRectangle( ZenmevelRectangle.Create( Rectangle ), DebugName, Color, DebugPhase );
    }
}
