/*
 * Recycles GameCommand objects. Released commands are kept in a PoolList. GetNextFreeItem hands
 * one back with every field reset to the same defaults a new GameCommand has, or allocates a new
 * command when none is returned.
 */
using UnityEngine;

public class GameCommandAllocationPool {

    private PoolList<GameCommand> releasedItems = new PoolList<GameCommand>( MAXIMUM_POOL_SIZE );
    private const int MAXIMUM_POOL_SIZE = 500;

    public GameCommand GetNextFreeItem() {
        GameCommand result = releasedItems.GetAndRemoveItem();
        if ( result != null ) {
            result.BoolData = null;
            result.IntData = null;
            result.LongData = null;
            result.StringData = null;
            result.Type = GameCommandType.None;

            result.GameCycleToExecute = 0;
            result.BoardIndex = 0;
            result.GameSessionIndex = 0;

            return result;
        }
        return new GameCommand();
    }

    public void Release( GameCommand itemBeingReleased ) {
        // Null is ignored.
        if ( itemBeingReleased == null ) return;
        releasedItems.AddItem( itemBeingReleased );
    }

}
