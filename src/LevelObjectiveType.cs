/// <summary>
/// Values run from 0 to 20 implicitly, so Length is 21. Inserting a member renumbers every later
/// member.
/// </summary>
public enum LevelObjectiveType
{
    /// <summary>
    /// Block clears with at least Collect1Color1 blocks of color Collect1Color2 being cleared.
    /// For instance, 2 red blocks collected (though those blocks can be hit several times, if
    /// Collect1Color1 is greater than 1, to contribute to eventually reaching its goal). Block
    /// Color is entirely irrelevant - special blocks of colored shades of grey are the same as
    /// each other, even though they are a different color, and two blocks of different shades
    /// of the same color will still both be elligible. Slot Blocks are NOT valid to be collected.
    /// Collect1Color1 can reset to 0 between regions.
    /// </summary>
    COLLECTION,

    /// <summary>
    /// Block clears with at least Clear1 blocks clears in the region
    /// </summary>
    BLOCK_CLEAR_COUNT,

    /// <summary>
    /// Block clears with at least Clear1 blocks clears in the region of specific color Clear2
    /// </summary>
    SPECIFIC_COLOR_BLOCK_CLEAR_COUNT,

    /// <summary>
    /// Block clears with at least Clear1 blocks of SpecialType clears in the region.
    /// </summary>
    SPECIFIC_SPECIAL_BLOCK_CLEAR_COUNT,

    /// <summary>
    /// The current Score is at least this amount in the region
    /// </summary>
    SCORE,

    /// <summary>
    /// You get at least this number of chains in the region having at least this many blocks
    /// in every chain. Note, that is at least this number of chains - not Distinct chains.
    /// You could do this in one chain, and it would count.
    /// </summary>
    X_CHAINS_OF_GTE_Y_BLOCKS,

    /// <summary>
    /// You get at least this number of combos/branches in the region having at least this many blocks
    /// in every combo.
    /// </summary>
    X_COMBOS_OF_GTE_Y_BLOCKS,

    /// <summary>
    /// You get at least this number of combos/branches in the region having at least this many chains
    /// in every combo.
    /// </summary>
    X_COMBOS_OF_GTE_Y_CHAINS,

    /// <summary>
    /// You get at least this number of combos/branches in the region having at least this much depth
    /// in every combo. N.B.: You can get less blocks than this Depth could command, in which case that
    /// doesn't count.
    /// </summary>
    X_COMBOS_OF_GTE_Y_DEPTH,

    /// <summary>
    /// X blocks have been dropped in the Region. Now, the important thing with this, is Level Designers
    /// need to understand Block Dropping is unrestricted - if your level is rigged up for blocks to drop
    /// every 3 seconds, dropping X blocks in the region could take as little as 3X seconds. COULD, though,
    /// not NECESSARILY. The time spent in a match after your point of death serves as lenience. Going on 
    /// longer and longer will decrease the number of seconds left to you before the forced block drops at 
    /// earlier and earlier intervals in the match.
    /// </summary>
    X_BLOCKS_DROPPED,

    /// <summary>
    /// Entire stage played must be cleared by the player to be a success. They may go beyond to explore more, but in
    /// order to continue, their own clears must account for every square.
    /// </summary>
    ALL_BLOCKS_CLEARED,

    /// <summary>
    /// All Blocks of color Collect1Color2 must be cleared.
    /// </summary>
    ALL_BLOCKS_OF_COLOR_CLEARED,

    /// <summary>
    /// All blocks SpecialType Collect1SpecialType should be cleared.
    /// </summary>
    ALL_BLOCKS_OF_SPECIAL_TYPE_CLEARED,

    /// <summary>
    /// X_DISTINCT_LINE_CLEARS_OF_GTE_Y_SIMULTANEOUS_LINES
    /// </summary>
    X_DISTINCT_LINE_CLEARS_OF_GTE_Y_SIMULTANEOUS_LINES,

    /// <summary>
    /// X_LINE_CLEARS
    /// </summary>
    X_LINE_CLEARS,

    /// <summary>
    /// ALL_COLUMNS_OF_X_HEIGHT
    /// </summary>
    ALL_COLUMNS_OF_X_HEIGHT,

    /// <summary>
    /// The number of distinct clears (clears of blocks of 1 line. An x shape does not count as 2
    /// for this) cleared in the region.
    /// </summary>
    SPECIAL_BLOCK_GROUP_CLEAR_COUNT,

    /// <summary>
    /// X blocks of group (e.g. Tinder) are still on the board by at least the goal's start moment
    /// of the current region
    /// </summary>
    X_BLOCKS_OF_SPECIAL_GROUP_REMAINING,

    /// <summary>
    /// X blocks of group sick are cured.
    /// </summary>
    CURE_COUNT,

    /// <summary>
    /// X sick blocks are not cured.
    /// </summary>
    UNCHAR_COUNT,

    /// <summary>
    /// Block clears with at least Clear1 of either Sick or Cured blocks.
    /// </summary>
    SICK_OR_CURED_CLEAR_COUNT,

    /// <summary>
    /// This is a count marker and not an objective.
    /// </summary>
    Length
}
