/// <summary>
/// Normal starts at 1, so Length is 9 while there are only 8 modes. An array sized by Length leaves
/// index 0 unused.
/// </summary>
public enum PlayerRelationship
{
    Normal = 1,
    VSGarbage, // Clear squirmies by matching blocks to send to other player
    VSFreeform, // Send blocks using the Arrival Pit
    VSEndurance, // Clear squirmies and survive the LONGEST
    CoOpSunOrMoon, // Co-op booster support by player 2
    CoOpBlockVaporizer, // Co-op booster support by player 2
    CoOpItemBuddies, // Co-op partners use items to help one another
    VSRace,
    Length
}
/// <summary>
/// JustBoardData is 0, so it is the default value of this enum.
/// </summary>
public enum PlayerResetType
{
    JustBoardData,
    Full
}
