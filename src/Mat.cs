using System;
using UnityEngine;

/// <summary>
/// Shared maths helpers. Angles from the AngleBetween and SafeAngleAdd methods lie in [0, 2π)
/// radians or [0, 360) degrees, measured with Atan2(dy, dx), so the point at angle A and distance D
/// from P is P + (cos A, sin A) * D. The Approx distances are integer-only and within about 3% of
/// the true distance.
/// </summary>
public static class Mat {
    public static readonly FInt Zero = (FInt)0;
    public static readonly FInt One = (FInt)1;

    public const double TwoPID = Math.PI * 2;
    public const float TwoPIF = (float)( Math.PI * 2 );

    #region FInt
    public static FInt Abs( FInt Value ) {
        return Value < Zero ? Zero - Value : Value;
    }

    public static FInt Sin( FInt Radians ) {
        return FInt.CreateFromDoubleNonSim( Math.Sin( Radians.ToDoubleNonSim() ) );
    }

    public static FInt Cos( FInt Radians ) {
        return FInt.CreateFromDoubleNonSim( Math.Cos( Radians.ToDoubleNonSim() ) );
    }

    public static FInt AngleBetweenZenmevelPointsRadians( int X1, int Y1, int X2, int Y2 ) {
        return FInt.CreateFromDoubleNonSim( AngleBetweenPointsRadiansDouble( X1, Y1, X2, Y2 ) );
    }
    #endregion

    #region Angles
    public static double DegreesToRadiansD( double Degrees ) {
        return Degrees * ( Math.PI / 180.0 );
    }

    public static float RadiansToDegrees( float Radians ) {
        return (float)( Radians * ( 180.0 / Math.PI ) );
    }

    /// <summary>
    /// Wraps Angle into [0, Range); for example 7 with a range of 2π gives about 0.717.
    /// </summary>
    public static double SetAngleAndEnsureWithinRange( double Angle, double Range ) {
        double result = Angle % Range;
        if ( result < 0 )
            result += Range;
        if ( result >= Range )
            result = 0;
        return result;
    }

    public static float SafeAngleAddDegrees( double AngleDegrees, double AddDegrees ) {
        return (float)SetAngleAndEnsureWithinRange( AngleDegrees + AddDegrees, 360.0 );
    }

    public static double SafeAngleAddRadians( double AngleRadians, double AddRadians ) {
        return SetAngleAndEnsureWithinRange( AngleRadians + AddRadians, TwoPID );
    }

    public static double AngleBetweenPointsRadiansDouble( double X1, double Y1, double X2, double Y2 ) {
        return SetAngleAndEnsureWithinRange( Math.Atan2( Y2 - Y1, X2 - X1 ), TwoPID );
    }

    public static double AngleBetweenPointsRadiansDouble( Vector2 From, Vector2 To ) {
        return AngleBetweenPointsRadiansDouble( From.x, From.y, To.x, To.y );
    }

    public static double AngleBetweenPointsRadiansDouble( ZenmevelPoint From, ZenmevelPoint To ) {
        return AngleBetweenPointsRadiansDouble( From.X, From.Y, To.X, To.Y );
    }

    /// <summary>
    /// Same as AngleBetweenPointsRadiansDouble: already adjusted into [0, 2π).
    /// </summary>
    public static double AngleBetweenPointsRadiansDoubleAdjusted( double X1, double Y1, double X2, double Y2 ) {
        return AngleBetweenPointsRadiansDouble( X1, Y1, X2, Y2 );
    }

    public static double AngleBetweenPointsDegreesDouble( double X1, double Y1, double X2, double Y2 ) {
        return SetAngleAndEnsureWithinRange( AngleBetweenPointsRadiansDouble( X1, Y1, X2, Y2 ) * ( 180.0 / Math.PI ), 360.0 );
    }

    public static double AngleBetweenPointsDegreesDouble( ZenmevelPoint From, ZenmevelPoint To ) {
        return AngleBetweenPointsDegreesDouble( From.X, From.Y, To.X, To.Y );
    }

    /// <summary>
    /// True when Angle lies on the arc that runs from Lower up to Upper, wrapping past 360 when Upper
    /// is below Lower (for example 350 to 20 holds 5).
    /// </summary>
    public static bool GetIsAngleBetweenOtherAnglesDegrees( float Angle, float Lower, float Upper ) {
        double angle = SetAngleAndEnsureWithinRange( Angle, 360.0 );
        double lower = SetAngleAndEnsureWithinRange( Lower, 360.0 );
        double upper = SetAngleAndEnsureWithinRange( Upper, 360.0 );
        if ( lower <= upper )
            return angle >= lower && angle <= upper;
        return angle >= lower || angle <= upper;
    }
    #endregion

