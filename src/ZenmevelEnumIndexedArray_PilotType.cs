/// <summary>
/// Fixed array indexed by PilotType's integer value and sized by Length; keys outside it throw
/// IndexOutOfRangeException.
/// </summary>
public class ZenmevelEnumIndexedArray_PilotType<T>
{
	private readonly T[] internalArray;

	public ZenmevelEnumIndexedArray_PilotType(PilotType Length)
	{
		internalArray = new T[(int)Length];
	}

	public T this[PilotType key]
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
