using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Lidgren.Network;
using Xunit;

/// <summary>
/// Network play through the multiplayer menu, on loopback only. The other side is played by the Lidgren
/// stand-in's own client or server in this process (the program is a singleton), speaking the wire form
/// the wrappers use: [message type byte][string], server-to-client text gzip-wrapped.
/// </summary>
public class MultiplayerTests : IDisposable
{
    private static readonly int Port = 42000 + new Random().Next(10000);

    // Messages cross threads and sockets in real time, so the frames keep to the clock while these tests run.
    public MultiplayerTests() { HostLoop.RealTime = true; }
    public void Dispose()
    {
        HostLoop.RealTime = false;
        NetworkHandling.Instance.DisconnectNetworking(NetworkDisonnectionPopupType.SilentIntentionalDisconnection);
    }

    /// <summary>The other side of the connection.</summary>
    private sealed class Peer : IDisposable
    {
        public NetClient Client; public NetServer Server; public NetConnection Connection;
        private readonly NetBuffer buffer = new NetBuffer();
        public readonly List<KeyValuePair<NetworkMessageType, string>> Received = new List<KeyValuePair<NetworkMessageType, string>>();
        public bool Disconnected;

        public static Peer Join(int port, string applicationId = "bionic")
        {
            Peer p = new Peer { Client = new NetClient(new NetConfiguration(applicationId)) };
            p.Client.Connect(new IPEndPoint(IPAddress.Loopback, port));
            return p;
        }
        public static Peer Host(int port)
        {
            Peer p = new Peer { Server = new NetServer(new NetConfiguration("bionic") { Port = port }) };
            p.Server.SetMessageTypeEnabled(NetMessageType.ConnectionApproval, true);
            p.Server.Start();
            return p;
        }
        public void Pump()
        {
            NetMessageType type; NetConnection from = null;
            while (Server != null ? Server.ReadMessage(buffer, out type, out from) : Client.ReadMessage(buffer, out type))
            {
                if (type == NetMessageType.ConnectionApproval) { from.Approve(); Connection = from; Send(NetworkMessageType.C_PlayerNameCheck, ""); }
                else if (type == NetMessageType.StatusChanged && (Server != null ? from.Status : Client.Status) == NetConnectionStatus.Disconnected) Disconnected = true;
                else if (type == NetMessageType.Data)
                {
                    NetworkMessageType t = (NetworkMessageType)buffer.ReadByte();
                    string text = buffer.ReadString();
                    Received.Add(new KeyValuePair<NetworkMessageType, string>(t, Server == null && text != "" ? Compressor.DecompressStringGZip(text, true) : text));
                }
            }
        }
        public void Send(NetworkMessageType type, string text)
        {
            NetBuffer b = new NetBuffer();
            b.Write((byte)type);
            b.Write(Server != null && text != "" ? Compressor.CompressStringGZip(text, true) : text);
            if (Server != null) Server.SendMessage(b, Connection, NetChannel.ReliableInOrder1); else Client.SendMessage(b, NetChannel.ReliableInOrder1);
        }
        /// <summary>Runs program frames until the peer got a message of the type; its text.</summary>
        public string Expect(NetworkMessageType type, int frames = 600)
        {
            Assert.True(ProgramDriver.RunUntil(() => { Pump(); return Received.Any(m => m.Key == type); }, frames),
                "no " + type + "; got " + string.Join(",", Received.Select(m => m.Key)));
            KeyValuePair<NetworkMessageType, string> found = Received.First(m => m.Key == type);
            Received.Remove(found);
            return found.Value;
        }
        public void Dispose() { if (Server != null) Server.Shutdown(""); else Client.Shutdown(""); }
    }

