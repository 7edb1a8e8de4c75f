/*
 * Routes multiplayer messages. The server half decodes each message by type to handle logins,
 * ability-use requests, chat and pause relays; the client half parses "type|payload" text,
 * decompresses the payload and updates local state, windows and connection status. A successful
 * login ends with the host sending a gzip-compressed world snapshot headed by the joiner's account
 * ID, slot and a same-world flag, which the client clears its world for and rebuilds from.
 * Outgoing chat goes through SendIngameChat, where the host runs "cmd:" admin commands or shows
 * and rebroadcasts the line, and a client forwards it. A step counter paces multi-stage work
 * against GUI redraws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public partial class Game {

    #region Network - Server side
    /// <summary>
    /// Server entry point for one message from a connection; ConnectionIndex -1 is the host's own
    /// process. Every case runs inside one try, so any exception is written to
    /// ServerReceivingData.txt instead of escaping, and an unknown type is logged to the same file.
    /// </summary>
    public void ServerReceivingData(int ConnectionIndex, NetworkMessageType Type, string Message) { //server author
        //first, make sure that if this is a normal player, that we mark them as still responsive on the server side
        PlayerAccount playerAccount = World.Instance.GetPlayerAccountByConnectionIndex(ConnectionIndex);
        if (playerAccount != null)
            playerAccount.ServerOnly_NoteJustReceivedMessageFromThisAccount();
        
        try {
            switch (Type) {
                // Login handshake. The payload holds the profile name, the client's game version
                // as an int and a developer flag, read in the same order the client's
                // C_ReceiveRequestForCustomerID case writes them.
                case NetworkMessageType.S_ReceiveCustomerID: {
                    // A login that arrives before the world is loaded is dropped with no reply to
                    // the client.
                    if (!World.Instance.GetIsLoaded()) return;
                    bool isDeveloperMode = false;
                    string Username;
                    
                    ZenmevelDeserializationBuffer Buffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer();
                    try {
                        Buffer.ClearAndSwitchTo(Message);
                        Username = Buffer.ReadString();
                        GameVersion gameVersion = (GameVersion)Buffer.ReadInt32();
                        isDeveloperMode = Buffer.ReadBool();
                        if (gameVersion != Game._GameVersion) {
                            // The refusal text is "reported,host": the version the client sent,
                            // then the host's version string; the client's mismatch case splits it
                            // on the comma and fills its two format slots in that order.
                            NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_NotifyOfRefusedLoginDueToVersionMismatch, Configuration.GetStringForGameVersion(gameVersion) + "," + Game.GameVersionString, ConnectionIndex);
                            return;
                        }
                        // This check runs before the account lookup, so a name equal to the host's
                        // profile is refused even when a stored account has that name.
                        if (Username == Game.Instance.CurrentLocalPlayerProfile.ProfileName) {
                            NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_NotifyOfRefusedLoginDueToSameProfileNameAsHost, string.Empty, ConnectionIndex);
                            return;
                        }
                    } finally {
                        ZenmevelDeserializationBuffer.ReleaseTemporaryBuffer();
                    }
                    // Accounts are matched by username alone, so a match means this name has
                    // played here before.
                    PlayerAccount existingPlayerAccount = World.Instance.FindPlayerAccountByCustomerIDAndUsername(Username);
                    
                    if (existingPlayerAccount != null) {
                        // If the name is already connected on another connection, that older
                        // session is kicked and this connection takes over the account.
                        if (existingPlayerAccount.DoNotReferenceOnClient_IsConnected) {
                            //Kick them
                            existingPlayerAccount.KickPlayer(true);
                        }
                        //Now update their connection info
                        existingPlayerAccount.CurrentConnectionIndex = ConnectionIndex;
                        existingPlayerAccount.ServerOnly_NoteJustReceivedMessageFromThisAccount();
                    }
                    // The room check applies only when this login adds a connected player: a
                    // brand-new account, or an existing one not marked connected at this point.
                    // The count includes the host's own account, so with LastMaxConnectedPlayers 4
                    // and the host plus three connected clients the count is 4 and the next joiner
                    // is refused.
                    if (existingPlayerAccount == null || !existingPlayerAccount.DoNotReferenceOnClient_IsConnected) { //if its null, its about to become a new, connected player, so we need to check here
                        if (World.Instance.AllPlayerAccounts.Count(p => p.DoNotReferenceOnClient_IsConnected || p == Game.Instance.LocalPlayerAccount) >= Game.Instance.GameSettings.LastMaxConnectedPlayers) {
                            NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_NotifyOfRefusedLoginDueToLackOfRoom, string.Empty, ConnectionIndex);
                            return;
                        }
                    }
                    // A new account is announced to every other account; the newcomer itself gets
                    // its account through the world snapshot, where the client looks it up by
                    // primary ID.
                    if (existingPlayerAccount == null) {
                        existingPlayerAccount = PlayerAccount.CreateBrandNew(Username);
                        existingPlayerAccount.CurrentConnectionIndex = ConnectionIndex;

                        //Now tell all users that this user has joined
                        ZenmevelSerializationBuffer newPlayerAccountBuffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer();
                        try {
                            existingPlayerAccount.SerializeTo(newPlayerAccountBuffer, true);
                            for (int i = 0; i < World.Instance.AllPlayerAccounts.Count; i++) {
                                PlayerAccount a = World.Instance.AllPlayerAccounts[i];
                                if (a == existingPlayerAccount) continue; //don't send the info to the newly formed account
                                a.ServerOnlySendMessageToThisAccount(NetworkMessageType.C_NotifyOfNewPlayerAccount, newPlayerAccountBuffer);
                            }
                        } finally {
                            ZenmevelSerializationBuffer.ReleaseTemporaryBuffer();
                        }
                    }
                    if (existingPlayerAccount != null) {
                        existingPlayerAccount.SetIsConnected(true);
                        // The slot is recomputed on every login as the first of slots 0 to 7 that
                        // has no account or only a disconnected one. Example: slots 0 and 1 held
                        // by connected players and slot 2 by a disconnected one gives slot 2.
                        existingPlayerAccount.SlotOnServer = -1;
                        for (int i = 0; i < 8; i++) {
                            PlayerAccount a = World.Instance.GetPlayerAccountBySlotOnServer(i);
                            
                            if (a == null || !a.DoNotReferenceOnClient_IsConnected) {
                                //this is an open slot
                                existingPlayerAccount.SlotOnServer = i;
                                break;
                            }
                        }
                        // With no free slot the account is set back to disconnected and an
                        // assertion failure is reported; no refusal message is sent to the client
                        // here.
                        if (existingPlayerAccount.SlotOnServer == -1) {
                            //server full
                            existingPlayerAccount.SetIsConnected(false);
                            ZenmevelDebugging.ProcessAssertionFailure("ServerReceivingData:S_SendCredentials: no available player slots!");
                        } else {
                            // On success the join is announced in chat through the host's own chat
                            // path, then the snapshot is sent carrying this account's ID and slot
                            // so the client can bind to it.
                            Game.Instance.ComposeAndSendIngameChat( String.Format(Language.Current.GetValue("PlayerConnected"), existingPlayerAccount.GetNameForShowingToOtherPlayers()) );
                            //send them all the state information as they came in
                            SendWorldDataForFirstTime(existingPlayerAccount);
                        }
                    }
                } break;
                // Ability request. The use is counted before the null checks, so a message that
                // decodes to nothing still raises NumberAbilityUsesInMultiplayer.
                case NetworkMessageType.S_RequestAbilityUse: {
                    QueuedAbilityUse abilityUse;
                    ZenmevelDeserializationBuffer Buffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer();
                    try {
                        Buffer.ClearAndSwitchTo(Message);
                        abilityUse = QueuedAbilityUse.DeserializeFrom(Buffer);
                    } finally {
                        ZenmevelDeserializationBuffer.ReleaseTemporaryBuffer();
                    }
                    ++NumberAbilityUsesInMultiplayer;
                    if (abilityUse == null || abilityUse.AbilityTypeData == null) return;
                    // A request from the host skips the queue here and is fed straight into the
                    // client handler as an ability notification, using the same raw message; a
                    // remote request is tagged with its connection index and queued for
                    // processing.
                    if (ConnectionIndex == -1) { //this came from the local pc
                        Game.Instance.ClientReceivingData(NetworkMessageType.C_NotifyOfAbilityUse, Message);
                    } else {
                        abilityUse.CameFromMultiplayerClientConnectionIndex = ConnectionIndex;
                        Game.Instance.QueueAbilityUse(abilityUse);
                    }
                } break;
                // Chat from a remote connection needs a known account; the host's own chat on
                // index -1 is accepted without one.
                case NetworkMessageType.S_ChatMessage: {
                    if (ConnectionIndex != -1 && playerAccount == null) return;
                    int senderPlayerAccountID;
                    string chatText;
                    ZenmevelDeserializationBuffer inputBuffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer();
                    try {
                        inputBuffer.ClearAndSwitchTo(Message);
                        senderPlayerAccountID = inputBuffer.ReadInt32();
                        chatText = inputBuffer.ReadString();
                    } finally {
                        ZenmevelDeserializationBuffer.ReleaseTemporaryBuffer();
                    }
                    //a remote connection always speaks as the account bound to that connection
                    if (ConnectionIndex != -1)
                        senderPlayerAccountID = playerAccount.PlayerPrimaryKeyID;
                    // The message is rebuilt with the possibly replaced ID and run through the
                    // host chat path, so a remote player's "cmd:" text is checked as an admin
                    // command against that player's own account.
                    ZenmevelSerializationBuffer buffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer();
                    try {
                        buffer.AddItem(senderPlayerAccountID);
                        buffer.AddItem(chatText);
                        SendIngameChat(buffer);
                    } finally {
                        ZenmevelSerializationBuffer.ReleaseTemporaryBuffer();
                    }
                } break;
                case NetworkMessageType.S_ReportPause: {
                    // The pause payload is relayed unchanged to all connections; the client case
                    // treats "1" as pausing and any other text as resuming.
                    NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_ReportPause, Message);
                } break;
                case NetworkMessageType.S_Heartbeat: { //no purpose really other than what is mentioned above
                } break;
                default: {
                    Configuration.WriteToErrorFile("ServerReceivingData.txt", "Unknown server message type", Type.ToString() + "|" + Message);
                } break;
            }
        } catch (Exception exc) {
            Configuration.WriteToErrorFile("ServerReceivingData.txt", "Server Receiving Data", exc.ToString());
        }
    }

    /// <summary>
    /// Pushes a fresh snapshot to each connected remote account, skipping the host's own account.
    /// The snapshot is built at most once, on the first qualifying account, with ID and slot -1 and
    /// the same-world flag set, so clients keep their current account and slot and skip the
    /// world-start steps; with no remote player connected nothing is built.
    /// </summary>
    public void SendWorldDataToAllConnectedPlayers() {
        if (Game.Instance.ProcessMode == ProcessMode.MultiplayerClient) return;

        string CompressedWorldData = string.Empty;
        //only  execute this for other connected players
        for (int i = 0; i < World.Instance.AllPlayerAccounts.Count; i++) {
            PlayerAccount a = World.Instance.AllPlayerAccounts[i];
            if (a == Game.Instance.LocalPlayerAccount) continue;
            if (!a.DoNotReferenceOnClient_IsConnected) continue;
            
            if (CompressedWorldData == string.Empty)
                CompressedWorldData = CalculateWorldDataString(-1, -1, true);

            SendWorldDataInner(CompressedWorldData, a);
        }
    }
    
    /// <summary>
    /// Snapshot for one joining account, carrying its ID and slot and a false same-world flag so
    /// the client runs its world-start steps.
    /// </summary>
    public void SendWorldDataForFirstTime(PlayerAccount playerAccount) {
        if (Game.Instance.ProcessMode == ProcessMode.MultiplayerClient) return;
        
        string CompressedWorldData = CalculateWorldDataString(playerAccount.PlayerPrimaryKeyID, playerAccount.SlotOnServer, false);
        SendWorldDataInner(CompressedWorldData, playerAccount);
    }

    /// <summary>
    /// Wraps the compressed snapshot as a single string item and sends it; if the host has logged
    /// an unhandled exception, an empty fatal-error notice follows, which sets
    /// HasLoggedServerUnhandledException on the client. Does nothing on a client.
    /// </summary>
    void SendWorldDataInner(string compressedWorldData, PlayerAccount playerAccount) {
        if (Game.Instance.ProcessMode == ProcessMode.MultiplayerClient) return;
        
        ZenmevelSerializationBuffer buffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer();
        try {
            buffer.AddItem(compressedWorldData);

            playerAccount.ServerOnlySendMessageToThisAccount(NetworkMessageType.C_SendWorldData, buffer);
            if (Game.Instance.HasLoggedUnhandledException) {
                ZenmevelSerializationBuffer errorBuffer = new ZenmevelSerializationBuffer(); //eh, i'm not afraid of making some garbage here
                playerAccount.ServerOnlySendMessageToThisAccount(NetworkMessageType.C_NotifyOfServerHadFatalError, errorBuffer);
            }
        } finally {
            ZenmevelSerializationBuffer.ReleaseTemporaryBuffer();
        }
    }

    /// <summary>
    /// Builds the snapshot: a header of account ID, slot and same-world flag, then the world
    /// metadata, all gzip-compressed into one string. The field order must match the reads in the
    /// client's C_SendWorldData case. Returns an empty string on a client.
    /// </summary>
    public string CalculateWorldDataString(int PlayerPrimaryKeyID, int SlotOnServer, bool WasRunningSameWorld) {
        if (Game.Instance.ProcessMode == ProcessMode.MultiplayerClient) return string.Empty;

        string CompressedWorldData;
        ZenmevelSerializationBuffer buffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer();
        try {
            buffer.AddItem(PlayerPrimaryKeyID);
            buffer.AddItem(SlotOnServer);
            buffer.AddItem(WasRunningSameWorld);
            World.Instance.SerializeWorldMetadataTo(buffer, true);
            CompressedWorldData = Compressor.CompressStringGZip(buffer.ToString(), false);
        } finally {
            ZenmevelSerializationBuffer.ReleaseTemporaryBuffer();
        }

        return CompressedWorldData;
    }
    #endregion

    #region Network - Client side
    /// <summary>
    /// Parses a raw client message of the form digits|payload; for example "12|abc" gives type 12
    /// and payload "abc". Only the first bar splits, so later bars stay in the payload. Input with
    /// no bar, a non-digit before the bar, or a type above 255 is dropped silently.
    /// </summary>
    public void ClientReceivingEncodedData(string EncodedMessage) {
        
        if (EncodedMessage == string.Empty || EncodedMessage.IndexOf("|") < 0) return;
        
        string n_text = EncodedMessage.Substring(0, EncodedMessage.IndexOf("|"));
        string message = EncodedMessage.Substring(EncodedMessage.IndexOf("|") + 1);
        NetworkMessageType Type = NetworkMessageType.None;
        
        for (int i = 0; i < n_text.Length; i++) { // don't feel like changing this string to an int
            if (!Char.IsDigit(n_text[i])) return;
        }
        
        int a = Convert.ToInt32(n_text);
        // The 255 limit keeps the value inside the byte cast used to form the enum.
        if (a > 255) return;
        Type = (NetworkMessageType)((byte)a);
        
        ClientReceivingData(Type, message);

    }
    
    /// <summary>
    /// Client dispatcher. Any non-empty payload is gzip-decompressed before the switch, so each
    /// case below reads plain text or buffer data. Exceptions are logged to ClientReceivingData.txt
    /// with the type, the payload and the exception.
    /// </summary>
    public void ClientReceivingData(NetworkMessageType Type, string Message) {
        
        if (Message != string.Empty) Message = Compressor.DecompressStringGZip(Message, true);
        try {
            switch (Type) {
                // Server's login prompt. Switches this process to client mode, clears the
                // disconnected flag and replies with profile name, game version and developer
                // flag, in the order the server's S_ReceiveCustomerID case reads them.
                case NetworkMessageType.C_ReceiveRequestForCustomerID: {
                    Game.Instance.SetProcessMode(ProcessMode.MultiplayerClient);
                    Game.Instance.DisconnectedFromServer = false;
                    string message;
                    ZenmevelSerializationBuffer Buffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer();
                    try {
                        Buffer.AddItem(Game.Instance.CurrentLocalPlayerProfile.ProfileName);
                        Buffer.AddItem((int)Game._GameVersion);
                        Buffer.AddItem(IsDeveloperMode);
                        message = Buffer.ToString();
                    } finally {
                        ZenmevelSerializationBuffer.ReleaseTemporaryBuffer();
                    }
                    NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_ReceiveCustomerID, message);
                } break;
                // Each refusal shows localized text in red, sets the connection window status,
                // returns to host/single-player mode, marks the session disconnected and shuts the
                // client down; this one also inserts the payload into the text.
                case NetworkMessageType.C_NotifyOfRefusedLoginDueToPlayerAccountAlreadyInUse: {
                    string AlertMessage = String.Format(Language.Current.GetValue("MessageToShowFor_" + NetworkMessageType.C_NotifyOfRefusedLoginDueToPlayerAccountAlreadyInUse), Message);
                    ZenmevelGUIManager.Instance.AddLocalMessage(AlertMessage, ColorMath.LightRed);
                    ConnectionStatusWindow.Instance.SetStatus(AlertMessage);
                    Game.Instance.SetProcessMode(ProcessMode.SinglePlayerOrMultiplayerHost);
                    DisconnectedFromServer = true;
                    NetworkClientWrapper.Instance.ShutDown(false);
                } break;
                case NetworkMessageType.C_NotifyOfRefusedLoginDueToVersionMismatch: {
                    // Missing fields fall back to "?.???" so the format call always gets two
                    // arguments; an empty payload yields one empty field and the fallback for the
                    // second.
                    string[] all_info = Message.Split(new Char[]{ ',' });
                    string serverVersion = "?.???";
                    if (all_info.Length > 0) serverVersion = all_info[0];
                    string clientVersion = "?.???";
                    if (all_info.Length > 1) clientVersion = all_info[1];
                    string AlertMessage = String.Format(Language.Current.GetValue("MessageToShowFor_" + NetworkMessageType.C_NotifyOfRefusedLoginDueToVersionMismatch), serverVersion, clientVersion);
                    ZenmevelGUIManager.Instance.AddLocalMessage(AlertMessage, ColorMath.LightRed);
                    ConnectionStatusWindow.Instance.SetStatus(AlertMessage);
                    Game.Instance.SetProcessMode(ProcessMode.SinglePlayerOrMultiplayerHost);
                    DisconnectedFromServer = true;
                    NetworkClientWrapper.Instance.ShutDown(false);
                } break;
                // These refusals carry no payload and share one handler; the text is looked up as
                // MessageToShowFor_ plus the enum name, so each listed type uses its own key.
                case NetworkMessageType.C_NotifyOfRefusedLoginDueToLackOfRoom:
                case NetworkMessageType.C_NotifyOfRefusedLoginDueToBan:
                case NetworkMessageType.C_NotifyOfRefusedLoginDueToTrialPlayer:
                case NetworkMessageType.C_NotifyOfRefusedLoginDueToSameProfileNameAsHost:
                {
                    string AlertMessage = Language.Current.GetValue("MessageToShowFor_" + Type.ToString());
                    ZenmevelGUIManager.Instance.AddLocalMessage(AlertMessage, ColorMath.LightRed);
                    ConnectionStatusWindow.Instance.SetStatus(AlertMessage);
                    Game.Instance.SetProcessMode(ProcessMode.SinglePlayerOrMultiplayerHost);
                    DisconnectedFromServer = true;
                    NetworkClientWrapper.Instance.ShutDown(false);
                } break;
                case NetworkMessageType.C_NotifyOfAdminKick:
                case NetworkMessageType.C_NotifyOfAdminKickDueToSomeoneElseConnectingWithSameName: 
                {
                    // Kicks leave the game entirely: the disconnected flag is set, the return to
                    // the main menu tears down state and shuts both network wrappers down, and the
                    // alert is added after that transition.
                    DisconnectedFromServer = true;
                    QuitGameAndTransitionToMainMenu();
                    string AlertMessage = Language.Current.GetValue("MessageToShowFor_" + Type.ToString());
                    ZenmevelGUIManager.Instance.AddLocalMessage(AlertMessage, ColorMath.LightRed);
                } break;
                // World snapshot. The payload is a buffer holding one string that is itself
                // gzip-compressed, so it is decompressed a second time before the header and
                // metadata are read.
                case NetworkMessageType.C_SendWorldData: {
                    
                    ZenmevelDeserializationBuffer initialBuffer = ZenmevelDeserializationBuffer.Create(Message);
                    string CompressedWorldData = initialBuffer.ReadString();
                    ZenmevelDeserializationBuffer secondBuffer = ZenmevelDeserializationBuffer.Create(Compressor.DecompressStringGZip(CompressedWorldData, false));

                    int PlayerPrimaryKeyID = secondBuffer.ReadInt32();
                    int SlotOnServer = secondBuffer.ReadInt32();
                    bool WasRunningSameWorld = secondBuffer.ReadBool();

                    // A negative ID or slot, as sent by SendWorldDataToAllConnectedPlayers, means
                    // keep the local account's current values; they are copied into locals here,
                    // before ClearAllState wipes the world.
                    if (PlayerPrimaryKeyID < 0 && Game.Instance.LocalPlayerAccount != null)
                        PlayerPrimaryKeyID = Game.Instance.LocalPlayerAccount.PlayerPrimaryKeyID;
                    if (SlotOnServer < 0 && Game.Instance.LocalPlayerAccount != null)
                        SlotOnServer = Game.Instance.LocalPlayerAccount.SlotOnServer;
                    
                    World.Instance.ClearAllState();
                    // After clearing, a full collection runs only when the managed heap estimate
                    // is above the fixed threshold.
                    if (System.GC.GetTotalMemory(false) > 576716800L) System.GC.Collect();
                    
                    World.Instance.DeserializeWorldMetadataFrom(secondBuffer, true);

                    if (Game.Instance.RunStatus != RunStatus.Running) Game.Instance.SetRunStatus(RunStatus.Running);
                    
                    // The local account is set to the deserialized account with the received
                    // primary ID, and the received slot is written onto it.
                    if (PlayerPrimaryKeyID >= 0)
                        SetLocalPlayerAccount(World.Instance.GetPlayerAccountByPrimaryID(PlayerPrimaryKeyID));
                    if (SlotOnServer >= 0)
                        Game.Instance.LocalPlayerAccount.SlotOnServer = SlotOnServer;

                    //this sets up things that can only be set up once all the deserialization has been done
                    World.Instance.PerformPostWorldDeserializationDataPatchup();

                    // Cross-chunk effects queued under the previous world state are dropped.
                    if (Game.Instance.QueuedCrossChunkEffects.Count > 0)
                        Game.Instance.QueuedCrossChunkEffects.Clear();

                    // Only a first-time snapshot starts the world locally: pending ability uses
                    // are cancelled before the exit effect is queued, so the effect is not
                    // cancelled with them; then the world start runs, drawing waits for assets and
                    // all windows close. Periodic refreshes skip these steps.
                    if (!WasRunningSameWorld) {
                        QueuedAbilityUse abilityUse = QueuedAbilityUse.Create(AbilityType.PlayExitCrossChunkEffectFromMainMenu);
                        Game.Instance.CancelAllQueuedAbilityUses();
                        Game.Instance.QueueAbilityUse(abilityUse);

                        World.Instance.HandleLocalWorldStart();
                        Game.Instance.WaitUntilAllAssetsAreLoadedBeforeTryingToDraw = true;
                        ZenmevelGUIManager.Instance.HideAllWindows();
                    }
                } break;
                case NetworkMessageType.C_NotifyOfNewPlayerAccount: {
                    PlayerAccount playerAccount;
                    ZenmevelDeserializationBuffer buffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer();
                    try {
                        buffer.ClearAndSwitchTo(Message);
                        // The account is read with the current world and game versions, which both
                        // sides share because the login refuses mismatched game versions.
                        playerAccount = PlayerAccount.DeserializeFrom(buffer, Configuration.GetCurrentWorldVersion(), true, Configuration.GetCurrentGameVersion());
                    } finally {
                        ZenmevelDeserializationBuffer.ReleaseTemporaryBuffer();
                    }
                    World.Instance.AllPlayerAccounts.Add(playerAccount);
                } break;
                // Ability echo from the host. It is flagged as already processed, counted and
                // queued.
                case NetworkMessageType.C_NotifyOfAbilityUse: {
                    QueuedAbilityUse abilityUse;
                    ZenmevelDeserializationBuffer buffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer();
                    try {
                        buffer.ClearAndSwitchTo(Message);
                        abilityUse = QueuedAbilityUse.DeserializeFrom(buffer);
                    } finally {
                        ZenmevelDeserializationBuffer.ReleaseTemporaryBuffer();
                    }
                    if (abilityUse == null) break;

                    abilityUse.HasAlreadyBeenProcessed = true;
                    
                    ++NumberAbilityUsesInMultiplayer;
                    
                    Game.Instance.QueueAbilityUse(abilityUse);

                    // If this client sent it, each pending entry with the same MessageID is
                    // removed from the waiting list; --i revisits the index so the next element,
                    // which shifts into it, is not skipped. Example: entries with IDs 5, 5, 7 and
                    // MessageID 5 remove both 5s and keep 7.
                    if (Game.Instance.ProcessMode == global::ProcessMode.MultiplayerClient && Game.Instance.LocalPlayerAccount.PlayerPrimaryKeyID == abilityUse.SendingPlayerAccountID) {
                        //this one was from me, and was thus in my queued list
                        for (int i = 0; i < Game.Instance.queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.Count; i++) {
                            QueuedAbilityUse a = Game.Instance.queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse[i];
                            if (a.MessageID == abilityUse.MessageID) {
                                Game.Instance.queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.RemoveAt(i);
                                --i;
                            }
                        }
                    }
                } break;
                case NetworkMessageType.C_ChatMessage: {
                    ZenmevelDeserializationBuffer InputBuffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer();
                    try {
                        InputBuffer.ClearAndSwitchTo(Message);
                        // The payload is sender ID then text, the layout read by
                        // AddIngameChatMessageRaw.
                        AddIngameChatMessageRaw(InputBuffer);
                    } finally {
                        ZenmevelDeserializationBuffer.ReleaseTemporaryBuffer();
                    }
                } break;
                case NetworkMessageType.C_ReportPause: {
                    // "1" only sets IsPausing; any other payload resumes by setting the run status
                    // to Running.
                    if (Message == "1") {
                        this.IsPausing = true;
                    } else {
                        SetRunStatus(RunStatus.Running);
                    }
                } break;
                case NetworkMessageType.C_ReconnectPlayer: {
                    
                    string[] message = Message.Split('|');
                    // Only a non-negative number is echoed back as S_Reconnect; a first field that
                    // is not a number throws here and is logged by the catch.
                    LocalPlayerNumber = Convert.ToInt32(message[0]);//-1 if new
                    
                    if (LocalPlayerNumber >= 0) {
                        NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_Reconnect, LocalPlayerNumber.ToString());
                    }
                } break;
                case NetworkMessageType.C_PingResponse: {
                } break;
                case NetworkMessageType.C_NotifyOfServerHadFatalError: {
                    // Recorded only as a flag; nothing in this case disconnects or stops the game.
                    Game.Instance.HasLoggedServerUnhandledException = true; 
                } break;
                case NetworkMessageType.C_Heartbeat: { //no purpose really other than what is mentioned above
                } break;
                default: {
                    Configuration.WriteToErrorFile("ClientReceivingData.txt", "Unknown client message type", Type.ToString() + "|" + Message);
                } break;
            }
        } catch (Exception exc) {
            Configuration.WriteToErrorFile("ClientReceivingData.txt", "Client Receiving Data:" + Type.ToString(), Message + "\n\n" + exc.ToString());
        }
    }
    #endregion

    /// <summary>
    /// Tears down the current game in order: game state, queued narrative pages and notifications,
    /// the narrative scene, then the GameStart status. A client falls back to host/single-player
    /// mode, the main menu is flagged to redraw, and both client and server wrappers are shut down,
    /// so it serves either role.
    /// </summary>
    public static void QuitGameAndTransitionToMainMenu() {
        Instance.ClearAllTraceOfExistingGame();
        World.Instance.QueuedNarrativePages.Clear(); //get rid of any outstanding notifications or the like
        World.Instance.QueuedNotifications.Clear();
        NarrativeSceneHandler.End();
        Instance.SetRunStatus(RunStatus.GameStart);
        if (Instance.ProcessMode == ProcessMode.MultiplayerClient) {
            Instance.SetProcessMode(ProcessMode.SinglePlayerOrMultiplayerHost);
        }
        //this will make the .Draw call evaluate where we need to be as far as windows
        MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        
        NetworkClientWrapper.Instance.ShutDown(false);
        NetworkServerWrapper.Instance.ShutDown(false);
        
    }

    //This is an actual chat message, either inbound or sent locally
    public void AddIngameChatMessageRaw(ZenmevelDeserializationBuffer InputBuffer) { //chat message
        // Reads sender ID then text, the layout every chat buffer in this code uses.
        int FromPlayerAccountID = InputBuffer.ReadInt32();
        string ChatMessage = InputBuffer.ReadString();
        AddIngameChatMessageRaw(FromPlayerAccountID, ChatMessage);
    }

    /// <summary>
    /// Displays one chat line. Sender -57 is labeled with the localized ServerConsole name, an ID
    /// with no account shows "?", and any other sender shows the name meant for other players.
    /// </summary>
    private void AddIngameChatMessageRaw(int FromPlayerAccountID, string ChatMessage) {
        
        if (renderer == null || RunStatus == RunStatus.GameStart)
            return; //don't do this until we're in-game, mostly to deal with no renderer or during main menu, and then later transitions

        PlayerAccount p = World.Instance.GetPlayerAccountByPrimaryID(FromPlayerAccountID);
        string AccountName;
        if (FromPlayerAccountID == -57)
            AccountName = Language.Current.GetValue("ServerConsole");
        else if (p == null)
            AccountName = "?";
        else
            AccountName = p.GetNameForShowingToOtherPlayers();

        // Line format: gray local time with seconds, green sender name with a colon, then white
        // message text, using color tags in the line string; the line stays up for 30 seconds.
        string DirectString = "[#999999]" + Configuration.ToTimeWithSecondsString(System.DateTime.Now) + " [#26ff26]" + AccountName + ": [#ffffff]" + ChatMessage;
        
        TextLine line = new TextLine(DirectString, BitmapFontType.ZektonWhiteBoldForParagraphs, 14, ColorMath.White);
        line.IsDisplayUntilSet = true;
        line.DisplayUntil = System.DateTime.Now.AddSeconds(30);
        ZenmevelGUIManager.Instance.AddLocalMessage(line);
    }
    
    /// <summary>
    /// Host path: reads back the sender ID and text. Text starting with "cmd:" is an admin command
    /// and is never shown or broadcast; other text is shown locally, then sent to all players.
    /// Client path: forwards the buffer to the server, which runs it through the host path and
    /// rebroadcasts it.
    /// </summary>
    public void SendIngameChat(ZenmevelSerializationBuffer Buffer) {
        //It can be one of multiple different cases:
        //  If we're the host, we do the work ourself
        //  If we're a client, we need to send it to the host to have it do things
        switch (ProcessMode) {
            case ProcessMode.SinglePlayerOrMultiplayerHost: {
                bool wasConsoleCommand = false;
                //See if it is an admin command
                ZenmevelDeserializationBuffer deserializationBuffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer();
                try {
                    deserializationBuffer.ClearAndSwitchTo(Buffer.ToString());
                    int PlayerPrimaryKeyId = deserializationBuffer.ReadInt32();
                    
                    string rawMessage = deserializationBuffer.ReadString();
                    string admin_cmd = "cmd:";
                    if (rawMessage.StartsWith(admin_cmd)) {
                        wasConsoleCommand = true;
                        PlayerAccount a = World.Instance.GetPlayerAccountByPrimaryID(PlayerPrimaryKeyId);
                        // The sender must be a connected account; otherwise this break leaves the
                        // whole ProcessMode switch, the finally still releases the buffer, and the
                        // command is ignored with no reply.
                        if (a == null || !a.DoNotReferenceOnClient_IsConnected) break;
                        
                        string rest = rawMessage.Substring(admin_cmd.Length);
                        // Words are split on single spaces and empty pieces dropped; for example
                        // "cmd: kick_player  12" gives kick_player and 12.
                        string[] parameters = rest.Split(' ');
                        List<string> cleanedParameters = new List<string>();
                        for (int i = 0; i < parameters.Length; i++) {
                            parameters[i] = parameters[i].Trim();
                            if (parameters[i].Length > 0)
                                cleanedParameters.Add(parameters[i]);
                        }
                        if (cleanedParameters.Count > 0) {
                            string command = cleanedParameters[0];
                            AdminCommandType adminCommand = AdminCommandType.None;
                            // Matching is an exact, case-sensitive compare against each enum name
                            // strictly between None and Length; no match leaves None, which no
                            // case handles.
                            for (AdminCommandType AdminCommand = AdminCommandType.None + 1; AdminCommand <= AdminCommandType.Length - 1; AdminCommand++) {
                                if (command.Equals(AdminCommand.ToString())) {
                                    adminCommand = AdminCommand;
                                    break;
                                }
                            }
                            switch (adminCommand) {
                                // kick_player needs a second word that parses as an integer naming
                                // the target's primary ID, a multiplayer world and a connected
                                // target; each failure replies to the sender with its own
                                // localized CmdResponse_ text.
                                case AdminCommandType.kick_player: {
                                    if (cleanedParameters.Count <= 1) {
                                        IfServerThenSendStringAsChatMessageToPlayer(a, Language.Current.GetValue("CmdResponse_" + adminCommand.ToString() + "_Failure_TargetParameterMissing"));
                                    }
                                    else {
                                        int PlayerPrimaryKeyId_Target;
                                        if (!int.TryParse(cleanedParameters[1], out PlayerPrimaryKeyId_Target)) {
                                            IfServerThenSendStringAsChatMessageToPlayer(a, Language.Current.GetValue("CmdResponse_" + adminCommand.ToString() + "_Failure_TargetParameterNotInteger"));
                                        }
                                        else if (adminCommand == AdminCommandType.kick_player && !World.Instance.IsMultiplayer) {
                                            IfServerThenSendStringAsChatMessageToPlayer(a, Language.Current.GetValue("CmdResponse_" + adminCommand.ToString() + "_Failure_ProcessModeIsSinglePlayer"));
                                        }
                                        else {
                                            PlayerAccount target = World.Instance.GetPlayerAccountByPrimaryID(PlayerPrimaryKeyId_Target);
                                            if (target == null) {
                                                IfServerThenSendStringAsChatMessageToPlayer(a, Language.Current.GetValue("CmdResponse_" + adminCommand.ToString() + "_Failure_TargetPlayerAccountDoesNotExist"));
                                            } else {
                                                bool didHaveError = false;
                                                switch (adminCommand) {
                                                    case AdminCommandType.kick_player: {
                                                        if (!target.DoNotReferenceOnClient_IsConnected) {
                                                            IfServerThenSendStringAsChatMessageToPlayer(a, Language.Current.GetValue("CmdResponse_" + adminCommand.ToString() + "_Failure_TargetPlayerAccountIsNotConnected"));
                                                            didHaveError = true;
                                                        } else {
                                                            target.KickPlayer(false);
                                                        }
                                                    } break;
                                                }
                                                // Success is reported only when no failure text was
                                                // sent for the found target.
                                                if (!didHaveError)
                                                    IfServerThenSendStringAsChatMessageToPlayer(a, Language.Current.GetValue("CmdResponse_" + adminCommand.ToString() + "_Success"));
                                            } //end target was found check
                                        }
                                    }
                                } break;
                                // Clears the completed achievement list and all achievements,
                                // replaces the all-time statistics with a new per-installation set
                                // and saves the settings to disk; no reply is sent.
                                case AdminCommandType.reset_all_achievements: {
                                    Game.Instance.GameSettings.CompletedAchievementsSteam.Clear();
                                    StatisticSet.ClearAllAchievements();
                                    Game.Instance.GameSettings.AllTimeStatistics = new StatisticSet(StatisticsSetType.PerInstallation);
                                    Game.Instance.GameSettings.SaveToDisk();
                                } break;
                            } //end switch adminCommand
                        } //end whether parameters were passed in
                    } else {
                        AddIngameChatMessageRaw(PlayerPrimaryKeyId, rawMessage);
                    }
                } finally {
                    ZenmevelDeserializationBuffer.ReleaseTemporaryBuffer();
                }

                // Console commands are never rebroadcast; plain chat goes to every player using
                // the original buffer.
                if (this.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost) {
                    if (!wasConsoleCommand)
                        World.Instance.ServerOnlySendToAllPlayers(NetworkMessageType.C_ChatMessage, Buffer);
                }
            } break;
            case ProcessMode.MultiplayerClient: {
                NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_ChatMessage, Buffer.ToString());
            } break;
        }
    }
    
    /// <summary>
    /// Host-only reply as the server console (sender -57): sent to the one account and also shown
    /// in the host's own chat. It uses a static buffer cleared on each call rather than a pooled
    /// temporary one.
    /// </summary>
    public static void IfServerThenSendStringAsChatMessageToPlayer(PlayerAccount playerAccount, string Message) {
        if (Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost) {
            tempBuffer_IfServerThenSendStringAsChatMessageToPlayer.Clear();
            tempBuffer_IfServerThenSendStringAsChatMessageToPlayer.AddItem(-57);
            tempBuffer_IfServerThenSendStringAsChatMessageToPlayer.AddItem(Message);
            playerAccount.ServerOnlySendMessageToThisAccount(NetworkMessageType.C_ChatMessage, tempBuffer_IfServerThenSendStringAsChatMessageToPlayer);
            Instance.AddIngameChatMessageRaw(-57, Message); //SERVER_CONSOLE
        }
    }

    /// <summary>
    /// Builds a chat buffer from typed text, ignoring null or empty input. In game the sender is
    /// the local account's ID; on the GameStart screen it is -57, shown as the server console.
    /// Example: typing "hi" in game as account 3 sends the items 3 and "hi".
    /// </summary>
    public void ComposeAndSendIngameChat(string InputText) {
        if (InputText != null && InputText != string.Empty) {
            ZenmevelSerializationBuffer buffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer();
            try {
                if (Game.Instance.RunStatus != RunStatus.GameStart)
                    buffer.AddItem(Game.Instance.LocalPlayerAccount.PlayerPrimaryKeyID);
                else
                    buffer.AddItem(-57); //SERVER_CONSOLE
                buffer.AddItem(InputText);
                SendIngameChat(buffer);
            } finally {
                ZenmevelSerializationBuffer.ReleaseTemporaryBuffer();
            }
        }
    }

    #region Multistage Processes
    /// <summary>
    /// Starts a process at step 0; a start while another process runs only plays a buzz. Resetting
    /// the GUI markers to None and -1 makes ContinueMultiStageProcess wait until
    /// SetLastGUIMultiStageProcess records this process and step.
    /// </summary>
    public void StartMultiStageProcess(MultiStageProcessType Process) {
        if (CurrentMultiStageProcess != MultiStageProcessType.None) {
            Game.Instance.PlaySound("Buzz", SoundType.Interface);
            return; //if we're actively doing a thing, then don't overlap it
        }
        this.CurrentMultiStageProcess = Process;
        this.CurrentMultiStageProcessStep = 0;
        LastGUIMultiStageProcess = MultiStageProcessType.None; //makes sure the screens get cleaned up if needed
        LastGUIMultiStageProcessStep = -1;
    }
    
    /// <summary>
    /// Returns to the idle state, so the next StartMultiStageProcess is accepted.
    /// </summary>
    public void StopMultiStageProcess() {
        CurrentMultiStageProcess = MultiStageProcessType.None;
        CurrentMultiStageProcessStep = -1;
    }

    /// <summary>
    /// Advances at most one step per GUI record: it runs only when the recorded process and step
    /// match the current ones, performs that step, and increments the step unless the step ended
    /// the process. Example: GameInit at step 2 with the GUI at GameInit, 2 runs
    /// ContinueInitializeGame, moves to step 3 and waits again. A false result stops the process;
    /// an unknown process type throws.
    /// </summary>
    public void ContinueMultiStageProcess() {
        if (LastGUIMultiStageProcess != CurrentMultiStageProcess || LastGUIMultiStageProcessStep != CurrentMultiStageProcessStep)
            return; //only continue to process if the GUI has finished redrawing with our last data

        switch (CurrentMultiStageProcess) {
            case MultiStageProcessType.GameInit:
                if (!ContinueInitializeGame()) {
                    this.StopMultiStageProcess();
                }
                break;
            default:
                throw new Exception(CurrentMultiStageProcess + " not defined!");
        }
        
        if (CurrentMultiStageProcess != MultiStageProcessType.None)
            CurrentMultiStageProcessStep++; //move up by one
        // Generation-0 collection when the heap estimate passes the same threshold used after
        // loading a world snapshot.
        if (System.GC.GetTotalMemory(false) > 576716800L) System.GC.Collect(0);
    }
    
    /// <summary>
    /// Records the current process and step as drawn; ContinueMultiStageProcess proceeds only once
    /// this record matches.
    /// </summary>
    public void SetLastGUIMultiStageProcess() {
        LastGUIMultiStageProcess = CurrentMultiStageProcess;
        LastGUIMultiStageProcessStep = CurrentMultiStageProcessStep;
    }
    #endregion

    #region Game Init
    /// <summary>
    /// HasStartedInit is set even when the start is refused because another process is running.
    /// </summary>
    public void InitializeGame() {
        StartMultiStageProcess(MultiStageProcessType.GameInit);
        HasStartedInit = true;
    }
    #endregion
    
    #region Utilities
    /// <summary>
    /// Collects, then allocates MegabytesToAllocate times 1024 arrays of 1024 bytes each (64 gives
    /// 65,536 arrays, about 64 MB plus overhead), drops the references and collects again, growing
    /// the heap by roughly that amount before releasing the data.
    /// </summary>
    public void StretchTheGC(int MegabytesToAllocate) {
        System.GC.Collect();
        //Now allocate a ton and clock the heap size up:
        object[] stretcher = new object[1024 * MegabytesToAllocate];
        for (int i = 0; i < stretcher.Length; i++) {
            stretcher[i] = new byte[1024];
        }
        //then let them fall out of scope to clear them:
        stretcher = null;
        //and collect:
        System.GC.Collect();
        
    }
    #endregion
}
