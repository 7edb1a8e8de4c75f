/*
 * Divides influence values into seven named bands, Hate3 to Love3, each with an inclusive integer
 * range, a localized name and a relation-line image. Initialize fills the static Lookup once.
 * GetRangeFor walks the bands in enum order through GetData and returns the band that contains a
 * value.
 */
using System;

public static class InfluenceRangeTypeExtensionMethods
{
    public static InfluenceRangeTypeData GetData( this InfluenceRangeType Type )
    {
        return InfluenceRangeTypeData.Lookup[(int)Type];
    }
}
public class ZenmevelEnumIndexedArray_InfluenceRangeType<T>
{
    private readonly T[] internalArray;

    public ZenmevelEnumIndexedArray_InfluenceRangeType( InfluenceRangeType Length )
    {
        internalArray = new T[(int)Length];
    }

    public T this[InfluenceRangeType key]
    {
        get
        {
            return internalArray[(int)key];
        }
        set
        {
            internalArray[(int)key] = value;
        }
    }
}
public class InfluenceRangeTypeData
{
    public readonly InfluenceRangeType Type;
    public readonly string Name;
    public readonly int MinimumValue;
    /// <summary>
    /// Both bounds are inclusive. The bands are contiguous, for example Hate2 ends at -50 and Hate1
    /// begins at -49, so together they cover -100 to 100 with no gaps or overlaps.
    /// </summary>
    public readonly int MaximumValue;
    

    public readonly GameImage RelationLineImage;
    

    public InfluenceRangeTypeData( InfluenceRangeType Type )
    {
        this.Type = Type;
        bool isRealEntry = true;

        switch ( this.Type )
        {
            case InfluenceRangeType.None:
            case InfluenceRangeType.Length:
                {
                    // None and Length get no name or image, and their bounds stay 0.
                    isRealEntry = false;
                    break;
                }
            case InfluenceRangeType.Hate3: 
                {

                    this.MinimumValue = -100;
                    this.MaximumValue = -90;

                    break;
                }
            case InfluenceRangeType.Hate2: 
                {

                    this.MinimumValue = -89;
                    this.MaximumValue = -50;

                    break;
                }
            case InfluenceRangeType.Hate1: 
                {

                    this.MinimumValue = -49;
                    this.MaximumValue = -25;

                    break;
                }
            case InfluenceRangeType.Neutral: 
                {

                    // Neutral is the widest band, with 49 values from -24 to 24.
                    this.MinimumValue = -24;
                    this.MaximumValue = 24;

                    break;
                }
            case InfluenceRangeType.Love1: 
                {

                    this.MinimumValue = 25;
                    this.MaximumValue = 49;

                    break;
                }
            case InfluenceRangeType.Love2: 
                {

                    this.MinimumValue = 50;
                    this.MaximumValue = 89;

                    break;
                }
            case InfluenceRangeType.Love3: 
                {

                    this.MinimumValue = 90;
                    this.MaximumValue = 100;

                    break;
                }
            default:
                throw new Exception("InfluenceRangeTypeData.ctor: no switch case defined for '" + this.Type + "'!");
        }

        if ( isRealEntry )
        {
            this.Name = Language.Current.GetValue("InfluenceRangeType_" + this.Type);
    
            // The image path is the folder plus the enum name, for example
            // Misc/RelationLines/Love2.
            this.RelationLineImage = Game.Instance.LoadImage("Misc/RelationLines/" + this.Type, 16, CompressionType.OptionalCompressed, UnityEngine.TextureWrapMode.Clamp);
        }
    }
    public static InfluenceRangeTypeData[] Lookup = new InfluenceRangeTypeData[8];
    private static bool HasInitialized = false;

    
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;

        for ( InfluenceRangeType i = InfluenceRangeType.None; i < InfluenceRangeType.Length; i++ )
        {
            Lookup[(int)i] = new InfluenceRangeTypeData( i );
        }
    }

    /// <summary>
    /// Requires Initialize first, since GetData reads Lookup. Returns the first band with
    /// MinimumValue &lt;= Value &lt;= MaximumValue: 30 fails Hate3 through Neutral and matches
    /// Love1 (25 to 49). Values outside -100 to 100 match no band and fall back to Neutral, so -150
    /// reads as Neutral, not Hate3.
    /// </summary>
    public static InfluenceRangeType GetRangeFor( int Value )
    {
        // Starting at Hate3 keeps None, whose bounds are both 0, out of the scan.
        for ( InfluenceRangeType i = InfluenceRangeType.Hate3; i < InfluenceRangeType.Length; i++ )
        {
            if ( i.GetData().MinimumValue > Value )
                continue;
            if ( i.GetData().MaximumValue < Value )
                continue;
            return i;
        }
        return InfluenceRangeType.Neutral;
    }
}
