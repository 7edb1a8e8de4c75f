/*
 * Maps each DebrisType to its DebrisTypeData.Lookup entry by integer value, and provides an array
 * wrapper indexed directly by DebrisType, sized from the enum value passed in.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static class DebrisTypeExtensionMethods
{
    public static DebrisTypeData GetData( this DebrisType Type )
    {
        return DebrisTypeData.Lookup[ (int)Type ];
    }
}
public class ZenmevelEnumIndexedArray_DebrisType<T>
{
    private readonly T[] internalArray;
    public ZenmevelEnumIndexedArray_DebrisType( DebrisType Length ) { internalArray = new T[ (int)Length ]; }
    public T this[ DebrisType key ] { get { return internalArray[ (int)key ]; } set { internalArray[ (int)key ] = value; } }
}
