/*
 * Builds two static tables, one for attitude factors and one for attitude ranges. Each Initialize
 * walks every enum value from None up to Length, builds a data object and stores it in Lookup at
 * that value's integer index. Factor entries record whether the factor counts against the
 * relationship and load a name, a general description and optional per-race descriptions from the
 * current language. Range entries hold inclusive integer bounds plus a name and a relation line
 * image. GetData and GetRangeFor read those tables, so the matching Initialize must run first.
 */
using Zenmevel.Universal;
using UnityEngine;
using System;

/// <summary>
/// This is a collection of all of the raw data for a given attitude factor type.
/// This class also acts as the static 
/// </summary>
public class AttitudeFactorTypeData {
    public readonly AttitudeFactorType /*ENUM*/ Type;
    //use this for the name of the single should, if shown
    public readonly string Name;
    //this is the actual text without any replacements yet done
    public readonly string GeneralDescription;
    //-or- a collection of text descriptions, one for each possible race, that should only be used if the race is the first index type. Note that a few APOPs have a different flavor.
    public readonly ZenmevelEnumIndexedArray_RaceType<string> /*RaceType*/ RaceSpecificDescription = new ZenmevelEnumIndexedArray_RaceType<string>( RaceType.Length );

    //is this factor bad, or good? Bad is true
    public readonly bool IsNegative = false;

    /// <summary>
    /// Picks the factor's sign from a switch over every known type. None and Length keep IsNegative
    /// false and load no text. Any type without a case throws, so a new AttitudeFactorType member
    /// needs a case here before Initialize can finish.
    /// </summary>
    public AttitudeFactorTypeData( AttitudeFactorType Type ) {
        this.Type = Type;
        bool ShouldInitializeText = true;
        switch ( this.Type ) {
            case AttitudeFactorType.None:
            case AttitudeFactorType.Length: ShouldInitializeText = false; break;
            case AttitudeFactorType.OriginalInherentDislike: IsNegative = true; break;
            case AttitudeFactorType.OriginalInherentLike: IsNegative = false; break;
            case AttitudeFactorType.War: IsNegative = true; break;
            case AttitudeFactorType.PirateAttack: IsNegative = true; break;
            case AttitudeFactorType.ShipKillOutsideWar: IsNegative = true; break;
            case AttitudeFactorType.Pity: IsNegative = false; break;
            case AttitudeFactorType.InvertedPity: IsNegative = true; break;
            case AttitudeFactorType.PoorPublicOrder: IsNegative = true; break;
            case AttitudeFactorType.OurCoupPositive: IsNegative = false; break;
            case AttitudeFactorType.OurCoupNegative: IsNegative = true; break;
            case AttitudeFactorType.Warmonger: IsNegative = true; break;
            case AttitudeFactorType.PlanetEnvy: IsNegative = true; break;
            case AttitudeFactorType.WellbeingAdmiration: IsNegative = false; break;
            case AttitudeFactorType.Weakling: IsNegative = true; break;
            case AttitudeFactorType.DeclarationOfWar: IsNegative = true; break;
            case AttitudeFactorType.EnemyOfMyEnemy: IsNegative = false; break;
            case AttitudeFactorType.FriendOfMyFriend: IsNegative = false; break;
            case AttitudeFactorType.GratefulForTechnology: IsNegative = false; break;
            case AttitudeFactorType.CommercePartner: IsNegative = false; break;
            case AttitudeFactorType.FoundingPartner: IsNegative = false; break;
            case AttitudeFactorType.FuzzyPacifism: IsNegative = false; break;
            case AttitudeFactorType.TheQueenIsDead: IsNegative = true; break;
            case AttitudeFactorType.SuspicionOfConspiracy: IsNegative = true; break;
            case AttitudeFactorType.HatesWimps: IsNegative = true; break;
            case AttitudeFactorType.FearsBullies: IsNegative = true; break;
            case AttitudeFactorType.HappyToAssist: IsNegative = false; break;
            case AttitudeFactorType.GratefulForAssistance: IsNegative = false; break;
            case AttitudeFactorType.ResentfulOfAssistance: IsNegative = true; break;
            case AttitudeFactorType.ResentfulOfIntrusionIntoLocalSpace: IsNegative = true; break;
            case AttitudeFactorType.DestroyedOurSpaceInstallations: IsNegative = true; break;
            case AttitudeFactorType.HeardRumorsNegative: IsNegative = true; break;
            case AttitudeFactorType.HeardRumorsPositive: IsNegative = false; break;
            case AttitudeFactorType.ActsOfTerrorism: IsNegative = true; break;
            case AttitudeFactorType.AnnoyedAtEscapingPOWs: IsNegative = true; break;
            case AttitudeFactorType.ImpressedByEscapingPOWs: IsNegative = false; break;
            case AttitudeFactorType.AngryAtPOWDeaths: IsNegative = true; break;
            case AttitudeFactorType.DisgustedAtWarCrimes: IsNegative = true; break;
            case AttitudeFactorType.ImpressedByWarCrimes: IsNegative = false; break;
            case AttitudeFactorType.TheyHateUs: IsNegative = true; break;
            case AttitudeFactorType.TheyLikeUs: IsNegative = false; break;
            case AttitudeFactorType.GasGiantIgnitionAttempt: IsNegative = true; break;
            case AttitudeFactorType.FearEmpire: IsNegative = true; break;
            case AttitudeFactorType.SmugglerEmpire: IsNegative = true; break;
            case AttitudeFactorType.BetrayedByFederation: IsNegative = true; break;
            case AttitudeFactorType.JointFederationMembership: IsNegative = false; break;
            case AttitudeFactorType.WeNeedToStickTogether: IsNegative = false; break;
            case AttitudeFactorType.LikesTotalWar: IsNegative = false; break;
            case AttitudeFactorType.DislikesTotalWar: IsNegative = true; break;
            default:
                throw new System.Exception( "AttitudeFactorTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!" );
        }

        //load up the names/descriptions/etc here

        if ( ShouldInitializeText ) {
            // Keys are built from the enum name, so War reads "AttitudeFactorType_Name_War" and
            // "AttitudeFactorType_Desc_War".
            Name = Language.Current.GetValue( "AttitudeFactorType_Name_" + this.Type );
            GeneralDescription = Language.Current.GetValue( "AttitudeFactorType_Desc_" + this.Type );
            for ( RaceType race = RaceType.Acutian ; race < RaceType.Length ; race++ ) {
                // Each race gets its own optional key: for example, War with Acutian reads
                // "AttitudeFactorType_Desc_War_Acutian". GetValueIfExists is used because a
                // variant need not exist for every race.
                RaceSpecificDescription[race] = Language.Current.GetValueIfExists( "AttitudeFactorType_Desc_" + this.Type + "_" + race );
            }
        }
    }

