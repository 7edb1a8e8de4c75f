/*
 * Maps each logical input direction, meaning one signed half of a gamepad axis or of the scroll
 * wheel, onto a shared raw-axis record, and turns that record's values into key-bind events or an
 * on/off state. Initialize builds one instance per CustomAxis value into the static Lookup. Each
 * constructor picks its raw record from CustomAxisInternalData.Lookup and its display names from
 * Language.Current, so CustomAxisInternalData.Initialize and Language.Initialize must run before
 * it. Pairs such as Left and Right share one raw record and differ only in AxisGreaterThan0.
 * CheckStatusForKeyBind compares the current and prior raw values to raise first-press and held
 * events, while GetIsCurrentlyActivated only tests a threshold.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Xml.Serialization;

public class CustomAxisData
{
    public CustomAxis Type;
    /// <summary>
    /// Shared with the opposite direction of the same raw axis; it stays null if
    /// CustomAxisInternalData.Lookup had no entry for that slot when this object was built.
    /// </summary>
    public CustomAxisInternalData InternalAxisData;
    /// <summary>
    /// True means this entry reacts to values above the threshold, false to values below its
    /// negative: Right fires for Horizontal at 0.5, and Left fires for Horizontal at -0.5.
    /// </summary>
    public bool AxisGreaterThan0 = false;
    /// <summary>
    /// Name and VeryShortName are read once in the constructor, so a later change of
    /// Language.Current is not picked up until Initialize runs again.
    /// </summary>
    private string Name = string.Empty;
    private string VeryShortName = string.Empty;
    /// <summary>
    /// Set only for the two scroll wheel directions, so that wheel movement made with the cursor
    /// outside the game window is dropped.
    /// </summary>
    private bool ShouldBeCompletelyIgnoredIfMouseCursorIsOutsideGameWindow = false;

    public CustomAxisData( CustomAxis Type )
    {
        this.Type = Type;
        // CustomAxis.None and any unhandled value keep this default and so point at the None raw
        // record, which is never polled and stays at 0.
        CustomAxisInternal InternalAxis = CustomAxisInternal.None;
        switch ( this.Type )
        {
            case CustomAxis.Left: InternalAxis = CustomAxisInternal.Horizontal; break;
            case CustomAxis.Right: InternalAxis = CustomAxisInternal.Horizontal; this.AxisGreaterThan0 = true; break;

            case CustomAxis.Up: InternalAxis = CustomAxisInternal.Vertical; break;
            case CustomAxis.Down: InternalAxis = CustomAxisInternal.Vertical; this.AxisGreaterThan0 = true; break;

            case CustomAxis.Positive3rd: InternalAxis = CustomAxisInternal.a3rd; this.AxisGreaterThan0 = true; break;
            case CustomAxis.Negative3rd: InternalAxis = CustomAxisInternal.a3rd; break;

            case CustomAxis.Positive4th: InternalAxis = CustomAxisInternal.a4th; this.AxisGreaterThan0 = true; break;
            case CustomAxis.Negative4th: InternalAxis = CustomAxisInternal.a4th; break;

            case CustomAxis.Positive5th: InternalAxis = CustomAxisInternal.a5th; this.AxisGreaterThan0 = true; break;
            case CustomAxis.Negative5th: InternalAxis = CustomAxisInternal.a5th; break;

            case CustomAxis.Positive6th: InternalAxis = CustomAxisInternal.a6th; this.AxisGreaterThan0 = true; break;
            case CustomAxis.Negative6th: InternalAxis = CustomAxisInternal.a6th; break;

            case CustomAxis.Positive7th: InternalAxis = CustomAxisInternal.a7th; this.AxisGreaterThan0 = true; break;
            case CustomAxis.Negative7th: InternalAxis = CustomAxisInternal.a7th; break;

            case CustomAxis.Positive8th: InternalAxis = CustomAxisInternal.a8th; this.AxisGreaterThan0 = true; break;
            case CustomAxis.Negative8th: InternalAxis = CustomAxisInternal.a8th; break;

            case CustomAxis.ScrollwheelUp: InternalAxis = CustomAxisInternal.Scrollwheel; this.AxisGreaterThan0 = true; this.ShouldBeCompletelyIgnoredIfMouseCursorIsOutsideGameWindow = true; break;
            case CustomAxis.ScrollwheelDown: InternalAxis = CustomAxisInternal.Scrollwheel; this.ShouldBeCompletelyIgnoredIfMouseCursorIsOutsideGameWindow = true; break;

            case CustomAxis.None: break;
            // The developer message is the only effect; the entry still gets built, on the None
            // raw record with AxisGreaterThan0 false.
            default: ZenmevelDebugging.TellTheDeveloper( "Missing CustomAxisData initialization for " + this.Type ); break;
        }
        // Indexes by the raw axis enum. If CustomAxisInternalData.Initialize has not run yet this
        // yields null, and both check methods then return early.
        this.InternalAxisData = CustomAxisInternalData.Lookup[(int)InternalAxis];
        // The key is built from the enum name, for example "CustomAxis_Name_Left"; an absent key
        // gives the "MISSING LOCALIZATION:" placeholder text rather than an exception.
        this.Name = Language.Current.GetValue("CustomAxis_Name_" + this.Type );
        this.VeryShortName = Language.Current.GetValue("CustomAxis_VeryShortName_" + this.Type );
    }

    /// <summary>
    /// Indexed by (int)CustomAxis and sized to hold every value below _TheMax; the entries stay
    /// null until Initialize fills them.
    /// </summary>
    public static CustomAxisData[] Lookup = new CustomAxisData[(int)CustomAxis._TheMax];
    /// <summary>
    /// Normal (full-length) requests get the long name and every other response type gets the very short one; in
    /// Xbox 360 label mode fixed English labels replace both for the listed axes.
    /// </summary>
    public string GetName( ResponseType ResponseType )
    {
        // In label mode, the listed axes get fixed labels; every other type, such as the scroll
        // wheel or the 8th axis, falls through to the localized names below.
        if ( InputBindings.IsCurrentlyXBox360LabelMode )
        {
            switch ( this.Type )
            {
                case CustomAxis.Left:
                    if ( ResponseType != ResponseType.Normal ) return "A1 Left";
                    else return "Analog 1 Left";

                case CustomAxis.Right:
                    if ( ResponseType != ResponseType.Normal ) return "A1 Right";
                    else return "Analog 1 Right";

                case CustomAxis.Up:
                    if ( ResponseType != ResponseType.Normal ) return "A1 Up";
                    else return "Analog 1 Up";

                case CustomAxis.Down:
                    if ( ResponseType != ResponseType.Normal ) return "A1 Down";
                    else return "Analog 1 Down";

                case CustomAxis.Positive3rd:
                    if ( ResponseType != ResponseType.Normal ) return "LT";
                    else return "XBOX LT";
                case CustomAxis.Negative3rd:
                    if ( ResponseType != ResponseType.Normal ) return "RT";
                    else return "XBOX RT";

                case CustomAxis.Positive4th:
                    if ( ResponseType != ResponseType.Normal ) return "A2 Right";
                    else return "Analog 2 Right";
                case CustomAxis.Negative4th:
                    if ( ResponseType != ResponseType.Normal ) return "A2 Left";
                    else return "Analog 2 Left";
    
                case CustomAxis.Positive5th:
                    if ( ResponseType != ResponseType.Normal ) return "A2 Down";
                    else return "Analog 2 Down";
                case CustomAxis.Negative5th:
                    if ( ResponseType != ResponseType.Normal ) return "A2 Up";
                    else return "Analog 2 Up";

                // The 6th and 7th axis pairs return the same label whatever the response type.
                case CustomAxis.Positive6th: return "Right";
                case CustomAxis.Negative6th: return "Left";

                case CustomAxis.Positive7th: return "Up";
                case CustomAxis.Negative7th: return "Down";
            }
        }

        if ( ResponseType == ResponseType.Normal ) return this.Name;
        else return this.VeryShortName;
    }

    public static void CheckStatusForKeyBind( CustomAxis Type, KeyBind Bind, int AxisNoiseCancelingIndex )
    {
        // Rejects None and out-of-range values before they are used as an index, so a bad enum
        // value cannot throw here.
        if ( Type <= CustomAxis.None || Type >= CustomAxis._TheMax ) return; //we don't support NoneSelected CustomAxes at all
        if ( Lookup == null ) return; //this can happen during shutdown
        CustomAxisData MyData = Lookup[(int)Type];

        // A slot left null, because Initialize has not reached it, is skipped silently.
        if ( MyData != null ) MyData.CheckStatusForKeyBind( Bind, AxisNoiseCancelingIndex );
    }

    public void CheckStatusForKeyBind( KeyBind Bind, int AxisNoiseCancelingIndex )
    {
        if ( this.InternalAxisData == null ) return; //this can happen if we set up gamepad axes that do not exist in the current OS (ex: custom gamepad bindings not supported on the Mac)

        // Returns before any event is raised, so no held or first-press event comes from the wheel
        // while the cursor is outside the window.
        if ( ShouldBeCompletelyIgnoredIfMouseCursorIsOutsideGameWindow && !Game.Instance.GetIsMouseCursorInsideGameWindow() )
            return;

        // Turns the integer index into a threshold in steps of 0.05: index 4 gives 0.2 and index 0
        // gives 0.
        float axisNC = AxisNoiseCancelingIndex * 0.05f;

        // With index 4 (threshold 0.2), a prior value of 0.05 and a current value of 0.5, the
        // prior value is at or below 0.1, so OnKeyDownFirst fires and LogKeyDown records 0.5. On
        // the next poll the prior value is 0.5, so only LogKeyDown fires.
        if ( this.InternalAxisData.CurrentValue > axisNC && this.AxisGreaterThan0 )
        {
            // The prior value has to sit 0.1 below the threshold for a press to count as new; with
            // index 0 that means a prior value of -0.1 or lower.
            if ( this.InternalAxisData.PriorValue <= axisNC - 0.1f )
                Game.Instance.OnKeyDownFirst( Bind, InputSource.Gamepad );
            Game.Instance.LogKeyDown( Bind, InputSource.Gamepad, this.InternalAxisData.CurrentValue );
        }
        else if ( this.InternalAxisData.CurrentValue < -axisNC && !this.AxisGreaterThan0 )
        {
            // Mirror of the positive branch: with threshold 0.2, a prior value of -0.05 and a
            // current value of -0.5, the prior value is at or above -0.1, so OnKeyDownFirst fires.
            if ( this.InternalAxisData.PriorValue >= -(axisNC - 0.1f) )
                Game.Instance.OnKeyDownFirst( Bind, InputSource.Gamepad );
            // The value is negated so the held strength is passed as a positive magnitude, 0.5 for
            // a current value of -0.5.
            Game.Instance.LogKeyDown( Bind, InputSource.Gamepad, -this.InternalAxisData.CurrentValue );
        }
    }
    
    /// <summary>
    /// Takes the threshold itself rather than the 0.05-step index that CheckStatusForKeyBind uses,
    /// and looks only at the current value, never at the prior one.
    /// </summary>
    public bool GetIsCurrentlyActivated( float AxisNoiseCanceling )
    {
        if ( this.InternalAxisData == null ) return false; //this can happen if we set up gamepad axes that do not exist in the current OS (ex: custom gamepad bindings not supported on the Mac)
        if ( ShouldBeCompletelyIgnoredIfMouseCursorIsOutsideGameWindow && !Game.Instance.GetIsMouseCursorInsideGameWindow() )
            return false;


        // The comparison is strict, so a value exactly equal to the threshold counts as inactive.
        if ( this.InternalAxisData.CurrentValue > AxisNoiseCanceling && this.AxisGreaterThan0 ) return true;
        else if ( this.InternalAxisData.CurrentValue < -AxisNoiseCanceling && !this.AxisGreaterThan0 ) return true;

        return false;
    }

    public static void Initialize()
    {
        CustomAxisData Data;
        CustomAxis Loop;
        // Starts at None, so slot 0 also gets an instance; that instance is tied to the None raw
        // record and never activates. Calling this again replaces every entry.
        for ( Loop = CustomAxis.None; Loop < CustomAxis._TheMax; Loop++ )
        {
            Data = new CustomAxisData( Loop );
            Lookup[(int)Loop] = Data;
        }
    }
}
