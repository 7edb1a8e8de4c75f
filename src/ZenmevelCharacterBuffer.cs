using System.Collections.Generic;
using System.Text;

/// <summary>
/// Reusable text builder. Add returns the buffer so calls can be chained; ToString gives the text.
/// </summary>
public class ZenmevelCharacterBuffer {
    private readonly StringBuilder builder = new StringBuilder();

    private static readonly List<ZenmevelCharacterBuffer> temporaryBuffers = new List<ZenmevelCharacterBuffer>();
    private static int temporaryBuffersInUse = 0;

    /// <summary>
    /// Hands out a cleared shared buffer; each call must be paired with ReleaseTemporaryBuffer.
    /// Nested acquires get different buffers.
    /// </summary>
    public static ZenmevelCharacterBuffer AcquireTemporaryBuffer() {
        if ( temporaryBuffersInUse >= temporaryBuffers.Count )
            temporaryBuffers.Add( new ZenmevelCharacterBuffer() );
        ZenmevelCharacterBuffer buffer = temporaryBuffers[temporaryBuffersInUse++];
        buffer.Clear();
        return buffer;
    }

    public static void ReleaseTemporaryBuffer() {
        if ( temporaryBuffersInUse > 0 )
            temporaryBuffersInUse--;
    }

    public ZenmevelCharacterBuffer Add( string Text ) {
        builder.Append( Text );
        return this;
    }

    public ZenmevelCharacterBuffer Add( char Character ) {
        builder.Append( Character );
        return this;
    }

    public ZenmevelCharacterBuffer Add( int Number ) {
        builder.Append( Number );
        return this;
    }

    public void Clear() {
        builder.Length = 0;
    }

    public int GetLength() {
        return builder.Length;
    }

    public override string ToString() {
        return builder.ToString();
    }
}
