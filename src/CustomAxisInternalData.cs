/*
 * Holds the raw value of each underlying input axis, one instance per CustomAxisInternal value in
 * the static Lookup, read through Unity's Input.GetAxis under the name chosen in the constructor.
 * CheckAllAxes refreshes every polled entry and moves CurrentValue into PriorValue first, so
 * CustomAxisData can see the change between two polls. The None entry has an empty name and is
 * never read. Initialize must run before CustomAxisData.Initialize, which keeps references to
 * these objects.
 */
using UnityEngine;
using System;

public class CustomAxisInternalData
{
    public CustomAxisInternal Type;
    /// <summary>
    /// This is the value read on the poll before the latest one. Both values start at 0, so the
    /// first real reading is compared against 0.
    /// </summary>
    public float PriorValue = 0;
    public float CurrentValue = 0;
    /// <summary>
    /// The name must match an axis defined in the project's input settings for Input.GetAxis to
    /// find it.
    /// </summary>
    public string InternalAxisName = string.Empty;

    public CustomAxisInternalData( CustomAxisInternal Type )
    {
        this.Type = Type;
        switch ( this.Type )
        {
            case CustomAxisInternal.Horizontal: this.InternalAxisName = "Horizontal"; break;
            case CustomAxisInternal.Vertical: this.InternalAxisName = "Vertical"; break;
            case CustomAxisInternal.a3rd: this.InternalAxisName = "3rd Gamepad Axis"; break;
            case CustomAxisInternal.a4th: this.InternalAxisName = "4th Gamepad Axis"; break;
            case CustomAxisInternal.a5th: this.InternalAxisName = "5th Gamepad Axis"; break;
            case CustomAxisInternal.a6th: this.InternalAxisName = "6th Gamepad Axis"; break;
            case CustomAxisInternal.a7th: this.InternalAxisName = "7th Gamepad Axis"; break;
            case CustomAxisInternal.a8th: this.InternalAxisName = "8th Gamepad Axis"; break;
            case CustomAxisInternal.Scrollwheel: this.InternalAxisName = "Scrollwheel"; break;
            case CustomAxisInternal.None: this.InternalAxisName = string.Empty; break;
            // An unhandled value gets logged and keeps the empty name, so CheckAxis never reads
            // it.
            default: ZenmevelDebugging.TellTheDeveloper( "Missing CustomAxisInternalData initialization for " + this.Type ); break;
        }
    }

    /// <summary>
    /// Indexed by (int)CustomAxisInternal; Initialize fills the slots from None up to, but not
    /// including, _TheMax.
    /// </summary>
    public static CustomAxisInternalData[] Lookup = new CustomAxisInternalData[19];

    public void CheckAxis()
    {
        // An entry with an empty name, such as None, keeps both values at 0.
        if ( this.InternalAxisName == string.Empty ) return;
        // This shift has to come before the read; otherwise PriorValue would equal CurrentValue
        // and CustomAxisData could never spot the first frame of a press.
        this.PriorValue = this.CurrentValue;
        this.CurrentValue = UnityEngine.Input.GetAxis( this.InternalAxisName );
    }

    public static void Initialize()
    {
        CustomAxisInternalData Data;
        CustomAxisInternal Loop;
        // Rerunning this replaces the objects, but CustomAxisData entries built earlier keep their
        // references to the old ones, which are no longer polled.
        for ( Loop = CustomAxisInternal.None; Loop < CustomAxisInternal._TheMax; Loop++ )
        {
            Data = new CustomAxisInternalData( Loop );
            Lookup[(int)Loop] = Data;
        }
    }

    public static void CheckAllAxes()
    {
        CustomAxisInternalData Data;
        CustomAxisInternal Loop;
        // Starts at Horizontal, so the None slot is never polled.
        for ( Loop = CustomAxisInternal.Horizontal; Loop < CustomAxisInternal._TheMax; Loop++ )
        {
            Data = Lookup[(int)Loop];
            if ( Data != null ) Data.CheckAxis();
        }
    }
}
