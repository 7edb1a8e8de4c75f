/*
 * Combines child objectives into one objective whose result is the AND or the OR of theirs.
 * Fulfilment checks walk the children in order and stop early: AND fails at the first unfulfilled
 * child, OR succeeds at the first fulfilled one. An empty collection is never fulfilled in either
 * mode. A single child's descriptions pass through unchanged, while several are joined with
 * newlines or gathered into one reused list. Serialization wraps the children in BEGIN and END
 * markers separated by '|'. A set InvertHandicapMultiplier is copied onto children as they are
 * added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

/// <summary>
/// This object can contain within itself a number of other level objectives which 
/// it will treat as a collection.  It can have the objectives be interpreted as 
/// ANDs or ORs.
/// </summary>
public class LevelObjectiveCollection : LevelObjective
{
    /// <summary>
    /// Fixed at construction; nothing shown changes it afterwards.
    /// </summary>
    private bool UseAndInsteadOfOr;
    private readonly List<LevelObjective> objectives = new List<LevelObjective>();
    /// <summary>
    /// Only HasObjectivesOrExtraDisplayStrings reads these here; they take no part in fulfilment,
    /// descriptions or serialization.
    /// </summary>
    public readonly List<string> extraDisplayStrings = new List<string>();

    /// <summary>
    /// Convenience holder for this object, to avoid allocations.
    /// 
    /// This should only ever be returned from "ProgressDescription", ie not exposed to 
    ///  other classes.
    /// </summary> 
    private List<ObjectiveProgressDescription> tempResult = new List<ObjectiveProgressDescription>();

    public LevelObjectiveCollection(bool UseAndInsteadOfOr, bool InvertHandicapMultiplier)
        : base(LevelObjectiveType.COLLECTION)
    {
        this.UseAndInsteadOfOr = UseAndInsteadOfOr;
        // Set before any child is added, so every AddObjective call sees the final value.
        this.InvertHandicapMultiplier = InvertHandicapMultiplier;
    }
    public void AddObjective(LevelObjective Objective)
    {
        this.objectives.Add(Objective);
        // Only ever sets a child's flag to true. A child that already has it keeps it even when
        // the collection's flag is false.
        if (this.InvertHandicapMultiplier)
            Objective.InvertHandicapMultiplier = true;
    }
    public void AddObjectives(IEnumerable<LevelObjective> Objectives)
    {
        foreach (LevelObjective objective in Objectives)
        {
            this.AddObjective(objective);
            if (this.InvertHandicapMultiplier)
                objective.InvertHandicapMultiplier = true;
        }
    }
    public void ClearObjectives()
    {
        this.objectives.Clear();
    }
    /// <summary>
    /// Returns the backing list itself, so a caller sees later additions and clears.
    /// </summary>
    public IEnumerable<LevelObjective> GetObjectives()
    {
        return this.objectives;
    }
    public bool HasObjectives
    {
        get { return this.objectives.Count != 0; }
    }
    public bool HasObjectivesOrExtraDisplayStrings
    {
        get { return this.objectives.Count != 0 || extraDisplayStrings.Count != 0; }
    }
    public override bool IsFulfilled
    {
        get
        {
            // Returns false for an empty collection even in AND mode, where an empty loop would
            // otherwise fall through to true.
            if (this.objectives.Count == 0)
                return false;
            else
            {
                foreach (LevelObjective objective in this.objectives)
                {
                    if (this.UseAndInsteadOfOr && !objective.IsFulfilled)
                        return false;
                    if (!this.UseAndInsteadOfOr && objective.IsFulfilled)
                        return true;
                }
                // Reached only when no child stopped the loop. Example: AND over [true, false]
                // returns false at the second child, while AND over [true, true] reaches here and
                // returns true. OR over [false, false] reaches here and returns false.
                if (this.UseAndInsteadOfOr)
                    return true;
                else
                    return false;
            }
        }
    }
    public override bool GetIsFulfilledForBoard(GameBoard Board)
    {
        if (this.objectives.Count == 0)
            return false;
        else
        {
            foreach (LevelObjective objective in this.objectives)
            {
                if (this.UseAndInsteadOfOr && !objective.GetIsFulfilledForBoard(Board))
                    return false;
                if (!this.UseAndInsteadOfOr && objective.GetIsFulfilledForBoard(Board))
                    return true;
            }
            if (this.UseAndInsteadOfOr)
                return true;
            else
                return false;
        }
    }
    public override string ObjectiveDescription
    {
        get
        {
            if (this.objectives.Count == 0)
                return "";
            else if (this.objectives.Count == 1)
                return this.objectives[0].ObjectiveDescription;
            else
            {
                string toReturn = "";
                bool firstTime = true;
                foreach (LevelObjective objective in this.objectives)
                {
                    if (firstTime)
                        firstTime = false;
                    else
                        toReturn += Environment.NewLine;
                    toReturn += objective.ObjectiveDescription;
                }
                return toReturn;
            }
        }
    }
    public override List<ObjectiveProgressDescription> ProgressDescription
    {
        get
        {
            // Cleared on every call, so the list from a previous call empties; with one child the
            // child's own list is returned instead of this one.
            this.tempResult.Clear();
            if (this.objectives.Count == 0)
                return this.tempResult;
            else if (this.objectives.Count == 1)
                return this.objectives[0].ProgressDescription;
            else
            {
                foreach (LevelObjective objective in this.objectives)
                    this.tempResult.AddRange(objective.ProgressDescription);
                return this.tempResult;
            }
        }
    }

    public override List<ObjectiveProgressDescription> GetProgressDescriptionForBoard(GameBoard Board)
    {
        this.tempResult.Clear();
        if (this.objectives.Count == 0)
            return this.tempResult;
        else if (this.objectives.Count == 1)
            return this.objectives[0].GetProgressDescriptionForBoard(Board);
        else
        {
            foreach (LevelObjective objective in this.objectives)
                this.tempResult.AddRange(objective.GetProgressDescriptionForBoard(Board));
            return this.tempResult;
        }
    }

    /// <summary>
    /// Example: an AND collection with two children writes "BEGIN_AND|child1|child2|END_AND", and
    /// an empty one writes "BEGIN_AND|END_AND". InvertHandicapMultiplier is not written.
    /// </summary>
    public override void SerializeToStringBuilder(StringBuilder builder)
    {
        if (this.UseAndInsteadOfOr)
            builder.Append("BEGIN_AND");
        else
            builder.Append("BEGIN_OR");

        foreach(LevelObjective obj in this.objectives)
        {
            builder.Append("|");
            obj.SerializeToStringBuilder(builder);
        }

        if (this.UseAndInsteadOfOr)
            builder.Append("|END_AND");
        else
            builder.Append("|END_OR");
    }

    /// <summary>
    /// A collection has no editor controls of its own.
    /// </summary>
    public override void PopulateControlSetFromState(ObjectiveEditorControlSet ControlSet)
    {
        //nothing to do
    }
    public override void PopulateStateFromControlSet(ObjectiveEditorControlSet ControlSet)
    {
        //nothing to do
    }
}
