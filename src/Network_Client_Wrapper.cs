/*
 * Runs the client side of a Lidgren session: LAN discovery, connecting to a host by address or
 * name, and the per-tick CheckClient pump that reads incoming messages. Data messages are a type
 * byte and a string; the text is gzip-decompressed and passed to NetworkHandling. While
 * workingExpectedMessageLength is set, pieces are concatenated first and delivered as one message,
 * with progress shown locally and reported to the server. ShutDown, KillConnection and a 10-second
 * disconnect watchdog reset the running state, and ConnectClient replaces the NetClient on each
 * connect.
 */
using UnityEngine;
using System;
using Lidgren.Network;
using System.Net;


public sealed class NetworkClientWrapper
{
    public NetConfiguration config;
    public NetClient client;
    public NetBuffer buffer;

    /// <summary>
    /// Reassembly buffer: compressed pieces of one large message are appended here until their
    /// total length reaches workingExpectedMessageLength.
    /// </summary>
    public string workingMessageData = string.Empty;

    public NetworkMessageType workingMessageType;

    /// <summary>
    /// Expected total length of a multi-piece message; while it is above 0, every Data message is
    /// treated as a piece. The label text, when not empty, enables the progress display in
    /// CheckClient.
    /// </summary>
    public int workingExpectedMessageLength = 0;
    public string workingExpectedMessageLabelText = string.Empty;

    /// <summary>
    /// Address and port of the last connect attempt, kept for TryReconnect and the statistics
    /// string. LastPort is -1 until the first connect.
    /// </summary>
    private string lastServer = string.Empty;
    public int LastPort = -1;

    private bool isClientRunning;

    /// <summary>
    /// Elapsed milliseconds at the last 200 ms step of the discovery blink pace.
    /// </summary>
    private int lastColorTotalMilliseconds = 0;
    public bool IsDiscovering;
    public DateTime discoveryStartTime;

    /// <summary>
    /// A server chosen while another step was running; NetworkHandling.DoNetworkHandling connects to it
    /// on its next call and clears it.
    /// </summary>
    public string SchduledToConnectTo = string.Empty;

    /// <summary>
    /// Watchdog state. It is set, with the current time, on the first CheckClient call that finds
    /// the client disconnected and not discovering, and cleared as soon as either condition
    /// changes.
    /// </summary>
    public bool IsDisconnectedAndNotDiscovering = false;
    public DateTime disconnectedAndNotDiscoveringStartTime = DateTime.Now;

    /// <summary>
    /// Builds a client with the same "bionic" identifier as the server wrapper. No port is set
    /// here, because ConnectClient supplies one per connect. The MTU falls back to 1400 bytes when
    /// settings are not loaded yet, as during static initialization.
    /// </summary>
    public NetworkClientWrapper()
    {
        config = new NetConfiguration("bionic");
        config.SendBufferSize = 128000;
        config.MaximumTransmissionUnit = Game.Instance.GameSettings == null ? 1400 : Game.Instance.GameSettings.MaximumTransmissionUnit;

        client = new NetClient( config );
        buffer = client.CreateBuffer();
    }
    public static NetworkClientWrapper Instance = new NetworkClientWrapper();

    /// <summary>
    /// Finds the connection by parsing LastServer as an IP address. A host name, or no previous
    /// connect, makes Parse throw, which shows as "ERROR" after the byte totals.
    /// </summary>
    public string GetPerformanceString()
    {
        try
        {
            if ( client == null )
                return string.Empty;
            string result = client.Statistics.BytesReceived + "Bytes Rec, " + client.Statistics.BytesSent + "Bytes Sent, ";
            try
            {
                result += client.GetStatisticsString( client.GetConnection( new IPEndPoint( IPAddress.Parse( this.LastServer ), this.LastPort ) ) );
            }
            catch
            {
                result += "ERROR";
            }
            return result;
        }
        catch
        {
            return "ERROR";
        }
    }

    public bool IsClientRunning
    {
        get
        {
            return this.isClientRunning;
        }
    }

    public string LastServer
    {
        get
        {
            return this.lastServer;
        }
        set
        {
            this.lastServer = value;
        }
    }

