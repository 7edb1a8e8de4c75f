/*
 * Builds one descriptor per CombatLocationType and keeps them in static tables. Each descriptor
 * holds hazard counts, gravity-well intensity, an optional planet background path, a localized
 * name and an outpost flag. Initialize must run first: it constructs every descriptor from None up
 * to the Length sentinel, stores it in Lookup by enum value, and sorts types into the All,
 * PlanetaryLocations and OutpostLocations lists. GetData only reads Lookup, so a type's slot is
 * null until Initialize has run. The constructor chooses values with a switch, probes the disk for
 * planet backgrounds, and throws for any enum value that has no case.
 */
using System;
using System.Collections.Generic;
using System.IO;

public static class CombatLocationTypeExtensionMethods
{
    /// <summary>
    /// Returns null for every type until CombatLocationTypeData.Initialize has filled Lookup; a
    /// value at or beyond Length is outside the array and throws.
    /// </summary>
    public static CombatLocationTypeData GetData( this CombatLocationType Type )
    {
        return CombatLocationTypeData.Lookup[(int)Type];
    }
}
#region Enum Indexed Array
/// <summary>
/// Fixed-size array keyed by CombatLocationType, normally sized by passing
/// CombatLocationType.Length. The key is cast to int, so any key at or past the size throws.
/// </summary>
public class ZenmevelEnumIndexedArray_CombatLocationType<T>
{
    private readonly T[] internalArray;

    public ZenmevelEnumIndexedArray_CombatLocationType( CombatLocationType Length ) { internalArray = new T[(int)Length]; }

    public T this[ CombatLocationType key ] { get { return internalArray[(int)key]; } set { internalArray[(int)key] = value; } }
}
#endregion
public class CombatLocationTypeData
{
    public readonly CombatLocationType Type;
    public readonly int Asteroids;
    public readonly int IceChunks;
    public readonly int GravWellIntensity;
    public readonly String Name = String.Empty;
    /// <summary>
    /// Unlike the other fields this is not readonly. It stays empty for every type except the
    /// Orbit_ ones.
    /// </summary>
    public String SpecialBackground = String.Empty;
    public readonly bool IsOutpostLocation;

    // index by CombatLocationType
    public static readonly CombatLocationTypeData[] Lookup = new CombatLocationTypeData[(int)CombatLocationType.Length];

    // list of them all
    public static readonly List<CombatLocationType> All = new List<CombatLocationType>();

    /// <summary>
    /// Filled from GravWellIntensity &gt; 0. Only the Orbit_ cases set a non-zero intensity (the
    /// smallest is 1), so only those types land here.
    /// </summary>
    public static readonly List<CombatLocationType> PlanetaryLocations = new List<CombatLocationType>();
    public static readonly List<CombatLocationType> OutpostLocations = new List<CombatLocationType>();

