/*
 * Routes multiplayer traffic for a game where one machine hosts and others join as clients. Each
 * outgoing call takes the server route when the server wrapper runs (to all clients, to one
 * connection or to one player), otherwise the client route to the host, and mostly does nothing
 * when neither runs. Incoming messages enter through ServerReceivingData or ClientReceivingData,
 * each a switch on message type that splits '|'-separated fields by position and applies them to
 * the shared Game singleton; any exception there is logged and reported to the others as a desync
 * or an error. LocalPlayerNumber is the state every part shares: it picks the player record this
 * machine writes and the board whose commands it runs. It is set to 0 when hosting or
 * disconnecting, and to the host's number on a client. DoNetworkHandling does one step of
 * connection work per call.
 */
using System;
using System.Collections.Generic;
using Zenmevel.HotM.Core;


/// <summary>
/// Holds no connection itself, only LocalPlayerNumber; all transport goes through
/// NetworkServerWrapper and NetworkClientWrapper, and all game state lives in Game.Instance.
/// </summary>
public class NetworkHandling
{
    /// <summary>
    /// Single instance created when the type loads; the wrappers' state, not this object, decides
    /// which role is active.
    /// </summary>
    public static NetworkHandling Instance = new NetworkHandling();

    /// <summary>
    /// True while this machine hosts or is joined; a host counts as network play even before any
    /// client has connected.
    /// </summary>
    public bool IsNetworkPlay
    {
        get { return NetworkClientWrapper.Instance.IsClientRunning || NetworkServerWrapper.Instance.IsServerRunning; }
    }

    #region Fields

    /// <summary>
    /// Index into Game.Instance.players and, by the same number, into Game.Instance.GameBoards for
    /// the board this machine owns. It is 0 for the host and offline, and on a client it takes the
    /// value from the host's C_ConnectPlayer reply, so it must stay inside the players array.
    /// </summary>
    public int LocalPlayerNumber = 0;

    #endregion

    #region Disconnect

    /// <summary>
    /// Ends a session from either side: stops both wrappers, wipes the game, shows the multiplayer
    /// menu and then the popup for PopupType. An enum value not listed in the switch shows no
    /// popup.
    /// </summary>
    public void DisconnectNetworking(NetworkDisonnectionPopupType PopupType)
    {
        // Both wrappers are shut down whatever role was active, so after this call no server or
        // client is left running.
        NetworkServerWrapper.Instance.ShutDown(false);
        NetworkClientWrapper.Instance.ShutDown(true, true);
        // The game is cleared only after both wrappers stop, with the same arguments
        // OnHostingStarted uses.
        Game.Instance.ClearEntireGame(PlayerResetType.Full, true, AdventureClear.Clear, GameMode.Normal, false);
        Game.Instance.SetRunStatus(RunStatus.GameStart, false, false); // no game is left: the title's start state
        LocalPlayerNumber = 0; // off the network this machine plays board 0 again, whatever number a host gave it

        // Every window is hidden first, so only the multiplayer menu and the popup below are left
        // showing.
        ZenmevelGUIManager.Instance.HideAllWindows();
        MultiplayerMenu.Instance.IsVisible = true;

        switch (PopupType)
        {
            case NetworkDisonnectionPopupType.WeDisonnectedIntentionally:
                GameDisplay.Instance.ShowInternalPopup(Language.Current.GetValue("MessageHeader"), Language.Current.GetValue("NetworkDisconnected"));
                break;

            case NetworkDisonnectionPopupType.ConnectionLostFromServer:
                GameDisplay.Instance.ShowInternalPopup(Language.Current.GetValue("NetworkConnectionLost"), Language.Current.GetValue("NetworkConnectionLostFromServer"));
                break;

            case NetworkDisonnectionPopupType.LostClient:
                GameDisplay.Instance.ShowInternalPopup(Language.Current.GetValue("NetworkConnectionLost"), Language.Current.GetValue("NetworkConnectionLostClient"));
                break;
        }
    }

    #endregion

    #region Networking Commands

