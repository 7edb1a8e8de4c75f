/*
 * Holds the shared font, size, wrap widths and colour used to lay out bleats, plus a static table
 * of per-type text templates. Initialize builds one entry per enum value and GetData reads it by
 * integer index. Each entry loads a general template and optional per-race templates from the
 * current language. Named placeholders in those templates are rewritten to positional ones, so
 * string.Format can fill them with the arguments RacialBleat passes.
 */
using Zenmevel.Universal;
using System;
using Zenmevel.HotM.ExternalVis;
using UnityEngine;

public static class BleatTypeExtensionMethods {
    public static BleatTypeData GetData( this BleatType Type ) {
        return BleatTypeData.Lookup[(int)Type];
    }
}
//generated for User by EnumArrayGenerator on 3/25/2016 8:53:38 PM
public class ZenmevelEnumIndexedArray_BleatType<T> {
    private readonly T[] internalArray;
    
    public ZenmevelEnumIndexedArray_BleatType( BleatType Length ) {
        internalArray = new T[(int)Length];
    }

    public T this[BleatType key] {
        get { return internalArray[(int)key]; }
        set { internalArray[(int)key] = value; }
    }
}

//generated for User by EnumListGenerator on 3/25/2016 8:53:40 PM
/// <summary>
///     This is a collection of all of the raw data for a given bleat , this also acts as the static 
/// </summary>
public class BleatTypeData {
    #region Constants
    public const BitmapFontType BLEAT_FONT = BitmapFontType.EarthADNormal;
    public const float BLEAT_FONT_SIZE = 17f;
    /// <summary>
    /// RacialBleat wraps with this width and TextOnlyBleat with the non-racial one; both are
    /// currently 740.
    /// </summary>
    public const int RACIAL_BLEAT_WRAPPED_WIDTH = 740;
    public const int NONRACIAL_BLEAT_WRAPPED_WIDTH = 740;
    /// <summary>
    /// A static field rather than a const because a Color struct cannot be a C# constant.
    /// </summary>
    public static UnityEngine.Color BLEAT_COLOR = ColorMath.FromRGB(115, 195, 173);
    #endregion

    #region Instance fields
    public readonly BleatType Type;

    public readonly BleatPriority Priority;

    //this is the actual text without any replacements yet done
    public readonly string GeneralTextTemplate = string.Empty;

    //-or- a collection of text descriptions, one for each possible race, that should only be used if the race is the first index type. Note that a few APOPs have a different flavor.
    public readonly ZenmevelEnumIndexedArray_RaceType<string> RaceSpecificTextTemplates = new ZenmevelEnumIndexedArray_RaceType<string>( RaceType.Length );
    #endregion
    
    #region Constructor
    /// <summary>
    /// No known type sets anything special. The switch only separates None and Length, which skip
    /// loading and keep an empty general template, from unknown types, which throw.
    /// </summary>
    public BleatTypeData( BleatType Type ) {
        this.Type = Type;
        bool ShouldInitializeText = true;
        switch ( this.Type ) {
            case BleatType.None:
            case BleatType.Length: ShouldInitializeText = false; break;
            case BleatType.FirstRaceInSpace: break;
            case BleatType.SecondRaceGetsIntoSpace: break;
            case BleatType.OtherRacesGetIntoSpace: break;
            case BleatType.LastRaceGetsIntoSpace: break;
            case BleatType.RaceDeclaresWarOfAggression: break;
            case BleatType.RaceDeclaresWarOfDefense: break;
            case BleatType.ConstructionCompleteOnPlanet: break;
            case BleatType.MoonColonizedAtPlanet: break;
            case BleatType.ResearchCompletedByRace: break;
            case BleatType.RaceWipesOutAnother: break;
            case BleatType.RaceWantsAResource: break;
            case BleatType.RaceDoesntLikePlayer: break;
            case BleatType.LargestMilitary: break;
            case BleatType.AttackedByPirates: break;
            case BleatType.DiseaseBreaksOut: break;
            case BleatType.NewSkylaxianSenateSpeaker: break;
            case BleatType.SkylaxianElection: break;
            case BleatType.NewThoraxianHiveQueen: break;
            case BleatType.LostAShip: break;
            case BleatType.VaccineIsDiscovered: break;
            case BleatType.InternalWarStarts: break;
            default: throw new System.Exception( "BleatTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!" );
        }

        if ( ShouldInitializeText ) {
            // The key is "BleatType_TextTemplate_" plus the type name, for example
            // BleatType_TextTemplate_LostAShip. The per-race keys below add "_" and the race name.
            GeneralTextTemplate = TranslateHumanReadableFormatParametersToMachineReadableOnes(Language.Current.GetValue( "BleatType_TextTemplate_" + this.Type ));
            for ( RaceType race = RaceType.Acutian ; race < RaceType.Length ; race++ ) {
                RaceSpecificTextTemplates[race] = TranslateHumanReadableFormatParametersToMachineReadableOnes(Language.Current.GetValueIfExists( "BleatType_TextTemplate_" + this.Type + "_" + race ));
            }
        }
    }
    #endregion

    #region Static members

    // Static type-data lookup
    public static BleatTypeData[] Lookup = new BleatTypeData[(int)BleatType.Length];
    private static bool HasInitialized = false;

    /// <summary>
    /// Maps each named placeholder to the index of the argument that RacialBleat.GetUnwrappedText
    /// passes in that position. For example, "{RelatedRace} lost {RelatedShipName}" becomes "{0}
    /// lost {5}". Zero-length text is returned unchanged.
    /// </summary>
    private string TranslateHumanReadableFormatParametersToMachineReadableOnes(string text) {
        if ( text.Length > 0 ) {
            text = text.Replace("{RelatedRace}", "{0}");
            text = text.Replace("{RelatedBuildingType}", "{1}");
            text = text.Replace("{RelatedNode}", "{2}");
            text = text.Replace("{RelatedResourceType}", "{3}");
            text = text.Replace("{RelatedShipType}", "{4}");
            text = text.Replace("{RelatedShipName}", "{5}");
            text = text.Replace("{RelatedString}", "{6}");
            text = text.Replace("{RelatedDiseaseType}", "{7}");
            text = text.Replace("{RelatedTechType}", "{8}");
        }
        return text;
    }

    public static void Initialize() {
        // Repeat calls do nothing once the flag is set, so every BleatTypeData is built exactly
        // once.
        if ( HasInitialized ) return;
        HasInitialized = true;
        for ( BleatType type = BleatType.None; type < BleatType.Length; type++ ) {
            Lookup[(int)type] = new BleatTypeData( type );
        }
    }
    #endregion
}
