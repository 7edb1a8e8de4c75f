using System;

/// <summary>
/// Fixed-point number with three decimal places: RawValue holds the value times 1000, so sums,
/// products and comparisons give the same result on every machine. FromParts(0, 300) is 0.3 and
/// Smallest is 0.001. The NonSim conversions go through floating point and are only for display
/// and loading.
/// </summary>
public struct FInt {
    private const long SCALE = 1000;

    public readonly long RawValue;

    public static readonly FInt Smallest = FromRaw( 1 );

    private FInt( long RawValue ) {
        this.RawValue = RawValue;
    }

    private static FInt FromRaw( long RawValue ) {
        return new FInt( RawValue );
    }

    /// <summary>
    /// PostDecimal is in thousandths: FromParts(1, 250) is 1.25.
    /// </summary>
    public static FInt FromParts( int PreDecimal, int PostDecimal ) {
        if ( PreDecimal < 0 )
            return FromRaw( PreDecimal * SCALE - PostDecimal );
        return FromRaw( PreDecimal * SCALE + PostDecimal );
    }

    public static FInt CreateFromDoubleNonSim( double Value ) {
        return FromRaw( (long)Math.Round( Value * SCALE ) );
    }

    /// <summary>
    /// The whole part, dropping the fraction (toward zero).
    /// </summary>
    public int IntValue { get { return (int)( RawValue / SCALE ); } }
    public long LongValue { get { return RawValue / SCALE; } }

    public float ToFloatNonSim() { return (float)RawValue / SCALE; }
    public double ToDoubleNonSim() { return (double)RawValue / SCALE; }
    public int ToRoundedIntNonSim() { return (int)Math.Round( (double)RawValue / SCALE ); }

    /// <summary>
    /// Whole numbers (int or long) convert to FInt directly, so they mix freely with FInt in sums,
    /// products and comparisons.
    /// </summary>
    public static implicit operator FInt( long Value ) { return FromRaw( Value * SCALE ); }

    public static FInt operator +( FInt Left, FInt Right ) { return FromRaw( Left.RawValue + Right.RawValue ); }
    public static FInt operator -( FInt Left, FInt Right ) { return FromRaw( Left.RawValue - Right.RawValue ); }
    public static FInt operator *( FInt Left, FInt Right ) { return FromRaw( Left.RawValue * Right.RawValue / SCALE ); }
    public static FInt operator /( FInt Left, FInt Right ) { return FromRaw( Left.RawValue * SCALE / Right.RawValue ); }

    public static bool operator ==( FInt Left, FInt Right ) { return Left.RawValue == Right.RawValue; }
    public static bool operator !=( FInt Left, FInt Right ) { return Left.RawValue != Right.RawValue; }
    public static bool operator <( FInt Left, FInt Right ) { return Left.RawValue < Right.RawValue; }
    public static bool operator >( FInt Left, FInt Right ) { return Left.RawValue > Right.RawValue; }
    public static bool operator <=( FInt Left, FInt Right ) { return Left.RawValue <= Right.RawValue; }
    public static bool operator >=( FInt Left, FInt Right ) { return Left.RawValue >= Right.RawValue; }

    public override bool Equals( object obj ) {
        return obj is FInt && ( (FInt)obj ).RawValue == RawValue;
    }

    public override int GetHashCode() {
        return RawValue.GetHashCode();
    }

    public override string ToString() {
        return ToDoubleNonSim().ToString( System.Globalization.CultureInfo.InvariantCulture );
    }
}
