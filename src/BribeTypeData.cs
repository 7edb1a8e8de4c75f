/*
 * Builds a fixed catalog of bribe items and applies a bribe's effect to an alien target.
 * Initialize fills the static Lookup table once, one entry per enum value. For each item, the
 * constructor sets a 0–100 score per race and a base price. For real items it then loads the name
 * and description from Language.Current and appends one line per race whose score is above zero.
 * DoBribeEffects turns the target race's score into a race-specific gain. In prediction mode it
 * only formats preview text; otherwise it also changes influence, node timers, bribe points,
 * proxies or leverage.
 */
using UnityEngine;
using System;
using System.Linq;

public class BribeTypeData {
    public readonly BribeType Type;
    public readonly string Name, BaseDescription, GeneralizedDescription;
    public readonly int BasePrice;
    /// <summary>
    /// The array is sized by RaceType.Length and starts all zero, so the None and Length entries
    /// keep zero scores. Every item case sets Andor to 0.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_RaceType<int> Effectiveness = new ZenmevelEnumIndexedArray_RaceType<int>(RaceType.Length);

    /// <summary>
    /// Throws for any enum value that has no case, so a new BribeType needs a case here, or
    /// Initialize will fail when it constructs every value.
    /// </summary>
    public BribeTypeData( BribeType Type ) {
        this.Type = Type;

        // Cleared only for the None and Length sentinels. Those entries keep Name and both
        // descriptions null and BasePrice at 0, while the switch still runs without error.
        bool isValid = true;

        switch ( this.Type ) {
            //special types
            case BribeType.None:
            case BribeType.Length:
                isValid = false;
                break;
            //actual valid types follow
            case BribeType.RoboticPersonalAssistant:
                Effectiveness[RaceType.Acutian] = 0;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 0;
                Effectiveness[RaceType.Burlust] = 0;
                Effectiveness[RaceType.Evuck] = 0;
                Effectiveness[RaceType.Peltian] = 0;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 60;
                BasePrice = 1600;
                break;
            case BribeType.BookOfCael:
                Effectiveness[RaceType.Acutian] = 0;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine]= 10;
                Effectiveness[RaceType.Burlust] = 0;
                Effectiveness[RaceType.Evuck] = 0;
                Effectiveness[RaceType.Peltian] = 20;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 80;
                BasePrice = 5000;
                break;
            case BribeType.WoodValleyVenisonSteak:
                Effectiveness[RaceType.Acutian] = 0;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine]= 0;
                Effectiveness[RaceType.Burlust] = 40;
                Effectiveness[RaceType.Evuck] = 0;
                Effectiveness[RaceType.Peltian] = 0;
                Effectiveness[RaceType.Thoraxian] = 100;
                Effectiveness[RaceType.Skylaxian] = 0;
                BasePrice = 2000;
                break;
            case BribeType.ChaliceOfRikhas:
                Effectiveness[RaceType.Acutian] = 70;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 100;
                Effectiveness[RaceType.Burlust] = 75;
                Effectiveness[RaceType.Evuck] = 15;
                Effectiveness[RaceType.Peltian] = 0;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 20;
                BasePrice = 1500;
                break;
            case BribeType.DaggerOfArgheg:
                Effectiveness[RaceType.Acutian] = 75;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine]= 0;
                Effectiveness[RaceType.Burlust] = 100;
                Effectiveness[RaceType.Evuck] = 30;
                Effectiveness[RaceType.Peltian] = 40;
                Effectiveness[RaceType.Thoraxian] = 10;
                Effectiveness[RaceType.Skylaxian] = 45;
                BasePrice = 2000;
                break;
            case BribeType.ShieldOfArgheg:
                Effectiveness[RaceType.Acutian] = 25;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine]= 40;
                Effectiveness[RaceType.Burlust] = 100;
                Effectiveness[RaceType.Evuck] = 10;
                Effectiveness[RaceType.Peltian] = 50;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 30;
                BasePrice = 1500;
                break;
            case BribeType.RawAspMeat:
                Effectiveness[RaceType.Acutian] = 0;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine]= 30;
                Effectiveness[RaceType.Burlust] = 20;
                Effectiveness[RaceType.Evuck] = 0;
                Effectiveness[RaceType.Peltian] = 0;
                Effectiveness[RaceType.Thoraxian] = 100;
                Effectiveness[RaceType.Skylaxian] = 0;
                BasePrice = 200;
                break;
            case BribeType.NytakMireTeak:
                Effectiveness[RaceType.Acutian] = 0;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine]= 0;
                Effectiveness[RaceType.Burlust] = 80;
                Effectiveness[RaceType.Evuck] = 0;
                Effectiveness[RaceType.Peltian] = 100;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 20;
                BasePrice = 3200;
                break;
            case BribeType.CircletOfViGrelciol:
                Effectiveness[RaceType.Acutian] = 0;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine]= 0;
                Effectiveness[RaceType.Burlust] = 40;
                Effectiveness[RaceType.Evuck] = 100;
                Effectiveness[RaceType.Peltian] = 0;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 100;
                BasePrice = 1100;
                break;
            case BribeType.BourForestCocoa:
                Effectiveness[RaceType.Acutian] = 20;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine]= 0;
                Effectiveness[RaceType.Burlust] = 90;
                Effectiveness[RaceType.Evuck] = 0;
                Effectiveness[RaceType.Peltian] = 0;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 0;
                BasePrice = 600;
                break;
            case BribeType.RiskelCastlePaleAle:
                Effectiveness[RaceType.Acutian] = 0;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine]= 80;
                Effectiveness[RaceType.Burlust] = 0;
                Effectiveness[RaceType.Evuck] = 0;
                Effectiveness[RaceType.Peltian] = 30;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 45;
                BasePrice = 1650;
                break;
            case BribeType.UncsannableHandheldPhaser:
                Effectiveness[RaceType.Acutian] = 35;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 100;
                Effectiveness[RaceType.Burlust] = 40;
                Effectiveness[RaceType.Evuck] = 45;
                Effectiveness[RaceType.Peltian] = 0;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 15;
                BasePrice = 950;
                break;
            case BribeType.SorulDarkChocolate:
                Effectiveness[RaceType.Acutian] = 0;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine]= 0;
                Effectiveness[RaceType.Burlust] = 60;
                Effectiveness[RaceType.Evuck] = 0;
                Effectiveness[RaceType.Peltian] = 50;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 65;
                BasePrice = 800;
                break;
            case BribeType.OorulGoat:
                Effectiveness[RaceType.Acutian] = 0;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine]= 0;
                Effectiveness[RaceType.Burlust] = 0;
                Effectiveness[RaceType.Evuck] = 0;
                Effectiveness[RaceType.Peltian] = 0;
                Effectiveness[RaceType.Thoraxian] = 100;
                Effectiveness[RaceType.Skylaxian] = 0;
                BasePrice = 1500;
                break;
            case BribeType.GiantMarmot:
                Effectiveness[RaceType.Acutian] = 40;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine]= 0;
                Effectiveness[RaceType.Burlust] = 50;
                Effectiveness[RaceType.Evuck] = 0;
                Effectiveness[RaceType.Peltian] = 0;
                Effectiveness[RaceType.Thoraxian] = 100;
                Effectiveness[RaceType.Skylaxian] = 43;
                BasePrice = 1250;
                break;
            case BribeType.DornaFamilyPortrait:
                Effectiveness[RaceType.Acutian] = 0;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine]= 0;
                Effectiveness[RaceType.Burlust] = 50;
                Effectiveness[RaceType.Evuck] = 35;
                Effectiveness[RaceType.Peltian] = 0;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 80;
                BasePrice = 1000;
                break;
            case BribeType.ElpoStraplessGown:
                Effectiveness[RaceType.Acutian] = 30;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine] = 15;
                Effectiveness[RaceType.Burlust] = 20;
                Effectiveness[RaceType.Evuck] = 0;
                Effectiveness[RaceType.Peltian] = 100;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 15;
                BasePrice = 1200;
                break;
            case BribeType.KE43Rover:
                Effectiveness[RaceType.Acutian] = 65;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine]= 0;
                Effectiveness[RaceType.Burlust] = 35;
                Effectiveness[RaceType.Evuck] = 0;
                Effectiveness[RaceType.Peltian] = 0;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 35;
                BasePrice = 1600;
                break;
            case BribeType.KE43Yacht:
                Effectiveness[RaceType.Acutian] = 50;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine]= 0;
                Effectiveness[RaceType.Burlust] = 45;
                Effectiveness[RaceType.Evuck] = 10;
                Effectiveness[RaceType.Peltian] = 0;
                Effectiveness[RaceType.Thoraxian] = 10;
                Effectiveness[RaceType.Skylaxian] = 50;
                BasePrice = 2500;
                break;
            case BribeType.VacationHome:
                Effectiveness[RaceType.Acutian] = 0;
                Effectiveness[RaceType.Andor] = 0;
                Effectiveness[RaceType.Boarine]= 40;
                Effectiveness[RaceType.Burlust] = 10;
                Effectiveness[RaceType.Evuck] = 50;
                Effectiveness[RaceType.Peltian] = 20;
                Effectiveness[RaceType.Thoraxian] = 0;
                Effectiveness[RaceType.Skylaxian] = 40;
                BasePrice = 2000;
                break;
            default:
                throw new Exception("BribeTypeData.ctor: no switch case defined for '" + Type + "'!");
        }

        // Text keys are built from the enum name, for example "BribeType_Name_OorulGoat" and
        // "BribeType_Desc_OorulGoat".
        if ( isValid ) {
            Name = Language.Current.GetValue( "BribeType_Name_" + Type );
            BaseDescription = Language.Current.GetValue( "BribeType_Desc_" + Type );
            // Race lines are appended in a fixed order that leaves out Andor. Only races with a
            // score above zero add a line. For example, OorulGoat scores only Thoraxian (100), so
            // it becomes the base text, "\n", then a single Thoraxian line.
            GeneralizedDescription = BaseDescription + "\n";
            GeneralizedDescription += GetAddedEffectivenessForRace( RaceType.Acutian );
            GeneralizedDescription += GetAddedEffectivenessForRace( RaceType.Boarine );
            GeneralizedDescription += GetAddedEffectivenessForRace( RaceType.Burlust );
            GeneralizedDescription += GetAddedEffectivenessForRace( RaceType.Evuck );
            GeneralizedDescription += GetAddedEffectivenessForRace( RaceType.Peltian );
            GeneralizedDescription += GetAddedEffectivenessForRace( RaceType.Skylaxian );
            GeneralizedDescription += GetAddedEffectivenessForRace( RaceType.Thoraxian );
        }
    }

    /// <summary>
    /// Indexed by the enum value cast to int. Slots stay null until Initialize runs.
    /// </summary>
    public static BribeTypeData[] Lookup = new BribeTypeData[ (int)BribeType.Length ];
    /// <summary>
    /// Set by Initialize so that repeated calls do not rebuild the entries.
    /// </summary>
    private static bool HasInitialized = false;
    #region GetAddedEffectivenessForRace
    /// <summary>
    /// Fills the "BribeEffectiveness" template with the race's color hex joined to its plural name
    /// as {0} and the score as {1}, prefixed by a newline. A zero score yields an empty string, so
    /// unaffected races vanish from the description.
    /// </summary>
    private string GetAddedEffectivenessForRace( RaceType Race ) {
        if ( Effectiveness[Race] > 0 )
            return "\n" + string.Format( Language.Current.GetValue( "BribeEffectiveness" ), Race.GetData().ColorHex + Race.GetData().NamePlural, Effectiveness[Race] );
        return string.Empty;
    }
    #endregion

    /// <summary>
    /// Every branch computes the same numbers in both modes. Only when IsForPredictionOnly is false
    /// does it write to the target, its race state or the node. Null arguments return an error
    /// string instead of throwing.
    /// </summary>
    public string DoBribeEffects( Alien Target, MetaMapNode dockedNode, bool IsForPredictionOnly ) {
        string result = string.Empty;

        if ( Target == null || dockedNode == null )
            return "ERROR: null passed in. " + ( Target == null ) + " " + ( dockedNode == null );
        // The item's 0–100 score for the target's race; a score of 0 still goes through the race's
        // branch and reports a zero gain.
        int amount = Effectiveness[Target.Race];

        switch ( Target.Race ) {
            case RaceType.Thoraxian:
                // Influence is ceil(score/25), so 100 gives 4 and 10 gives 1. The months until the
                // next mood swing shrink by up to 75%. For example, score 100 with 8 months left
                // gives round(8 × 0.25) = 2.
                int addedPoints = Mathf.CeilToInt( amount / 25.0f );
                int newMonthsLeft = Mathf.RoundToInt(dockedNode.HiveQueenMonthsUntilNextMoodSwing * ( 1f - ( ( ( amount / 100f ) * 0.75f ) ) ) );
                if ( IsForPredictionOnly ) {
                    result = string.Format( Language.Current.GetValue( "Bribe_AddedInfluence_Prediction" ), addedPoints );
                    result += "\n";
                    // Shows the change in months, new minus current, converted to seconds. The
                    // change is zero or negative, for example 2 − 8 = −6.
                    result += string.Format( Language.Current.GetValue( "Bribe_TimeUntilMoodSwingDecreased_Prediction" ), Configuration.ToVerySmallTimespanString( Mathf.RoundToInt( Configuration.GetSecondsForSolarMonths( newMonthsLeft - dockedNode.HiveQueenMonthsUntilNextMoodSwing ) ) ) );
                } else {
                    result = string.Format( Language.Current.GetValue( "Bribe_AddedInfluence" ), addedPoints );
                    result += "\n";
                    result += string.Format( Language.Current.GetValue( "Bribe_TimeUntilMoodSwingDecreased" ), Configuration.ToVerySmallTimespanString( Mathf.RoundToInt( Configuration.GetSecondsForSolarMonths( newMonthsLeft - dockedNode.HiveQueenMonthsUntilNextMoodSwing ) ) ) );
                    Target.Race.GetData().State.ShiftInfluence(InfluenceFactorType.ExcellentBribes, addedPoints, false);
                    // Runs after the message, because the message uses the node's old month count
                    // to work out the difference.
                    dockedNode.HiveQueenMonthsUntilNextMoodSwing = newMonthsLeft;
                }
                break;
            case RaceType.Skylaxian:
                // Influence is ceil(score/20), so 60 gives 3, 45 gives 3 (from 2.25) and 100 gives
                // 5.
                int addedInfluence = Mathf.CeilToInt( amount / 20.0f );
                if ( IsForPredictionOnly ) {
                    result = string.Format( Language.Current.GetValue( "Bribe_AddedInfluence_Prediction" ), addedInfluence );
                } else {
                    result = string.Format( Language.Current.GetValue( "Bribe_AddedInfluence" ), addedInfluence );
                    Target.Race.GetData().State.ShiftInfluence(InfluenceFactorType.ExcellentBribes, addedInfluence, false);
                }
                break;
            case RaceType.Evuck:
                // Bribe points build toward a 1000 threshold, at most 100 per bribe. The
                // percentages shown are points/10. For example, 955 + 45 = 1000 reaches the
                // full-bribe message, while 900 + 45 shows "4.5" added and "94.5" total.
                int newPoints = Target.BribePoints + amount;
                if ( IsForPredictionOnly ) {
                    if ( newPoints < 1000 )
                        result = string.Format( Language.Current.GetValue( "Bribe_PartialEvuckCountilMember_Prediction" ), Target.Name, Language.Current.GetValue( "EvuckDisposition_" + Target.EvuckDisposition ), ( ( amount / 1000.0f ) * 100.000f ).ToString( "0.0" ), ( ( newPoints / 1000.0f ) * 100.000f ).ToString( "0.0" ) );
                    else
                        result = string.Format( Language.Current.GetValue( "Bribe_FullEvuckCountilMember_Prediction" ), Target.Name, Language.Current.GetValue( "EvuckDisposition_" + Target.EvuckDisposition ) );
                } else {
                    Target.BribePoints = newPoints;
                    // Saved before the possible change, so the full-bribe message can name both
                    // the old and the new disposition.
                    EvuckCouncilMemberDisposition oldDis = Target.EvuckDisposition;
                    if ( Target.BribePoints >= 1000 ) {
                        // At or above 1000, a new disposition is picked and the points reset to 0.
                        // The counter then starts over for the next threshold.
                        Target.EvuckDisposition = Target.EvuckPickNewDisposition();
                        Target.BribePoints = 0;
                    }
                    // Tests the local newPoints rather than Target.BribePoints, because the reset
                    // above may already have set the stored value to 0.
                    if ( newPoints < 1000 )
                        result = string.Format( Language.Current.GetValue( "Bribe_PartialEvuckCountilMember" ), Target.Name, Language.Current.GetValue( "EvuckDisposition_" + Target.EvuckDisposition ), ( ( amount / 1000.0f ) * 100.000f ).ToString( "0.0" ), ( ( newPoints / 1000.0f ) * 100.000f ).ToString( "0.0" ) );
                    else
                        result = string.Format( Language.Current.GetValue( "Bribe_FullEvuckCountilMember" ), Target.Name, Language.Current.GetValue( "EvuckDisposition_" + oldDis ), Language.Current.GetValue( "EvuckDisposition_" + Target.EvuckDisposition ) );
                }
                break;
            case RaceType.Peltian:
                // Proxies are score/10 as a float, so 50 adds 5.0 and 100 adds 10.0 to the docked
                // node's running total.
                float newProxies = amount / 10.0f;
                if ( IsForPredictionOnly ) {
                    result = string.Format( Language.Current.GetValue( "Bribe_AddedVotingProxies_Prediction" ), newProxies );
                } else {
                    result = string.Format( Language.Current.GetValue( "Bribe_AddedVotingProxies" ), newProxies );
                    dockedNode.PeltianVotingProxies += newProxies;
                }
                break;
            case RaceType.Boarine:
                // Influence is ceil(score/15), so 100 gives 7 (from 6.67), 40 gives 3 and 10 gives
                // 1.
                int addedInfluenceBoarine = Mathf.CeilToInt( amount / 15.0f );
                if ( IsForPredictionOnly ) {
                    result = string.Format( Language.Current.GetValue( "Bribe_AddedInfluence_Prediction" ), addedInfluenceBoarine );
                } else {
                    result = string.Format( Language.Current.GetValue( "Bribe_AddedInfluence" ), addedInfluenceBoarine );
                    Target.Race.GetData().State.ShiftInfluence(InfluenceFactorType.ExcellentBribes, addedInfluenceBoarine, false);
                }
                break;
            case RaceType.Acutian:
                // Uses the same 1000-point scale as the Evuck branch. Here the stored points are
                // clamped to 1000 and never reset, so once a CEO reaches the cap every later bribe
                // reports the full-bribe message again.
                int newPointsAcutian = Target.BribePoints + amount;
                if ( IsForPredictionOnly ) {
                    if ( newPointsAcutian < 1000 )
                        result = string.Format( Language.Current.GetValue( "Bribe_PartialAcutianCEO_Prediction" ), Target.Name, Language.Current.GetValue( "AcutianIndustryType_" + Target.AcutianCEOIndustry ), ( ( amount / 1000.0f ) * 100.000f ).ToString( "0.0" ), ( ( newPointsAcutian / 1000.0f ) * 100.000f ).ToString( "0.0" ) );
                    else
                        result = string.Format( Language.Current.GetValue( "Bribe_FullAcutianCEO_Prediction" ), Target.Name, Language.Current.GetValue( "AcutianIndustryType_" + Target.AcutianCEOIndustry ) );
                } else {
                    Target.BribePoints = newPointsAcutian;
                    if ( Target.BribePoints >= 1000 ) {
                        Target.BribePoints = 1000;
                    }
                    // Compares the unclamped sum, so a bribe that crosses the threshold reports
                    // the full message even though the stored value is clamped.
                    if ( newPointsAcutian < 1000 )
                        result = string.Format( Language.Current.GetValue( "Bribe_PartialAcutianCEO" ), Target.Name, Language.Current.GetValue( "AcutianIndustryType_" + Target.AcutianCEOIndustry ), ( ( amount / 1000.0f ) * 100.000f ).ToString( "0.0" ), ( ( newPointsAcutian / 1000.0f ) * 100.000f ).ToString( "0.0" ) );
                    else
                        result = string.Format( Language.Current.GetValue( "Bribe_FullAcutianCEO" ), Target.Name, Language.Current.GetValue( "AcutianIndustryType_" + Target.AcutianCEOIndustry ) );
                }
                break;
            case RaceType.Burlust:
                // Leverage rises by the raw score, for example 100 for DaggerOfArgheg.
                int newLeverage = amount;
                if ( IsForPredictionOnly ) {
                    result = string.Format( Language.Current.GetValue( "Bribe_AddedLeverage_Prediction" ), Target.Name, newLeverage );
                } else {
                    result = string.Format( Language.Current.GetValue( "Bribe_AddedLeverage" ), Target.Name, newLeverage );
                    Target.Leverage += newLeverage;
                }
                break;
            case RaceType.Andor:
                // Returns fixed text and changes nothing, whatever the item.
                return Language.Current.GetValue( "Bribe_Andors" );
            // Any race value without a case returns an empty string with no effect.
            default:
                break;
        }

        return result;
    }

    /// <summary>
    /// Must run before Lookup is read, and after Language.Current can supply text. The flag is set
    /// before the loop, so a later call returns at once even if an earlier one threw partway
    /// through.
    /// </summary>
    public static void Initialize() {
        if ( HasInitialized )
            return;
        HasInitialized = true;

        // Builds entries from None up to, but not including, Length. The None entry is built as an
        // invalid, text-less item.
        for ( BribeType loopType = BribeType.None; loopType < BribeType.Length; loopType++ ) {
            Lookup[(int)loopType] = new BribeTypeData(loopType);
        }
    }

    public void PreloadAllImages() {
    }
}
