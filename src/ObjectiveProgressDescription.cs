/*
 * Holds one line of objective progress text with a completion flag. Static lookups map a win or
 * loss condition, completion and whether it can still be met to a display color. Loss objectives
 * use the opposite meaning: a completed loss objective shares dark red with an impossible win, and
 * an impossible loss shares dark green with a completed win.
 */
using UnityEngine;
/// <summary>
/// The objective progress description represents a piece of text that may be 
/// used to display the current status of a level objective, but in some 
/// kind of structured/machine readable form, so that the client doesn't 
/// have to actually parse a human-visible string.
/// </summary>
public class ObjectiveProgressDescription
{
    public string Text;
    public bool IsComplete;

    /// <summary>
    /// Completion is checked first, so a complete objective gets its color whatever
    /// IsStillPossibleToComplete says.
    /// </summary>
    public static Color GetColorForProgressDescription(ObjectiveProgressDescription Description, bool IsForWinCondition, bool IsStillPossibleToComplete)
    {
        if (IsForWinCondition)
        {
            if (Description.IsComplete)
            {
                return DEFAULT_COMPLETE_WIN_OBJECTIVE_COLOR;
            }
            else if (IsStillPossibleToComplete)
            {
                return DEFAULT_INCOMPLETE_WIN_OBJECTIVE_COLOR;
            }
            else
            {
                return DEFAULT_IMPOSSIBLE_WIN_OBJECTIVE_COLOR;
            }
        }
        else
        {
            if (Description.IsComplete)
            {
                return DEFAULT_COMPLETE_LOSS_OBJECTIVE_COLOR;
            }
            else if (IsStillPossibleToComplete)
            {
                return DEFAULT_INCOMPLETE_LOSS_OBJECTIVE_COLOR;
            }
            else
            {
                return DEFAULT_IMPOSSIBLE_LOSS_OBJECTIVE_COLOR;
            }
        }
    }

    /// <summary>
    /// Extra descriptions carry no completion flag, so only the incomplete or impossible colors can
    /// result.
    /// </summary>
    public static Color GetColorForExtraDescription(bool IsForWinCondition, bool IsStillPossibleToComplete)
    {
        if (IsForWinCondition)
        {
            if (IsStillPossibleToComplete)
            {
                return DEFAULT_INCOMPLETE_WIN_OBJECTIVE_COLOR;
            }
            else
            {
                return DEFAULT_IMPOSSIBLE_WIN_OBJECTIVE_COLOR;
            }
        }
        else
        {
            if (IsStillPossibleToComplete)
            {
                return DEFAULT_INCOMPLETE_LOSS_OBJECTIVE_COLOR;
            }
            else
            {
                return DEFAULT_IMPOSSIBLE_LOSS_OBJECTIVE_COLOR;
            }
        }
    }

    /// <summary>
    /// These are public, static and not readonly, so other code can reassign them and change every
    /// later lookup.
    /// </summary>
    public static Color DEFAULT_INCOMPLETE_WIN_OBJECTIVE_COLOR = ColorMath.LightGreen;
    public static Color DEFAULT_COMPLETE_WIN_OBJECTIVE_COLOR = ColorMath.DarkGreen;
    public static Color DEFAULT_IMPOSSIBLE_WIN_OBJECTIVE_COLOR = ColorMath.DarkRed;

    public static Color DEFAULT_INCOMPLETE_LOSS_OBJECTIVE_COLOR = ColorMath.LightRed;
    public static Color DEFAULT_COMPLETE_LOSS_OBJECTIVE_COLOR = ColorMath.DarkRed;
    public static Color DEFAULT_IMPOSSIBLE_LOSS_OBJECTIVE_COLOR = ColorMath.DarkGreen;
}