    public CombatLocationTypeData( CombatLocationType Type )
    {
        this.Type = Type;
        // Stays true for every real location; only None and the Length sentinel clear it, which
        // skips the name lookup and leaves Name empty.
        bool JustPull = true;
        switch ( this.Type )
        {
            case CombatLocationType.None: //no break
            case CombatLocationType.Length:
                JustPull = false;
                break;
            #region space
            case CombatLocationType.EmptySpace:
                this.Asteroids = 0;
                this.IceChunks = 0;
                this.GravWellIntensity = 0;
                break;
            case CombatLocationType.AsteroidBelt:
                this.Asteroids = 75;
                this.IceChunks = 0;
                this.GravWellIntensity = 0;
                break;
            case CombatLocationType.IceBelt:
                this.Asteroids = 0;
                this.IceChunks = 75;
                this.GravWellIntensity = 0;
                break;
            #endregion
            #region space
            case CombatLocationType.NearMilitaryOutpost: //no break
            case CombatLocationType.NearNonMilitaryOutpost:
                this.IsOutpostLocation = true;
                this.Asteroids = 0;
                this.IceChunks = 0;
                this.GravWellIntensity = 0;
                break;
            #endregion space
            #region planets
            case CombatLocationType.Orbit_Terrestrial: //no break
            case CombatLocationType.Orbit_OverIndustrialized: //no break
            case CombatLocationType.Orbit_TransitionDesert: //no break
            case CombatLocationType.Orbit_IceDwarf: //no break
            case CombatLocationType.Orbit_DenseTurbulent: //no break
            case CombatLocationType.Orbit_HeliosalDesert: //no break
            case CombatLocationType.Orbit_IronSilicate: //no break
            case CombatLocationType.Orbit_Molten: //no break
            case CombatLocationType.Orbit_HypertonicGasGiant: //no break
            case CombatLocationType.Orbit_GaussGasGiant: //no break
            case CombatLocationType.Orbit_EquatorialRing:
                this.Asteroids = 0;
                this.IceChunks = 0;
                // Strips the prefix from the enum name, e.g. Orbit_IceDwarf gives
                // "Planets/IceDwarf". If Images/BattleBackgrounds/Planets/IceDwarf.png is absent
                // under Configuration.CurrentDirectory, the DenseTurbulent image is used instead.
                this.SpecialBackground = "Planets/" + this.Type.ToString().Replace("Orbit_", String.Empty);
                if (!File.Exists(Configuration.CurrentDirectory + "Images/BattleBackgrounds/"
                                 + this.SpecialBackground + ".png"))
                    this.SpecialBackground = "Planets/DenseTurbulent";

                // Sets the per-planet gravity intensity, from 1 up to 10. IceDwarf and
                // DenseTurbulent also get 75 ice chunks, overriding the 0 set just above.
                switch ( this.Type )
                {
                    case CombatLocationType.Orbit_Terrestrial:
                        this.GravWellIntensity = 5;
                        break;
                    case CombatLocationType.Orbit_OverIndustrialized:
                        this.GravWellIntensity = 5;
                        break;
                    case CombatLocationType.Orbit_TransitionDesert:
                        this.GravWellIntensity = 4;
                        break;
                    case CombatLocationType.Orbit_IceDwarf:
                        this.GravWellIntensity = 1;
                        this.IceChunks = 75;
                        break;
                    case CombatLocationType.Orbit_DenseTurbulent:
                        this.GravWellIntensity = 10;
                        this.IceChunks = 75;
                        break;
                    case CombatLocationType.Orbit_HeliosalDesert:
                        this.GravWellIntensity = 1;
                        break;
                    case CombatLocationType.Orbit_IronSilicate:
                        this.GravWellIntensity = 3;
                        break;
                    case CombatLocationType.Orbit_Molten:
                        this.GravWellIntensity = 1;
                        break;
                    case CombatLocationType.Orbit_HypertonicGasGiant:
                        this.GravWellIntensity = 8;
                        break;
                    case CombatLocationType.Orbit_GaussGasGiant:
                        this.GravWellIntensity = 9;
                        break;
                    case CombatLocationType.Orbit_EquatorialRing:
                        this.GravWellIntensity = 7;
                        break;
                }
                break;
            #endregion planets
            // Any enum value added without a matching case makes Initialize throw while it builds
            // the tables.
            default:
                throw new Exception( "CombatLocationTypeData.ctor: no switch case defined for Type '" + this.Type.ToString() + "'!" );
        }

        if ( JustPull )
        {
            // The key is built from the enum name, e.g. "CombatLocationType_Name_AsteroidBelt".
            this.Name = Language.Current.GetValueOnce( "CombatLocationType_Name_" + this.Type );
        }
    }

    private static bool HasInitialized = false;
    public static void Initialize()
    {
        // A second run would add every type to the lists again, so later calls return at once.
        if ( HasInitialized )
            return;//no need to init twice

        HasInitialized = true;

        // None is built and stored in Lookup but kept out of All; the Length sentinel gets no
        // slot, since the array has Length entries.
        for (CombatLocationType Type = CombatLocationType.None; Type < CombatLocationType.Length; Type++)
        {
            CombatLocationTypeData type = CombatLocationTypeData.Lookup[(int)Type] = new CombatLocationTypeData(Type);
            if ( Type != CombatLocationType.None )
                All.Add( Type );
            if ( type.GravWellIntensity > 0 )
                PlanetaryLocations.Add( Type );
            if ( type.IsOutpostLocation )
                OutpostLocations.Add( Type );
        }
    }
}
