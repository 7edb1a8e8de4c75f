/*
 * Holds one immutable record per EvidenceType with its blackmail target, judge type, blackmail
 * value and localized text, and applies the effects of turning evidence in. Initialize fills the
 * static Lookup once, and GetData reads it by the enum's integer value. The indexed-array class
 * gives any per-EvidenceType table a fixed-size backing array. DoResultOfTurningInEvidence uses
 * BlackmailValue from the same record to size the leverage changes on a planet's warlords.
 */
using System;

public static class EvidenceTypeExtensionMethods
{
    /// <summary>
    /// Returns null for every type until Initialize has run, and throws for values outside the
    /// array.
    /// </summary>
    public static EvidenceTypeData GetData( this EvidenceType Type )
    {
        return EvidenceTypeData.Lookup[(int)Type];
    }
}
/// <summary>
/// A plain array keyed by casting EvidenceType to int. Passing EvidenceType.Length gives a slot to
/// every value below it.
/// </summary>
public class ZenmevelEnumIndexedArray_EvidenceType<T>
{
    private readonly T[] internalArray;

    public ZenmevelEnumIndexedArray_EvidenceType( EvidenceType Length )
    {
        internalArray = new T[(int)Length];
    }

    public T this[EvidenceType key]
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
public class EvidenceTypeData
{
    public readonly EvidenceType Type;
    public readonly string Name;
    public readonly string Description;
    public readonly EvidenceBlackmailType BlackmailType;
    public readonly EvidenceJudgeType JudgeType;
    public readonly int BlackmailValue;
    

    /// <summary>
    /// Any field a case does not assign keeps its default, so each case lists only what differs.
    /// </summary>
    public EvidenceTypeData( EvidenceType Type )
    {
        this.Type = Type;
        bool isRealEntry = true;

        switch ( this.Type )
        {
            case EvidenceType.None:
            // Placeholder values skip the localized text, so Name and Description stay null.
            case EvidenceType.Length:
                {
                    isRealEntry = false;
                    break;
                }
            case EvidenceType.EvidenceOfBetrayal: 
                {


                    this.BlackmailType = EvidenceBlackmailType.NonPrimeWarlord;
                    this.JudgeType = EvidenceJudgeType.PrimeWarlord;
                    this.BlackmailValue = 100;

                    break;
                }
            case EvidenceType.WidespreadConspiracy: 
                {


                    this.BlackmailType = EvidenceBlackmailType.NonPrimeWarlord;
                    this.JudgeType = EvidenceJudgeType.PrimeWarlord;
                    this.BlackmailValue = 60;

                    break;
                }
            // The AnyWarlord cases never set JudgeType, so it keeps its default value.
            case EvidenceType.MurderCoverup: 
                {


                    this.BlackmailType = EvidenceBlackmailType.AnyWarlord;
                    this.BlackmailValue = 30;

                    break;
                }
            case EvidenceType.MateBetrayal: 
                {


                    this.BlackmailType = EvidenceBlackmailType.AnyWarlord;
                    this.BlackmailValue = 20;

                    break;
                }
            case EvidenceType.MinorGossip: 
                {


                    this.BlackmailType = EvidenceBlackmailType.AnyWarlord;
                    this.BlackmailValue = 5;

                    break;
                }
            // Unlisted values throw, so Initialize fails until a new EvidenceType gets a case
            // here.
            default:
                throw new Exception("EvidenceTypeData.ctor: no switch case defined for '" + this.Type + "'!");
        }

        if ( isRealEntry )
        {
            this.Name = Language.Current.GetValue("EvidenceType_Name_" + this.Type);
            this.Description = Language.Current.GetValue("EvidenceType_Desc_" + this.Type);
        }
    }
    /// <summary>
    /// Fixed size, which has to hold every value from None up to the one before Length.
    /// </summary>
    public static EvidenceTypeData[] Lookup = new EvidenceTypeData[6];
    private static bool HasInitialized = false;

    
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        // Set before the loop, so repeat calls return at once.
        HasInitialized = true;

        for ( EvidenceType i = EvidenceType.None; i < EvidenceType.Length; i++ )
        {
            Lookup[(int)i] = new EvidenceTypeData( i );
        }
    }

    public void PreloadAllImages()
    {
        //no images in this class worth preloading
    }

    /// <summary>
    /// Only EvidenceOfBetrayal and WidespreadConspiracy have effects here; every other type matches
    /// no case and changes nothing. DoPredictionOnly is forwarded only to
    /// DoBurlustWarlordDeathLogic, so the consequence and leverage lines run in either mode.
    /// </summary>
    public void DoResultOfTurningInEvidence( Alien Recipient, MetaMapNode Planet, bool DoPredictionOnly )
    {
        switch ( Type )
        {
            case EvidenceType.EvidenceOfBetrayal:
                {
                    // The recipient goes through death logic first, then the prime warlord gains
                    // half the value: 100 / 2 = 50 for this type. Integer division drops any odd
                    // remainder.
                    Planet.DoBurlustWarlordDeathLogic( Recipient, false, false, DoPredictionOnly );
                    Contract.AddConsequence( ConsequenceType.GainLeverage, Planet.GetPrimeBurlustWarlord().Name, (this.BlackmailValue / 2).ToString() );
                    Planet.GetPrimeBurlustWarlord().Leverage += (this.BlackmailValue / 2);
                    break;
                }
            case EvidenceType.WidespreadConspiracy:
                {
                    // A coin flip decides who loses: the two non-prime warlords or the prime one.
                    if ( Configuration.PermanentRandom.NextBool() )
                    {
                        // Consequences are recorded with the warlords' names before their leverage
                        // is zeroed and the prime warlord is killed.
                        Contract.AddConsequence( ConsequenceType.LostAllLeverage, Planet.GetFirstNonPrimeBurlustWarlord().Name );
                        Contract.AddConsequence( ConsequenceType.LostAllLeverage, Planet.GetSecondNonPrimeBurlustWarlord().Name );
                        Planet.GetFirstNonPrimeBurlustWarlord().Leverage = 0;
                        Planet.GetSecondNonPrimeBurlustWarlord().Leverage = 0;
                        Planet.DoBurlustWarlordDeathLogic( Planet.GetPrimeBurlustWarlord(), false, false, DoPredictionOnly );
                    }
                    else
                    {
                        // The prime warlord gains the full value, 60, and then both non-prime
                        // warlords go through death logic.
                        Contract.AddConsequence( ConsequenceType.GainLeverage, Planet.GetPrimeBurlustWarlord().Name, this.BlackmailValue.ToString() );
                        Planet.GetPrimeBurlustWarlord().Leverage += (this.BlackmailValue);
                        Planet.DoBurlustWarlordDeathLogic( Planet.GetSecondNonPrimeBurlustWarlord(), false, false, DoPredictionOnly );
                        Planet.DoBurlustWarlordDeathLogic( Planet.GetFirstNonPrimeBurlustWarlord(), false, false, DoPredictionOnly );
                    }
                    break;
                }
        }
    }
}
