/// <summary>
/// Fixed array indexed by PlanetRawResourceType's integer value and sized by the Length passed in;
/// keys outside it throw IndexOutOfRangeException.
/// </summary>
public class ZenmevelEnumIndexedArray_PlanetRawResourceType<T>
{
	private readonly T[] internalArray;

	public ZenmevelEnumIndexedArray_PlanetRawResourceType(PlanetRawResourceType Length)
	{
		internalArray = new T[(int)Length];
	}

	public T this[PlanetRawResourceType key]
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
