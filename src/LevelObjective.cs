using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Abstract base class for type of object representing an objective for a level
/// </summary>
public abstract class LevelObjective
{
    #region Static Helpers
    /// <summary>
    /// A list of objective types that can be browsed and added using the Level Editor
    /// </summary>
    public static IEnumerable<LevelObjectiveType> ObjectiveTypesAvailableThroughEditor
    {
        // The editor offers exactly these types, in this order. A type left out here can still be
        // loaded by DeserializeFromString but cannot be added from the editor.
        get
        {
            yield return LevelObjectiveType.BLOCK_CLEAR_COUNT;
            yield return LevelObjectiveType.SPECIFIC_COLOR_BLOCK_CLEAR_COUNT;
            yield return LevelObjectiveType.SPECIFIC_SPECIAL_BLOCK_CLEAR_COUNT;
            yield return LevelObjectiveType.SPECIAL_BLOCK_GROUP_CLEAR_COUNT;
            yield return LevelObjectiveType.SCORE;
            yield return LevelObjectiveType.X_CHAINS_OF_GTE_Y_BLOCKS;
            yield return LevelObjectiveType.X_COMBOS_OF_GTE_Y_BLOCKS;
            yield return LevelObjectiveType.X_COMBOS_OF_GTE_Y_CHAINS;
            yield return LevelObjectiveType.X_COMBOS_OF_GTE_Y_DEPTH;
            yield return LevelObjectiveType.X_BLOCKS_DROPPED;
            yield return LevelObjectiveType.ALL_BLOCKS_CLEARED;
            yield return LevelObjectiveType.ALL_BLOCKS_OF_COLOR_CLEARED;
            yield return LevelObjectiveType.ALL_BLOCKS_OF_SPECIAL_TYPE_CLEARED;
            yield return LevelObjectiveType.X_BLOCKS_OF_SPECIAL_GROUP_REMAINING;
            yield return LevelObjectiveType.X_DISTINCT_LINE_CLEARS_OF_GTE_Y_SIMULTANEOUS_LINES;
            yield return LevelObjectiveType.X_LINE_CLEARS;
            yield return LevelObjectiveType.ALL_COLUMNS_OF_X_HEIGHT;
            yield return LevelObjectiveType.CURE_COUNT;
            yield return LevelObjectiveType.UNCHAR_COUNT;
            yield return LevelObjectiveType.SICK_OR_CURED_CLEAR_COUNT;
        }
    }

    /// <summary>
    /// Creates a blank objective based on the type
    /// </summary>
    /// <param name="objectiveType"></param>
    /// <returns></returns>
    public static LevelObjective CreateBlankObjective(LevelObjectiveType objectiveType)
    {
        // Each blank objective starts with a target of 0 and, where the constructor takes them,
        // default comparison flags or all clear methods allowed. A type without a case here
        // returns null, so callers must handle null.
        switch (objectiveType)
        {
            case LevelObjectiveType.BLOCK_CLEAR_COUNT:
                return new BlockClearCountObjective(0, null);
            case LevelObjectiveType.SPECIFIC_COLOR_BLOCK_CLEAR_COUNT:
                return new BlockColorClearCountObjective(0, 0, (bool[])null);
            case LevelObjectiveType.SPECIFIC_SPECIAL_BLOCK_CLEAR_COUNT:
                return new BlockSpecialTypeClearCountObjective(0, 0, (bool[])null);
            case LevelObjectiveType.SPECIAL_BLOCK_GROUP_CLEAR_COUNT:
                return new BlockSpecialGroupClearCountObjective(0, 0, (bool[])null);
            case LevelObjectiveType.SCORE:
                return new ScoreObjective(0, false, true, true);
            case LevelObjectiveType.X_CHAINS_OF_GTE_Y_BLOCKS:
                return new ChainsOfBlockCountObjective(0, 0, false, true, true);
            case LevelObjectiveType.X_COMBOS_OF_GTE_Y_BLOCKS:
                return new CombosOfBlockCountObjective(0, 0, false, true, true);
            case LevelObjectiveType.X_COMBOS_OF_GTE_Y_CHAINS:
                return new CombosOfChainCountObjective(0, 0, false, true, true);
            case LevelObjectiveType.X_COMBOS_OF_GTE_Y_DEPTH:
                return new CombosOfDepthObjective(0, 0, false, true, true);
            case LevelObjectiveType.X_BLOCKS_DROPPED:
                return new BlockDropCountObjective(0);
            case LevelObjectiveType.ALL_BLOCKS_CLEARED:
                return new ClearAllBlocksObjective(0, false, true, false);
            case LevelObjectiveType.ALL_BLOCKS_OF_COLOR_CLEARED:
                return new ClearAllBlocksOfColorObjective(0, 0, false, true, false);
            case LevelObjectiveType.ALL_BLOCKS_OF_SPECIAL_TYPE_CLEARED:
                return new ClearAllBlocksOfSpecialTypeObjective(0, 0, false, true, false);
            case LevelObjectiveType.X_BLOCKS_OF_SPECIAL_GROUP_REMAINING:
                return new ClearAllBlocksOfSpeciaGroupObjective(0, 0, false, true, false);
            case LevelObjectiveType.X_DISTINCT_LINE_CLEARS_OF_GTE_Y_SIMULTANEOUS_LINES:
                return new LineClearsOfSimultaneousCountObjective(0, 0, false, true, true);
            case LevelObjectiveType.X_LINE_CLEARS:
                return new LineClearsCountObjective(0);
            case LevelObjectiveType.ALL_COLUMNS_OF_X_HEIGHT:
                return new AllColumnsOfHeightObjective(0, true, false, false);
            case LevelObjectiveType.CURE_COUNT:
                return new CureCountObjective(0, false);
            case LevelObjectiveType.UNCHAR_COUNT:
                return new UncharCountObjective(0, false);
            case LevelObjectiveType.SICK_OR_CURED_CLEAR_COUNT:
                return new SickOrCuredClearCountObjective(0, null);
            default:
                return null;
        }
    }