    #region Distances
    /// <summary>
    /// Integer-only estimate of the length of (XDiff, YDiff).
    /// </summary>
    private static int ApproxLength( long XDiff, long YDiff ) {
        if ( XDiff < 0 ) XDiff = -XDiff;
        if ( YDiff < 0 ) YDiff = -YDiff;
        long min = Math.Min( XDiff, YDiff );
        long max = Math.Max( XDiff, YDiff );
        long approx = ( max * 1007 + min * 441 ) >> 10;
        if ( max < ( min << 4 ) )
            approx -= ( max * 40 ) >> 10;
        return (int)approx;
    }

    /// <summary>
    /// When MaxDistanceOfInterest is 0 or more and the points are further apart than that along
    /// either axis, the larger axis gap is returned instead: already past the limit, without the
    /// full estimate. -1 means no limit.
    /// </summary>
    private static int ApproxDistance( double X1, double Y1, double X2, double Y2, int MaxDistanceOfInterest ) {
        long xDiff = (long)Math.Round( Math.Abs( X2 - X1 ) );
        long yDiff = (long)Math.Round( Math.Abs( Y2 - Y1 ) );
        if ( MaxDistanceOfInterest >= 0 && ( xDiff > MaxDistanceOfInterest || yDiff > MaxDistanceOfInterest ) )
            return (int)Math.Max( xDiff, yDiff );
        return ApproxLength( xDiff, yDiff );
    }

    public static int ApproxDistanceBetweenPointsFast( ZenmevelPoint First, ZenmevelPoint Second, int MaxDistanceOfInterest = -1 ) {
        return ApproxDistance( First.X, First.Y, Second.X, Second.Y, MaxDistanceOfInterest );
    }

    public static int ApproxDistanceBetweenPointsFast( Vector2 First, Vector2 Second, int MaxDistanceOfInterest = -1 ) {
        return ApproxDistance( First.x, First.y, Second.x, Second.y, MaxDistanceOfInterest );
    }

    public static int ApproxDistanceBetweenZenmevelPoints( int X1, int Y1, int X2, int Y2 ) {
        return ApproxLength( (long)X2 - X1, (long)Y2 - Y1 );
    }

    /// <summary>
    /// Exact distance, rounded to the nearest whole unit.
    /// </summary>
    public static int DistanceBetweenPoints( ZenmevelPoint First, ZenmevelPoint Second ) {
        return (int)Math.Round( DistanceBetweenPointsD( First.X, First.Y, Second.X, Second.Y ) );
    }

    public static double DistanceBetweenPointsD( double X1, double Y1, double X2, double Y2 ) {
        double xDiff = X2 - X1;
        double yDiff = Y2 - Y1;
        return Math.Sqrt( xDiff * xDiff + yDiff * yDiff );
    }

    /// <summary>
    /// The larger of the two axis gaps: a quick range that is never more than the true distance.
    /// </summary>
    public static int VeryBasicWrongRange( Vector2 First, Vector2 Second ) {
        return (int)Math.Round( Math.Max( Math.Abs( Second.x - First.x ), Math.Abs( Second.y - First.y ) ) );
    }

    public static int VeryBasicWrongRange( ZenmevelPoint First, ZenmevelPoint Second ) {
        return Math.Max( Math.Abs( Second.X - First.X ), Math.Abs( Second.Y - First.Y ) );
    }

    /// <summary>
    /// False only when both coordinates differ by less than one unit.
    /// </summary>
    public static bool GetAreVector2sAtLeastOneApart( Vector2 First, Vector2 Second ) {
        return Math.Abs( Second.x - First.x ) >= 1f || Math.Abs( Second.y - First.y ) >= 1f;
    }
    #endregion

    #region Points on circles
    public static ZenmevelPoint GetPointFromCircleCenterD( ZenmevelPoint Center, double Radius, double AngleRadians ) {
        return ZenmevelPoint.Create( Center.X + (int)Math.Round( Math.Cos( AngleRadians ) * Radius ),
            Center.Y + (int)Math.Round( Math.Sin( AngleRadians ) * Radius ) );
    }

    public static Vector2 GetPointFromCircleCenterV( Vector2 Center, double Radius, double AngleRadians ) {
        return new Vector2( Center.x + (float)( Math.Cos( AngleRadians ) * Radius ),
            Center.y + (float)( Math.Sin( AngleRadians ) * Radius ) );
    }

