/*
 * Stores one integer sample stamped with the world's solar time times 20, rounded. It saves Value
 * and then SolarMonth, and loads them back in the same order.
 */
using System;

public class HistoricalDataPoint
{
    public int SolarMonth;
    public int Value;


    /// <summary>
    /// Private, so points come only from Create or DeserializeFrom.
    /// </summary>
    private HistoricalDataPoint()
    {
    }


    public static HistoricalDataPoint Create( int Value )
    {
        HistoricalDataPoint point = new HistoricalDataPoint();

        point.Value = Value;
        // Example: SolarMonths of 3 stores 60.
        point.SolarMonth = (int)UnityEngine.Mathf.Round( (float)World.Instance.SolarMonths * 20f );

        return point;
    }

    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        Buffer.AddItem( Value ).AddItem( SolarMonth );
    }
    public static HistoricalDataPoint DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork,
        WorldSerializationVersion DeserializingWorldVersion )
    {
        HistoricalDataPoint point = new HistoricalDataPoint();
        point.Value = InputBuffer.ReadInt32();
        point.SolarMonth = InputBuffer.ReadInt32();
        return point;
    }
    public delegate void ProcessorDelegate( HistoricalDataPoint Item );
}