    /// <summary>Main menu -> Multiplayer, with the network port set through Network settings.</summary>
    private static void ToMultiplayerMenu()
    {
        NetworkServerWrapper.Instance.ShutDown(false);
        NetworkClientWrapper.Instance.ShutDown(false);
        ProgramDriver.ToMainMenu();
        ZenmevelGUIManager.Instance.HideAllWindows();
        ZenmevelGUIManager.Instance.ShowWindow(MainMenu.Instance);
        ProgramDriver.ClickButton(MainMenu.Instance, "MainMenuMultiplayer");
        Assert.True(ProgramDriver.RunUntil(() => MultiplayerMenu.Instance.IsVisible, 10));
        // Off the network the program brings its last-ping time up to date only every 2 s (wall clock); a
        // connection made before that would start with the previous test's silence and time out at once.
        Assert.True(ProgramDriver.RunUntil(() => { System.Threading.Thread.Sleep(20); return (DateTime.Now - Zenmevel.HotM.Core.GameLoop.Instance.LastPingRecieved).TotalSeconds < 5; }, 200));
        if (Game.Instance.GameSettings.NetworkPort == Port) return;
        ProgramDriver.ClickButton(MultiplayerMenu.Instance, "MultiplayerMenuNetworkSettings");
        Assert.True(ProgramDriver.RunUntil(() => NetworkSettingsMenu.Instance.IsVisible, 10));
        ZenmevelTextbox portTextbox = ProgramDriver.Controls(NetworkSettingsMenu.Instance).OfType<ZenmevelTextbox>().First();
        SettingsTests.TypeInto(portTextbox, "70000"); // past the highest port, the last digit is refused
        Assert.Equal("7000", portTextbox.GetText());
        portTextbox.SetText(Port.ToString());
        ProgramDriver.ClickButton(NetworkSettingsMenu.Instance, "Save");
        Assert.Equal(Port, Game.Instance.GameSettings.NetworkPort);
        Assert.True(ProgramDriver.RunUntil(() => MultiplayerMenu.Instance.IsVisible, 10));
    }

    /// <summary>Hosts from the multiplayer menu and lets a peer in trial mode join: it is player 1, marked trial.</summary>
    private static Peer HostAndLetPeerJoin(string name = "Peer")
    {
        ToMultiplayerMenu();
        ProgramDriver.ClickButton(MultiplayerMenu.Instance, "MultiplayerMenuHost");
        Assert.True(ProgramDriver.RunUntil(() => NetworkServerWrapper.Instance.IsServerRunning, 30), "server did not start");
        Peer peer = Peer.Join(Port);
        peer.Expect(NetworkMessageType.C_PlayerNameCheck);
        peer.Send(NetworkMessageType.S_PlayerConnecting, name + "|True");
        Assert.Equal("1500", peer.Expect(NetworkMessageType.C_VersionCheck));
        Assert.Equal("1|" + name, peer.Expect(NetworkMessageType.C_ConnectPlayer));
        return peer;
    }

    [Fact]
    public void HostingLetsAPlayerJoinAndMarksATrialPlayer()
    {
        using (Peer peer = HostAndLetPeerJoin())
        {
            Assert.Equal("Peer", Game.Instance.players[1].Name);
            Assert.True(Game.Instance.players[1].IsTrialPlayer);
            Assert.True(NetworkHandling.Instance.IsNetworkPlay);
        }
    }

    [Fact]
    public void FindLANGamesDiscoversAHostAndJoinsIt()
    {
        ToMultiplayerMenu();
        using (Peer host = Peer.Host(Port))
        {
            ProgramDriver.ClickButton(MultiplayerMenu.Instance, "MultiplayerMenuFindLAN");
            ZenmevelButtonSet<ServerPair> list = ProgramDriver.Controls(FindLANGames.Instance).OfType<ZenmevelButtonSet<ServerPair>>().Single();
            Assert.True(ProgramDriver.RunUntil(() => { host.Pump(); return list.GetItems().Count > 0; }, 300), "no server found");
            Assert.Equal("127.0.0.1", list.GetItems()[0].ServerName);
            ZenmevelButton back = ProgramDriver.Button(FindLANGames.Instance, "Back"); // where the window's controls start on screen
            Assert.True(ProgramDriver.RunUntil(() => back.lastAdjustedScreenBounds.width > 0, 10));
            HostLoop.Click(back.lastAdjustedScreenBounds.x - back.childBounds.x + list.childBounds.x + 30, back.lastAdjustedScreenBounds.y - back.childBounds.y + list.childBounds.y + 10);
            JoinAndPlay(host);
        }
    }