    /// <summary>
    /// Starts a LAN search on the configured port unless one is already running. It clears
    /// previously found servers and records the start time that DiscoveryStatusCheck measures
    /// against.
    /// </summary>
    public void StartServerDiscovery()
    {
        if ( this.IsDiscovering == true )
            return;
        this.IsDiscovering = true;
        FindLANGames.Instance.ClearServers();
        this.discoveryStartTime = DateTime.Now;
        this.client.DiscoverLocalServers(Game.Instance.GameSettings.NetworkPort, 1f, 5f);
    }

    /// <summary>
    /// Called per tick while discovering; after 5 seconds it asks FindLANGames to stop. Otherwise
    /// it steps the blink timer. If the stored value is ahead of the elapsed time, as after a new
    /// search began, it is pulled back; it then moves forward whenever more than 200 ms have
    /// passed.
    /// </summary>
    public void DiscoveryStatusCheck()
    {
        if ( this.IsDiscovering == false )
            return;
        TimeSpan difference = DateTime.Now - discoveryStartTime;
        if ( difference.TotalSeconds > 5f )
        {
            FindLANGames.Instance.StopDiscovery();
        }
        else
        {
            if ( lastColorTotalMilliseconds > difference.TotalMilliseconds )
            {
                lastColorTotalMilliseconds = (int)difference.TotalMilliseconds;
            }

            // FindLANGames blinks its own label while discovering; only the pace is kept here.
            if ( difference.TotalMilliseconds - lastColorTotalMilliseconds > 200 )
            {
                lastColorTotalMilliseconds = (int)difference.TotalMilliseconds;
            }
        }
    }

    /// <summary>
    /// Each discovery response carries the server's endpoint, and only its address is shown. A
    /// response that cannot be read is skipped.
    /// </summary>
    private void OnDiscoveryDataReceived()
    {
        if ( this.IsDiscovering == false )
            return;
        try
        {
            IPEndPoint responseTime = this.buffer.ReadIPEndPoint();
            string address = responseTime.Address.ToString();
            FindLANGames.Instance.ShowFoundServer(address, string.Empty);
        }
        catch
        {
            return;
        }
    }

