/// <summary>
/// Wraps a plain array so it can be indexed directly by NodeBuildingType, sized from the enum value
/// passed as length.
/// </summary>
public class ZenmevelEnumIndexedArray_NodeBuildingType<T>
{
	private readonly T[] internalArray;
	public ZenmevelEnumIndexedArray_NodeBuildingType( NodeBuildingType Length )
	{
		internalArray = new T[(int)Length];
	}
	public T this[ NodeBuildingType key ]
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