    [Fact]
    public void DirectConnectJoinsTheTypedAddress()
    {
        ToMultiplayerMenu();
        using (Peer host = Peer.Host(Port))
        {
            ProgramDriver.ClickButton(MultiplayerMenu.Instance, "MultiplayerMenuDirectConnect");
            ProgramDriver.Controls(GotoServerManually.Instance).OfType<ZenmevelTextbox>().First().SetText(" 127.0.0.1 ");
            ProgramDriver.ClickButton(GotoServerManually.Instance, "Connect");
            Assert.Equal(" 127.0.0.1 ", Game.Instance.GameSettings.LastManualServerIP);
            JoinAndPlay(host);
        }
    }

    /// <summary>The program joins as a client: it names itself (trial), takes the number given, and leaves ServerConnect.</summary>
    private static void JoinAndPlay(Peer host)
    {
        Assert.True(ServerConnect.Instance.IsVisible);
        string hello = host.Expect(NetworkMessageType.S_PlayerConnecting);
        Assert.Equal(Game.Instance.GameSettings.NetworkPlayerName + "|True", hello);
        host.Send(NetworkMessageType.C_VersionCheck, "1500");
        host.Send(NetworkMessageType.C_ConnectPlayer, "1|" + Game.Instance.GameSettings.NetworkPlayerName);
        Assert.Equal("1", host.Expect(NetworkMessageType.S_RequestFullSync));
        Assert.Equal(1, NetworkHandling.Instance.LocalPlayerNumber);
        Assert.False(ServerConnect.Instance.IsVisible);
    }

    /// <summary>Host and peer load a shared puzzle board and start it on both sides; the session number.</summary>
    private static string StartSharedBoard(Peer peer)
    {
        string level = Directory.GetFiles(Path.Combine(ProgramDriver.WorkFolder, "RuntimeData", "Logic", "LevelFolders", "_Sampler"), "*.dat").First();
        Game.Instance.LoadLevelForPlay("Logic/LevelFolders/_Sampler/" + Path.GetFileName(level), false, GameMode.Normal, AdventureClear.Clear); // a puzzle menu row
        string board = peer.Expect(NetworkMessageType.C_RequestPlayBoard), session = board.Split('|')[6];
        ProgramDriver.Button(BeforeLevelConfirm.Instance, "CANCEL_CAPS"); // the host waits; it is not asked its own question
        peer.Send(NetworkMessageType.S_DefinitelyPlayBoard, board);
        peer.Expect(NetworkMessageType.C_DefinitelyPlayBoard);
        Assert.True(ProgramDriver.RunUntil(() => Game.Instance.GameBoards.Count == 2, 600), "boards not loaded");
        // The other side loads and starts its board as this one does; the host starts its own through START.
        peer.Send(NetworkMessageType.S_PlayerHasLoadedBoard, "1");
        peer.Send(NetworkMessageType.S_BoardHasViewedStartingScreen, "1");
        peer.Send(NetworkMessageType.S_BoardStartCheckIn, "1");
        Assert.Equal("0", peer.Expect(NetworkMessageType.C_PlayerHasLoadedBoard));
        Assert.True(ProgramDriver.RunUntil(() => BeforeLevelPopup.Instance.IsVisible, 60), "no starting screen");
        ProgramDriver.ClickButton(BeforeLevelPopup.Instance, "START");
        Assert.Equal("0", peer.Expect(NetworkMessageType.C_BoardHasViewedStartingScreen));
        Assert.Equal("0", peer.Expect(NetworkMessageType.C_BoardStartCheckIn));
        Assert.StartsWith("0|", peer.Expect(NetworkMessageType.C_BoardTurnChange));
        return session;
    }