    /// <summary>
    /// A point at a random angle whose distance from Center is between MinRadius and MaxRadius,
    /// both included; equal radii give a point exactly that far away.
    /// </summary>
    public static ZenmevelPoint GetRandomPointFromCircleCenter( MersenneTwister Random, ZenmevelPoint Center, int MinRadius, int MaxRadius ) {
        double angle = DegreesToRadiansD( Random.NextDouble( 0, 360 ) );
        int radius = Random.NextInclus( MinRadius, MaxRadius );
        return GetPointFromCircleCenterD( Center, radius, angle );
    }
    #endregion

    #region Other
    /// <summary>
    /// Moves Value toward 1 by the given factor: 1 + (Value - 1) / Factor. For example 1.8 with a
    /// factor of 4 gives 1.2, and 0.6 with a factor of 2 gives 0.8.
    /// </summary>
    public static float AdjustSeverityAround1Float( float Value, float Factor ) {
        return 1f + ( Value - 1f ) / Factor;
    }

    /// <summary>
    /// Rounds to the nearest multiple; halfway rounds up. For example 210 with 40 gives 200.
    /// </summary>
    public static int RoundToMultiple( int Value, int Multiple ) {
        return (int)Math.Floor( (double)Value / Multiple + 0.5 ) * Multiple;
    }

    /// <summary>
    /// True when any part of the line from Start to End lies in the rectangle (edges included).
    /// </summary>
    public static bool LineIntersectsRectangle( int X, int Y, int Width, int Height, ZenmevelPoint Start, ZenmevelPoint End ) {
        double t0 = 0, t1 = 1;
        double dx = End.X - Start.X, dy = End.Y - Start.Y;
        double[] p = { -dx, dx, -dy, dy };
        double[] q = { Start.X - X, X + Width - Start.X, Start.Y - Y, Y + Height - Start.Y };
        for ( int i = 0; i < 4; i++ ) {
            if ( p[i] == 0 ) {
                if ( q[i] < 0 )
                    return false;
                continue;
            }
            double t = q[i] / p[i];
            if ( p[i] < 0 ) {
                if ( t > t1 ) return false;
                if ( t > t0 ) t0 = t;
            } else {
                if ( t < t0 ) return false;
                if ( t < t1 ) t1 = t;
            }
        }
        return true;
    }
    #endregion
}

/// <summary>
/// The ZenmevelPoint helpers on Vector2, and angle wrapping on double.
/// </summary>
public static class MatExtensionMethods {
    public static ZenmevelPoint ToZenmevelPoint( this Vector2 Point ) {
        return ZenmevelPoint.FromUnityVector2( Point );
    }

    /// <summary>
    /// Approximate unless ForbidApproximation is set.
    /// </summary>
    public static int GetDistanceTo( this Vector2 Point, Vector2 Other, bool ForbidApproximation = false ) {
        return ZenmevelPoint.FromUnityVector2( Point ).GetDistanceTo( Other, ForbidApproximation );
    }

    public static int GetDistanceTo( this Vector2 Point, ZenmevelPoint Other, bool ForbidApproximation = false ) {
        return ZenmevelPoint.FromUnityVector2( Point ).GetDistanceTo( Other, ForbidApproximation );
    }

    public static ZenmevelPoint GetRandomPointWithinDistance( this Vector2 Point, MersenneTwister Random, int MinDistance, int MaxDistance ) {
        return ZenmevelPoint.FromUnityVector2( Point ).GetRandomPointWithinDistance( Random, MinDistance, MaxDistance );
    }

    public static float GetAngleToDegrees( this Vector2 Point, Vector2 Other ) {
        return (float)Mat.AngleBetweenPointsDegreesDouble( Point.x, Point.y, Other.x, Other.y );
    }

    public static float GetAngleToDegrees( this Vector2 Point, ZenmevelPoint Other ) {
        return (float)Mat.AngleBetweenPointsDegreesDouble( Point.x, Point.y, Other.X, Other.Y );
    }

    public static int ApproxDistanceBetweenPointsFast( this Vector2 Point, Vector2 Other, int MaxDistanceOfInterest ) {
        return Mat.ApproxDistanceBetweenPointsFast( Point, Other, MaxDistanceOfInterest );
    }

    public static ZenmevelPoint GetPointAtAngleAndDistance( this Vector2 Point, double AngleDegrees, double Distance ) {
        return ZenmevelPoint.FromUnityVector2( Point ).GetPointAtAngleAndDistance( AngleDegrees, Distance );
    }

    public static double SafeAngleAddRadians( this double AngleRadians, double AddRadians ) {
        return Mat.SafeAngleAddRadians( AngleRadians, AddRadians );
    }
}
