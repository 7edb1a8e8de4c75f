/*
 * Base class whose constructor registers every instance in a static list through a weak reference,
 * so instances can be counted without being kept alive. DoSample walks that list and compares each
 * entry's liveness now with its liveness at the previous sample. It tallies three transitions per
 * runtime type and writes a tab-separated report to the local application data folder, deleting
 * the previous report first. An entry is nulled once it has been reported dead. The list is
 * compacted when more than half of it is null.
 */
using System;
using System.IO;
using System.Collections.Generic;

public abstract class ZenmevelMemoryProfiledType
{
    protected ZenmevelMemoryProfiledType()
    {
        // GetType runs in the base constructor, so it records the derived runtime type, not the
        // base type.
        entries.Add(new ZenmevelMemoryProfilingEntry(this));
    }
    static List<ZenmevelMemoryProfilingEntry> entries = new List<ZenmevelMemoryProfilingEntry>();

    class ZenmevelMemoryProfilingEntry
    {
        /// <summary>
        /// A weak reference does not stop the object from being collected, so registering does not
        /// extend an object's life.
        /// </summary>
        public WeakReference WeakReference;
        public Type ReferencedObjectType;
        /// <summary>
        /// This starts false, so an object that is alive at its first sample counts as
        /// WasNotAliveAndNowIs.
        /// </summary>
        public bool WasAliveAtLastSample;
        public ZenmevelMemoryProfilingEntry( ZenmevelMemoryProfiledType Object )
        {
            this.WeakReference = new WeakReference( Object );
            this.ReferencedObjectType = Object.GetType();
            this.WasAliveAtLastSample = false;
        }
    }
    class ZenmevelMemoryProfilingSummaryItem
    {
        public Type SummaryItemType;
        public int CountOfWasAliveAndIsNoLonger;
        public int CountOfWasAliveAndIsStill;
        public int CountOfWasNotAliveAndNowIs;

        public ZenmevelMemoryProfilingSummaryItem( Type SummaryItemType )
        {
            this.SummaryItemType = SummaryItemType;
            CountOfWasAliveAndIsNoLonger = 0;
            CountOfWasAliveAndIsStill = 0;
            CountOfWasNotAliveAndNowIs = 0;
        }
    }
    
