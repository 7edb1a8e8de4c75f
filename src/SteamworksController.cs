/*
 * Wraps the Steamworks API in static state. Initialize starts Steam and sets IsRunning.
 * RunningCheck reads the persona name and calls InitData once to create the SteamLeaderboards
 * helper. PerCycleCheck is called repeatedly: it pumps Steam callbacks, copies the overlay flag
 * and runs a two-step stats load that syncs achievements between Steam and GameSettings.
 * Achievement and leaderboard writes are skipped when Steam isn't running or trial mode is in
 * effect, and most Steam calls sit in try blocks that swallow exceptions. SteamLeaderboards finds
 * boards by name one at a time, downloads entries and uploads scores through Steam call results.
 */
#pragma warning disable 1591

using System;
using Steamworks;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml.Serialization;
using UnityEngine;

internal class SteamworksController
{
    public static bool IsRunning = false;
    public static string PersonaName = "";

    private static Callback<GameOverlayActivated_t> overlayCallback;
    private static SteamLeaderboards leaderboards;

    /// <summary>
    /// Fixed leaderboard handles, in the same order as LeaderboardNames; UploadScoreDirect uploads
    /// through these rather than through handles found at run time.
    /// </summary>
    public static readonly SteamLeaderboard_t[] Leaderboards = new SteamLeaderboard_t[]{
new SteamLeaderboard_t(18994UL),
new SteamLeaderboard_t(19002UL),
new SteamLeaderboard_t(18999UL),new SteamLeaderboard_t(18997UL),
new SteamLeaderboard_t(18998UL),
new SteamLeaderboard_t(19001UL),
new SteamLeaderboard_t(18996UL),new SteamLeaderboard_t(19000UL),
new SteamLeaderboard_t(18992UL),
new SteamLeaderboard_t(18995UL),
};
    /// <summary>
    /// Board names in board order. LogScoreToLeaderboard maps a name to its index, and
    /// SteamLeaderboards uses the names to request boards and to match found handles back to a
    /// slot.
    /// </summary>
    public static readonly string[] LeaderboardNames = new string[]{
"Tidalis Basic Ranked",
"Tidalis Bumpers Ranked",
"Tidalis Graviton Water Ranked","Tidalis Items Ranked",
"Tidalis Jumping Frenzy Ranked",
"Tidalis Negative Score Swap Ranked","Tidalis Solitaire Ranked",
"Tidalis Special Blocks Ranked","Tidalis Unranked",
"Tidalis Zen Ranked",
};
    /// <summary>
    /// Guards InitData so the leaderboard helper is created only once.
    /// </summary>
    private static bool didInit = false;

    /// <summary>
    /// Written by OnOverlayChanged; PerCycleCheck copies it into the public IsOverlayActive.
    /// </summary>
    private static bool isOverlayActive = false;
    /// <summary>
    /// Together with HasLoadedStats, this drives the stats load in PerCycleCheck: neither flag set
    /// means start, IsGettingStats means waiting, and HasLoadedStats means done.
    /// </summary>
    private static bool IsGettingStats = false;
    public static bool HasLoadedStats = false;
    public static bool IsOverlayActive = false;
    /// <summary>
    /// True only when Steam started and trial mode isn't in effect, which is the same condition the
    /// achievement methods check.
    /// </summary>
    public static bool IsRunningAchievements { get { if (IsRunning && !Game.Instance.IsTrialModeEffective) return true; return false; } }

    public static void Initialize()
    {
        try
        {
            // If Init throws, the catch swallows the exception whatever its type, and IsRunning
            // stays false.
            IsRunning = SteamAPI.Init();
        }
        catch (System.Exception Thrown)
        {
            if (Thrown is System.DllNotFoundException)
            {
                return;
            }
        }
    }
    public static void InitData()
    {
        if (didInit)
            return;

        // Set before the work starts, so a failure inside Init or TestScoreboard isn't retried on
        // a later call.
        didInit = true;

        leaderboards = new SteamLeaderboards();
        leaderboards.Init();
        TestScoreboard();
    }

