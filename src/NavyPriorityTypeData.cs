/*
 * Builds, for each navy priority type, a fixed table of percentages spread across ship priority
 * types, and stores one instance per type in a static array indexed by the enum's integer value.
 * Initialize must run before Lookup is read. It constructs an entry for each value from None up to
 * but not including Length, and later calls do nothing. Each constructor fills its percentages
 * from a switch and, for types that set any, logs an error when they do not total 100.
 */
using System;

public class NavyPriorityTypeData
{
    public readonly NavyPriorityType Type;
    /// <summary>
    /// Sized by ShipPriorityType.Length so every ship priority slot exists; slots that a case does
    /// not set stay 0.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_ShipPriorityType<int> Percents = new ZenmevelEnumIndexedArray_ShipPriorityType<int>( ShipPriorityType.Length );
    public NavyPriorityTypeData( NavyPriorityType Type )
    {
        this.Type = Type;
        bool ValidateAddToOneHundred = true;
        switch ( this.Type )
        {
            case NavyPriorityType.None:
            case NavyPriorityType.Length:
                // None and Length get no percentages, so all slots stay 0 and the sum check is
                // skipped.
                ValidateAddToOneHundred = false;
                break;
            default:
                // Any enum value without a case fails construction, which makes Initialize throw
                // when it reaches that value.
                throw new Exception( "NavyPriorityTypeData.ctor: no switch case defined for '" + Type + "'!" );

            case NavyPriorityType.PreAgitated:
                Percents[ShipPriorityType.DefendPlanet] = 60;
                Percents[ShipPriorityType.DefendOutpost] = 30;
                Percents[ShipPriorityType.PeacefulPatrolling] = 10;
                break;
            case NavyPriorityType.DefendPlanets:
                Percents[ShipPriorityType.DefendPlanet] = 80;
                Percents[ShipPriorityType.PeacefulPatrolling] = 20;
                break;
            case NavyPriorityType.DefendEverything:
                Percents[ShipPriorityType.DefendPlanet] = 50;
                Percents[ShipPriorityType.DefendOutpost] = 30;
                Percents[ShipPriorityType.PeacefulPatrolling] = 20;
                break;
            case NavyPriorityType.Picket:
                Percents[ShipPriorityType.DefendPlanet] = 40;
                Percents[ShipPriorityType.Picket] = 40;
                Percents[ShipPriorityType.DefendOutpost] = 20;
                break;
            case NavyPriorityType.Raid:
                Percents[ShipPriorityType.DefendPlanet] = 40;
                Percents[ShipPriorityType.Raiding] = 40;
                Percents[ShipPriorityType.Picket] = 10;
                Percents[ShipPriorityType.DefendOutpost] = 10;
                break;
            case NavyPriorityType.Suppress:
                Percents[ShipPriorityType.DefendPlanet] = 40;
                Percents[ShipPriorityType.Suppressing] = 40;
                Percents[ShipPriorityType.Picket] = 10;
                Percents[ShipPriorityType.DefendOutpost] = 10;
                break;
        }

        if ( ValidateAddToOneHundred )
        {
            int Sum = 0;
            for ( ShipPriorityType Looper = ShipPriorityType.DefendPlanet; Looper < ShipPriorityType.Length; Looper++ )
            {
                Sum += Percents[Looper];
            }

            // A wrong total is only logged, not thrown; for example, Raid's 40+40+10+10 reaches
            // 100 and passes.
            if ( Sum != 100 )
            {
                ZenmevelDebugging.ZenmevelDebugLog( "Error! NavyPriorityType." + this.Type + " ship priority type percents do not add up to 100!", Verbosity.Displayed );
            }
        }
    }


    public static NavyPriorityTypeData[] Lookup = new NavyPriorityTypeData[(int)NavyPriorityType.Length];
    private static bool HasInitialized = false;
    public static void Initialize()
    {
        // HasInitialized makes later calls return without rebuilding Lookup.
        if ( HasInitialized )
            return;
        HasInitialized = true;

        for ( NavyPriorityType Looper = NavyPriorityType.None; Looper < NavyPriorityType.Length; Looper++ )
        {
            Lookup[(int)Looper] = new NavyPriorityTypeData( Looper );
        }
    }

    public void PreloadAllImages()
    {

    }
}