    //static components
    public static AttitudeFactorTypeData[] /*AttitudeFactorType*/ Lookup = new AttitudeFactorTypeData[ (int)AttitudeFactorType.Length ];
    /// <summary>
    /// Guards Initialize so the table is built once. The flag is set before the loop, so if a
    /// constructor throws, Lookup stays partly filled and later calls return without retrying.
    /// </summary>
    private static bool HasInitialized = false;

    public static void Initialize() {
        if ( HasInitialized ) return;
        HasInitialized = true;
        // Runs from None to just below Length, so every slot of Lookup, whose size is Length, gets
        // an entry, including None with no text.
        for ( AttitudeFactorType type = AttitudeFactorType.None; type < AttitudeFactorType.Length; type++ ) {
            Lookup[(int)type] = new AttitudeFactorTypeData( type );
        }
    }
}

//generated for User by EnumListGenerator on 12/23/2016 8:51:24 PM
public static class AttitudeRangeTypeExtensionMethods {
    public static AttitudeRangeTypeData GetData( this AttitudeRangeType Type ) {
        // Indexes the shared table by the enum's integer value and returns null until
        // AttitudeRangeTypeData.Initialize has filled that slot.
        return AttitudeRangeTypeData.Lookup[(int)Type];
    }
}
//generated for User by EnumArrayGenerator on 12/23/2016 8:51:22 PM
public class ZenmevelEnumIndexedArray_AttitudeRangeType<T> {
    private readonly T[] internalArray;
    
