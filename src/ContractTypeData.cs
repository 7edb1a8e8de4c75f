/*
 * Gives ContractType a GetData shortcut into a Lookup table on ContractTypeData. It also defines
 * two fixed-size arrays keyed directly by the ContractType and ContractDivision enums, each cast
 * to int.
 */
using System.Linq;
using UnityEngine;

public static class ContractTypeExtensionMethods {
    public static ContractTypeData GetData( this ContractType Type ) {
        return ContractTypeData.Lookup[(int)Type];
    }
}
public class ZenmevelEnumIndexedArray_ContractType<T> {
    private readonly T[] internalArray;
    public ZenmevelEnumIndexedArray_ContractType( ContractType Length ) {
        internalArray = new T[( int )Length];
    }

    public T this[ContractType key] {
        get { return internalArray[( int )key]; }
        set { internalArray[( int )key] = value; }
    }
}
public class ZenmevelEnumIndexedArray_ContractDivision<T> {
    private readonly T[] internalArray;
    /// <summary>
    /// Sized by the Length value passed in; keys at or beyond it throw.
    /// </summary>
    public ZenmevelEnumIndexedArray_ContractDivision( ContractDivision Length ) {
        internalArray = new T[( int )Length];
    }

    public T this[ContractDivision key] {
        get { return internalArray[( int )key]; }
        set { internalArray[( int )key] = value; }
    }
}
