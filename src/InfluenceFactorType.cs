/*
 * Defines one immutable record per InfluenceFactorType. Each record holds whether the factor is
 * negative, whether it is disabled on easy mode, two flags that only certain hostile factors set,
 * and the localized name, general description and optional per-race descriptions. Initialize fills
 * the static Lookup once by the enum's integer value, and GetData reads from it. Every real case
 * assigns IsNegative explicitly, while the other three flags stay false unless a case sets them.
 */
using System;

public static class InfluenceFactorTypeExtensionMethods
{
    /// <summary>
    /// Returns null until Initialize has run, and throws for values outside the array.
    /// </summary>
    public static InfluenceFactorTypeData GetData( this InfluenceFactorType Type )
    {
        return InfluenceFactorTypeData.Lookup[(int)Type];
    }
}
/// <summary>
/// A fixed-size array keyed by the enum cast to int and sized by the Length value passed in.
/// </summary>
public class ZenmevelEnumIndexedArray_InfluenceFactorType<T>
{
    private readonly T[] internalArray;

    public ZenmevelEnumIndexedArray_InfluenceFactorType( InfluenceFactorType Length )
    {
        internalArray = new T[(int)Length];
    }

    public T this[InfluenceFactorType key]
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
public class InfluenceFactorTypeData
{
    public readonly InfluenceFactorType Type;
    public readonly string Name;
    public readonly string GeneralDescription;
    public readonly bool IsNegative;
    /// <summary>
    /// True for four factors only, all of them negative.
    /// </summary>
    public readonly bool IsDisabledOnEasyMode;
    /// <summary>
    /// Set only by five hostile cases, and each of them also sets AllowsHarmingMyFriends, so the
    /// two flags always agree.
    /// </summary>
    public readonly bool AllowsEnemyOfMyEnemy;
    public readonly bool AllowsHarmingMyFriends;
    /// <summary>
    /// One slot per RaceType. Slots for values before Acutian are never assigned and keep null.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_RaceType<string> RaceSpecificDescription = new ZenmevelEnumIndexedArray_RaceType<string>( RaceType.Length );
    

