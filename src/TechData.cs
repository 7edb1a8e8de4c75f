public static class TechTypeExtensionMethods {
	/// <summary>
	/// Just a neat way to do the lookup.
	/// </summary>
	public static TechTypeData GetData(this TechType Type) {
		return TechTypeData.Lookup[(int)Type];
	}
}
/// <summary>
/// Reminder: the end of each group of TechType values is called "length", and is a slight misnomer - it is not dynamic   <para />
/// </summary>
public class ZenmevelEnumIndexedArray_TechType<T> {
	private readonly T[] internalArray;
	/// <summary>
	/// Pass TechType.Length so every tech has a slot; the indexer casts the key straight to int, so
	/// a value at or past the length throws IndexOutOfRangeException.
	/// </summary>
	public ZenmevelEnumIndexedArray_TechType( TechType Length ) {
		internalArray = new T[(int)Length];
	}

	/// <summary>
	/// Get or set an element of the array from a variable of type TechType. <para />
	/// This is faster than allocating a new enum value and casting it in combination with the index operator or a call to get or set.
	/// </summary>
	public T this[TechType key] {
		get {
			return internalArray[(int)key];
		}
		set {
			internalArray[(int)key] = value;
		}
	}
}
