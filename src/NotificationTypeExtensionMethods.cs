/// <summary>
/// GetData returns the NotificationTypeData stored at the type's int index in
/// NotificationTypeData.Lookup. The generic array class stores one T per enum value and indexes its
/// backing array with the key cast to int.
/// </summary>
public static class NotificationTypeExtensionMethods
{
    public static NotificationTypeData GetData( this NotificationType Type )
    {
        return NotificationTypeData.Lookup[ (int)Type ];
    }
}
public class ZenmevelEnumIndexedArray_NotificationType<T>
{
    private readonly T[] internalArray;

    public ZenmevelEnumIndexedArray_NotificationType(NotificationType Length)
    {
        internalArray = new T[(int)Length];
    }

    public T this[NotificationType key]
    {
        get { return this.internalArray[(int)key]; }
        set { this.internalArray[(int)key] = value; }
    }
}
