/*
 * Lets a navy priority type look up its data record by integer value, and provides an array
 * indexed by the same enum.
 */
using System;
using System.Linq;

using UnityEngine;
public static class NavyPriorityTypeExtensionMethods
{
    public static NavyPriorityTypeData GetData(this NavyPriorityType Type)
    {
        return NavyPriorityTypeData.Lookup[(int)Type];
    }
}
public class ZenmevelEnumIndexedArray_NavyPriorityType<T>
{
    
    private readonly T[] internalArray;

    /// <summary>
    /// The array's size is the integer value of the argument, so any key at or past that value
    /// throws.
    /// </summary>
    public ZenmevelEnumIndexedArray_NavyPriorityType( NavyPriorityType Length)
    {
        this.internalArray = new T[(int)Length];
    }

    public T this[NavyPriorityType key]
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
}
