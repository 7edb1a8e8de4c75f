/*
 * Maps a BribeType to its entry in BribeTypeData.Lookup by integer value, and supplies a generic
 * array sized by, and indexed with, BribeType values.
 */
using Zenmevel.Universal;

public static class BribeTypeExtensionMethods {
    public static BribeTypeData GetData( this BribeType Type ) {
        return BribeTypeData.Lookup[(int)Type];
    }
}
//generated for User by EnumArrayGenerator on 1/17/2017 3:47:02 PM
public class ZenmevelEnumIndexedArray_BribeType<T> {
    private readonly T[] internalArray;
    
    public ZenmevelEnumIndexedArray_BribeType( BribeType Length ) {
        internalArray = new T[(int)Length];
    }

    public T this[BribeType key] {
        get { return internalArray[(int)key]; }
        set { internalArray[(int)key] = value; }
    }
}
