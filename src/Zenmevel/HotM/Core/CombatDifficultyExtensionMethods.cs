/*
 * Maps a CombatDifficultyType to its data by casting the enum to an int index into
 * CombatDifficultyTypeData.Lookup, and wraps a fixed-size array indexed by the same cast.
 */
namespace Zenmevel.HotM.Core;
public static class CombatDifficultyExtensionMethods
{
	public static CombatDifficultyTypeData GetData( this CombatDifficultyType Type )
	{
		return CombatDifficultyTypeData.Lookup[ (int)Type ];
	}
}

public class ZenmevelEnumIndexedArray_CombatDifficultyType<T>
{
	private readonly T[] internalArray;

	public ZenmevelEnumIndexedArray_CombatDifficultyType(CombatDifficultyType Length)
	{
		internalArray = new T[ (int)Length ];
	}

	public T this[CombatDifficultyType key]
	{
		get{ return internalArray[ (int)key ]; }
		set{ internalArray[ (int)key ] = value; }
	}
}
