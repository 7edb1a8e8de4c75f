/// <summary>
/// Integer width and height. A value type, so the shared instances can be copied and changed.
/// </summary>
public struct ZenmevelSize {
    public int Width;
    public int Height;

    public static readonly ZenmevelSize ZeroZeroInstance = Create( 0, 0 );
    public static readonly ZenmevelSize Empty = Create( 0, 0 );

    public static ZenmevelSize Create( int Width, int Height ) {
        ZenmevelSize result;
        result.Width = Width;
        result.Height = Height;
        return result;
    }

    public override string ToString() {
        return Width + "x" + Height;
    }
}
