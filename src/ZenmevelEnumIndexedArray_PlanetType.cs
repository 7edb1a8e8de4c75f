/// <summary>
/// Fixed array indexed by PlanetType's integer value and sized by Length; keys outside it throw
/// IndexOutOfRangeException.
/// </summary>
public class ZenmevelEnumIndexedArray_PlanetType<T>
{
	private readonly T[] internalArray;

	public ZenmevelEnumIndexedArray_PlanetType(PlanetType Length)
	{
		internalArray = new T[(int)Length];
	}

	public T this[PlanetType key]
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