    public static void OnOverlayChanged(GameOverlayActivated_t pCallback)
    {
        isOverlayActive = (pCallback.m_bActive != 0);
    }
    public static void TestScoreboard()
    {
    }
    public static string RunningCheck()
    {
        // The failure text is returned only for the Steam version; other builds get an empty
        // string, the same value that is returned on success.
        if (!IsRunning) return (Game.Instance.IsSteamVersion ? "InitSteam Failed!" : "");
        if(IsRunning)
        PersonaName = GetSteamPersona();

        try
        {
            InitData();
        }
        catch (System.Exception Thrown)
        {
            // An exception from InitData becomes a status string instead of propagating to the
            // caller.
            return (Game.Instance.IsSteamVersion ? "InitData Failed" : "");
        }

        ZenmevelGUIManager.Instance.AddMessage("Steam User logged in: " + PersonaName, false);
        return "";
    }
    private static string GetSteamPersona()
    {
        return SteamFriends.GetPersonaName();
    }
    public static void Shutdown()
    {
        if (!IsRunning)
            return;
        // Cleared before SteamAPI.Shutdown, so later calls return early even if shutdown throws.
        IsRunning = false;
        try
        {
            SteamAPI.Shutdown();
        }
        catch (System.Exception Thrown)
        {//ignore shutdown errors
        }
    }
    public static void GetCurrentStats()
    {
        if (!IsRunning || IsGettingStats || HasLoadedStats)
            return;
        // Marks the load as started; PerCycleCheck then waits for GetHasValidStats.
        IsGettingStats = true;
        try
        {
        }
        catch (System.Exception Thrown)
        {
            IsGettingStats = false;
        }
    }
    public static bool GetHasValidStats()
    {
        if (!IsRunning)
            return false;
        try
        {
            return true;
        }
        catch (System.Exception Thrown)
        {
            return false;
        }
    }
    public static void SetAchievement(string AchievementName)
    {
        // Only flags the achievement; FinishSetAchievements stores the flags with StoreStats.
        if (!IsRunning || Game.Instance.IsTrialModeEffective)
            return;
        try
        {
            SteamUserStats.SetAchievement(AchievementName);
        }
        catch (System.Exception Thrown)
        {}
    }
    public static void FinishSetAchievements()
    {
        if (!IsRunning || Game.Instance.IsTrialModeEffective)
            return;
        try
        {
            SteamUserStats.StoreStats();
        }
        catch (System.Exception Thrown)
        {}
    }
    public static bool GetAchievement(string AchievementName)
    {
        // Also returns false before stats have loaded, which is why PerCycleCheck sets
        // HasLoadedStats before calling this.
        if (!IsRunning || !HasLoadedStats || Game.Instance.IsTrialModeEffective)
            return false;
        try
        {
            bool Achieved = false;
            // The out value counts only when the Steam call itself reports success.
            if (SteamUserStats.GetAchievement(AchievementName, out Achieved))
                return Achieved;
            return false;
        }
        catch (System.Exception Thrown)
        {
            return false;
        }
    }
    public static bool GetIsOverlayActive()
    {
        if (!IsRunning)
            return false;
        try
        {
            return isOverlayActive;
        }
        catch (System.Exception Thrown)
        {
            return false;
        }
    }
    public static void LogScoreToLeaderboard(string LeaderboardName, long Score64)
    {
        if (!IsRunning || Game.Instance.IsTrialModeEffective)
            return;
        try
        {
            // A name that matches no entry falls back to Unranked.
            SteamLeaderboard board = SteamLeaderboard.Unranked;
            for (SteamLeaderboard i = SteamLeaderboard.BasicRanked; (int)i < SteamLeaderboards.k_nNumLeaderboards; i++)
            {
                if (LeaderboardNames[(int)i] == LeaderboardName)
                {
                    board = i;
                    break;
                }
            }
            int Score32 = 0;
            // Steam takes a 32-bit score, so values outside that range are clamped: 3,000,000,000
            // is uploaded as 2,147,483,647.
            if (Score64 > int.MaxValue)
            {
                Score32 = int.MaxValue;
            }
            else if (Score64 < int.MinValue)
            {
                Score32 = int.MinValue;
            }
            else
            {
                Score32 = Convert.ToInt32(Score64);
            }
            leaderboards.UploadScoreDirect(board, Score32);
        }
        catch
        {
        }
    }
    public static DateTime LastChecked = DateTime.Now;
    public static void PerCycleCheck()
    {
        if (!IsRunning)
            return;
        // Returns without doing anything within 500 ms of LastChecked.
        if ((DateTime.Now - LastChecked).TotalMilliseconds < 500)
            return;
        if (Game.Instance == null || Game.Instance.GameSettings == null)
            return;
        try
        {
            SteamAPI.RunCallbacks();
        }
        catch
        {//ignore errors during runcallbacks
        }
        IsOverlayActive = GetIsOverlayActive();
        // Second step of the stats load; GetHasValidStats reports ready whenever Steam is running.
        if (IsGettingStats)
        {
            if (GetHasValidStats())
            {
                // Must be set before GetAchievement is called, because GetAchievement returns
                // false until stats are loaded.
                HasLoadedStats = true;
                IsGettingStats = false;
                // Rebuilt from Steam each time stats load.
                Game.Instance.GameSettings.CompletedAchievementsSteam.Clear();
                bool DidSet = false;
                string AchievementBlah = "";
                foreach (Achievement A in Achievement.Achievements.Values)
                {
                    AchievementBlah = A.Type.ToString();
                    // Achievements not marked for display are neither read from Steam nor pushed
                    // to it.
                    if (!A.IsToBeDisplayed)
                        continue;
                    if (GetAchievement(AchievementBlah))
                    {
                        Game.Instance.GameSettings.CompletedAchievementsSteam[A.Type] = true;
                    }
                    else
                    {
                        // An achievement that was earned locally but is missing on Steam gets
                        // pushed up.
                        if (Game.Instance.GameSettings.AllTimeStatistics != null
                            && Game.Instance.GameSettings.AllTimeStatistics.Achievements != null
                            && Game.Instance.GameSettings.AllTimeStatistics.Achievements.ContainsKey(A.Type))
                        {
                            SetAchievement(AchievementBlah);
                            DidSet = true;
                        }
                    }
                }
                // A single StoreStats call covers every achievement set in the loop.
                if (DidSet)
                    FinishSetAchievements();
            }
        }
        else
        {
            // First step: starts the load on a cycle when no load is running or finished.
            if (!HasLoadedStats)
                GetCurrentStats();
        }
    }

}