    /// <summary>
    /// This list is reused across samples and cleared at both the start and the end of DoSample.
    /// </summary>
    static readonly List<ZenmevelMemoryProfilingSummaryItem> tempDebugSummaryItems = new List<ZenmevelMemoryProfilingSummaryItem>();
    public static void DoSample(string OptionalSampleTitle, bool DoGarbageCollectionBeforeSample)
    {
        tempDebugSummaryItems.Clear();

        string filename = Configuration.GetLocalApplicationDataFolder() + "ZenmevelProfiling.txt";
        if (File.Exists(filename))
        {
            File.Delete(filename);
        }

        // A forced full collection makes unreachable objects show as dead. Without it they may
        // still read as alive.
        if (DoGarbageCollectionBeforeSample)
            System.GC.Collect(System.GC.MaxGeneration, GCCollectionMode.Forced);


        int countOfNulledOutItems = 0;

        for ( int index = 0; index < ZenmevelMemoryProfiledType.entries.Count; index++ )
        {
            ZenmevelMemoryProfilingEntry entry = ZenmevelMemoryProfiledType.entries[index];
            if ( entry == null )
            {
                countOfNulledOutItems++;
                continue;
            }

            // Trace for one object: alive at its first sample counts as NowIs; alive again counts
            // as StillIs. Collected before the next sample, it counts as NoLonger and is kept. At
            // the sample after that, it counts nothing and is nulled.
            bool wasAlive = entry.WasAliveAtLastSample;
            bool isStillAlive;
            if ( entry.WeakReference.IsAlive )
            {
                isStillAlive = true;
            }
            else
            {
                isStillAlive = false;
                if ( !wasAlive )
                {
                    // Only purge the dead reference once it was already dead at the last sample, so that
                    // each death shows up in one report first.
                    // Set it to null rather than removing it, since we are still iterating the list
                    ZenmevelMemoryProfiledType.entries[ index ] = null;
                }
            }


            entry.WasAliveAtLastSample = isStillAlive;

            ZenmevelMemoryProfilingSummaryItem summaryItem = null;
            // This is a linear search per entry, so the cost grows with the number of entries
            // times the number of types. A type whose entries all count nothing still gets a row
            // of zeros.
            for ( int i = 0; i < tempDebugSummaryItems.Count; i++ )
            {
                ZenmevelMemoryProfilingSummaryItem testItem = tempDebugSummaryItems[ i ];
                if ( testItem.SummaryItemType != entry.ReferencedObjectType ) continue;

                summaryItem = testItem;
                break;
            }
            if ( summaryItem == null )
            {
                summaryItem = new ZenmevelMemoryProfilingSummaryItem( entry.ReferencedObjectType );
                tempDebugSummaryItems.Add( summaryItem );
            }

            if ( wasAlive && !isStillAlive )
                summaryItem.CountOfWasAliveAndIsNoLonger++;

            if ( wasAlive && isStillAlive )
                summaryItem.CountOfWasAliveAndIsStill++;

            if ( !wasAlive && isStillAlive )
                summaryItem.CountOfWasNotAliveAndNowIs++;
        }

        // Rows are sorted by currently alive objects (still plus new), descending, with ties
        // broken by type name, ascending.
        tempDebugSummaryItems.Sort( ( Left, Right ) =>
            {
                int result
                    = ( Right.CountOfWasAliveAndIsStill + Right.CountOfWasNotAliveAndNowIs ).CompareTo( Left.CountOfWasAliveAndIsStill + Left.CountOfWasNotAliveAndNowIs );
                if ( result != 0 )
                    return result;

                return Left.SummaryItemType.Name.CompareTo( Right.SummaryItemType.Name );
            }
        );

        using ( StreamWriter writer = new StreamWriter( filename, false ) )
        {
            // The first line holds the timestamp and optional title, followed by a header row and
            // one row per type.
            writer.Write( DateTime.Now.ToString() );
            if ( OptionalSampleTitle != null && OptionalSampleTitle.Length > 0 )
            {
                writer.Write( ' ' );
                writer.Write( OptionalSampleTitle );
            }
            writer.Write( Environment.NewLine );

            writer.Write( "TypeName" );
            writer.Write( '\t' );
            writer.Write( "WasAliveAndIsNoLonger" );
            writer.Write( '\t' );
            writer.Write( "WasAliveAndStillIs" );
            writer.Write( '\t' );
            writer.Write( "WasNotAliveAndNowIs" );
            writer.Write( Environment.NewLine );

            for ( int i = 0; i < tempDebugSummaryItems.Count; i++ )
            {
                ZenmevelMemoryProfilingSummaryItem summaryItem = tempDebugSummaryItems[ i ];

                writer.Write( summaryItem.SummaryItemType.Name );
                writer.Write( '\t' );
                writer.Write( summaryItem.CountOfWasAliveAndIsNoLonger );
                writer.Write( '\t' );
                writer.Write( summaryItem.CountOfWasAliveAndIsStill );
                writer.Write( '\t' );
                writer.Write( summaryItem.CountOfWasNotAliveAndNowIs );
                writer.Write( Environment.NewLine );
            }

            writer.Close();
        }
        tempDebugSummaryItems.Clear();

        // The list is compacted when doubling the null count exceeds the list length; for example,
        // 60 nulls in 100 gives 120 > 100. Only entries already null when the loop began are
        // counted, not those nulled during this pass.
        if ( countOfNulledOutItems << 1 > ZenmevelMemoryProfiledType.entries.Count )
        {
            List<ZenmevelMemoryProfilingEntry> newEntries = ZenmevelMemoryProfiledType.entries;
            // A fresh list replaces the static one with only the live entries kept, and the old
            // list is then emptied.
            ZenmevelMemoryProfiledType.entries = new List<ZenmevelMemoryProfilingEntry>();
            foreach ( ZenmevelMemoryProfilingEntry entry in newEntries )
            {
                if ( entry == null ) continue;

                ZenmevelMemoryProfiledType.entries.Add( entry );
            }
            newEntries.Clear();
        }
    }
}
