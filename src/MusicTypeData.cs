/*
 * Holds one shared MusicTypeData per MusicType in a fixed table of 17 slots. Initialize fills the
 * table once, and later calls return early.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MusicTypeData {
    public MusicType Type;

    public readonly List<string> MusicListFull = new List<string>();
    public readonly List<string> MusicListWorking = new List<string>();

    #region Constructing things
    /// <summary>
    /// Slots stay null until Initialize runs, and NarrativePage.DeserializeFrom reads this table
    /// directly by index.
    /// </summary>
    public static MusicTypeData[] Lookup = new MusicTypeData[17];
    private static bool HasInitialized = false;
    public static void Initialize() {
        if ( HasInitialized ) {
            return;
        }

        HasInitialized = true;

        for ( MusicType type = MusicType.None; (int)type < 17; type++ ) {
            Lookup[(int)type] = new MusicTypeData( type );
        }
    }

    public MusicTypeData( MusicType Type ) {
        this.Type = Type;
    }
    #endregion
}//MusicTypeData
