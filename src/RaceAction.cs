using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One action a race is taking (an attack, a program, an election...): chosen, started, stepped
/// each frame and ticked each month until its months run out, then logged with its end time.
/// </summary>
public class RaceAction
{
    public RaceState Owner;
    public RaceActionTypeData TypeData;
    public MetaMapNode TargetNode;
    public RaceType RelatedRaceType = RaceType.None;
    public TechType RelatedTechType = TechType.None;
    public ShipType RelatedShipType = ShipType.None;
    public DiseaseType RelatedDiseaseType = DiseaseType.None;
    public ThoraxianHiveQueenMood RelatedHiveQueenMood;
    public int RemainingMonths;
    public float StartTime;
    public float EndTime;

    public delegate void ProcessorDelegate( RaceAction Item );

    public static RaceAction Create( RaceState Owner, RaceActionType Type )
    {
        RaceAction action = new RaceAction();
        action.Owner = Owner;
        action.TypeData = Type.GetData();
        return action;
    }

    /// <summary>Runs when the race picks the action, before it starts: sets its duration.</summary>
    public void DoActionJustChosenLogic()
    {
        this.RemainingMonths = this.TypeData.DurationMonths;
    }

    public void DoActionStartLogic()
    {
        this.StartTime = (float)World.Instance.SolarMonths;
        if ( this.RemainingMonths <= 0 ) this.RemainingMonths = this.TypeData.DurationMonths;
    }

    public void DoActionMonthLogic( int Month )
    {
        if ( this.RemainingMonths > 0 ) this.RemainingMonths--;
    }

    /// <summary>True once the action is finished (its months have run out).</summary>
    public bool DoActionStepLogic( float DeltaTime )
    {
        return this.RemainingMonths <= 0;
    }

    /// <summary>An attack stays valid while its target is still held by another living race.</summary>
    public bool GetIsValid( bool IsDuringStep )
    {
        if ( this.Owner == null ) return false;
        if ( this.TypeData.NeedsTargetEnemyPlanet ) {
            if ( this.TargetNode == null || !World.Instance.AllMetaMapNodes.Contains( this.TargetNode ) ) return false;
            if ( this.TargetNode.Owner.Type == this.Owner.TypeData.Type || this.TargetNode.Owner.Type == RaceType.None ) return false;
        }
        return true;
    }

    public string GetFormattedName()
    {
        return Format( this.TypeData.Name );
    }
    public string GetFormattedDescription()
    {
        return Format( this.TypeData.Description );
    }
    public string GetFormattedDescriptionOnStart()
    {
        return Format( this.TypeData.DescriptionOnStart.Length > 0 ? this.TypeData.DescriptionOnStart : this.TypeData.Description );
    }
    /// <summary>{0} acting race, {1} target node, {2} related race, {3} related tech, {4} months left.</summary>
    private string Format( string Text )
    {
        if ( string.IsNullOrEmpty( Text ) ) return string.Empty;
        return string.Format( Text,
            this.Owner == null ? string.Empty : this.Owner.TypeData.Name,
            this.TargetNode == null ? string.Empty : this.TargetNode.Name,
            this.RelatedRaceType == RaceType.None ? string.Empty : this.RelatedRaceType.GetData().Name,
            this.RelatedTechType == TechType.None ? string.Empty : this.RelatedTechType.GetData().Name,
            this.RemainingMonths );
    }
}
