// Stands in for the Steamworks.NET API (platform sign-in, achievements, leaderboards). No platform service runs
// here: SteamAPI.Init() answers false and every other call answers failure or an empty value, so callers fall back
// to their own paths.
namespace Steamworks
{
    public enum EResult { k_EResultOK = 1, k_EResultFail = 2, k_EResultBusy = 10, k_EResultIOFailure = 44 }
    public enum ELeaderboardDataRequest { k_ELeaderboardDataRequestGlobal, k_ELeaderboardDataRequestGlobalAroundUser, k_ELeaderboardDataRequestFriends, k_ELeaderboardDataRequestUsers }
    public enum ELeaderboardSortMethod { k_ELeaderboardSortMethodNone, k_ELeaderboardSortMethodAscending, k_ELeaderboardSortMethodDescending }
    public enum ELeaderboardDisplayType { k_ELeaderboardDisplayTypeNone, k_ELeaderboardDisplayTypeNumeric }
    public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodNone, k_ELeaderboardUploadScoreMethodKeepBest, k_ELeaderboardUploadScoreMethodForceUpdate }

    public struct SteamAPICall_t
    {
        public ulong m_SteamAPICall;
        public SteamAPICall_t(ulong value) { m_SteamAPICall = value; }
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0UL);
        public static bool operator ==(SteamAPICall_t a, SteamAPICall_t b) { return a.m_SteamAPICall == b.m_SteamAPICall; }
        public static bool operator !=(SteamAPICall_t a, SteamAPICall_t b) { return !(a == b); }
        public override bool Equals(object other) { return other is SteamAPICall_t && this == (SteamAPICall_t)other; }
        public override int GetHashCode() { return m_SteamAPICall.GetHashCode(); }
    }
    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;
        public SteamLeaderboard_t(ulong value) { m_SteamLeaderboard = value; }
    }
    public struct SteamLeaderboardEntries_t { public ulong m_SteamLeaderboardEntries; }
    public struct LeaderboardEntry_t { }
    public struct GameOverlayActivated_t { public byte m_bActive; }
    public struct LeaderboardFindResult_t { public SteamLeaderboard_t m_hSteamLeaderboard; public byte m_bLeaderboardFound; }
    public struct LeaderboardScoresDownloaded_t { public SteamLeaderboard_t m_hSteamLeaderboard; public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries; public int m_cEntryCount; }
    public struct LeaderboardScoreUploaded_t { public byte m_bSuccess; public byte m_bScoreChanged; }

    /// <summary>Result handler for an asynchronous call; with no service running no result ever arrives.</summary>
    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);
        private APIDispatchDelegate func;
        public CallResult(APIDispatchDelegate func = null) { this.func = func; }
        /// <summary>
        /// Set only stores the handler and nothing ever calls it, while in Steamworks.NET the
        /// handler runs from SteamAPI.RunCallbacks once the call completes.
        /// </summary>
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null) { if (func != null) this.func = func; }
    }
    public sealed class Callback<T> { }

    public static class SteamAPI
    {
        /// <summary>
        /// Always false in this stub, while Steamworks.NET returns true when the Steam client is
        /// running and the API starts.
        /// </summary>
        public static bool Init() { return false; }
        public static void Shutdown() { }
        public static void RunCallbacks() { }
    }
    public static class SteamFriends
    {
        /// <summary>
        /// Empty in this stub, while Steamworks.NET gives the signed-in user's display name.
        /// </summary>
        public static string GetPersonaName() { return string.Empty; }
    }
    public static class SteamUserStats
    {
        public static bool SetAchievement(string pchName) { return false; }
        public static bool StoreStats() { return false; }
        public static bool GetAchievement(string pchName, out bool pbAchieved) { pbAchieved = false; return false; }
        public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType) { return SteamAPICall_t.Invalid; }
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd) { return SteamAPICall_t.Invalid; }
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount) { return SteamAPICall_t.Invalid; }
        public static string GetLeaderboardName(SteamLeaderboard_t hSteamLeaderboard) { return string.Empty; }
        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax) { pLeaderboardEntry = default(LeaderboardEntry_t); return false; }
    }
}
