/*
 * Holds one timed modifier, its type and its remaining months, and writes it to and reads it from
 * the game's serialization buffers.
 */
using System;

using UnityEngine;
public class MetagameModifier
{
    public MetagameModifierType Modifier;
    public int RemainingMonths;
    
    /// <summary>
    /// The constructor is private, so instances come only from Create or DeserializeFrom.
    /// </summary>
    private MetagameModifier()
    {
        
    }
    public static MetagameModifier Create( MetagameModifierType Modifier, int Duration )
    {
        return new MetagameModifier()
        {
            Modifier = Modifier,
            RemainingMonths = Duration,
        };
    }
    /// <summary>
    /// Writes the type as an int, then the months; DeserializeFrom reads them back in the same
    /// order, so the two must change together.
    /// </summary>
    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        Buffer.AddItem( (int)this.Modifier )
              .AddItem( this.RemainingMonths );
    }
    public static MetagameModifier DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
    {
        MetagameModifier result = new MetagameModifier();
        
        result.Modifier = (MetagameModifierType)InputBuffer.ReadInt32();
        result.RemainingMonths = InputBuffer.ReadInt32();
        
        return result;
    }
}
