/*
 * Maps a node type to its record in MetaMapNodeTypeData.Lookup, and wraps a plain array so values
 * can be stored and read by node type, both indexing by the enum's integer value.
 */
using System;

public static class MetaMapNodeTypeExtensionMethods
{
    public static MetaMapNodeTypeData GetData( this MetaMapNodeType Type )
    {
        return MetaMapNodeTypeData.Lookup[(int)Type];
    }
}

public class ZenmevelEnumIndexedArray_MetaMapNodeType<T>
{
    private readonly T[] internalArray;
    public ZenmevelEnumIndexedArray_MetaMapNodeType(MetaMapNodeType Length)
    {
        internalArray = new T[(int)Length];
    }

    public T this[MetaMapNodeType key]
    {
        get { return internalArray[(int)key]; }
        set { internalArray[(int)key] = value; }
    }
}
