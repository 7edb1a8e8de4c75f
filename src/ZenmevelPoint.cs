using System;
using UnityEngine;

/// <summary>
/// Integer 2-D point in game or screen units. A value type: assigning it copies X and Y, so the
/// shared ZeroZeroPoint can be copied and then changed freely.
/// </summary>
public struct ZenmevelPoint {
    public int X;
    public int Y;

    public static readonly ZenmevelPoint ZeroZeroPoint = new ZenmevelPoint( 0, 0 );

    public ZenmevelPoint( int X, int Y ) {
        this.X = X;
        this.Y = Y;
    }

    public static ZenmevelPoint Create( int X, int Y ) {
        return new ZenmevelPoint( X, Y );
    }

    /// <summary>
    /// Rounds each coordinate to the nearest whole unit.
    /// </summary>
    public static ZenmevelPoint FromUnityVector2( Vector2 Vector ) {
        return new ZenmevelPoint( (int)Math.Round( Vector.x ), (int)Math.Round( Vector.y ) );
    }

    public Vector2 ToVector2() {
        return new Vector2( X, Y );
    }

    /// <summary>
    /// A copy moved by the given amounts; this point is left unchanged.
    /// </summary>
    public ZenmevelPoint Offset( int XChange, int YChange ) {
        return new ZenmevelPoint( X + XChange, Y + YChange );
    }

    /// <summary>
    /// Approximate unless ForbidApproximation is set.
    /// </summary>
    public int GetDistanceTo( ZenmevelPoint Other, bool ForbidApproximation = false ) {
        if ( ForbidApproximation )
            return Mat.DistanceBetweenPoints( this, Other );
        return Mat.ApproxDistanceBetweenPointsFast( this, Other );
    }

    public int GetDistanceTo( Vector2 Other, bool ForbidApproximation = false ) {
        return GetDistanceTo( FromUnityVector2( Other ), ForbidApproximation );
    }

    /// <summary>
    /// A random point whose distance from this one lies between MinDistance and MaxDistance.
    /// </summary>
    public ZenmevelPoint GetRandomPointWithinDistance( MersenneTwister Random, int MinDistance, int MaxDistance ) {
        return Mat.GetRandomPointFromCircleCenter( Random, this, MinDistance, MaxDistance );
    }

    /// <summary>
    /// Angle from this point to the other, in degrees in [0, 360).
    /// </summary>
    public float GetAngleToDegrees( ZenmevelPoint Other ) {
        return (float)Mat.AngleBetweenPointsDegreesDouble( this, Other );
    }

    public float GetAngleToDegrees( Vector2 Other ) {
        return (float)Mat.AngleBetweenPointsDegreesDouble( X, Y, Other.x, Other.y );
    }

    /// <summary>
    /// The point Distance away along AngleDegrees (the same angle GetAngleToDegrees measures).
    /// </summary>
    public ZenmevelPoint GetPointAtAngleAndDistance( double AngleDegrees, double Distance ) {
        return Mat.GetPointFromCircleCenterD( this, Distance, Mat.DegreesToRadiansD( AngleDegrees ) );
    }

    public static bool operator ==( ZenmevelPoint Left, ZenmevelPoint Right ) {
        return Left.X == Right.X && Left.Y == Right.Y;
    }

    public static bool operator !=( ZenmevelPoint Left, ZenmevelPoint Right ) {
        return !( Left == Right );
    }

    public override bool Equals( object obj ) {
        return obj is ZenmevelPoint && this == (ZenmevelPoint)obj;
    }

    public override int GetHashCode() {
        return ( X * 397 ) ^ Y;
    }

    public override string ToString() {
        return "(" + X + ", " + Y + ")";
    }
}
