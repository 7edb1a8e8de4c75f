using System.Collections.Generic;

/// <summary>
/// Weighted bag of items: AddItem(item, 3) puts three tickets for the item in the bag. A draw
/// picks one ticket at random; "AndReplace" leaves it in the bag, "AndDoNotReplace" takes it out,
/// so with weight 1 every item comes out once before the bag is empty. Callers refill an empty
/// bag themselves (AddItem or CopyFrom). Drawing from an empty bag gives default(T).
/// </summary>
public class ZenmevelRandomDrawBag<T> {
    private readonly List<T> tickets = new List<T>();

    public static ZenmevelRandomDrawBag<T> Create() {
        return new ZenmevelRandomDrawBag<T>();
    }

    public void AddItem( T Item, int Weight ) {
        for ( int i = 0; i < Weight; i++ )
            tickets.Add( Item );
    }

    public bool GetHasItems() {
        return tickets.Count > 0;
    }

    public void Clear() {
        tickets.Clear();
    }

    /// <summary>
    /// Replaces this bag's tickets with a copy of Other's.
    /// </summary>
    public void CopyFrom( ZenmevelRandomDrawBag<T> Other ) {
        tickets.Clear();
        tickets.AddRange( Other.tickets );
    }

    public void RemoveAnyItemsMatching( T Item ) {
        EqualityComparer<T> comparer = EqualityComparer<T>.Default;
        tickets.RemoveAll( ticket => comparer.Equals( ticket, Item ) );
    }

    public T PickRandomItemAndReplace( MersenneTwister Random ) {
        if ( tickets.Count == 0 )
            return default( T );
        return tickets[Random.Next( 0, tickets.Count )];
    }

    public T PickRandomItemAndDoNotReplace( MersenneTwister Random ) {
        if ( tickets.Count == 0 )
            return default( T );
        int index = Random.Next( 0, tickets.Count );
        T result = tickets[index];
        tickets[index] = tickets[tickets.Count - 1];
        tickets.RemoveAt( tickets.Count - 1 );
        return result;
    }
}
