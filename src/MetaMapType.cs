/*
 * GetData reads MetaMapTypeData.Lookup by the enum's integer value. The array class is fixed-size,
 * indexed by MetaMapType and sized by the Length value passed in.
 */
using System;

public static class MetaMapTypeExtensionMethods
{
    public static MetaMapTypeData GetData( this MetaMapType Type )
    {
        return MetaMapTypeData.Lookup[(int)Type];
    }
}
public class ZenmevelEnumIndexedArray_MetaMapType<T>
{
    private readonly T[] internalArray;

    public ZenmevelEnumIndexedArray_MetaMapType( MetaMapType Length )
    {
        internalArray = new T[(int)Length];
    }

    public T this[MetaMapType key]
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
