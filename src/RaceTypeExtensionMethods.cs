/*
 * GetData maps a RaceType to its RaceTypeData record in Lookup, and the generic array stores one
 * value per race, indexed by casting the enum to int.
 */
using System;
using System.Linq;
using Zenmevel.Universal;

public static class RaceTypeExtensionMethods
{
	public static RaceTypeData GetData( this RaceType Type )
	{
		return RaceTypeData.Lookup[(int)Type];
	}
}

public class ZenmevelEnumIndexedArray_RaceType<T>
{
	private readonly T[] internalArray;
	public ZenmevelEnumIndexedArray_RaceType( RaceType Length )
	{
		this.internalArray = new T[(int)Length];
	}
	public T this[RaceType key]
	{
		get { return this.internalArray[(int)key]; }
		set { internalArray[(int)key] = value; }
	}
}