    /// <summary>
    /// Disconnects and shuts down the current NetClient and clears the running and discovery flags.
    /// It also discards any half-received multi-piece message, so a later message cannot be
    /// appended to stale pieces.
    /// </summary>
    public void ShutDown(bool IsClosingApplication)
    {
        client.Disconnect(string.Empty);
        client.Shutdown(IsClosingApplication ? "Application exiting" : "Exiting Game");
        isClientRunning = false;
        this.IsDiscovering = false;
        this.workingMessageType = NetworkMessageType.None;
        this.workingMessageData = string.Empty;
        this.workingExpectedMessageLength = 0;
        this.workingExpectedMessageLabelText = string.Empty;
    }
    /// <summary>
    /// The form the multiplayer screens call; the second flag changes nothing in the shutdown itself.
    /// </summary>
    public void ShutDown(bool IsClosingApplication, bool IsIntentional)
    {
        this.ShutDown(IsClosingApplication);
    }
    /// <summary>
    /// Does nothing unless the client is running or discovering. It reads every waiting message:
    /// discovery responses add servers, rejections and status changes read their reason string for
    /// the log, and data is a type byte then a string. It then runs the disconnect watchdog. While
    /// a multi-piece message is in progress and the status window will be drawn, it also updates
    /// the window and sends progress to the server.
    /// </summary>
    public void CheckClient()
    {
        if ( this.client == null )
            return;
        if (!this.IsClientRunning && !this.IsDiscovering)
            return;
        // read messages
        NetMessageType msgType;

        while (client.ReadMessage(buffer, out msgType))
        {
            switch (msgType)
            {
                case NetMessageType.DiscoveryResponse:
                    OnDiscoveryDataReceived();
                    break;
                case NetMessageType.ConnectionRejected:
                    ZenmevelDebugging.ZenmevelDebugLog( "Rejected: " + buffer.ReadString(), Verbosity.Displayed );
                    break;
                case NetMessageType.BadMessageReceived:
                case NetMessageType.ConnectionLatencyUpdated: // not needed
                    break;
                case NetMessageType.StatusChanged:
                    ZenmevelDebugging.TellTheDeveloper( "New status: " + client.Status + " (" + buffer.ReadString() + ")" );
                    break;
                case NetMessageType.Data:
                    // server OR client: received some data
                    NetworkMessageType ServerType = (NetworkMessageType)buffer.ReadByte();
                    string ServerData = buffer.ReadString();
                    OnDataReceived( ServerType, ServerData );
                    break;
            }
        }

        if ( client.Status == NetConnectionStatus.Disconnected && !this.IsDiscovering )
        {
            // The client is killed only after more than 10 seconds of being continuously
            // disconnected and not discovering. KillConnection clears isClientRunning, so later
            // calls return early.
            if ( IsDisconnectedAndNotDiscovering )
            {
                if ( ((TimeSpan)(System.DateTime.Now-this.disconnectedAndNotDiscoveringStartTime)).TotalSeconds > 10 )
                {
                    this.IsDisconnectedAndNotDiscovering = false;
                    this.KillConnection( "Disconnected And Not Discovering" );
                }
            }
            else
            {
                this.IsDisconnectedAndNotDiscovering = true;
                this.disconnectedAndNotDiscoveringStartTime = DateTime.Now;
            }
        }
        else
            this.IsDisconnectedAndNotDiscovering = false;
        //== if we are receiving, report some progress!
        if ( this.workingExpectedMessageLength > 0 && ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame && this.workingExpectedMessageLabelText != string.Empty )
        {
            // Progress as a share of the expected length, clamped to 0–100 percent. Example: 2800
            // of 3000 characters gives 0.9333, shown as 93.3% (2,800/3,000), and the server
            // receives the local player number, a comma and 93.3.
            double percentageDouble = (double)this.workingMessageData.Length / (double)this.workingExpectedMessageLength;
            if ( percentageDouble < 0 )
                percentageDouble = 0;
            if ( percentageDouble > 1 )
                percentageDouble = 1;
            percentageDouble *= 100;
            ConnectionStatusWindow.Instance.SetStatus( this.workingExpectedMessageLabelText + "\n" + percentageDouble.ToString("#00.0") + "%  (" + this.workingMessageData.Length.ToString("#,##0") + "/" + this.workingExpectedMessageLength.ToString("#,##0") + ")" );

            this.SendMessageToServer(NetworkMessageType.C_ReceivingProgress, Game.Instance.LocalPlayerNumber + "," + percentageDouble.ToString("#00.0"));
        }
    }
    /// <summary>
    /// Ignored while a client is running. Otherwise the old client is shut down and disposed, and a
    /// new NetClient is built and started from the kept config. Server and port are stored before
    /// resolving. If resolution fails, the client still counts as running but no Connect call is
    /// made, and the watchdog kills it after 10 seconds.
    /// </summary>
    public void ConnectClient(string Server, int Port)
    {
        if ( this.IsClientRunning )
            return;
        try
        {
            this.IsDiscovering = false;

            this.ShutDown(true);
            this.client.Dispose();
            client = new NetClient( this.config );
            buffer = client.CreateBuffer();
            this.client.Start();
            if ( Game.Instance.GameSettings.SimulateLatency )
            {
                this.client.SimulatedMinimumLatency = 0.1f; // 100ms
                this.client.SimulatedLatencyVariance = 0.05f; // +-50ms
                this.client.SimulatedLoss = 0.1f;
                this.client.SimulatedDuplicates = 0.05f;
            }
            lastServer = Server;
            LastPort = Port;
            isClientRunning = true;

            ServerAddressResolutionResult result = this.ResolveServerAddress(Server);
            if (result.SuccessfulResolution)
                client.Connect(new IPEndPoint(result.IPAddress, Port));
        }
        catch ( Exception e )
        {
            ShutDown(false);
            if (e is System.Net.Sockets.SocketException)
            {
                System.Net.Sockets.SocketException se = (System.Net.Sockets.SocketException)e;
                string ErrorMessage = "ConnectClient: Socket Exception: \n Message:" + se.Message + "\n ErrorCode:" + se.ErrorCode + "\n SocketErrorCode:" + se.SocketErrorCode;
                ZenmevelDebugging.TellTheDeveloper(ErrorMessage);

                // A refused connection closes the status window and shows a popup without writing
                // the error file. Other errors are logged to NetworkClientErrors.txt.
                if (se.Message.Contains("No connection could be made"))
                {
                    ConnectionStatusWindow.Instance.Close( true );
                    Game.Instance.ShowModelessPopup( Language.Current.GetValue("ConnectionFailedT"), Language.Current.GetValue("ConnectionFailed1") );
                    return;
                }
            }
            else
            {
                ZenmevelDebugging.TellTheDeveloper("ConnectClient: Non-Socket Exception: \n Message:" + e.Message + "\n StackTrace:\n" + e.StackTrace);
            }

            Configuration.WriteToErrorFile("NetworkClientErrors.txt", "Client Connect Error", e.ToString());
        }
    }

