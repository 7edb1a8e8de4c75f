/*
 * Holds a placed constellation's central ship ID, world center, radius, and the IDs of its turret
 * ships and assigned flagships, and writes and reads them in one fixed field order. SerializeTo
 * and DeserializeFrom must stay in step: central ship ID, center X, center Y and radius come
 * first, then each ID list as a count followed by that many values.
 */
using System.Collections.Generic;

public class Constellation
{
    public ZenmevelPoint CentralPoint;//Just for centering placement purposes
    /// <summary>
    /// Defaults to 1, and PlaceTemplate overwrites it only when its first node spawns a ship.
    /// </summary>
    public int CentralShipID = 1;
    public int OverallRadius;
    public readonly List<int> TurretIDs = new List<int>();
    public readonly List<int> AssignedFlagshipIDs = new List<int>();


    private Constellation() //Private constructor
    {
    }

    public static Constellation Create()
    {
        Constellation newThingy = new Constellation();
        return newThingy;
    }

    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        Buffer.AddItem( CentralShipID ).AddItem( CentralPoint.X ).AddItem( CentralPoint.Y ).AddItem( OverallRadius );
        Buffer.AddItem( TurretIDs.Count );
        for ( int i = 0; i < TurretIDs.Count; i++ )
        {
            Buffer.AddItem( TurretIDs[ i ] );
        }
        Buffer.AddItem( AssignedFlagshipIDs.Count );
        for ( int i = 0; i < AssignedFlagshipIDs.Count; i++ )
        {
            Buffer.AddItem( AssignedFlagshipIDs[ i ] );
        }
    }
    public static Constellation DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
    {
        Constellation newThingy = new Constellation();
        newThingy.CentralShipID = InputBuffer.ReadInt32();
        newThingy.CentralPoint.X = InputBuffer.ReadInt32();
        newThingy.CentralPoint.Y = InputBuffer.ReadInt32();
        newThingy.OverallRadius = InputBuffer.ReadInt32();
        // Each list is prefixed by its count, so a count of zero reads no IDs and leaves that list
        // empty.
        int tempCount = InputBuffer.ReadInt32();
        for ( int i = 0; i < tempCount; i++ )
        {
            newThingy.TurretIDs.Add( InputBuffer.ReadInt32() );
        }
        tempCount = InputBuffer.ReadInt32();
        for ( int i = 0; i < tempCount; i++ )
        {
            newThingy.AssignedFlagshipIDs.Add( InputBuffer.ReadInt32() );
        }
        return newThingy;
    }

    public delegate void ProcessorDelegate( Constellation Item );
}
