/*
 * Holds per-image data for NodeImageType: an image name, a center point and a radius for each
 * value, built once into a static table. Initialize constructs one NodeImageTypeData for each
 * value from None up to, but not including, Length, and stores it at the value's int index. The
 * GetData extension method reads that table, so Initialize has to run before any GetData call, or
 * the call returns null. ZenmevelEnumIndexedArray_NodeImageType is a separate generic array keyed
 * by the same enum through int casts.
 */
using System;

/// <summary>
/// GetData is a plain array read keyed by the enum's int value. A value at or beyond the table's
/// size throws IndexOutOfRangeException, and a slot Initialize has not filled gives null.
/// </summary>
public static class NodeImageTypeExtensionMethods
{
    public static NodeImageTypeData GetData(this NodeImageType Type)
    {
        return NodeImageTypeData.Lookup[(int)Type];
    }
}
/// <summary>
/// A fixed-size array of T addressed by NodeImageType instead of by int, so callers index it with
/// enum values directly.
/// </summary>
public class ZenmevelEnumIndexedArray_NodeImageType<T>
{
    /// <summary>
    /// One slot per enum value below the length passed to the constructor, starting at default(T).
    /// </summary>
    private readonly T[] internalArray;

    /// <summary>
    /// The enum value is used as the size. Passing NodeImageType.Length gives one slot for every
    /// value before it.
    /// </summary>
    public ZenmevelEnumIndexedArray_NodeImageType(NodeImageType Length)
    {
        internalArray = new T[(int)Length];
    }

