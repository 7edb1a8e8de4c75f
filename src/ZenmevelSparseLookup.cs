using System;
using System.Collections.Generic;

/// <summary>
/// Small key/value lookup kept as a list of pairs, so it can be walked by index and sorted. Reading
/// a missing key gives default(TValue); setting a missing key adds it.
/// </summary>
public class ZenmevelSparseLookup<TKey, TValue> {
    private readonly List<ZenmevelSparseLookupPair<TKey, TValue>> pairs = new List<ZenmevelSparseLookupPair<TKey, TValue>>();

    public static ZenmevelSparseLookup<TKey, TValue> Create() {
        return new ZenmevelSparseLookup<TKey, TValue>();
    }

    private ZenmevelSparseLookupPair<TKey, TValue> FindPair( TKey Key ) {
        EqualityComparer<TKey> comparer = EqualityComparer<TKey>.Default;
        for ( int i = 0; i < pairs.Count; i++ ) {
            if ( comparer.Equals( pairs[i].Key, Key ) )
                return pairs[i];
        }
        return null;
    }

    public TValue this[TKey Key] {
        get {
            ZenmevelSparseLookupPair<TKey, TValue> pair = FindPair( Key );
            return pair == null ? default( TValue ) : pair.Value;
        }
        set {
            ZenmevelSparseLookupPair<TKey, TValue> pair = FindPair( Key );
            if ( pair == null )
                pairs.Add( new ZenmevelSparseLookupPair<TKey, TValue>( Key, value ) );
            else
                pair.Value = value;
        }
    }

    /// <summary>
    /// Sets the value for Key, adding the key if it is new.
    /// </summary>
    public void AddPair( TKey Key, TValue Value ) {
        this[Key] = Value;
    }

    public bool GetHasKey( TKey Key ) {
        return FindPair( Key ) != null;
    }

    public bool GetHasAnyKeys() {
        return pairs.Count > 0;
    }

    public int GetPairCount() {
        return pairs.Count;
    }

    public ZenmevelSparseLookupPair<TKey, TValue> GetPairByIndex( int Index ) {
        return pairs[Index];
    }

    public void Sort( Comparison<ZenmevelSparseLookupPair<TKey, TValue>> Comparison ) {
        pairs.Sort( Comparison );
    }
}
