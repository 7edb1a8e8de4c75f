/// <summary>
/// Stores one T per RaceActionType in an array sized by the constructor's value, so keys cast to
/// int must stay below that length.
/// </summary>
public class ZenmevelEnumIndexedArray_RaceActionType<T>
{
	public ZenmevelEnumIndexedArray_RaceActionType(RaceActionType Length)
	{
		this.internalArray = new T[(int)Length];
	}

	public T this[RaceActionType key]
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

	private readonly T[] internalArray;
}
