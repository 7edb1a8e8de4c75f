using System;
using System.Collections.Generic;

/// <summary>
/// Subclasses define the graph; nodes are compared by reference equality through List.Contains, so
/// each node instance must be unique per tile.
/// </summary>
public abstract class ZenmevelPathfinder<N> where N : class
{
    protected abstract int GetNeighborCount(N node);
    protected abstract N GetNeighborOfNodeByIndex(N node, int neighborIndex);
    protected abstract bool GetIsNodePassable(N node);

    // We create this collection once and then re-use it for every flood, to avoid creating a bunch of garbage for the GC
    public readonly List<List<N>> LastWrittenDistanceFloodResult = new List<List<N>>();

    // We create this collection once and then re-use it for every flood, to avoid creating a bunch of garbage for the GC
    private readonly List<N> openList = new List<N>();

    protected ZenmevelPathfinder()
    {
        
    }

    /// <summary>
    /// Fills LastWrittenDistanceFloodResult so that index k holds the nodes k steps from Origin. A
    /// negative Distance floods until nothing new is reachable.
    /// </summary>
    protected void WriteDistanceFloodFor(N Origin, int Distance)
    {
        // Inner lists are cleared rather than removed, so layers deeper than this flood reached
        // remain as empty lists; callers must not treat Count as the layer count.
        for (int i = 0; i < LastWrittenDistanceFloodResult.Count; i++)
            LastWrittenDistanceFloodResult[i].Clear();
        if (Origin == null)
            return;

        // OpenList is our queue of things to check
        openList.Clear();
        openList.Add(Origin);

        // fromIndex carries over between layers, so openList acts as a breadth-first queue with
        // each layer processed exactly once.
        int layer = 0;
        int fromIndex = 0;
        while (Distance < 0 || layer <= Distance)
        {
            // We initialize preventing ourselves from looping around 
            int toIndex = openList.Count;

            // Make sure the last result collection is sized right
            if (LastWrittenDistanceFloodResult.Count == layer)
                LastWrittenDistanceFloodResult.Add(new List<N>());

            // Get an easier container for the loop
            List<N> resultListForSize = LastWrittenDistanceFloodResult[layer];

            // We check every new item that was put into OpenList after our last insert
            for (; fromIndex < toIndex; fromIndex++)
            {
                // We move this into a closed list here
                N openNode = openList[fromIndex];
                // Impassable nodes are still recorded in their layer; they just never expand.
                resultListForSize.Add(openNode);

                // Once we are at the requested distance we don't want to go any further
                if (layer == Distance) continue;

                // Now get every open neighbor
                if ( !this.GetIsNodePassable( openNode ) ) continue;

                int neighborCount = GetNeighborCount(openNode);
                for (int i = 0; i < neighborCount; i++)
                {
                    N neighbor = GetNeighborOfNodeByIndex(openNode, i);
                    if (neighbor == null)
                        continue;

                    
                    // Don't allow any re-usage -- this avoids things 'overlapping' themselves in the result layers
                    if (openList.Contains(neighbor)) continue;
                    
                    // openList.Contains is linear, so a flood over n nodes costs roughly n squared
                    // comparisons.
                    openList.Add(neighbor);
                }
            }

            layer++;

            // Nothing was queued this pass, so deeper layers would stay empty; with a negative
            // Distance this is the only exit.
            if (openList.Count <= toIndex)
                break; //we done, we couldn't find anything to add during this pass
        }

        openList.Clear();
    }
}