    public ZenmevelEnumIndexedArray_AttitudeRangeType( AttitudeRangeType Length ) {
        // Length is used as the size, so keys from zero up to Length minus one are valid, and any
        // other key makes the indexer throw IndexOutOfRangeException.
        internalArray = new T[(int)Length];
    }

    public T this[AttitudeRangeType key] {
        get { return internalArray[(int)key]; }
        set { internalArray[(int)key] = value; }
    }
}
//generated for User by EnumListGenerator on 12/23/2016 8:51:24 PM
/// <summary>
/// This is a collection of all of the raw data for a given attitude range type.
/// This class also acts as the static 
/// </summary>
public class AttitudeRangeTypeData {
    public readonly AttitudeRangeType /*ENUM*/ Type;

    public readonly string Name;

    public readonly int MinimumValue;

    public readonly int MaximumValue;


    public readonly GameImage RelationLineImage;

    /// <summary>
    /// Assigns inclusive bounds that together cover -100 through 100 with no gaps or overlaps; for
    /// example, Hate1 holds -49..-25 and Neutral holds -24..24. None and Length keep both bounds at
    /// zero and load no name or image, and an unknown type throws.
    /// </summary>
    public AttitudeRangeTypeData( AttitudeRangeType Type ) {
        this.Type = Type;
        bool ShouldInitializeText = true;
        switch ( this.Type ) {
            case AttitudeRangeType.None:
            case AttitudeRangeType.Length: ShouldInitializeText = false; break;
            case AttitudeRangeType.Hate3:
                MinimumValue = -100;
                MaximumValue = -90;
                break;

            case AttitudeRangeType.Hate2:
                MinimumValue = -89;
                MaximumValue = -50;
                break;

            case AttitudeRangeType.Hate1:
                MinimumValue = -49;
                MaximumValue = -25;
                break;

            case AttitudeRangeType.Neutral:
                MinimumValue = -24;
                MaximumValue = 24;
                break;

            case AttitudeRangeType.Love1:
                MinimumValue = 25;
                MaximumValue = 49;
                break;

            case AttitudeRangeType.Love2:
                MinimumValue = 50;
                MaximumValue = 89;
                break;

            case AttitudeRangeType.Love3:
                MinimumValue = 90;
                MaximumValue = 100;
                break;
            default: throw new System.Exception("AttitudeRangeTypeData.ctor: no switch case defined for '"+this.Type.ToString()+"'!");
        }
        if ( ShouldInitializeText ) {
            Name = Language.Current.GetValue( "AttitudeRangeType_" + this.Type );
            // The image path ends in the type name, for example "Misc/RelationLines/Love2".
            RelationLineImage = Game.Instance.LoadImage( "Misc/RelationLines/" + this.Type, 16, CompressionType.OptionalCompressed, TextureWrapMode.Clamp );
        }

    }
    public static AttitudeRangeTypeData[] /*AttitudeRangeType*/ Lookup = new AttitudeRangeTypeData[ (int)AttitudeRangeType.Length ];
    private static bool HasInitialized = false;

    public static void Initialize() {
        if ( HasInitialized ) return;
        HasInitialized = true;
        for ( AttitudeRangeType type = AttitudeRangeType.None; type < AttitudeRangeType.Length; type++ ) {
            Lookup[(int)type] = new AttitudeRangeTypeData( type );
        }
    }

    /// <summary>
    /// Returns the range whose inclusive bounds contain Value. For 30, only Love1 (25..49) passes
    /// both checks; for -90, Hate3 (-100..-90) matches. Because the loop starts at Hate3, None's
    /// zero bounds are never tested. Lookup must be filled first, since GetData reads it.
    /// </summary>
    public static AttitudeRangeType GetRangeFor( int Value ) {
        for ( AttitudeRangeType type = AttitudeRangeType.Hate3; type < AttitudeRangeType.Length; type++ ) {
            if ( type.GetData().MinimumValue > Value ) continue;
            if ( type.GetData().MaximumValue < Value ) continue;
            return type;
        }

        // Reached only when no range matches, for example with 150 or -101, so anything outside
        // -100..100 is reported as Neutral.
        return AttitudeRangeType.Neutral;
    }
}
