public static class ShipSystemTypeExtensionMethods
{
  public static ShipSystemTypeData GetData(this ShipSystemType Type)
  {
    // Lookup is indexed by the enum's int value, so every enum member needs an entry at that
    // index.
    return ShipSystemTypeData.Lookup[(int)Type];
  }
}

public class ZenmevelEnumIndexedArray_ShipSystemType<T>
{
  //Because C# will NOT allow us to use this as a pseudo-List with the enum as an arbitrary index value of the array, 
  //and because C# also cannot automatically cast enums to ints, we have to do this, ugh.
  private readonly T[] internalArray;
  /// <summary>
  /// The enum value passed sets the array size. Only keys whose int value is below it are valid;
  /// larger keys throw IndexOutOfRangeException.
  /// </summary>
  public ZenmevelEnumIndexedArray_ShipSystemType( ShipSystemType Length )
  {
    this.internalArray = new T[(int)Length];
  }
  public T this[ShipSystemType key]
  {
    get { return this.internalArray[(int)key]; }
    set { this.internalArray[(int)key] = value; }
  }
}
