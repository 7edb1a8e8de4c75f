/// <summary>
/// Lists ten Steam leaderboards, and TOTAL_LEADERBOARDS, the last member, equals ten.
/// </summary>
public enum SteamLeaderboard
{
    BasicRanked,
    BumpersRanked,
    GravitonWaterRanked,
    ItemsRanked,
    JumpingFrenzyRanked,
    NegativeScoreSwapRanked,
    SolitaireRanked,
    SpecialBlocksRanked,
    Unranked,
    ZenRanked,
    TOTAL_LEADERBOARDS
}
