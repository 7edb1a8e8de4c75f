/// <summary>
/// Holds one T per ShotType in an array sized by the constructor's ShotType. Passing
/// ShotType.Length gives every type a slot, and keys are cast to int to index it.
/// </summary>
public class ZenmevelEnumIndexedArray_ShotType<T>
{
    private readonly T[] internalArray;
    public ZenmevelEnumIndexedArray_ShotType(ShotType Length)
    {
        this.internalArray = new T[(int)Length];
    }
    public T this[ShotType key]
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
