using System;
using UnityEngine;

/// <summary>
/// Integer rectangle: X and Y are the upper-left corner. Like Rect.Contains, the left and top edges
/// are inside and the right and bottom edges are outside. A value type: AllZerosInstance is copied,
/// never changed, when a caller edits its copy.
/// </summary>
public struct ZenmevelRectangle {
    public int X;
    public int Y;
    public int Width;
    public int Height;

    public static readonly ZenmevelRectangle AllZerosInstance = Create( 0, 0, 0, 0 );

    public int Left { get { return X; } }
    public int Top { get { return Y; } }
    public int Right { get { return X + Width; } }
    public int Bottom { get { return Y + Height; } }
    public int CenterX { get { return X + ( Width >> 1 ); } }
    public int CenterY { get { return Y + ( Height >> 1 ); } }

    public static ZenmevelRectangle Create( int X, int Y, int Width, int Height ) {
        ZenmevelRectangle result;
        result.X = X;
        result.Y = Y;
        result.Width = Width;
        result.Height = Height;
        return result;
    }

    public static ZenmevelRectangle Create( Rect Rectangle ) {
        return FromUnityRect( Rectangle );
    }

    /// <summary>
    /// Each value is rounded to the nearest whole unit.
    /// </summary>
    public static ZenmevelRectangle FromUnityRect( Rect Rectangle ) {
        return Create( (int)Math.Round( Rectangle.x ), (int)Math.Round( Rectangle.y ),
            (int)Math.Round( Rectangle.width ), (int)Math.Round( Rectangle.height ) );
    }

    public bool ContainsPoint( ZenmevelPoint Point ) {
        return Point.X >= X && Point.X < X + Width && Point.Y >= Y && Point.Y < Y + Height;
    }

    public bool ContainsPoint( Vector2 Point ) {
        return Point.x >= X && Point.x < X + Width && Point.y >= Y && Point.y < Y + Height;
    }

    /// <summary>
    /// The smallest rectangle holding both this one and Other.
    /// </summary>
    public ZenmevelRectangle GetUnionWith( ZenmevelRectangle Other ) {
        int left = Math.Min( X, Other.X );
        int top = Math.Min( Y, Other.Y );
        int right = Math.Max( X + Width, Other.X + Other.Width );
        int bottom = Math.Max( Y + Height, Other.Y + Other.Height );
        return Create( left, top, right - left, bottom - top );
    }

    /// <summary>
    /// A copy grown by Amount on every side; this rectangle is left unchanged.
    /// </summary>
    public ZenmevelRectangle ExpandInAllDirections( int Amount ) {
        return Create( X - Amount, Y - Amount, Width + Amount * 2, Height + Amount * 2 );
    }

    public static Rect UnityRect_Empty {
        get { return new Rect( 0, 0, 0, 0 ); }
    }

    public static Rect UnityRect_FromZenmevelRectangle( ZenmevelRectangle Rectangle ) {
        return new Rect( Rectangle.X, Rectangle.Y, Rectangle.Width, Rectangle.Height );
    }

    /// <summary>
    /// The smallest Rect holding both.
    /// </summary>
    public static Rect UnityRect_Union( Rect First, Rect Second ) {
        float left = Math.Min( First.x, Second.x );
        float top = Math.Min( First.y, Second.y );
        float right = Math.Max( First.x + First.width, Second.x + Second.width );
        float bottom = Math.Max( First.y + First.height, Second.y + Second.height );
        return new Rect( left, top, right - left, bottom - top );
    }

    public override string ToString() {
        return "(" + X + ", " + Y + ", " + Width + "x" + Height + ")";
    }
}
