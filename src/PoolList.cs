using System.Collections.Generic;

/// <summary>
/// Holds released items for reuse, up to MaximumSize; items released past that are dropped.
/// </summary>
public class PoolList<T> where T : class {
    private readonly List<T> items;
    private readonly int maximumSize;

    public PoolList( int MaximumSize ) {
        this.maximumSize = MaximumSize;
        this.items = new List<T>( MaximumSize );
    }

    public void AddItem( T Item ) {
        if ( items.Count < maximumSize )
            items.Add( Item );
    }

    /// <summary>
    /// The most recently added item, taken out of the pool, or null when the pool is empty.
    /// </summary>
    public T GetAndRemoveItem() {
        if ( items.Count == 0 )
            return null;
        T result = items[items.Count - 1];
        items.RemoveAt( items.Count - 1 );
        return result;
    }
}