/// <summary>
/// Keeps one Steam call result per kind of request. Init must run before any request, because each
/// request attaches its API call handle to one of these call results. m_bLoading tracks a
/// leaderboard find in progress and m_bDownloading tracks an entry download.
/// </summary>
public class SteamLeaderboards
{
    public const int k_nMaxLeaderboardEntries = 10;

    public const int k_nNumLeaderboards = 10;

    private CallResult<LeaderboardFindResult_t> m_callResultFindLeaderboard;

    private CallResult<LeaderboardScoresDownloaded_t> m_callResultDownloadedEntries;

    private CallResult<LeaderboardScoreUploaded_t> m_callResultUploadScore;

    private bool m_bLoading;

    private bool m_bDownloading;

    private bool m_bIOFailure;

    private event SteamLeaderboards.LeaderboardDownloadedDelegate m_LeaderboardDownloadedCallback;

    private event SteamLeaderboards.ScoreUploadedDelegate m_ScoreUploadedCallback;

    /// <summary>
    /// Handles found at run time; each slot stays zero until OnFindLeaderboard fills it with the
    /// board of the matching name.
    /// </summary>
    private SteamLeaderboard_t[] m_LeaderboardHandles = new SteamLeaderboard_t[k_nNumLeaderboards];

    public void Init()
    {
        this.m_callResultFindLeaderboard = new CallResult<LeaderboardFindResult_t>(this.OnFindLeaderboard);
        this.m_callResultUploadScore = new CallResult<LeaderboardScoreUploaded_t>(this.OnScoreUploaded);
        this.m_callResultDownloadedEntries = new CallResult<LeaderboardScoresDownloaded_t>(this.OnLeaderboardDownloadedEntries);
        this.m_bLoading = false;
    }

    public void SetCallbacks(SteamLeaderboards.LeaderboardDownloadedDelegate OnLeaderboardDownloaded, SteamLeaderboards.ScoreUploadedDelegate OnScoreUploaded)
    {
        this.m_LeaderboardDownloadedCallback = OnLeaderboardDownloaded;
        this.m_ScoreUploadedCallback = OnScoreUploaded;
    }

    /// <summary>
    /// Checks in this order: not running, busy finding or downloading, an IO failure on the last
    /// download, and otherwise OK.
    /// </summary>
    public EResult GetCurrentState()
    {
        if (!SteamworksController.IsRunning)
            return EResult.k_EResultFail;
        if (this.m_bLoading || this.m_bDownloading)
            return EResult.k_EResultBusy;
        if (this.m_bIOFailure)
            return EResult.k_EResultIOFailure;
        return EResult.k_EResultOK;
    }

