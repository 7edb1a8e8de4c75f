/*
 * Gives each metagame modifier type a data record holding its localized name, stored in a static
 * lookup indexed by the enum's integer value, plus an array type indexed by the same enum.
 * Initialize must run before GetData, which otherwise returns null.
 */
using System;
using System.Linq;

using UnityEngine;
public static class MetagameModifierTypeExtensionMethods
{
    public static MetagameModifierTypeData GetData(this MetagameModifierType Type)
    {
        return MetagameModifierTypeData.Lookup[(int)Type];
    }
}
public class ZenmevelEnumIndexedArray_MetagameModifierType<T>
{
    
    private readonly T[] internalArray;

    /// <summary>
    /// The array's size is the integer value of the argument, so any key at or past that value
    /// throws.
    /// </summary>
    public ZenmevelEnumIndexedArray_MetagameModifierType( MetagameModifierType Length)
    {
        this.internalArray = new T[(int)Length];
    }

    public T this[MetagameModifierType key]
    {
        get
        {
            return this.internalArray[(int)key];
        }

        set
        {
            this.internalArray[(int)key] = value;
        }
    }
}
public class MetagameModifierTypeData
{
    public readonly MetagameModifierType Type;
    public readonly string Name;

    public MetagameModifierTypeData( MetagameModifierType Type)
    {
        this.Type = Type;

        // None and Length get no name, leaving Name null.
        bool ShouldLoadLanguage = true;

        switch ( this.Type )
        {
            case MetagameModifierType.None:
            case MetagameModifierType.Length:
                ShouldLoadLanguage = false;
                break;
        }
        if ( ShouldLoadLanguage )
        {
            Name = Language.Current.GetValue( "MetagameModifierType_Name_" + this.Type );
        }

        
    }

    public static MetagameModifierTypeData[] Lookup = new MetagameModifierTypeData[(int)MetagameModifierType.Length];

    private static bool HasInitialized = false;

    /// <summary>
    /// Runs only once; later calls return at once. Only the types from
    /// BudgetEffectiveness_Penalty_10 through Unrest get a record, so any other slot stays null.
    /// </summary>
    public static void Initialize()
    {
        if ( HasInitialized ) return;

        HasInitialized = true;

        for ( MetagameModifierType i = MetagameModifierType.BudgetEffectiveness_Penalty_10; i <= MetagameModifierType.Unrest; i++ )
        {
            Lookup[(int)i] = new MetagameModifierTypeData(i);
        }

    }
}