    /// <summary>
    /// Connects on the network port from the settings.
    /// </summary>
    public void ConnectClient(string Server)
    {
        this.ConnectClient(Server, Game.Instance.GameSettings.NetworkPort);
    }

    /// <summary>Try to find an IP address for a given URL or DNS name You can use it to get the IP address, then establish
    /// socket connection</summary>
    /// <param name="serverName">Server url or address</param>
    /// <returns>The resolution result, holding the IP address or null</returns>
    public ServerAddressResolutionResult ResolveServerAddress(string serverName)
    {
        // Spaces, newlines, tabs and carriage returns are stripped anywhere in the name, so a
        // pasted address with stray whitespace still parses as a literal IP without a DNS lookup.
        serverName = serverName.Replace(" ", string.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty).Replace("\r", string.Empty);
        // test for an IP address. If this if not a valid IP address, it will go to DNS lookup
        IPAddress result;
        if (IPAddress.TryParse(serverName, out result))
            return new ServerAddressResolutionResult(result, ServerAddressResolutionResultType.VALID_LITERAL_IP_ADDRESS);

        try
        {
            // Takes the first address DNS returns. An empty list throws and is reported as
            // MALFORMED_SERVER_ADDRESS, and so is any socket error other than HostNotFound.
            IPAddress[] ipAddresses = System.Net.Dns.GetHostAddresses(serverName);
            string ipStr = ipAddresses[0].ToString();
            result = IPAddress.Parse(ipStr);
            return new ServerAddressResolutionResult(result, ServerAddressResolutionResultType.FOUND_IP_ADDRESS_FROM_DNS_LOOKUP);
        }
        catch (System.Net.Sockets.SocketException socke)
        {
            if (socke.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound)
                return new ServerAddressResolutionResult(null, ServerAddressResolutionResultType.HOST_NOT_FOUND);
            else
                return new ServerAddressResolutionResult(null, ServerAddressResolutionResultType.MALFORMED_SERVER_ADDRESS);
        }
        catch (Exception except)
        {
            return new ServerAddressResolutionResult(null, ServerAddressResolutionResultType.MALFORMED_SERVER_ADDRESS);
        }
    }
    /// <summary>
    /// Uses Lidgren's average round trip of the server connection, or the caller's default when
    /// there is no client or no server connection.
    /// </summary>
    public double GetRoundTripTimeToServer(float DefaultRoundTripTimeIfNotFound)
    {
        if (this.client != null && this.client.ServerConnection != null)
        {
            return this.client.ServerConnection.AverageRoundtripTime;
        }
        else
        {
            return DefaultRoundTripTimeIfNotFound;
        }
    }

