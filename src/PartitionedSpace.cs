/*
 * Divides the world into a 64 by 64 grid of 1024-unit cells, and every ship, shot or debris
 * registers in each cell its bounding square touches. UpdatePartitioningFor takes the list of
 * cells an object currently occupies. It drops the cells the object has left and adds the ones it
 * has entered, keeping the object's entry in each cell matched to that list. Anything reaching
 * past the grid edge is also placed in one shared outer partition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PartitionedSpace
{
    public class Partition
    {
        public int RowIndex;
        public int ColumnIndex;
        public List<Ship> Ships = new List<Ship>();
        public List<Shot> Shots = new List<Shot>();
        public List<Debris> Debris = new List<Debris>();

        public Partition( int RowIndex, int ColumnIndex )
        {
            this.RowIndex = RowIndex;
            this.ColumnIndex = ColumnIndex;
        }
        public void DoForShips( Ship.ProcessorDelegate Processor )
        {
            for ( int i = 0; i < Ships.Count; i++ )
            {
                Processor( Ships[ i ] );
            }
        }
    }
    /// <summary>
    /// Shifting right by 10 divides by 1024, the cell side length, so 2500 maps to column 2 and
    /// 1023 to column 0.
    /// </summary>
    private const int WORLD_TO_PARTITION_SHIFT = 10;
    private const int IndividualPartitionWorldSideLength = 1024;
    private const int OverallWorldSideLength = 64 * 1024;
    private const int OverallSideLengthInPartitions = 64;
    /// <summary>
    /// Rows are created on first use, and so are the cells within a row.
    /// </summary>
    public Partition[][] Partitions = new Partition[ OverallSideLengthInPartitions ][];
    private Partition OuterArea = new Partition( -1, -1 );
    public PartitionedSpace()
    {
    }

    public static readonly ZenmevelRectangle OverallWorldAreaRectangle;

    public void UpdatePartitioningFor( List<Partition> PartitionList, ZenmevelPoint CenterPoint, int Radius, Ship ShipOrNull, Shot ShotOrNull, Debris DebrisOrNull = null )
    {
        // With no player ship the method returns without touching the list.
        if ( World.Instance.CurrentCombat.PlayerShip == null )
            return;

        ZenmevelPoint cp = CenterPoint;
        int r = Radius;
        ZenmevelRectangle SquareAreaAroundIt;
        // Builds the object's bounding square, 2 × Radius on a side, relative to the world
        // rectangle's top-left corner.
        SquareAreaAroundIt.X = ( cp.X - r ) - OverallWorldAreaRectangle.Left;
        SquareAreaAroundIt.Y = ( cp.Y - r ) - OverallWorldAreaRectangle.Top;
        SquareAreaAroundIt.Width = r + r;
        SquareAreaAroundIt.Height = r + r;

        int startRow = -1;
        int endRow = -1;
        int startColumn = -1;
        int endColumn = -1;
        // With the world corner at 0 and a center at (3000, 500) with radius 100, the square
        // starts at 2900 in X, so startColumn is 2900 >> 10 = 2.
        startColumn = SquareAreaAroundIt.X >> WORLD_TO_PARTITION_SHIFT;
        endColumn = SquareAreaAroundIt.Right >> WORLD_TO_PARTITION_SHIFT;
        startRow = SquareAreaAroundIt.Y >> WORLD_TO_PARTITION_SHIFT;
        endRow = SquareAreaAroundIt.Bottom >> WORLD_TO_PARTITION_SHIFT;

        bool weAreOutOfBounds = false;

        // Indices past either edge are clamped into 0 to 63, and the object is flagged as also
        // touching the outer area.
        if ( startColumn < 0 )
        {
            startColumn = 0;
            weAreOutOfBounds = true;
        }
        else if ( startColumn >= OverallSideLengthInPartitions )
        {
            startColumn = OverallSideLengthInPartitions - 1;
            weAreOutOfBounds = true;
        }
        if ( endColumn < 0 )
        {
            endColumn = 0;
            weAreOutOfBounds = true;
        }
        else if ( endColumn >= OverallSideLengthInPartitions )
        {
            endColumn = OverallSideLengthInPartitions - 1;
            weAreOutOfBounds = true;
        }

        if ( startRow < 0)
        {
            startRow = 0;
            weAreOutOfBounds = true;
        }
        else if ( startRow >= OverallSideLengthInPartitions )
        {
            startRow = OverallSideLengthInPartitions - 1;
            weAreOutOfBounds = true;
        }
        if ( endRow < 0 )
        {
            endRow = 0;
            weAreOutOfBounds = true;
        }
        else if ( endRow >= OverallSideLengthInPartitions )
        {
            endRow = OverallSideLengthInPartitions - 1;
            weAreOutOfBounds = true;
        }

        // Walks backwards so RemoveAt skips no entries. A cell is kept if it lies inside the new
        // row and column range, and the outer area is kept only while the object is still out of
        // bounds.
        for ( int i = PartitionList.Count - 1; i >= 0; i-- )
        {
            Partition p = PartitionList[ i ];
            if ( p == OuterArea )
            {
                if ( weAreOutOfBounds )
                    continue;
            }
            else
            {
                if ( startRow <= p.RowIndex && p.RowIndex <= endRow &&
                     startColumn <= p.ColumnIndex && p.ColumnIndex <= endColumn )
                    continue;
            }
            // Only one object is handled per call, chosen in the order ship, shot, debris, and the
            // same order is used for every add and remove.
            if ( ShipOrNull != null )
                p.Ships.Remove( ShipOrNull );
            else if ( ShotOrNull != null )
                p.Shots.Remove( ShotOrNull );
            else if ( DebrisOrNull != null )
                p.Debris.Remove( DebrisOrNull );
            PartitionList.RemoveAt( i );
        }

        if ( weAreOutOfBounds )
        {
            if ( !PartitionList.Contains( OuterArea ) )
            {
                PartitionList.Add( OuterArea );
                if ( ShipOrNull != null )
                    OuterArea.Ships.Add( ShipOrNull );
                else if ( ShotOrNull != null )
                    OuterArea.Shots.Add( ShotOrNull );
                else if ( DebrisOrNull != null )
                    OuterArea.Debris.Add( DebrisOrNull );
            }
        }


        for ( int y = startRow; y <= endRow; y++ )
        {
            for ( int x = startColumn; x <= endColumn; x++ )
            {
                Partition[] loopRow = Partitions[ y ];
                if ( loopRow == null )
                    loopRow = Partitions[ y ] = new Partition[ OverallSideLengthInPartitions ];

                Partition partition = loopRow[ x ];
                if ( partition == null )
                    partition = loopRow[ x ] = new Partition( y, x );

                // Contains keeps an object from being added twice to a cell it already occupies,
                // so the list and the cell's own lists change together.
                if ( !PartitionList.Contains( partition ) )
                {
                    PartitionList.Add( partition );
                    if ( ShipOrNull != null )
                        partition.Ships.Add( ShipOrNull );
                    else if ( ShotOrNull != null )
                        partition.Shots.Add( ShotOrNull );
                    else if ( DebrisOrNull != null )
                        partition.Debris.Add( DebrisOrNull );
                }
            }
        }
    }
}