    /// <summary>
    /// Deserializes an instance of a LevelObjective from a given string
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static LevelObjective DeserializeFromString(string source)
    {
        // An AND or OR group is written as BEGIN_AND|item|...|END_AND. Because the split is on
        // every '|', an item inside a group can only be a plain objective; a nested group would be
        // split apart here. A string with no '|' gives one token and is read as a single
        // objective.
        string[] tokenizedByGroup = source.Split(new char[] { '|' });
        // String.Split always returns at least one element, so this branch never returns null.
        if (tokenizedByGroup.Length == 0)
            return null;

        // The group markers must be both the first and the last token. A single token such as
        // "BEGIN_AND" is first and last at once, so it fails the END_AND test and is parsed as a
        // plain objective.
        bool andGroup = tokenizedByGroup[0] == "BEGIN_AND" && tokenizedByGroup[tokenizedByGroup.Length - 1] == "END_AND";
        bool orGroup = tokenizedByGroup[0] == "BEGIN_OR" && tokenizedByGroup[tokenizedByGroup.Length - 1] == "END_OR";
        if (andGroup || orGroup)
        {
            // The two flags are always opposite, so the collection is either AND or OR, never both
            // or neither.
            LevelObjectiveCollection result = new LevelObjectiveCollection(andGroup, !andGroup);
            for (int i = 1; i < tokenizedByGroup.Length - 1; i++)
            {
                // An item that deserializes to null (an unknown type) is passed on as null and
                // added to the collection.
                result.AddObjective(DeserializeFromString(tokenizedByGroup[i]));
            }
            return result;
        }
        else
        {
            // A plain objective is "type;field;field...", and dataTokens[0] is the integer value
            // of LevelObjectiveType. A non-numeric first field makes Convert.ToInt32 throw.
            string[] dataTokens = tokenizedByGroup[0].Split(new char[] { ';' });
            LevelObjectiveType type = (LevelObjectiveType)Convert.ToInt32(dataTokens[0]);
            // Each case hands all the tokens, including the type token, to the subclass parser, so
            // subclass fields start at index 1.
            switch (type)
            {
                case LevelObjectiveType.BLOCK_CLEAR_COUNT:
                    return BlockClearCountObjective.DeserializeFromString(dataTokens);
                case LevelObjectiveType.SPECIFIC_COLOR_BLOCK_CLEAR_COUNT:
                    return BlockColorClearCountObjective.DeserializeFromString(dataTokens);
                case LevelObjectiveType.SPECIFIC_SPECIAL_BLOCK_CLEAR_COUNT:
                    return BlockSpecialTypeClearCountObjective.DeserializeFromString(dataTokens);
                case LevelObjectiveType.SPECIAL_BLOCK_GROUP_CLEAR_COUNT:
                    return BlockSpecialGroupClearCountObjective.DeserializeFromString(dataTokens);
                case LevelObjectiveType.SCORE:
                    return ScoreObjective.DeserializeFromString(dataTokens);
                case LevelObjectiveType.X_CHAINS_OF_GTE_Y_BLOCKS:
                    return ChainsOfBlockCountObjective.DeserializeFromString(dataTokens);
                case LevelObjectiveType.X_COMBOS_OF_GTE_Y_BLOCKS:
                    return CombosOfBlockCountObjective.DeserializeFromString(dataTokens);
                case LevelObjectiveType.X_COMBOS_OF_GTE_Y_CHAINS:
                    return CombosOfChainCountObjective.DeserializeFromString(dataTokens);
                case LevelObjectiveType.X_COMBOS_OF_GTE_Y_DEPTH:
                    return CombosOfDepthObjective.DeserializeFromString(dataTokens);
                case LevelObjectiveType.X_BLOCKS_DROPPED:
                    return BlockDropCountObjective.DeserializeFromString(dataTokens);
                case LevelObjectiveType.ALL_BLOCKS_CLEARED:
                    return ClearAllBlocksObjective.DeserializeFromString(dataTokens);
                case LevelObjectiveType.ALL_BLOCKS_OF_COLOR_CLEARED:
                    return ClearAllBlocksOfColorObjective.DeserializeFromString(dataTokens);
                case LevelObjectiveType.ALL_BLOCKS_OF_SPECIAL_TYPE_CLEARED:
                    return ClearAllBlocksOfSpecialTypeObjective.DeserializeFromString(dataTokens);
                case LevelObjectiveType.X_BLOCKS_OF_SPECIAL_GROUP_REMAINING:
                    return ClearAllBlocksOfSpeciaGroupObjective.DeserializeFromString(dataTokens);
                case LevelObjectiveType.X_DISTINCT_LINE_CLEARS_OF_GTE_Y_SIMULTANEOUS_LINES:
                    return LineClearsOfSimultaneousCountObjective.DeserializeFromString(dataTokens);
                case LevelObjectiveType.X_LINE_CLEARS:
                    return LineClearsCountObjective.DeserializeFromString(dataTokens);
                case LevelObjectiveType.ALL_COLUMNS_OF_X_HEIGHT:
                    return AllColumnsOfHeightObjective.DeserializeFromString(dataTokens);
                case LevelObjectiveType.CURE_COUNT:
                    return CureCountObjective.DeserializeFromString(dataTokens);
                case LevelObjectiveType.UNCHAR_COUNT:
                    return UncharCountObjective.DeserializeFromString(dataTokens);
                case LevelObjectiveType.SICK_OR_CURED_CLEAR_COUNT:
                    return SickOrCuredClearCountObjective.DeserializeFromString(dataTokens);
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Returns a compound operator shorthand string based on a specified x relative to y combination where < = is based on the
    /// combination of booleans
    /// </summary>
    /// <param name="AllowLessThan"></param>
    /// <param name="AllowEqualTo"></param>
    /// <param name="AllowGreaterThan"></param>
    /// <returns></returns>
    public static string GetOperatorString(bool AllowLessThan, bool AllowEqualTo, bool AllowGreaterThan)
    {
        // The three flags pick which relations of x to y are allowed. Allowing all three or none
        // of them both give an empty string, so the text alone cannot tell "always true" apart
        // from "never true".
        if (AllowLessThan)
        {
            if (AllowEqualTo)
            {
                if (AllowGreaterThan)
                    return "";
                else
                    return "<=";
            }
            else
            {
                if (AllowGreaterThan)
                    return "<>";
                else
                    return "<";
            }
        }
        else
        {
            if (AllowEqualTo)
            {
                if (AllowGreaterThan)
                    return ">=";
                else
                    return "=";
            }
            else
            {
                if (AllowGreaterThan)
                    return ">";
                else
                    return "";
            }
        }
    }

    /// <summary>
    /// Returns the boolean result of evaluating <paramref name="Current"/> relative to <paramref name="Target"/>
    /// </summary>
    /// <param name="Current"></param>
    /// <param name="Target"></param>
    /// <param name="AllowLessThan"></param>
    /// <param name="AllowEqualTo"></param>
    /// <param name="AllowGreaterThan"></param>
    /// <returns></returns>
    public static bool GetOperatorResult(long Current, int Target, bool AllowLessThan, bool AllowEqualTo, bool AllowGreaterThan)
    {
        // These branches match GetOperatorString one for one. All three flags means always true
        // and no flags means always false. Current is a long and Target an int, so Target is
        // widened before the comparison.
        if (AllowLessThan)
        {
            if (AllowEqualTo)
            {
                if (AllowGreaterThan)
                    return true;
                else
                    return Current <= Target;
            }
            else
            {
                if (AllowGreaterThan)
                    return Current != Target;
                else
                    return Current < Target;
            }
        }
        else
        {
            if (AllowEqualTo)
            {
                if (AllowGreaterThan)
                    return Current >= Target;
                else
                    return Current == Target;
            }
            else
            {
                if (AllowGreaterThan)
                    return Current > Target;
                else
                    return false;
            }
        }
    }

    /// <summary>
    /// Returns a display string suffix that lists allowed clearing methods, IF the
    /// bool array indicates the condition is not always true.  Returns an empty string
    /// if all methods are allowed.
    /// </summary>
    /// <param name="AllowedClearMethods"></param>
    /// <returns></returns>
    public static string GetProgressStringSuffixForClearMethods(bool[] AllowedClearMethods)
    {
        int numAllowed = 0;
        int numEligible = 0;
        // Only methods marked IsEligibleForUseInObjective are counted, so an allowed method that
        // is not eligible does not change whether the suffix is shown. The array length must not
        // go beyond the entries in BlockClearingMethodData.Dictionary, or the lookup throws.
        for (int i = 0; i < AllowedClearMethods.Length; ++i)
        {
            if (BlockClearingMethodData.Dictionary[(BlockClearingMethod)i].IsEligibleForUseInObjective)
            {
                ++numEligible;
                if (AllowedClearMethods[i])
                {
                    ++numAllowed;
                }
            }
        }

        // If every eligible method is allowed, or none is, no restriction is shown, and the text
        // reads as if any method counts.
        if (numAllowed == numEligible || numAllowed == 0)
            return string.Empty;

        bool isFirstItem = true;
        string s = " " + Language.Current.GetValue("LevelObjective_By");
        // This loop lists every allowed method, including ones that are not eligible. For example,
        // with Chain and one other allowed, the text reads " by Chain or X" using the localized
        // words.
        for (int i = 0; i < AllowedClearMethods.Length; ++i)
            if (AllowedClearMethods[i])
            {
                if (isFirstItem)
                    isFirstItem = false;
                else
                    s += " " + Language.Current.GetValue("LevelObjective_Or");
                // The localization key is "BCM_" followed by the enum member name, so renaming a
                // member breaks its lookup.
                s += " " + Language.Current.GetValue("BCM_" + ((BlockClearingMethod)i).ToString());
            }

        return s;
    }

    #endregion

    #region Public Properties
    /// <summary>
    /// Indicates a type for serialization and state management
    /// </summary>
    public LevelObjectiveType ObjectiveType
    {
        get { return this.objectiveType; }
    }

    /// <summary>
    /// Boolean indicating if the condition is 100% fulfilled
    /// </summary>
    public abstract bool IsFulfilled
    {
        get;
    }

    /// <summary>
    /// A short description string
    /// </summary>
    public abstract string ObjectiveDescription
    {
        get;
    }

    /// <summary>
    /// Returns a list of descriptions indicating progress towards each sub-objective
    /// </summary>
    public abstract List<ObjectiveProgressDescription> ProgressDescription
    {
        get;
    }

    /// <summary>
    /// By default returns false, however this can be used in the class's IsFulfilled calculation to invert the interpretation
    /// of handicap score calculated elsewhere to allow for various obscure objectives to have multipliers applied to handicap.
    /// </summary>
    public bool InvertHandicapMultiplier = false;
    #endregion

    #region Private Data
    private readonly LevelObjectiveType objectiveType;
    #endregion

    #region Non-Static Methods
    /// <summary>
    /// Constructs an instance of a LevelObjective
    /// </summary>
    /// <param name="type">Indicates the type for serialization</param>
    public LevelObjective(LevelObjectiveType type)
    {
        this.objectiveType = type;
    }

    /// <summary>
    /// Serializes this object to a string builder
    /// </summary>
    /// <param name="builder"></param>
    public abstract void SerializeToStringBuilder(StringBuilder builder);
    #endregion

    #region Status Checking Methods
    /// <summary>
    /// Populates an objective editor UI control set according to the state of the objective
    /// </summary>
    /// <param name="ControlSet"></param>
    public abstract void PopulateControlSetFromState(ObjectiveEditorControlSet ControlSet);

    /// <summary>
    /// Populates the state of the objective object based on a populated UI control set
    /// </summary>
    /// <param name="ControlSet"></param>
    public abstract void PopulateStateFromControlSet(ObjectiveEditorControlSet ControlSet);

    /// <summary>
    /// Boolean indicating if the condition is 100% fulfilled on a per-board basis in multiplayer
    /// </summary>
    public abstract bool GetIsFulfilledForBoard(GameBoard Board);

    /// <summary>
    /// Returns a list of descriptions indicating progress towards each sub-objective on a board-by-board basis
    /// </summary>
    public abstract List<ObjectiveProgressDescription> GetProgressDescriptionForBoard(GameBoard Board);
    #endregion

}