    /// <summary>
    /// While a multi-piece message is expected, each piece's type overwrites workingMessageType and
    /// its text is appended. Once the length reaches the expected total, the joined text is
    /// decompressed once and delivered under the last piece's type, and all reassembly fields
    /// reset. Example: with 3000 expected, pieces of 1400, 1400 and 200 are delivered together on
    /// the third.
    /// </summary>
    private void OnDataReceived(NetworkMessageType Type, string Message)
    {
        try
        {
            if ( this.workingExpectedMessageLength > 0 )
            {
                this.workingMessageType = Type;
                this.workingMessageData += Message;
                if ( this.workingMessageData.Length >= this.workingExpectedMessageLength )
                {
                    NetworkHandling.Instance.ClientReceivingData( this.workingMessageType, Compressor.DecompressStringGZip( this.workingMessageData, true ) );
                    this.workingExpectedMessageLength = 0;
                    this.workingMessageData = string.Empty;
                    this.workingExpectedMessageLabelText = string.Empty;
                    this.workingMessageType = NetworkMessageType.None;
                }
            }
            else
            {
                // Server-to-client text comes gzip-wrapped (NetworkServerWrapper); only the bare connect request is empty.
                NetworkHandling.Instance.ClientReceivingData(Type, Message == string.Empty ? Message : Compressor.DecompressStringGZip(Message, true));
            }
        }
        catch (System.ObjectDisposedException objE)
        {
            //This was most likely disconnected.
            NetworkHandling.Instance.ClientDisconnectedFromServer( objE + "" );
        }
        catch (Exception e)
        {
            // A forcibly closed socket or a null reference ends the connection through
            // KillConnection. Other errors are only logged.
            if (e is System.Net.Sockets.SocketException)
            {
                System.Net.Sockets.SocketException se = (System.Net.Sockets.SocketException)e;
                if (se.Message.Contains("was forcibly closed by the remote host"))
                {
                    KillConnection( se + "");
                    return;
                }
            }
            else if (e is System.NullReferenceException)
            {
                KillConnection( e + "" );
                return;
            }

            Configuration.WriteToErrorFile("NetworkClientErrors.txt", "OnDataReceived Error", e.ToString());
        }
    }

    /// <summary>
    /// NetworkHandling is told before ShutDown clears the client's state.
    /// </summary>
    public void KillConnection(string Message)
    {
        NetworkHandling.Instance.ClientDisconnectedFromServer( Message );
        this.ShutDown(false);
    }

    /// <summary>
    /// Reconnects to the last server only outside Free mode, while the game is running or paused,
    /// and only if a previous server is known. ConnectClient itself returns if the client still
    /// counts as running.
    /// </summary>
    public void TryReconnect(bool WasRightClick)
    {
        if (Game.Instance.ProcessMode == ProcessMode.Free)
        {
            return;
        }

        switch (Game.Instance.RunStatus)
        {
            case RunStatus.Running:
            case RunStatus.Paused:
                if (this.LastServer != string.Empty)
                {
                    ConnectClient(this.LastServer, this.LastPort);
                }
                break;
        }
    }


    /// <summary>
    /// In Free mode the message goes straight to the local game's server handling with connection
    /// index -3, with no network involved. Otherwise it is sent on ReliableInOrder1 as a type byte
    /// and the text as given, without gzip. When the client is not Connected, the message is
    /// dropped rather than queued, and a line is written to the info file.
    /// </summary>
    public void SendMessageToServer(NetworkMessageType Type, string Message)
    {
        if (Game.Instance.ProcessMode == ProcessMode.Free)
        {
            Game.Instance.ServerReceivingData(-3/*PlayerConnectionIndex*/, Type, Message);
            return;
        }

        if (this.IsClientRunning)
        {
            if ( this.client.Status != NetConnectionStatus.Connected )
            {
                Configuration.WriteToInfoFile("LogFileICanActuallyFind.txt", "failed to send", true, 1024 * 1024 * 2);
                return;
            }
            NetBuffer buffer2 = new NetBuffer();
            buffer2.Write((byte)Type);
            buffer2.Write(Message);

            this.client.SendMessage(buffer2, NetChannel.ReliableInOrder1);
        }
    }
    /// <summary>
    /// Sends the buffer's string form.
    /// </summary>
    public void SendMessageToServer(NetworkMessageType Type, ZenmevelSerializationBuffer Buffer)
    {
        this.SendMessageToServer(Type, Buffer.ToString());
    }
}

/// <summary>
/// Outcome of ResolveServerAddress: the address, or null on failure, plus the kind of result.
/// </summary>
public class ServerAddressResolutionResult
{
    public readonly IPAddress IPAddress;
    public readonly ServerAddressResolutionResultType Type;
    public ServerAddressResolutionResult(IPAddress ipAddress, ServerAddressResolutionResultType type)
    {
        this.IPAddress = ipAddress;
        this.Type = type;
    }

    /// <summary>
    /// Success means an address was found, whatever the Type is.
    /// </summary>
    public bool SuccessfulResolution
    {
        get
        {
            if (this.IPAddress == null)
                return false;
            else
                return true;
        }
    }
}
