using System;
using Zenmevel.Universal;

/*if this becomes an array, you will have to make an artificial wrapper for it
 * to be accessible within the xml */
public static class StrategicDifficultyExtensionMethods
{
  /// <summary>
  /// Lookup is filled only by StrategicDifficultyTypeData.Initialize; calling this before it runs
  /// returns null.
  /// </summary>
  public static StrategicDifficultyTypeData GetData( this StrategicDifficultyType Type)
  {
    return StrategicDifficultyTypeData.Lookup[ (Int32)Type ];
  }
}

/// <summary>
/// Indexes by the enum's integer value; the constructor is handed the enum's Length member as the
/// size, and any key at or past it throws.
/// </summary>
public class ZenmevelEnumIndexedArray_StrategicDifficultyType<T>
{
  readonly T[] internalArray;
  public ZenmevelEnumIndexedArray_StrategicDifficultyType( StrategicDifficultyType Length )
  {
    internalArray = new T[(Int32)Length];
  }
  public T this[ StrategicDifficultyType key ]
  {
    get { return this.internalArray[(Int32)key]; }
    set { this.internalArray[(Int32)key] = value; }
  }
}
