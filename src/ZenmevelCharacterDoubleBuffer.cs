using System.Text;

/// <summary>
/// Text rebuilt every update: Adds collect the text for this update, and
/// GetStringAndResetForNextUpdate hands it over and starts the next update empty. Add returns the
/// buffer so calls can be chained.
/// </summary>
public class ZenmevelCharacterDoubleBuffer {
    private readonly StringBuilder builder = new StringBuilder();

    public ZenmevelCharacterDoubleBuffer Add( string Text ) {
        builder.Append( Text );
        return this;
    }

    public ZenmevelCharacterDoubleBuffer Add( char Character ) {
        builder.Append( Character );
        return this;
    }

    public ZenmevelCharacterDoubleBuffer Add( int Number ) {
        builder.Append( Number );
        return this;
    }

    /// <summary>
    /// The text so far; the buffer starts empty for the next update.
    /// </summary>
    public string GetStringAndResetForNextUpdate() {
        string result = builder.ToString();
        builder.Length = 0;
        return result;
    }

    /// <summary>
    /// The text so far; it stays in the buffer.
    /// </summary>
    public string GetStringWithoutResettingForNextUpdate() {
        return builder.ToString();
    }

    /// <summary>
    /// Drops whatever was added since the last reset.
    /// </summary>
    public void EnsureResetForNextUpdate() {
        builder.Length = 0;
    }

    public bool GetIsEmpty() {
        return builder.Length == 0;
    }

    public int GetLength() {
        return builder.Length;
    }
}
