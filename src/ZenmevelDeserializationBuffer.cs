using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Reads back, in order, the items a ZenmevelSerializationBuffer wrote (see there for the format).
/// Reading past the end or reading the wrong kind of item throws a FormatException.
/// </summary>
public class ZenmevelDeserializationBuffer {
    private string data = string.Empty;
    private int position = 0;

    private static readonly List<ZenmevelDeserializationBuffer> temporaryBuffers = new List<ZenmevelDeserializationBuffer>();
    private static int temporaryBuffersInUse = 0;

    public static ZenmevelDeserializationBuffer Create( string Data ) {
        ZenmevelDeserializationBuffer buffer = new ZenmevelDeserializationBuffer();
        buffer.ClearAndSwitchTo( Data );
        return buffer;
    }

    /// <summary>
    /// Hands out a shared buffer; each call must be paired with ReleaseTemporaryBuffer. Nested
    /// acquires get different buffers.
    /// </summary>
    public static ZenmevelDeserializationBuffer AcquireTemporaryBuffer() {
        if ( temporaryBuffersInUse >= temporaryBuffers.Count )
            temporaryBuffers.Add( new ZenmevelDeserializationBuffer() );
        ZenmevelDeserializationBuffer buffer = temporaryBuffers[temporaryBuffersInUse++];
        buffer.ClearAndSwitchTo( string.Empty );
        return buffer;
    }

    public static void ReleaseTemporaryBuffer() {
        if ( temporaryBuffersInUse > 0 )
            temporaryBuffersInUse--;
    }

    /// <summary>
    /// Starts reading Data from its beginning.
    /// </summary>
    public void ClearAndSwitchTo( string Data ) {
        this.data = Data ?? string.Empty;
        this.position = 0;
    }

    private string ReadToken( char Terminator ) {
        int end = data.IndexOf( Terminator, position );
        if ( end < 0 )
            throw new FormatException( "ZenmevelDeserializationBuffer: no more items at " + position );
        string token = data.Substring( position, end - position );
        position = end + 1;
        return token;
    }

    public int ReadInt32() {
        return int.Parse( ReadToken( ',' ), NumberStyles.Integer, CultureInfo.InvariantCulture );
    }

    public float ReadFloat() {
        return float.Parse( ReadToken( ',' ), NumberStyles.Float, CultureInfo.InvariantCulture );
    }

    public bool ReadBool() {
        string token = ReadToken( ',' );
        if ( token == "1" ) return true;
        if ( token == "0" ) return false;
        throw new FormatException( "ZenmevelDeserializationBuffer: '" + token + "' is not a bool" );
    }

    public string ReadString() {
        int length = int.Parse( ReadToken( ':' ), NumberStyles.Integer, CultureInfo.InvariantCulture );
        if ( length < 0 || position + length >= data.Length || data[position + length] != ',' )
            throw new FormatException( "ZenmevelDeserializationBuffer: bad string at " + position );
        string result = data.Substring( position, length );
        position += length + 1;
        return result;
    }
}
