using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Writes values into one string that ZenmevelDeserializationBuffer reads back in the same order.
/// Each item ends with ','; numbers use the invariant culture, bools are 1 or 0, and a string is
/// written as its length, ':', then its characters, so any text (commas included) survives.
/// AddItem returns the buffer so calls can be chained.
/// </summary>
public class ZenmevelSerializationBuffer {
    private readonly StringBuilder builder = new StringBuilder();

    private static readonly List<ZenmevelSerializationBuffer> temporaryBuffers = new List<ZenmevelSerializationBuffer>();
    private static int temporaryBuffersInUse = 0;

    /// <summary>
    /// Hands out a cleared shared buffer; each call must be paired with ReleaseTemporaryBuffer.
    /// Nested acquires get different buffers.
    /// </summary>
    public static ZenmevelSerializationBuffer AcquireTemporaryBuffer() {
        if ( temporaryBuffersInUse >= temporaryBuffers.Count )
            temporaryBuffers.Add( new ZenmevelSerializationBuffer() );
        ZenmevelSerializationBuffer buffer = temporaryBuffers[temporaryBuffersInUse++];
        buffer.Clear();
        return buffer;
    }

    public static void ReleaseTemporaryBuffer() {
        if ( temporaryBuffersInUse > 0 )
            temporaryBuffersInUse--;
    }

    public void Clear() {
        builder.Length = 0;
    }

    public ZenmevelSerializationBuffer AddItem( int Value ) {
        builder.Append( Value.ToString( CultureInfo.InvariantCulture ) ).Append( ',' );
        return this;
    }

    public ZenmevelSerializationBuffer AddItem( float Value ) {
        builder.Append( Value.ToString( "R", CultureInfo.InvariantCulture ) ).Append( ',' );
        return this;
    }

    public ZenmevelSerializationBuffer AddItem( bool Value ) {
        builder.Append( Value ? '1' : '0' ).Append( ',' );
        return this;
    }

    /// <summary>
    /// A null string is written as an empty one.
    /// </summary>
    public ZenmevelSerializationBuffer AddItem( string Value ) {
        if ( Value == null )
            Value = string.Empty;
        builder.Append( Value.Length.ToString( CultureInfo.InvariantCulture ) ).Append( ':' ).Append( Value ).Append( ',' );
        return this;
    }

    public override string ToString() {
        return builder.ToString();
    }
}
