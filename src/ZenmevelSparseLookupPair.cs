/// <summary>
/// One key and its value in a ZenmevelSparseLookup.
/// </summary>
public class ZenmevelSparseLookupPair<TKey, TValue> {
    public readonly TKey Key;
    public TValue Value;

    public ZenmevelSparseLookupPair( TKey Key, TValue Value ) {
        this.Key = Key;
        this.Value = Value;
    }
}