    [Fact]
    public void ASharedBoardStartsOnBothSidesAndTakesTheOtherPlayersCommands()
    {
        using (Peer peer = HostAndLetPeerJoin())
        {
            string session = StartSharedBoard(peer);
            GameBoard mine = Game.Instance.GameBoards[0], theirs = Game.Instance.GameBoards[1];
            peer.Send(NetworkMessageType.S_BoardTurnChange, "1|0|0|0|40|0|" + session); // its board may run to cycle 40 (not a sync cycle: no check)

            // The host holds F: its own board fast-forwards, and the command is played back on the other side.
            UnityEngine.EngineHost.Key(UnityEngine.KeyCode.F, true);
            GameCommand command = GameCommand.CreateFromStateString(peer.Expect(NetworkMessageType.C_SendGameCommandForBoardPlayback));
            Assert.Equal(0, command.BoardIndex);
            Assert.True(ProgramDriver.RunUntil(() => mine.IsFastForwarding, 120), "own board did not fast-forward");
            UnityEngine.EngineHost.Key(UnityEngine.KeyCode.F, false);

            // The other player's command runs on its board here at the cycle it names, once its turn gets there.
            Assert.True(ProgramDriver.RunUntil(() => theirs.GameCycle == 40, 300), "other board did not follow its turns");
            command = GameCommand.Create(GameCommandType.SetFastForwards, 41, 1, Convert.ToInt32(session));
            command.FillBool(true, false);
            peer.Send(NetworkMessageType.S_SendGameCommandForBoardPlayback, command.CreateStateString());
            peer.Send(NetworkMessageType.S_BoardTurnChange, "1|0|0|0|45|0|" + session);
            Assert.True(ProgramDriver.RunUntil(() => { peer.Pump(); return theirs.IsFastForwarding; }, 300), "remote board did not run the command");
        }
    }

    [Fact]
    public void ChatLinesGoBothWays()
    {
        using (Peer peer = HostAndLetPeerJoin())
        {
            StartSharedBoard(peer);
            string longLine = new string('x', 3000); // beyond one datagram: the transport splits and joins it
            peer.Send(NetworkMessageType.S_ChatMessage, Compressor.CompressStringBZip("Peer: hello " + longLine));
            Assert.True(ProgramDriver.RunUntil(() => Shown("Peer: hello " + longLine), 300), "chat line not shown");

            HostLoop.Key("Return"); // in the running game
            Assert.True(ProgramDriver.RunUntil(() => ChatPopup.Instance.IsVisible, 10), "chat popup not opened");
            HostLoop.Type("hi there");
            ProgramDriver.ClickButton(ChatPopup.Instance, "Send");
            string line = Game.Instance.GameSettings.NetworkPlayerName + ": hi there";
            Assert.Equal(line, Compressor.DecompressStringBZip(peer.Expect(NetworkMessageType.C_ChatMessage)));
            Assert.True(Shown(line), "own line not shown");
        }
    }

    private static bool Shown(string line)
    {
        return ZenmevelGUIManager.Instance.LocalMessages.Any(m => m.DrawnText.EndsWith(line));
    }

    /// <summary>Players beyond the free slots are refused with C_GameIsFull; a wrong application id is refused by the transport.</summary>
    [Fact]
    public void JoinersAreRefusedWhenTheGameIsFullOrTheApplicationDiffers()
    {
        using (Peer first = HostAndLetPeerJoin())
        using (Peer second = Peer.Join(Port))
        using (Peer stranger = Peer.Join(Port, "other"))
        {
            second.Expect(NetworkMessageType.C_PlayerNameCheck);
            second.Send(NetworkMessageType.S_PlayerConnecting, "Second|False");
            Assert.Contains(Language.Current.GetValue("InProgress"), second.Expect(NetworkMessageType.C_GameIsFull));
            Assert.True(ProgramDriver.RunUntil(() => { stranger.Pump(); return stranger.Disconnected; }, 300));
            int refused = NetworkServerWrapper.ConnectionIndex; // the stranger never got a connection
            second.Dispose(); // the refused player goes away, as its program does on C_GameIsFull
            Assert.True(ProgramDriver.RunUntil(() => NetworkServerWrapper.Instance.GetRoundTripTimeByConnectionIndex(refused, -1) < 0, 300), "the refused connection stayed");
            Assert.True(NetworkServerWrapper.Instance.IsServerRunning);
            Assert.True(NetworkServerWrapper.Instance.HasAnyConnections, "the first player was dropped");
        }
    }