    /// <summary>
    /// The key is cast straight to an int index with no checks, so a key at or past the
    /// constructor's length throws IndexOutOfRangeException.
    /// </summary>
    public T this[NodeImageType key]
    {
        get { return this.internalArray[(int)key]; }
        set { this.internalArray[(int)key] = value; }
    }
}
/// <summary>
/// Immutable description of one node image. Instances are created only by Initialize and then
/// shared through Lookup.
/// </summary>
public class NodeImageTypeData
{
    /// <summary>
    /// The enum value this entry was built for, which matches its index in Lookup.
    /// </summary>
    public readonly NodeImageType Type;
    /// <summary>
    /// Left null for None and Length, because those cases assign nothing.
    /// </summary>
    public readonly string ImageName;
    /// <summary>
    /// Left at the default value of ZenmevelPoint for None and Length.
    /// </summary>
    public readonly ZenmevelPoint CenterPoint;
    /// <summary>
    /// Zero for None and Length. In each numbered family, such as DenseTurbulent1 to 3, all three
    /// variants share the same radius and center point.
    /// </summary>
    public readonly int Radius;
    /// <summary>
    /// Fills the readonly fields from a single switch on Type. Because the fields are readonly,
    /// this is the only place their values can be set.
    /// </summary>
    public NodeImageTypeData(NodeImageType Type)
    {
        this.Type = Type;
        switch (this.Type)
        {
            // Any enum value without a case throws here. Adding a NodeImageType member therefore
            // needs a matching case, or Initialize fails when it reaches that value.
            default:
                throw new Exception( "NodeImageTypeData.ctor: no switch case defined for '" + this.Type + "'!" );
            // These two values get an entry that has no name, a default center point and a radius
            // of 0.
            case NodeImageType.None:
            case NodeImageType.Length:
                break;
            case NodeImageType.DenseTurbulent1:
                this.ImageName = "DenseTurbulent1";
                this.CenterPoint = ZenmevelPoint.Create( 128, 128 );
                this.Radius = 85;
                break;
            case NodeImageType.DenseTurbulent2:
                this.ImageName = "DenseTurbulent2";
                this.CenterPoint = ZenmevelPoint.Create( 128, 128 );
                this.Radius = 85;
                break;
            case NodeImageType.DenseTurbulent3:
                this.ImageName = "DenseTurbulent3";
                this.CenterPoint = ZenmevelPoint.Create( 128, 128 );
                this.Radius = 85;
                break;
            case NodeImageType.EquatorialRing1:
                this.ImageName = "EquatorialRing1";
                this.CenterPoint = ZenmevelPoint.Create( 128, 128 );
                this.Radius = 58;
                break;
            case NodeImageType.EquatorialRing2:
                this.ImageName = "EquatorialRing2";
                this.CenterPoint = ZenmevelPoint.Create( 128, 128 );
                this.Radius = 58;
                break;
            case NodeImageType.EquatorialRing3:
                this.ImageName = "EquatorialRing3";
                this.CenterPoint = ZenmevelPoint.Create( 128, 128 );
                this.Radius = 58;
                break;
            case NodeImageType.GaussGasGiant1:
                this.ImageName = "GaussGasGiant1";
                this.CenterPoint = ZenmevelPoint.Create( 128, 128 );
                this.Radius = 95;
                break;
            case NodeImageType.GaussGasGiant2:
                this.ImageName = "GaussGasGiant2";
                this.CenterPoint = ZenmevelPoint.Create( 128, 128 );
                this.Radius = 95;
                break;
            case NodeImageType.GaussGasGiant3:
                this.ImageName = "GaussGasGiant3";
                this.CenterPoint = ZenmevelPoint.Create( 128, 128 );
                this.Radius = 95;
                break;
            case NodeImageType.HeliosalDesert1:
                this.ImageName = "HeliosalDesert1";
                this.CenterPoint = ZenmevelPoint.Create( 64, 64 );
                this.Radius = 50;
                break;
            case NodeImageType.HeliosalDesert2:
                this.ImageName = "HeliosalDesert2";
                this.CenterPoint = ZenmevelPoint.Create( 64, 64 );
                this.Radius = 50;
                break;
            case NodeImageType.HeliosalDesert3:
                this.ImageName = "HeliosalDesert3";
                this.CenterPoint = ZenmevelPoint.Create( 64, 64 );
                this.Radius = 50;
                break;
            case NodeImageType.HypertonicGasGiant1:
                this.ImageName = "HypertonicGasGiant1";
                this.CenterPoint = ZenmevelPoint.Create( 128, 128 );
                this.Radius = 90;
                break;
            case NodeImageType.HypertonicGasGiant2:
                this.ImageName = "HypertonicGasGiant2";
                this.CenterPoint = ZenmevelPoint.Create( 128, 128 );
                this.Radius = 90;
                break;
            case NodeImageType.HypertonicGasGiant3:
                this.ImageName = "HypertonicGasGiant3";
                this.CenterPoint = ZenmevelPoint.Create( 128, 128 );
                this.Radius = 90;
                break;
            case NodeImageType.IceDwarf1:
                this.ImageName = "IceDwarf1";
                this.CenterPoint = ZenmevelPoint.Create( 48, 48 );
                this.Radius = 37;
                break;
            case NodeImageType.IceDwarf2:
                this.ImageName = "IceDwarf2";
                this.CenterPoint = ZenmevelPoint.Create( 48, 48 );
                this.Radius = 37;
                break;
            case NodeImageType.IceDwarf3:
                this.ImageName = "IceDwarf3";
                this.CenterPoint = ZenmevelPoint.Create( 48, 48 );
                this.Radius = 37;
                break;
            case NodeImageType.IronSilicate1:
                this.ImageName = "IronSilicate1";
                this.CenterPoint = ZenmevelPoint.Create( 48, 48 );
                this.Radius = 37;
                break;
            case NodeImageType.IronSilicate2:
                this.ImageName = "IronSilicate2";
                this.CenterPoint = ZenmevelPoint.Create( 48, 48 );
                this.Radius = 37;
                break;
            case NodeImageType.IronSilicate3:
                this.ImageName = "IronSilicate3";
                this.CenterPoint = ZenmevelPoint.Create( 48, 48 );
                this.Radius = 37;
                break;
            case NodeImageType.Molten1:
                this.ImageName = "Molten1";
                this.CenterPoint = ZenmevelPoint.Create( 64, 64 );
                this.Radius = 44;
                break;
            case NodeImageType.Molten2:
                this.ImageName = "Molten2";
                this.CenterPoint = ZenmevelPoint.Create( 64, 64 );
                this.Radius = 44;
                break;
            case NodeImageType.Molten3:
                this.ImageName = "Molten3";
                this.CenterPoint = ZenmevelPoint.Create( 64, 64 );
                this.Radius = 44;
                break;
            case NodeImageType.OverIndustrialized1:
                this.ImageName = "OverIndustrialized1";
                this.CenterPoint = ZenmevelPoint.Create( 73, 73 );
                this.Radius = 60;
                break;
            case NodeImageType.OverIndustrialized2:
                this.ImageName = "OverIndustrialized2";
                this.CenterPoint = ZenmevelPoint.Create( 73, 73 );
                this.Radius = 60;
                break;
            case NodeImageType.OverIndustrialized3:
                this.ImageName = "OverIndustrialized3";
                this.CenterPoint = ZenmevelPoint.Create( 73, 73 );
                this.Radius = 60;
                break;
            case NodeImageType.Terrestrial1:
                this.ImageName = "Terrestrial1";
                this.CenterPoint = ZenmevelPoint.Create( 90, 90 );
                this.Radius = 73;
                break;
            case NodeImageType.Terrestrial2:
                this.ImageName = "Terrestrial2";
                this.CenterPoint = ZenmevelPoint.Create( 90, 90 );
                this.Radius = 73;
                break;
            case NodeImageType.Terrestrial3:
                this.ImageName = "Terrestrial3";
                this.CenterPoint = ZenmevelPoint.Create( 90, 90 );
                this.Radius = 73;
                break;
            case NodeImageType.TransitionDesert1:
                this.ImageName = "TransitionDesert1";
                this.CenterPoint = ZenmevelPoint.Create( 73, 73 );
                this.Radius = 62;
                break;
            case NodeImageType.TransitionDesert2:
                this.ImageName = "TransitionDesert2";
                this.CenterPoint = ZenmevelPoint.Create( 73, 73 );
                this.Radius = 62;
                break;
            case NodeImageType.TransitionDesert3:
                this.ImageName = "TransitionDesert3";
                this.CenterPoint = ZenmevelPoint.Create( 73, 73 );
                this.Radius = 62;
                break;
            // BlackMarket and the three outpost cases set ImageName to string.Empty rather than to
            // a name, while still supplying a center point and radius.
            case NodeImageType.BlackMarket:
                this.ImageName = string.Empty;
                this.CenterPoint = ZenmevelPoint.Create( 128, 128 );
                this.Radius = 49;
                break;
            case NodeImageType.ManufacturingOutpost:
                this.ImageName = string.Empty;
                this.CenterPoint = ZenmevelPoint.Create( 36, 33 );
                this.Radius = 28;
                break;
            case NodeImageType.MilitaryOutpost:
                this.ImageName = string.Empty;
                this.CenterPoint = ZenmevelPoint.Create( 49, 52 );
                this.Radius = 41;
                break;
            case NodeImageType.ScienceOutpost:
                this.ImageName = string.Empty;
                this.CenterPoint = ZenmevelPoint.Create( 31, 33 );
                this.Radius = 28;
                break;
        }
    }
    /// <summary>
    /// Sized to a fixed 38 slots. Initialize writes one slot for every enum value below Length, so
    /// Length must not exceed 38, or the loop throws IndexOutOfRangeException.
    /// </summary>
    public static NodeImageTypeData[] Lookup = new NodeImageTypeData[ 38 ];
    /// <summary>
    /// Set before the loop runs. If a constructor throws partway through, later Initialize calls
    /// return at once, and the remaining slots stay null.
    /// </summary>
    private static bool HasInitialized = false;
    /// <summary>
    /// Safe to call more than once. Only the first call builds the table, and later calls return
    /// without rebuilding it.
    /// </summary>
    public static void Initialize()
    {
        if ( HasInitialized ) return;
        HasInitialized = true;
        // Steps through the enum as ints from None upward. Length is excluded, so its own case is
        // never constructed here.
        for ( NodeImageType type = NodeImageType.None ; type < NodeImageType.Length ; type++ )
        {
            Lookup[ (int)type ] = new NodeImageTypeData( type );
        }
    }
    public void PreloadAllImages()
    {
    }
}