    /// <summary>
    /// Fields a case leaves out keep their defaults. Unlisted enum values throw in the default
    /// branch.
    /// </summary>
    public InfluenceFactorTypeData( InfluenceFactorType Type )
    {
        this.Type = Type;
        bool isRealEntry = true;

        switch ( this.Type )
        {
            case InfluenceFactorType.None:
            // Placeholders skip all localized text, so Name, GeneralDescription and every race
            // slot stay null.
            case InfluenceFactorType.Length:
                {
                    isRealEntry = false;
                    break;
                }
            // Negative factors set only IsNegative unless they are among the few flagged cases
            // below.
            case InfluenceFactorType.HatredFromFirstRace: 
                {

                    this.IsNegative = true;

					break;
                }
            case InfluenceFactorType.HydralOppression: 
                {

                    this.IsNegative = true;

					break;
                }
            // First of the five cases that set both Allows flags. The others are
            // CapturedOurOutposts, ActsOfTerrorism, AidedAResistanceAgainstUs and OpposedUsInWar.
            case InfluenceFactorType.AttacksAgainstOurShips: 
                {

                    this.IsNegative = true;
                    this.AllowsEnemyOfMyEnemy = true;
                    this.AllowsHarmingMyFriends = true;
                    break;
                }
            case InfluenceFactorType.CapturedOurOutposts: 
                {

                    this.IsNegative = true;
                    this.AllowsEnemyOfMyEnemy = true;
                    this.AllowsHarmingMyFriends = true;
                    break;
                }
            // Assigning false matches the field's default, so these lines on positive factors
            // change no value.
            case InfluenceFactorType.CameToOurDefense: 
                {

                    this.IsNegative = false;
                    break;
                }
            case InfluenceFactorType.ActsOfTerrorism: 
                {

                    this.IsNegative = true;
                    this.AllowsEnemyOfMyEnemy = true;
                    this.AllowsHarmingMyFriends = true;
                    break;
                }
            case InfluenceFactorType.GiftOfSpacefaringTech: 
                {

                    this.IsNegative = false;
                    break;
                }
            case InfluenceFactorType.DisseminationOfSpacefaringTech: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.StoleOurTechnology: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.StoleOurRawResources: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.BenevolentDiplomacy: 
                {

                    this.IsNegative = false;
                    break;
                }
            case InfluenceFactorType.Gifts: 
                {

                    this.IsNegative = false;
                    break;
                }
            case InfluenceFactorType.OutsourcingHelp: 
                {

                    this.IsNegative = false;
                    break;
                }
            // Cheat_Positive is a real entry like any other, so it gets a name and description
            // lookup too.
            case InfluenceFactorType.Cheat_Positive: 
                {

                    this.IsNegative = false;
                    break;
                }
            // The EnemyOfMyEnemy factor is positive and sets neither Allows flag.
            case InfluenceFactorType.EnemyOfMyEnemy: 
                {

                    this.IsNegative = false;
                    break;
                }
            // First of four factors disabled on easy mode. The others are AbettingTheEnemy,
            // HarmingMyFriends and DisgruntledAtLackOfAttention.
            case InfluenceFactorType.HostileAlliance: 
                {

                    this.IsNegative = true;
                    this.IsDisabledOnEasyMode = true;
                    break;
                }
            case InfluenceFactorType.TheGreatPeacebroker: 
                {

                    this.IsNegative = false;
                    break;
                }
            case InfluenceFactorType.MyFavoriteWarmonger: 
                {

                    this.IsNegative = false;
                    break;
                }
            case InfluenceFactorType.TradeBroker: 
                {

                    this.IsNegative = false;
                    break;
                }
            case InfluenceFactorType.AskingForFavors: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.GoodAdvisor: 
                {

                    this.IsNegative = false;
                    break;
                }
            case InfluenceFactorType.PoliticalMeddler: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.AbettingTheEnemy: 
                {

                    this.IsNegative = true;
                    this.IsDisabledOnEasyMode = true;
                    break;
                }
            case InfluenceFactorType.FoundingPartner: 
                {

                    this.IsNegative = false;
                    break;
                }
            // HarmingMyFriends is disabled on easy mode but does not set AllowsHarmingMyFriends;
            // only the five flagged hostile cases set that.
            case InfluenceFactorType.HarmingMyFriends: 
                {

                    this.IsNegative = true;
                    this.IsDisabledOnEasyMode = true;
                    break;
                }
            case InfluenceFactorType.FriendInNeed: 
                {

                    this.IsNegative = false;
                    break;
                }
            case InfluenceFactorType.ExcellentBribes: 
                {

                    this.IsNegative = false;
                    break;
                }
            case InfluenceFactorType.BackhandedDiplomacy: 
                {

                    this.IsNegative = false;
                    break;
                }
            // HatesWimps and FearsBullies are negative and set no other flag.
            case InfluenceFactorType.HatesWimps: 
                {
                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.FearsBullies: 
                {
                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.TerrorizedOurEnemies: 
                {
                    this.IsNegative = false;
                    break;
                }
            case InfluenceFactorType.ExcellentFighter: 
                {
                    this.IsNegative = false;
                    break;
                }
            // Fourth case that sets both Allows flags together.
            case InfluenceFactorType.AidedAResistanceAgainstUs: 
                {
                    this.IsNegative = true;
                    this.AllowsEnemyOfMyEnemy = true;
                    this.AllowsHarmingMyFriends = true;
                    break;
                }
            case InfluenceFactorType.UsageOfNuclearWeaponsInOrbit: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.BombedUsFromOrbit: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.FailedToLiveUpToYourEndOfAContract: 
                {

                    this.IsNegative = true;
                    break;
                }
            // Last of the four factors disabled on easy mode.
            case InfluenceFactorType.DisgruntledAtLackOfAttention: 
                {

                    this.IsNegative = true;
                    this.IsDisabledOnEasyMode = true;
                    break;
                }
            case InfluenceFactorType.IntimidatedByExtremeViolence: 
                {

                    this.IsNegative = false;
                    break;
                }
            case InfluenceFactorType.HelpedAttackOurEnemies: 
                {

                    this.IsNegative = false;
                    break;
                }
            case InfluenceFactorType.YouRanFromTheAFA: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.YouRanFromOurAssassins: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.ActsOfCowardice: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.BetrayedUsDuringCombat: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.BrokeNeutralityDuringCombat: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.DestroyingOurSatellites: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.AidedUsInWar: 
                {

                    this.IsNegative = false;
                    break;
                }
            // Fifth and last case that sets both Allows flags.
            case InfluenceFactorType.OpposedUsInWar: 
                {

                    this.IsNegative = true;
                    this.AllowsEnemyOfMyEnemy = true;
                    this.AllowsHarmingMyFriends = true;
                    break;
                }
            case InfluenceFactorType.BetrayalFromWithinFederation: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.DestroyingOurOrbitalMilitaryFacilities: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.DestroyingOurOrbitalCivilianFacilities: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.DispersalOfPoisonsIntoOurAtmosphere: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.CollateralDamageAgainstOurShips: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.HelpingUsCleanUpAntiFederationScum: 
                {

                    this.IsNegative = false;
                    break;
                }
            case InfluenceFactorType.AttackedOurAntiFederationPopulace: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.MistrustDespiteExtremeBrutality: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.LoathingFromExtremeBrutality: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.MercenaryScum: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.GotInOurWay: 
                {

                    this.IsNegative = true;
                    break;
                }
            case InfluenceFactorType.HelpedWithInternalMatters: 
                {

                    this.IsNegative = false;
                    break;
                }
            // A new InfluenceFactorType needs a case here, or Initialize throws on it.
            default:
                throw new Exception("InfluenceFactorTypeData.ctor: no switch case defined for '" + this.Type + "'!");
        }

        if ( isRealEntry )
        {
            // The key is the prefix plus the enum name, for example
            // InfluenceFactorType_Name_Gifts.
            this.Name = Language.Current.GetValue("InfluenceFactorType_Name_" + this.Type);
            // Shares the Desc prefix with the race-specific keys below, which add an underscore
            // and a race name.
            this.GeneralDescription = Language.Current.GetValue("InfluenceFactorType_Desc_" + this.Type);

            // Builds a key per race, for example InfluenceFactorType_Desc_Gifts_ plus the race
            // name. It uses GetValueIfExists, while Name and GeneralDescription use GetValue.
            for ( RaceType race = RaceType.Acutian; race < RaceType.Length; race++ )
            {
                this.RaceSpecificDescription[race] = Language.Current.GetValueIfExists( "InfluenceFactorType_Desc_" + this.Type + "_" + race );
            }
        }
    }
    /// <summary>
    /// Fixed size of 60. It has to hold every value from None up to the one before Length.
    /// </summary>
    public static InfluenceFactorTypeData[] Lookup = new InfluenceFactorTypeData[60];
    private static bool HasInitialized = false;

    
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        // Set before the loop, so repeat calls return at once even after a failed first run.
        HasInitialized = true;

        // Builds None through the value before Length, so the constructor's Length case is never
        // reached from here.
        for ( InfluenceFactorType i = InfluenceFactorType.None; i < InfluenceFactorType.Length; i++ )
        {
            Lookup[(int)i] = new InfluenceFactorTypeData( i );
        }
    }

    public void PreloadAllImages()
    {
        //no images in this class worth preloading
    }
}
