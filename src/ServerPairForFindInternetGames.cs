/// <summary>
/// Carries one internet game server that was found: its name, message and matchmaking data, plus
/// the match score, skill level, handicap and co-op-items flag recorded for it. GetHashCode returns
/// the base object hash, and ToString joins name and message with a space.
/// </summary>
public class ServerPairForFindInternetGames {
    public string ServerName;
    public string ServerMessage;
    public MatchmakingData MatchmakingData;
    public short MatchScore = 0;
    public int PlayerSkillLevel = 0;
    public int PlayerHandicap = 0;
    public bool PlayerGetsCoOpItems = false;

    public ServerPairForFindInternetGames(string ServerName, string ServerMessage, MatchmakingData MatchmakingData, short MatchScore, int PlayerSkillLevel, int PlayerHandicap, bool PlayerGetsCoOpItems) {
        this.ServerName = ServerName;
        this.ServerMessage = ServerMessage;
        this.MatchmakingData = MatchmakingData;
        this.MatchScore = MatchScore;
        this.PlayerSkillLevel = PlayerSkillLevel;
        this.PlayerHandicap = PlayerHandicap;
        this.PlayerGetsCoOpItems = PlayerGetsCoOpItems;
    }

    public override int GetHashCode() {
        return base.GetHashCode();
    }

    public override string ToString() {
        return ServerName + " " + ServerMessage;
    }
}