    /// <summary>Joins the host at the port through Direct connect.</summary>
    private static void DirectConnect(Peer host)
    {
        ProgramDriver.ClickButton(MultiplayerMenu.Instance, "MultiplayerMenuDirectConnect");
        ProgramDriver.Controls(GotoServerManually.Instance).OfType<ZenmevelTextbox>().First().SetText("127.0.0.1");
        ProgramDriver.ClickButton(GotoServerManually.Instance, "Connect");
        JoinAndPlay(host);
    }

    /// <summary>The host proposes a quick game (a board as its Play builds one); the program accepts it and plays.</summary>
    private static void AcceptQuickGameFrom(Peer host)
    {
        string board = Startup.InitializeQuickBoard(0, 120, GameTheme.InGameThemeList[0]).SaveToStringBuilder().ToString();
        string proposal = Compressor.CompressStringBZip("") + "|" + Compressor.CompressStringBZip(board) + "|1|" + (int)GameMode.Normal + "|"
            + (int)AdventureClear.Clear + "|" + Configuration.WriteBool(false) + "|7";
        host.Send(NetworkMessageType.C_RequestPlayBoard, proposal);
        Assert.True(ProgramDriver.RunUntil(() => BeforeLevelConfirm.Instance.IsVisible, 300), "no proposal shown");
        ProgramDriver.ClickButton(BeforeLevelConfirm.Instance, "ACCEPT");
        Assert.Equal(proposal, host.Expect(NetworkMessageType.S_DefinitelyPlayBoard));
        host.Send(NetworkMessageType.C_DefinitelyPlayBoard, proposal);
        Assert.True(ProgramDriver.RunUntil(() => Game.Instance.GameBoards.Count == 2 && Game.Instance.RunStatus == RunStatus.Running, 300), "no running game");
        Assert.True(Game.Instance.CurrentGameBoard.IsQuickGame);
    }

    /// <summary>After a disconnect the multiplayer menu's Back leads to the title, from which a quick game is played to its end.</summary>
    private static void BackToTheTitleAndPlay()
    {
        Assert.True(MultiplayerMenu.Instance.IsVisible);
        ProgramDriver.ClickButton(Popup.Instance, "OK");
        ProgramDriver.ClickButton(MultiplayerMenu.Instance, "Back");
        SinglePlayerTests.AtTitle();
        GameBoard board = BoardInputTests.StartQuickGame(GameStyle.Zen);
        BoardInputTests.ClickSide(GameDisplay.Instance.btnAdmitDefeatArray[0]);
        ProgramDriver.ClickButton(ConfirmPopup.Instance, "OK");
        Assert.True(ProgramDriver.RunUntil(() => board.IsGameOver && GameOverPopup.Instance.IsVisible, 300), "the game did not end");
    }

    /// <summary>When the other player goes away mid-game, each side ends network play and gets back to the title.</summary>
    [Fact]
    public void ALostConnectionEndsNetworkPlayOnBothSides()
    {
        Peer peer = HostAndLetPeerJoin();
        StartSharedBoard(peer);
        peer.Dispose();
        Assert.True(ProgramDriver.RunUntil(() => !NetworkServerWrapper.Instance.IsServerRunning, 600), "host kept running");
        BackToTheTitleAndPlay();

        ToMultiplayerMenu();
        using (Peer host = Peer.Host(Port))
        {
            DirectConnect(host);
            AcceptQuickGameFrom(host);
            host.Connection.Disconnect("bye", 0f);
            // The client gives a lost server 10 seconds (wall clock) before it ends the connection.
            Assert.True(ProgramDriver.RunUntil(() => { System.Threading.Thread.Sleep(20); return !NetworkClientWrapper.Instance.IsClientRunning; }, 750), "client kept running");
            BackToTheTitleAndPlay();
        }
    }