    /// <summary>
    /// Called when a board ends a game cycle. Both board random generators advance by one draw on
    /// every call, online or not, and those two draws, with score and executed command count, form
    /// the board's fingerprint for that cycle. IsLocal true publishes the fingerprint; IsLocal
    /// false compares it with RemoteCycleString, the text a peer sent for the same board.
    /// </summary>
    public void SendCycleEnding(GameBoard Board, string RemoteCycleString, bool IsLocal, bool IsNetwork)
    {
        int localBoardRandom = Board.Random.Next();
        int localBoardRandomForGeneratingBlocks = Board.RandomForGeneratingBlocks.Next();
        // GameCyclesSinceSync restarts at 0 on every call, including offline ones and calls that
        // return early below.
        Board.GameCyclesSinceSync = 0;

        // Off-network the draws above have still happened, so each generator's sequence is the
        // same as in network play.
        if (!IsNetwork)
            return;

        if (IsLocal)
        {
            // Seven fields in a fixed order: board index, both draws, score, cycle, executed
            // command count, session index. Receivers read them by position (s[4] as cycle, s[6]
            // as session), so the order must not change. A host sends to all clients; a client
            // sends to the host.
            if (NetworkServerWrapper.Instance.IsServerRunning)
                NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_BoardTurnChange, Board.BoardIndex + "|" + localBoardRandom + "|" + localBoardRandomForGeneratingBlocks + "|" + Board.BoardScore + "|" + Board.GameCycle + "|" + Board.ExecutedCommandCount + "|" + Board.GameSessionIndex);
            else
                if (NetworkClientWrapper.Instance.IsClientRunning)
                    NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_BoardTurnChange, Board.BoardIndex + "|" + localBoardRandom + "|" + localBoardRandomForGeneratingBlocks + "|" + Board.BoardScore + "|" + Board.GameCycle + "|" + Board.ExecutedCommandCount + "|" + Board.GameSessionIndex);
        }
        else
        {
            // An empty string means there is no peer report to check, so nothing is compared.
            if (RemoteCycleString == "")
                return;

            // Example: "1|523|88|4200|37|12|3" gives s[1]=523 and s[2]=88 for the draws, s[3]=4200
            // for the score, s[4]=37 for the cycle, s[5]=12 for the command count and s[6]=3 for
            // the session.
            string[] s = RemoteCycleString.Split('|');

            if (s.Length < 7) //might be the earlier version that will cause a desync.
                return;
            if (Board.GameSessionIndex != Convert.ToInt32(s[6])) //part of a previous game
                return;

            // The cycle field s[4] is not compared here; a mismatch in either draw, the score or
            // the command count counts as a desync. A non-numeric field throws from Convert and is
            // not caught inside this method.
            if (localBoardRandom != Convert.ToInt32(s[1])
                || localBoardRandomForGeneratingBlocks != Convert.ToInt32(s[2])
                || Board.BoardScore != Convert.ToInt64(s[3])
                || Board.ExecutedCommandCount != Convert.ToInt64(s[5]))
            {
                // Each compared value is written as a local,remote pair, with the board index, to
                // DesyncData.txt before peers are told.
                Configuration.WriteToErrorFile("DesyncData.txt", "DESYNC",
                    "BoardRandom: " + localBoardRandom + "," + Convert.ToInt32(s[1])
                    + " BoardRandomForGeneratingBlocks: " + localBoardRandomForGeneratingBlocks + "," + Convert.ToInt32(s[2])
                    + " BoardScore: " + Board.BoardScore + "," + Convert.ToInt64(s[3])
                    + " ExecutedCommandCount: " + Board.ExecutedCommandCount + "," + Convert.ToInt64(s[5])
                    + " BoardIndex: " + Board.BoardIndex);
                // Passing true makes receivers show the desync popup instead of the general error
                // popup.
                SendHadDesync(true);
            }
        }
    }

    /// <summary>
    /// Reports "player|flag", naming LocalPlayerNumber as the machine that hit the problem. The
    /// host broadcasts C_HadDesync itself; a client sends S_HadDesync, which the host relays
    /// unchanged as C_HadDesync. With neither role running nothing is sent.
    /// </summary>
    private void SendHadDesync(bool WasDesync)
    {
        if (NetworkServerWrapper.Instance.IsServerRunning)
            NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_HadDesync, LocalPlayerNumber + "|" + Configuration.WriteBool(WasDesync));
        else
            if (NetworkClientWrapper.Instance.IsClientRunning)
                NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_HadDesync, LocalPlayerNumber + "|" + Configuration.WriteBool(WasDesync));
    }

    /// <summary>
    /// Sends a command to the machine that owns its board. Offline, or when this machine owns the
    /// board, it is queued here at once; otherwise it is sent on, and each receiving handler queues
    /// it only on the board its own LocalPlayerNumber owns.
    /// </summary>
    public void SendGameCommandToBoardHost(GameCommand Command)
    {
        // A board index past the end of GameBoards drops the command without a message.
        if (Command.BoardIndex >= Game.Instance.GameBoards.Count)
            return;

        GameBoard board = Game.Instance.GameBoards[Command.BoardIndex];
        bool serverRunning = NetworkServerWrapper.Instance.IsServerRunning;
        bool clientRunning = NetworkClientWrapper.Instance.IsClientRunning;

        // && binds tighter than ||, so this reads (neither role running) or (this machine owns the
        // board). Board index and player number are treated as the same number.
        if (!serverRunning && !clientRunning || LocalPlayerNumber == board.BoardIndex)
        {
            board.EnqueueGameCommand(Command);
        }
        else
        {
            // The host sends to every client; a client can only reach the host, whose
            // S_SendGameCommandToBoardHost case queues the command on the host's own board.
            if (serverRunning)
                NetworkServerWrapper.Instance.SendGlobalMessage(false, NetworkMessageType.C_SendGameCommandToBoardHost, Command.CreateStateString());
            else
                if (clientRunning)
                    NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_SendGameCommandToBoardHost, Command.CreateStateString());
        }
    }

    /// <summary>
    /// Mirrors a command to the other machines so they replay it on their copy of the board. Their
    /// handlers throw if the command targets the board they own themselves. There is no offline
    /// route: with neither role running nothing happens.
    /// </summary>
    public void SendGameCommandForBoardPlayback(GameCommand Command)
    {
        if (NetworkServerWrapper.Instance.IsServerRunning)
            NetworkServerWrapper.Instance.SendGlobalMessage(false, NetworkMessageType.C_SendGameCommandForBoardPlayback, Command.CreateStateString());
        else
            if (NetworkClientWrapper.Instance.IsClientRunning)
                NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_SendGameCommandForBoardPlayback, Command.CreateStateString());
    }

    /// <summary>
    /// Sends a chat line (network name and text) in the form the chat handlers read, BZip2-packed: the host sends
    /// C_ChatMessage to all and shows it itself; a client shows it and sends S_ChatMessage to the host.
    /// </summary>
    public void SendChatMessage(string Text)
    {
        // Null or empty text sends nothing. The sender's network name is prefixed, so receivers
        // show the line exactly as it arrives.
        if (Text == null || Text == "")
            return;
        string line = Game.Instance.GameSettings.NetworkPlayerName + ": " + Text;
        if (NetworkServerWrapper.Instance.IsServerRunning)
            NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_ChatMessage, Compressor.CompressStringBZip(line));
        else
        {
            // A client adds its own line to its chat before sending, and shows it even when the
            // client wrapper is not running.
            ZenmevelGUIManager.Instance.AddMessage(line, false);
            if (NetworkClientWrapper.Instance.IsClientRunning)
                NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_ChatMessage, Compressor.CompressStringBZip(line));
        }
    }

    #endregion

    #region Handling

    /// <summary>
    /// One step per call. A scheduled address is connected to and then cleared; the client, server
    /// and discovery checks run only on calls with nothing scheduled, so the call that connects
    /// skips them.
    /// </summary>
    public void DoNetworkHandling()
    {
        if (NetworkClientWrapper.Instance.SchduledToConnectTo != "")
        {
            NetworkClientWrapper.Instance.ConnectClient(NetworkClientWrapper.Instance.SchduledToConnectTo);
            // Cleared after connecting, so the next call runs the checks instead of connecting
            // again.
            NetworkClientWrapper.Instance.SchduledToConnectTo = "";
        }
        else
        {
            NetworkClientWrapper.Instance.CheckClient();
            NetworkServerWrapper.Instance.CheckServer();
            NetworkClientWrapper.Instance.DiscoveryStatusCheck();
        }
    }

    #endregion

    #region Setup

    /// <summary>
    /// Starting to host wipes any game in progress, takes player slot 0 and announces this player's
    /// data with IsFirstConnection false, so peers show no join notice for it.
    /// </summary>
    public void OnHostingStarted()
    {
        Game.Instance.ClearEntireGame(PlayerResetType.Full, true, AdventureClear.Clear, GameMode.Normal, false);

        LocalPlayerNumber = 0;
        UpdateLocalPlayerData(false);
    }

    /// <summary>
    /// Fills this machine's Player record from the settings and sends it to the others. Handicap
    /// and co-op choice come from the first preference entry only; with no list or an empty one
    /// they fall back to 0% and co-op items on. LocalPlayerNumber must already be set, since it
    /// picks the record that is written.
    /// </summary>
    public void UpdateLocalPlayerData(bool IsFirstConnection)
    {
        Player player = Game.Instance.players[LocalPlayerNumber];
        player.Name = Game.Instance.GameSettings.NetworkPlayerName;
        player.IsConnected = true;
        player.IsTrialPlayer = Game.Instance.IsTrialModeLocal;

        if (Game.Instance.GameSettings != null 
            && Game.Instance.GameSettings.PlayerPreferencesList != null 
            && Game.Instance.GameSettings.PlayerPreferencesList.Count > 0 
            && Game.Instance.GameSettings.PlayerPreferencesList[0] != null)
        {
            PlayerPreferences prefs = Game.Instance.GameSettings.PlayerPreferencesList[0];
            player.HandicapPercent = prefs.HandicapPercent;
            player.GetsCoOpItems = prefs.GetsCoOpItems;
        }
        else
        {
            player.HandicapPercent = 0;
            player.GetsCoOpItems = true;
        }

        // ToPlayer -1 means everyone. IsFirstConnection forces the send and makes other machines
        // show the join notice.
        SendPlayerUpdate(LocalPlayerNumber, -1, true, IsFirstConnection);
    }

    /// <summary>
    /// Builds the menu status line from the first other player in array order whose name is not
    /// empty. An empty name marks an unused slot. With neither role running it returns an empty
    /// string.
    /// </summary>
    public string GetNetworkStatusMessage()
    {
        if (NetworkServerWrapper.Instance.IsServerRunning)
        {
            foreach (Player player in Game.Instance.players)
            {
                // Host: the first named slot that is not its own decides. IsConnected chooses
                // between "connected to" and "waiting for", so a slot that keeps a name without
                // being marked connected reads as awaited.
                if (player.Number != LocalPlayerNumber && player.Name != "")
                {
                    if (player.IsConnected)
                        return Language.Current.GetValue("NetworkServerConnectedTo") + " " + player.NameForDisplay;
                    else
                        return Language.Current.GetValue("NetworkServerWaitingForConnection") + " " + player.NameForDisplay;
                }
            }

            // No other slot has a name, so the host is waiting for anyone at all.
            return Language.Current.GetValue("NetworkServerWaiting");

        }
        else
        if (NetworkClientWrapper.Instance.IsClientRunning)
        {
            // Client: any other named player means player data has arrived from the host, so it is
            // reported as connected.
            foreach (Player player in Game.Instance.players)
            {
                if (player.Number != LocalPlayerNumber && player.Name != "")
                {
                    return Language.Current.GetValue("NetworkClientConnectedTo") + " " + player.NameForDisplay;
                }
            }

            return Language.Current.GetValue("NetworkClientConnecting");
        }

        return "";
    }

    #endregion
    
    #region General handling

    /// <summary>
    /// A negative number means the connection never got a slot. Any real player leaving ends the
    /// whole session on the host, not just that slot; ConnectionIndex is not used.
    /// </summary>
    public void ServerHasDisconnectedClient(int PlayerNumber, int ConnectionIndex)
    {
        if (PlayerNumber < 0)
            return; // never given a player (e.g. refused as the game is full): no one has left
        DisconnectNetworking(NetworkDisonnectionPopupType.LostClient);
    }

    #endregion

    #region Server

    /// <summary>
    /// Host-side dispatcher. The sender is first marked connected, then each S_ type either is
    /// relayed as the matching C_ type to all clients or is applied to the host's own game. C_
    /// types and unknown types throw. Every exception is logged to ServerReceivingData.txt, shown
    /// as a chat line and reported as a desync when its text contains "desync", otherwise as an
    /// error.
    /// </summary>
    public void ServerReceivingData(int ConnectionIndex, int FromPlayerNumber, NetworkMessageType Type, string Message)
    {
        try
        {
            // The bounds check lets messages from a connection that has no player yet, such as
            // S_PlayerConnecting, pass without touching the array.
            if (FromPlayerNumber >= 0 && FromPlayerNumber < Game.Instance.players.Length)
                Game.Instance.players[FromPlayerNumber].IsConnected = true;

            string[] s;
            int requestingPlayerNumber;

            switch (Type)
            {
                case NetworkMessageType.S_PlayerConnecting:
                    // Each join is answered with the literal 1500 before a slot is assigned; the
                    // client compares it with its own literal and stops on a mismatch.
                    NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_VersionCheck, 1500.ToString(), ConnectionIndex);
                    s = Message.Split('|');
                    // Message is "name|trial" with an optional third field passed on as
                    // AvailableExpansions. Convert.ToBoolean reads the "True"/"False" text the
                    // client produces by concatenating a bool.
                    AssignNumberToPlayer(ConnectionIndex, s[0], Convert.ToBoolean(s[1]), s.Length > 2 ? s[2] : "");
                    break;

                case NetworkMessageType.S_PlayerUpdate:
                    // The client's own record goes out unchanged to all clients, on the same route
                    // the host's updates use.
                    NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_PlayerUpdate, Message);
                    break;

                case NetworkMessageType.S_ChatMessage:
                    ZenmevelGUIManager.Instance.AddMessage(Compressor.DecompressStringBZip(Message), false);
                    break;

                case NetworkMessageType.S_RequestFullSync:
                    // Message holds the joining client's number. The record of each player other
                    // than the sender goes to that client alone with IsFirstConnection true, so
                    // the joining client shows a join notice for each existing named player.
                    requestingPlayerNumber = Convert.ToInt32(Message);
                    foreach (Player playerSloop in Game.Instance.players)
                    {
                        if (playerSloop.Number != FromPlayerNumber) //do not notify the connected player about his own settings
                            SendPlayerUpdate(playerSloop.Number, requestingPlayerNumber, true, true);
                    }
                    break;

                case NetworkMessageType.S_HadDesync:
                    NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_HadDesync, Message);
                    break;

                case NetworkMessageType.S_SendGameCommandForBoardPlayback:
                    // Message is the text GameCommand.CreateStateString produced on the sending
                    // machine.
                    GameCommand cmd = GameCommand.CreateFromStateString(Message);

                    if (cmd.BoardIndex < Game.Instance.GameBoards.Count)
                    {
                        GameBoard board = Game.Instance.GameBoards[cmd.BoardIndex];

                        // The host owns its own board, so a playback copy aimed at it means the
                        // routing went wrong; the throw ends in the catch below.
                        if (board.BoardIndex == LocalPlayerNumber)
                            throw new Exception("Playback command sent to wrong board! S_SendGameCommandForBoardPlayback");
                        
                        board.EnqueueGameCommand(cmd);
                    }
                    break;

                case NetworkMessageType.S_SendGameCommandToBoardHost:
                    cmd = GameCommand.CreateFromStateString(Message);

                    if (cmd.BoardIndex < Game.Instance.GameBoards.Count)
                    {
                        GameBoard board = Game.Instance.GameBoards[cmd.BoardIndex];

                        // Only the host's own board may receive a command meant for a board's
                        // owner.
                        if (board.BoardIndex != LocalPlayerNumber)
                            throw new Exception("Board-host command sent to wrong board! S_SendGameCommandToBoardHost");
                        
                        board.EnqueueGameCommand(cmd);
                    }
                    break;

                case NetworkMessageType.S_ReportRunStatusChange:
                    // The number is cast to RunStatus without a range check, and both flags are
                    // false, as on clients.
                    Game.Instance.SetRunStatus((RunStatus)Convert.ToInt32(Message), false, false);
                    break;

                case NetworkMessageType.S_ReportHelpOpened:
                    InGameHelpPopup.Instance.Show(Configuration.ReadBool(Message), false);
                    break;

                case NetworkMessageType.S_ReportSimSpeedChange:
                    // The speed is taken as sent, with no range check.
                    GameLoop.Instance.GameSpeed = Convert.ToInt32(Message);
                    break;

                case NetworkMessageType.S_Ping:
                    // Only the time of receipt is kept; the message text is ignored.
                    GameLoop.Instance.LastPingRecieved = DateTime.Now;
                    break;

                case NetworkMessageType.S_ReviveBoard:
                    NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_ReviveBoard, Message);
                    break;

                case NetworkMessageType.S_ClearEntireGame:
                    s = Message.Split('|');
                    // Fields by position: reset type, a bool, adventure clear and game mode. The
                    // last argument is false, as in every ClearEntireGame call in this class.
                    Game.Instance.ClearEntireGame((PlayerResetType)Convert.ToInt32(s[0]), Configuration.ReadBool(s[1]), (AdventureClear)Convert.ToInt32(s[2]), (GameMode)Convert.ToInt32(s[3]), false);
                    break;

                case NetworkMessageType.S_DefinitelyPlayBoard:
                    NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_DefinitelyPlayBoard, Message);
                    break;

                case NetworkMessageType.S_RejectBoard:
                    // The pending confirm window is closed before this user is told the board was
                    // declined.
                    if (BeforeLevelConfirm.Instance.IsVisible)
                        BeforeLevelConfirm.Instance.IsVisible = false;

                    GameDisplay.Instance.ShowInternalPopup(Language.Current.GetValue("MessageHeader"), Language.Current.GetValue("BoardRejected"));
                    break;

                case NetworkMessageType.S_RequestPlayBoard:
                    Game.Instance.RequestPlayGameBoard(Message);
                    break;

                case NetworkMessageType.S_DefinitelyPlayAdventure:
                    NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_DefinitelyPlayAdventure, Message);
                    break;

                case NetworkMessageType.S_DefinitelyPlayCutscene:
                    s = Message.Split('|');
                    // Name and text are decompressed separately. The scene is started and then
                    // told to ignore its next trigger for the next segment.
                    string sceneName = Compressor.DecompressStringBZip(s[0]);
                    string sceneText = Compressor.DecompressStringBZip(s[1]);
                    Scene scene = Scene.LoadFromString(sceneName, sceneText);
                    scene.Start(false);
                    scene.IgnoreNextTriggerNextSegment = true;
                    break;

                case NetworkMessageType.S_RejectAdventure:
                    if (BeforeAdventureConfirm.Instance.IsVisible)
                        BeforeAdventureConfirm.Instance.IsVisible = false;

                    GameDisplay.Instance.ShowInternalPopup(Language.Current.GetValue("MessageHeader"), Language.Current.GetValue("AdventureRejected"));
                    break;

                case NetworkMessageType.S_RequestPlayAdventure:
                    Game.Instance.RequestPlayAdventure(Message);
                    break;

                case NetworkMessageType.S_BoardStartCheckIn:
                    // Message is a bare board index with no bounds check; a bad index throws into
                    // the catch below.
                    Game.Instance.GameBoards[Convert.ToInt32(Message)].HasCheckedIn = true;
                    break;

                case NetworkMessageType.S_BoardHasViewedStartingScreen:
                    Game.Instance.GameBoards[Convert.ToInt32(Message)].HasViewedStartingScreen = true;
                    break;

                case NetworkMessageType.S_PlayerHasLoadedBoard:
                    // Message is a player number, used directly as an index into the players
                    // array.
                    Game.Instance.players[Convert.ToInt32(Message)].HasLoadedBoard = true;
                    break;

                case NetworkMessageType.S_BoardTurnChange:
                    s = Message.Split('|');
                    // The board is looked up before the length check, so even a short message
                    // needs a valid board index in s[0].
                    GameBoard board2 = Game.Instance.GameBoards[Convert.ToInt32(s[0])];

                    if (s.Length < 7) //might be the earlier version that will cause a desync.
                        return;
                    if (board2.GameSessionIndex != Convert.ToInt32(s[6])) //part of a previous game
                        return;

                    // The dictionary is created on the first report for this board.
                    if (board2.RemoteCycleStrings == null)
                        board2.RemoteCycleStrings = new Dictionary<int, string>();

                    // Reports are keyed by cycle, so a second report for the same cycle replaces
                    // the first. The string is stored before the order check, so even a report
                    // that then throws stays in the dictionary.
                    int newMaxCycle = Convert.ToInt32(s[4]);
                    board2.RemoteCycleStrings[newMaxCycle] = Message;

                    // A negative MaxAllowedCycle skips the check. Example: with MaxAllowedCycle at
                    // 40, a report for cycle 38 throws; a report for 41 raises it to 41.
                    if (board2.MaxAllowedCycle >= 0 && newMaxCycle < board2.MaxAllowedCycle) //we haven't processed it yet
                        throw new Exception("newMaxCycle < board.MaxAllowedCycle, S_BoardTurnChange :" + newMaxCycle + "," + board2.MaxAllowedCycle);

                    board2.MaxAllowedCycle = newMaxCycle;
                    break;

                // Client-bound types and S_LoadProgress arriving at the host are handled like
                // unknown types and end in the catch.
                case NetworkMessageType.C_ClearEntireGame:
                case NetworkMessageType.C_Ping:
                case NetworkMessageType.C_HadDesync:
                case NetworkMessageType.C_SendGameCommandToBoardHost:
                case NetworkMessageType.C_SendGameCommandForBoardPlayback:
                case NetworkMessageType.S_LoadProgress:
                case NetworkMessageType.C_ReviveBoard:
                case NetworkMessageType.C_RequestPlayBoard:
                case NetworkMessageType.C_DefinitelyPlayBoard:
                case NetworkMessageType.C_RejectBoard:
                case NetworkMessageType.C_BoardStartCheckIn:
                case NetworkMessageType.C_BoardHasViewedStartingScreen:
                case NetworkMessageType.C_PlayerHasLoadedBoard:
                case NetworkMessageType.C_BoardTurnChange:
                case NetworkMessageType.C_RequestPlayAdventure:
                case NetworkMessageType.C_DefinitelyPlayAdventure:
                case NetworkMessageType.C_RejectAdventure:
                case NetworkMessageType.C_ReportSimSpeedChange:
                default:
                    throw new Exception("Unknown Server NetworkMessageType");
            }
        }
        catch (Exception e)
        {
            // The log file name tells host-side failures apart from the client-side
            // ClientReceivingData.txt.
            Configuration.WriteToErrorFile("ServerReceivingData.txt", "ServerReceivingData Error", e.ToString());
            ZenmevelGUIManager.Instance.AddMessage("ServerReceivingData Error", false);
            // The match on "desync" ignores case and looks at the full exception text, stack trace
            // included.
            SendHadDesync(e.ToString().ToLower().Contains("desync"));
        }
    }

    /// <summary>
    /// Gives a joining name a player slot, never the host's own. A name already held by another
    /// slot gets that slot back with its trial flag refreshed; otherwise the first slot named "" or
    /// "???" is taken. The reply "number|name" goes only to that connection. Example: host at 0,
    /// slot 1 "???", slot 2 "" puts a new name in slot 1. With no slot free, C_GameIsFull is sent
    /// with localized text instead.
    /// </summary>
    public void AssignNumberToPlayer(int ConnectionIndex, string PlayerName, bool IsTrialPlayer, string AvailableExpansions)
    {
        foreach (Player playerToCheck in Game.Instance.players)
        {
            if (playerToCheck.Name == PlayerName && playerToCheck.Number != LocalPlayerNumber)
            {
                playerToCheck.IsTrialPlayer = IsTrialPlayer;
                NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_ConnectPlayer, playerToCheck.Number + "|" + PlayerName, ConnectionIndex);
                return;
            }
        }

        foreach (Player playerToCheck in Game.Instance.players)
        {
            if ((playerToCheck.Name == "" || playerToCheck.Name == "???") && playerToCheck.Number != LocalPlayerNumber)
            {
                playerToCheck.Name = PlayerName;
                playerToCheck.IsTrialPlayer = IsTrialPlayer;
                NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_ConnectPlayer, playerToCheck.Number + "|" + PlayerName, ConnectionIndex);
                return;
            }
        }

        NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_GameIsFull, Language.Current.GetValue("InProgress"), ConnectionIndex);
    }

    /// <summary>
    /// Sends one player's record. Another player's record goes out only when DefinitelySend or
    /// IsFirstConnection is true, and the machine's own record always goes out. The field order
    /// (number, name, trial, co-op items, handicap, first connection) matches the s[0] to s[5]
    /// reads in C_PlayerUpdate. A host sends to one player when ToPlayer is 0 or more, else to all;
    /// a client always sends to the host and ignores ToPlayer.
    /// </summary>
    public void SendPlayerUpdate(int PlayerNumber, int ToPlayer, bool DefinitelySend, bool IsFirstConnection)
    {
        Player player = Game.Instance.players[PlayerNumber];

        if (IsFirstConnection)
            DefinitelySend = true;

        if (LocalPlayerNumber == player.Number || DefinitelySend)
        {
            string message = PlayerNumber + "|" + player.Name + "|" + Configuration.WriteBool(player.IsTrialPlayer) + "|" + Configuration.WriteBool(player.GetsCoOpItems) + "|" + player.HandicapPercent + "|" + Configuration.WriteBool(IsFirstConnection);

            if (NetworkServerWrapper.Instance.IsServerRunning)
            {
                if (ToPlayer >= 0)
                    NetworkServerWrapper.Instance.SendPerPlayerMessage(false, NetworkMessageType.C_PlayerUpdate, message, ToPlayer);
                else
                    NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_PlayerUpdate, message);
            }
            else
                NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_PlayerUpdate, message);
        }
    }

    #endregion

    #region Client

    /// <summary>
    /// Data is not used; losing the host always ends the session with the lost-from-server popup.
    /// </summary>
    public void ClientDisconnectedFromServer(string Data)
    {
        DisconnectNetworking(NetworkDisonnectionPopupType.ConnectionLostFromServer);
    }

    /// <summary>
    /// Client-side dispatcher, the counterpart of ServerReceivingData with the same catch path. A
    /// join runs C_PlayerNameCheck, then S_PlayerConnecting, C_VersionCheck and C_ConnectPlayer,
    /// then S_RequestFullSync, and finally one C_PlayerUpdate for each existing named player.
    /// </summary>
    public void ClientReceivingData(NetworkMessageType Type, string Message)
    {
        try
        {

            switch (Type)
            {
                case NetworkMessageType.C_PlayerNameCheck:
                    // The trial flag is concatenated as bool text, which the host reads back with
                    // Convert.ToBoolean.
                    NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_PlayerConnecting, Game.Instance.GameSettings.NetworkPlayerName + "|" + Game.Instance.IsTrialModeLocal);
                    break;

                case NetworkMessageType.C_VersionCheck:

                    string[] s = Message.Split('|');
                    // Only the first field is compared. On a mismatch both wrappers stop without
                    // clearing the game, and the popup shows the host's number between two
                    // localized parts.
                    if (1500 != Convert.ToInt32(s[0]))
                    {
                        NetworkServerWrapper.Instance.ShutDown(false);
                        NetworkClientWrapper.Instance.ShutDown(false, true);
                        MultiplayerMenu.Instance.IsVisible = true;
                        GameDisplay.Instance.ShowInternalPopup(Language.Current.GetValue("VersionMismatchT"), Language.Current.GetValue("VersionMismatch1") + s[0] + Language.Current.GetValue("VersionMismatch2"));
                    }
                    break;

                case NetworkMessageType.C_ConnectPlayer:
                    s = Message.Split('|');
                    // From here this client owns that player slot and the board with the same
                    // index. UpdateLocalPlayerData has to follow this assignment because it writes
                    // players[LocalPlayerNumber].
                    LocalPlayerNumber = Convert.ToInt32(s[0]);
                    UpdateLocalPlayerData(true);
                    // Asks the host for the record of every other player.
                    NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_RequestFullSync, LocalPlayerNumber.ToString());
                    if (ServerConnect.Instance.IsVisible)
                        ServerConnect.Instance.ProcessClick_Back();
                    break;

                case NetworkMessageType.C_GameIsFull:
                    // Only the client stops here, and the game is not cleared, unlike in
                    // DisconnectNetworking.
                    NetworkClientWrapper.Instance.ShutDown(false, false);
                    MultiplayerMenu.Instance.IsVisible = true;
                    GameDisplay.Instance.ShowInternalPopup(Language.Current.GetValue("CannotConnect"), Language.Current.GetValue("CannotConnect") + Environment.NewLine + Message);
                    break;

                case NetworkMessageType.C_PlayerUpdate:
                    s = Message.Split('|');
                    // A player copy running in trial mode is never told about trial peers. The
                    // handicap notice fires when the new value is positive and above the stored
                    // one, compared before the overwrite below. Example: stored 0 and incoming 25
                    // notifies; stored 25 and incoming 10 does not.
                    Player player = Game.Instance.players[Convert.ToInt32(s[0])];
                    bool isTrialNotify;
                    if (Game.Instance.IsTrialModeLocal)
                    {
                        isTrialNotify = false;
                    }
                    else if (Configuration.ReadBool(s[2]))
                    {
                        isTrialNotify = true;
                    }
                    else
                        isTrialNotify = false;

                    bool isHandicapDown;

                    if ((Convert.ToInt32(s[4]) > 0) && (player.HandicapPercent < Convert.ToInt32(s[4])))
                        isHandicapDown = true;
                    else
                        isHandicapDown = false;

                    player.Name = s[1];
                    player.IsTrialPlayer = Configuration.ReadBool(s[2]);
                    player.GetsCoOpItems = Configuration.ReadBool(s[3]);
                    player.HandicapPercent = Convert.ToInt32(s[4]);
                    bool isFirstConnection = Configuration.ReadBool(s[5]);

                    // A machine's own record never prompts. For others, any of the three flags
                    // shows a confirm popup with the matching lines; its second argument is null,
                    // and the lambda passed third disconnects this machine.
                    if (player.Number != LocalPlayerNumber && (isTrialNotify || isHandicapDown || isFirstConnection))
                    {
                        if (isFirstConnection)
                            Game.Instance.PlaySound("Message");
                        ConfirmPopup.Instance.Show(Language.Current.GetValue("PlayerUpdateHeader") + player.Name + Environment.NewLine + (isTrialNotify ? Language.Current.GetValue("PlayerUpdateTrial") + Environment.NewLine + Environment.NewLine : "") + (isHandicapDown ? Language.Current.GetValue("PlayerUpdatePositiveHandicap") + player.HandicapPercent + "%" + Environment.NewLine + Environment.NewLine : "") + Language.Current.GetValue("PlayerUpdatePositiveConfirm"), null, _ =>
                        {
                            DisconnectNetworking(NetworkDisonnectionPopupType.WeDisonnectedIntentionally);
                        });
                    }
                    break;

                case NetworkMessageType.C_HadDesync:
                    s = Message.Split('|');
                    // The reporting player is flagged. The C_DefinitelyPlayBoard case clears the
                    // flag again when a board starts.
                    int playerNumberDesync = Convert.ToInt32(s[0]);
                    bool wasDesync = Configuration.ReadBool(s[1]);

                    Game.Instance.players[playerNumberDesync].HasDesync = true;

                    // The flag sent by SendHadDesync picks between the desync text and the general
                    // error text. Both popups append Configuration.CurrentDirectory.
                    if (wasDesync)
                        GameDisplay.Instance.ShowInternalPopup(Language.Current.GetValue("DesyncEncountered"), Language.Current.GetValue("DesyncEncounteredByPlayer") + " " + Game.Instance.players[playerNumberDesync].Name + Environment.NewLine + Language.Current.GetValue("DesyncEncounteredExplanation") + Configuration.CurrentDirectory);
                    else
                        GameDisplay.Instance.ShowInternalPopup(Language.Current.GetValue("ErrorEncountered"), Language.Current.GetValue("ErrorEncounteredByPlayer") + " " + Game.Instance.players[playerNumberDesync].Name + Environment.NewLine + Language.Current.GetValue("ErrorEncounteredExplanation") + Configuration.CurrentDirectory);

                    break;

                case NetworkMessageType.C_SendGameCommandForBoardPlayback:
                    GameCommand cmd = GameCommand.CreateFromStateString(Message);

                    if (cmd.BoardIndex < Game.Instance.GameBoards.Count)
                    {
                        GameBoard board = Game.Instance.GameBoards[cmd.BoardIndex];

                        // A playback copy must never target the board this client owns; the throw
                        // is reported through the catch below.
                        if (board.BoardIndex == LocalPlayerNumber)
                            throw new Exception("Playback command sent to wrong board! C_SendGameCommandForBoardPlayback");
                        
                        board.EnqueueGameCommand(cmd);
                    }
                    break;

                case NetworkMessageType.C_SendGameCommandToBoardHost:
                    cmd = GameCommand.CreateFromStateString(Message);

                    if (cmd.BoardIndex < Game.Instance.GameBoards.Count)
                    {
                        GameBoard board = Game.Instance.GameBoards[cmd.BoardIndex];
                        // Only the board this client owns may receive a command meant for a
                        // board's owner.
                        if (board.BoardIndex != LocalPlayerNumber)
                            throw new Exception("Board-host command sent to wrong board! C_SendGameCommandToBoardHost");
                        
                        board.EnqueueGameCommand(cmd);
                    }
                    break;

                case NetworkMessageType.C_ReportRunStatusChange:
                    Game.Instance.SetRunStatus((RunStatus)Convert.ToInt32(Message), false, false);
                    break;

                case NetworkMessageType.C_ReportHelpOpened:
                    InGameHelpPopup.Instance.Show(Configuration.ReadBool(Message), false);
                    break;

                case NetworkMessageType.C_ReportSimSpeedChange:
                    GameLoop.Instance.GameSpeed = Convert.ToInt32(Message);
                    break;

                case NetworkMessageType.C_ChatMessage:
                    ZenmevelGUIManager.Instance.AddMessage(Compressor.DecompressStringBZip(Message), false);
                    break;

                case NetworkMessageType.C_Ping:
                    GameLoop.Instance.LastPingRecieved = DateTime.Now;
                    break;

                case NetworkMessageType.C_ReviveBoard:
                    s = Message.Split('|');
                    // Fields are a board index, then a number passed on to ReviveBoard; the final
                    // false matches the other remotely applied calls.
                    GameBoard boardToRevive = Game.Instance.GameBoards[Convert.ToInt32(s[0])];
                    Game.Instance.ReviveBoard(boardToRevive, Convert.ToInt32(s[1]), false);
                    break;

                case NetworkMessageType.C_ClearEntireGame:
                    s = Message.Split('|');
                    Game.Instance.ClearEntireGame((PlayerResetType)Convert.ToInt32(s[0]), Configuration.ReadBool(s[1]), (AdventureClear)Convert.ToInt32(s[2]), (GameMode)Convert.ToInt32(s[3]), false);
                    break;

                case NetworkMessageType.C_DefinitelyPlayBoard:
                    foreach (Player player4 in Game.Instance.players) //clear desync flags at game start
                    {
                        player4.HasDesync = false;
                        player4.HasLoadedBoard = false;
                    }
                    s = Message.Split('|');
                    // Fields by position: two BZip2 strings decompressed, then a number, game
                    // mode, adventure clear, a bool and another number, ending with false as in
                    // the other remotely applied calls.
                    Game.Instance.TryPlayGameBoard(Compressor.DecompressStringBZip(s[0]), Compressor.DecompressStringBZip(s[1]), Convert.ToInt32(s[2]), (GameMode)Convert.ToInt32(s[3]), (AdventureClear)Convert.ToInt32(s[4]), Configuration.ReadBool(s[5]), Convert.ToInt32(s[6]), false);
                    break;

                case NetworkMessageType.C_RejectBoard:
                    if (BeforeLevelConfirm.Instance.IsVisible)
                        BeforeLevelConfirm.Instance.IsVisible = false;

                    GameDisplay.Instance.ShowInternalPopup(Language.Current.GetValue("MessageHeader"), Language.Current.GetValue("BoardRejected"));
                    break;

                case NetworkMessageType.C_RequestPlayBoard:
                    Game.Instance.RequestPlayGameBoard(Message);
                    break;

                case NetworkMessageType.C_DefinitelyPlayAdventure:
                    s = Message.Split('|');
                    string adventureString = Compressor.DecompressStringBZip(s[0]);
                    string adventureName = Compressor.DecompressStringBZip(s[1]);
                    // An empty third or fourth field means no saved state, which becomes null
                    // below and starts the adventure without one.
                    string savedStateString = (s[2].Length == 0) ? "" : Compressor.DecompressStringBZip(s[2]);
                    string savedStateDescription = (s[3].Length == 0) ? "" : Compressor.DecompressStringBZip(s[3]);
                    GameAdventure adventure = GameAdventure.LoadFromStateString(adventureString, adventureName);
                    // SavedAdventureState.LoadFromStateString takes the description first and the
                    // state text second, the reverse of how the two were unpacked.
                    SavedAdventureState state = (savedStateString == "") ? null : SavedAdventureState.LoadFromStateString(savedStateDescription, savedStateString);

                    Game.Instance.SetCurrentAdventureAndState(adventure, state, false);
                    break;

                case NetworkMessageType.C_DefinitelyPlayCutscene:
                    s = Message.Split('|');
                    string sceneName = Compressor.DecompressStringBZip(s[0]);
                    string sceneText = Compressor.DecompressStringBZip(s[1]);
                    Scene scene = Scene.LoadFromString(sceneName, sceneText);
                    scene.Start(false);
                    scene.IgnoreNextTriggerNextSegment = true;
                    break;

                case NetworkMessageType.C_RejectAdventure:
                    if (BeforeAdventureConfirm.Instance.IsVisible)
                        BeforeAdventureConfirm.Instance.IsVisible = false;

                    GameDisplay.Instance.ShowInternalPopup(Language.Current.GetValue("MessageHeader"), Language.Current.GetValue("AdventureRejected"));
                    break;

                case NetworkMessageType.C_RequestPlayAdventure:
                    Game.Instance.RequestPlayAdventure(Message);
                    break;

                case NetworkMessageType.C_BoardStartCheckIn:
                    // Message is a bare board index, used with no bounds check.
                    Game.Instance.GameBoards[Convert.ToInt32(Message)].HasCheckedIn = true;
                    break;

                case NetworkMessageType.C_BoardHasViewedStartingScreen:
                    Game.Instance.GameBoards[Convert.ToInt32(Message)].HasViewedStartingScreen = true;
                    break;

                case NetworkMessageType.C_PlayerHasLoadedBoard:
                    Game.Instance.players[Convert.ToInt32(Message)].HasLoadedBoard = true;
                    break;

                case NetworkMessageType.C_BoardTurnChange:
                    s = Message.Split('|');
                    // Same parsing, storage and order rule as the host's S_BoardTurnChange case.
                    GameBoard board2 = Game.Instance.GameBoards[Convert.ToInt32(s[0])];

                    if (s.Length < 7) //might be the earlier version that will cause a desync.
                        return;
                    if (board2.GameSessionIndex != Convert.ToInt32(s[6])) //part of a previous game
                        return;

                    if (board2.RemoteCycleStrings == null)
                        board2.RemoteCycleStrings = new Dictionary<int,string>();

                    int newMaxCycle = Convert.ToInt32(s[4]);
                    board2.RemoteCycleStrings[newMaxCycle] = Message;

                    if (board2.MaxAllowedCycle >= 0 && newMaxCycle < board2.MaxAllowedCycle) //we haven't processed it yet
                        throw new Exception("newMaxCycle < board.MaxAllowedCycle, C_BoardTurnChange :" + newMaxCycle + "," + board2.MaxAllowedCycle);

                    board2.MaxAllowedCycle = newMaxCycle;
                    break;

                default:
                    throw new Exception("Unknown Client NetworkMessageType");
            }
        }
        catch (Exception e)
        {
            // Same handling as the host's catch, but logged to ClientReceivingData.txt.
            Configuration.WriteToErrorFile("ClientReceivingData.txt", "ClientReceivingData", e.ToString());
            ZenmevelGUIManager.Instance.AddMessage("ClientReceivingData Error", false);
            SendHadDesync(e.ToString().ToLower().Contains("desync"));
        }
    }

    #endregion
}
