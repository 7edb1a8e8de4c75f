/*
 * Describes one marker on an adventure map: its title, position, marker image set, the level names
 * it launches and what it unlocks. Progress is not stored on the node. The clicked, completed and
 * skipped flags read and write Game.Instance.CurrentAdventureState, and CurrentState combines them
 * with the node's prerequisites to choose how the marker is shown. When there is no current
 * adventure state, every flag reads false.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdventureMapNode {
    public string Title = null;
    public ZenmevelPoint MapLocation;
    public bool HadMouseOverOnLastUpdate = true;
    public int MarkerImageSetID;

    public bool RequiresClickToAppear = false;
    /// <summary>
    /// A prerequisite counts as satisfied once it is either completed or skipped; an empty list
    /// places no restriction on this node.
    /// </summary>
    public readonly List<AdventureMapNode> NodesThatMustBeCompleteForThisToAppear = new List<AdventureMapNode>();

    /// <summary>
    /// Indexed by the integer value of AdventureMapNodeLevelVariationType. With a single slot, only
    /// a variation whose value is 0 fits, and any other index throws IndexOutOfRangeException.
    /// </summary>
    public readonly string[] Levels = new string[1];

    public bool GivesFinalLevelCollectible = false;
    public string NameOfSceneUnlockedWithThisNode = null;
    public bool ShowSceneImmediately = false;

    public AdventureMapNode(string Title, int X, int Y, int MarkerImageSetID, bool RequiresClickToAppear) {
        this.Title = Title;
        this.MapLocation = ZenmevelPoint.Create( X, Y );
        this.MarkerImageSetID = MarkerImageSetID;
        this.RequiresClickToAppear = RequiresClickToAppear;
    }

    /// <summary>
    /// Checks run in order: an unclicked click-to-reveal node stays hidden, then any unfinished
    /// prerequisite hides it, and only after that does completion outrank skipping. Example: a node
    /// with no prerequisites that was skipped and later completed reports COMPLETED.
    /// </summary>
    public AdventureMapNodeMarkerState CurrentState {
        get {
            if ( this.RequiresClickToAppear && !this.HasBeenClicked )
                return AdventureMapNodeMarkerState.NOT_REVEALED;

            foreach ( AdventureMapNode ParentNode in this.NodesThatMustBeCompleteForThisToAppear ) {
                if ( !ParentNode.HasBeenCompleted && !ParentNode.HasBeenSkipped )
                    return AdventureMapNodeMarkerState.NOT_REVEALED;
            }

            return this.HasBeenCompleted ? AdventureMapNodeMarkerState.COMPLETED
                : this.HasBeenSkipped ? AdventureMapNodeMarkerState.ATTEMPTED_BUT_NOT_COMPLETED
                : AdventureMapNodeMarkerState.REVEALED_BUT_NOT_COMPLETED;
        }
    }

    public bool HasBeenClicked {
        get {
            if ( Game.Instance.CurrentAdventureState == null )
                return false;
            return Game.Instance.CurrentAdventureState.GetIsNodeRevealed( this );
        }
        // Assigning false records nothing and does not clear an earlier reveal; the completed and
        // skipped setters behave the same way.
        set {
            if ( value )
                Game.Instance.CurrentAdventureState.RecordNodeRevealed( this );
        }
    }

    public bool HasBeenCompleted {
        get {
            if ( Game.Instance.CurrentAdventureState == null )
                return false;
            return Game.Instance.CurrentAdventureState.GetIsNodeCompleted( this );
        }
        set {
            if ( Game.Instance.CurrentAdventureState == null )
                return;
            if ( value )
                Game.Instance.CurrentAdventureState.RecordNodeCompleted( this );
        }
    }

    public bool HasBeenSkipped {
        get {
            if ( Game.Instance.CurrentAdventureState == null )
                return false;
            return Game.Instance.CurrentAdventureState.GetIsNodeSkipped( this );
        }
        set {
            if ( Game.Instance.CurrentAdventureState == null )
                return;
            if ( value )
                Game.Instance.CurrentAdventureState.RecordNodeSkipped( this );
        }
    }

    public string GetDefaultLevel() {
        return this.GetVariationLevel( AdventureMapNodeLevelVariationType.NO_VARIATION );
    }
    public string GetVariationLevel( AdventureMapNodeLevelVariationType VariationType ) {
        return this.Levels[(int)VariationType];
    }


    public void SetDefaultLevel( string Level ) {
        this.SetVariationLevel( AdventureMapNodeLevelVariationType.NO_VARIATION, Level );
    }
    public void SetVariationLevel( AdventureMapNodeLevelVariationType VariationType, string Level ) {
        this.Levels[(int)VariationType] = Level;
    }
}