    /// <summary>In a quick game the host started, the client's Esc opens the quick game menu and the network status line, which leaves.</summary>
    [Fact]
    public void TheClientsEscInAHostsQuickGameOpensItsMenuAndTheStatusLineLeaves()
    {
        ToMultiplayerMenu();
        using (Peer host = Peer.Host(Port))
        {
            DirectConnect(host);
            AcceptQuickGameFrom(host);
            HostLoop.Key("Escape");
            Assert.True(ProgramDriver.RunUntil(() => QuickGameMenu.Instance.IsVisible, 10), "no quick game menu");
            Assert.Equal(((int)RunStatus.Paused).ToString(), host.Expect(NetworkMessageType.S_ReportRunStatusChange));
            Assert.True(ProgramDriver.RunUntil(() => GameDisplay.Instance.btnMultiplayer.IsVisible, 10), "no network status line");
            Assert.Equal(NetworkHandling.Instance.GetNetworkStatusMessage(), GameDisplay.Instance.btnMultiplayer.GetText());
            ProgramDriver.Click(GameDisplay.Instance.btnMultiplayer);
            ProgramDriver.ClickButton(ConfirmPopup.Instance, "OK");
            Assert.False(NetworkClientWrapper.Instance.IsClientRunning);
            BackToTheTitleAndPlay();
        }
    }

    /// <summary>
    /// Internet games: in trial mode the multiplayer menu refuses them, as the code says. The program's web-service
    /// client reaches the matchmaking stand-in on this machine and gets the advertisements it holds, filtered and paged.
    /// </summary>
    [Fact]
    public void InternetGamesAreRefusedInTrialAndTheServiceListsAdvertisedHosts()
    {
        ToMultiplayerMenu();
        ProgramDriver.ClickButton(MultiplayerMenu.Instance, "MultiplayerMenuFindInternet");
        Assert.False(InternetGamePreferencesMenu.Instance.IsVisible);

        using (MatchmakingService service = new MatchmakingService())
        {
            service.Start(MatchmakingService.DefaultPort);
            foreach (string ad in new[] { "Alpha|1", "Beta|2" })
                Post("ServiceName=BionicPostHostAdvertisement&IPAddress=127.0.0.1&VersionNumber=1&CurrentConnectedPlayers=" + ad.Split('|')[1]
                    + "&MaxConnectedPlayers=2&ServerName=" + ad.Split('|')[0] + "&PortNumber=" + (Port + ad.Length) + "&GameVersion=" + Game._GameVersion);
            string answer = null;
            var form = new List<Pair<string, string>> { Pair<string, string>.Create("StartingPage", "0"), Pair<string, string>.Create("ExcludeRecordsWithNoRoom", "1"),
                Pair<string, string>.Create("ExcludeRecordsWithDifferentVersion", "1"), Pair<string, string>.Create("ExcludeServerNamesNotContaining", ""),
                Pair<string, string>.Create("SortOption", "ServerName"), Pair<string, string>.Create("SortUsingDescending", "0") };
            ZenmevelWebServices.Instance.InvokeWebService("BionicGetRecentHostAdvertisements", form, text => answer = text);
            Assert.True(ProgramDriver.RunUntil(() => answer != null, 600), "no answer");
            string[] f = answer.Trim().Split('\n').Single().Split('|');
            Assert.Equal("127.0.0.1", new IPAddress((long)(uint)Convert.ToInt32(f[0])).ToString());
            Assert.Equal("Alpha", f[6]);
        }
    }

    private static void Post(string form)
    {
        using (var http = new System.Net.Http.HttpClient())
            Assert.Equal("OK", http.PostAsync("http://127.0.0.1:" + MatchmakingService.DefaultPort + "/MainTarget.aspx",
                new System.Net.Http.StringContent(form, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result);
    }
}