    public bool GetLeaderboard(SteamLeaderboard board, ELeaderboardDataRequest requesttype)
    {
        if (!SteamworksController.IsRunning)
            return false;
        // While a find is in progress, the request is handed to a coroutine and false is returned,
        // even though the download will still run later.
        if (this.m_bLoading)
        {
            MainCameraLogic.Instance.StartCoroutine(this.RetryGetLeaderboard(board, requesttype));
            return false;
        }
        int rangeStart = 0;
        // Around-user requests ask for entries -5 to +5 relative to the user; all other request
        // types ask for 0 to 10.
        if (requesttype == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
        {
            rangeStart = -5;
        }
        SteamAPICall_t hAPICall = SteamUserStats.DownloadLeaderboardEntries(this.m_LeaderboardHandles[(int)board], requesttype, rangeStart, rangeStart + k_nMaxLeaderboardEntries);
        this.m_callResultDownloadedEntries.Set(hAPICall, null);
        this.m_bDownloading = true;
        return true;
    }

    public void UploadScore(SteamLeaderboard leaderboard, int score)
    {
        if (!SteamworksController.IsRunning)
            return;
        // Skipped while the board's handle hasn't been found. KeepBest leaves the stored score in
        // place unless the new score beats it.
        if (this.m_LeaderboardHandles[(int)leaderboard].m_SteamLeaderboard != 0UL)
        {
            SteamAPICall_t hAPICall = SteamUserStats.UploadLeaderboardScore(this.m_LeaderboardHandles[(int)leaderboard], ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0);
            this.m_callResultUploadScore.Set(hAPICall, null);
        }
    }

    public void UploadScoreDirect(SteamLeaderboard leaderboard, int score)
    {
        if (!SteamworksController.IsRunning)
            return;
        // The same upload as UploadScore, but through the fixed handle table.
        if (SteamworksController.Leaderboards[(int)leaderboard].m_SteamLeaderboard != 0UL)
        {
            SteamAPICall_t hAPICall = SteamUserStats.UploadLeaderboardScore(SteamworksController.Leaderboards[(int)leaderboard], ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0);
            this.m_callResultUploadScore.Set(hAPICall, null);
        }
    }

    /// <summary>
    /// Checks once per frame until the find finishes, then retries the request.
    /// </summary>
    private IEnumerator RetryGetLeaderboard(SteamLeaderboard board, ELeaderboardDataRequest requesttype)
    {
        while (this.m_bLoading)
        {
            yield return null;
        }
        this.GetLeaderboard(board, requesttype);
    }

    /// <summary>
    /// Requests only the first board whose handle is still zero. OnFindLeaderboard calls back into
    /// this method, so boards are found one after another. Once every slot is set, no request is
    /// made and m_bLoading stays false.
    /// </summary>
    private void FindLeaderboards()
    {
        SteamAPICall_t hAPICall = SteamAPICall_t.Invalid;
        for (int i = 0; i < k_nNumLeaderboards; i++)
        {
            if (this.m_LeaderboardHandles[i].m_SteamLeaderboard == 0UL)
            {
                hAPICall = SteamUserStats.FindOrCreateLeaderboard(SteamworksController.LeaderboardNames[i], ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric);
                break;
            }
        }
        if (hAPICall != SteamAPICall_t.Invalid)
        {
            this.m_callResultFindLeaderboard.Set(hAPICall, null);
            this.m_bLoading = true;
        }
    }

    /// <summary>
    /// Matches the result back to its slot by name. An IO failure or a board that wasn't found ends
    /// the chain without a retry.
    /// </summary>
    private void OnFindLeaderboard(LeaderboardFindResult_t pFindLeaderboardResult, bool bIOFailure)
    {
        this.m_bLoading = false;
        if (bIOFailure)
            return;
        if (pFindLeaderboardResult.m_bLeaderboardFound == 0)
            return;
        string leaderboardName = SteamUserStats.GetLeaderboardName(pFindLeaderboardResult.m_hSteamLeaderboard);
        for (int i = 0; i < k_nNumLeaderboards; i++)
        {
            if (leaderboardName == SteamworksController.LeaderboardNames[i])
            {
                this.m_LeaderboardHandles[i] = pFindLeaderboardResult.m_hSteamLeaderboard;
                break;
            }
        }
        this.FindLeaderboards();
    }

    private void OnLeaderboardDownloadedEntries(LeaderboardScoresDownloaded_t pLeaderboardScoresDownloaded, bool bIOFailure)
    {
        this.m_bDownloading = false;
        // Kept until the next download, so GetCurrentState can report it.
        this.m_bIOFailure = bIOFailure;
        // At most k_nMaxLeaderboardEntries entries are copied, even if Steam returned more.
        int count = Mathf.Min(pLeaderboardScoresDownloaded.m_cEntryCount, k_nMaxLeaderboardEntries);
        LeaderboardEntry_t[] entries = new LeaderboardEntry_t[count];
        for (int i = 0; i < count; i++)
        {
            SteamUserStats.GetDownloadedLeaderboardEntry(pLeaderboardScoresDownloaded.m_hSteamLeaderboardEntries, i, out entries[i], null, 0);
        }
        if (this.m_LeaderboardDownloadedCallback != null)
        {
            this.m_LeaderboardDownloadedCallback(entries);
        }
    }

    private void OnScoreUploaded(LeaderboardScoreUploaded_t pScoreUploadedResult, bool bIOFailure)
    {
        // The callback fires only when the upload succeeded and changed the stored score, which
        // under KeepBest means a new best.
        if (pScoreUploadedResult.m_bSuccess == 1 && pScoreUploadedResult.m_bScoreChanged == 1)
        {
            if (this.m_ScoreUploadedCallback != null)
            {
                this.m_ScoreUploadedCallback();
            }
        }
    }

    public delegate void LeaderboardDownloadedDelegate(LeaderboardEntry_t[] entries);

    public delegate void ScoreUploadedDelegate();
}
