/// <summary>
/// Both use a ScenarioType's integer value as an array index: GetData reads the static
/// ScenarioTypeData.Lookup table, and the generic class holds one T per enum value.
/// </summary>
public static class ScenarioTypeExtensionMethods {
    public static ScenarioTypeData GetData( this ScenarioType Type ) {
        return ScenarioTypeData.Lookup[ (int)Type ];
    }
}

public class ZenmevelEnumIndexedArray_ScenarioType<T> {
    private readonly T[] internalArray;

    /// <summary>
    /// The array size is Length's integer value, so any key cast to that value or higher throws
    /// IndexOutOfRangeException.
    /// </summary>
    public ZenmevelEnumIndexedArray_ScenarioType( ScenarioType Length ) {
        internalArray = new T[ (int)Length ];
    }

    public T this[ ScenarioType key ] {
        get {
            return internalArray[ (int)key ];
        }
        set {
            internalArray[ (int)key ] = value;
        }
    }
}
