/*
 * Wraps a fixed-size array so it can be read and written using SpaceJunkSize keys cast to int.
 */
using Zenmevel.Universal;

public class ZenmevelEnumIndexedArray_SpaceJunkSize<T>
{
	private readonly T[] internalArray;

	public ZenmevelEnumIndexedArray_SpaceJunkSize( SpaceJunkSize Length )
	{
		internalArray = new T[(int)Length];
	}

	public T this[SpaceJunkSize key]
	{
		get { return internalArray[(int)key]; }
		set { internalArray[(int)key] = value; }
	}
}
