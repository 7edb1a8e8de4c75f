/*
 * Runs the host side of a Lidgren game session: it starts a NetServer with retries, approves
 * joining clients and keeps one NetConnectionData record per client in the connections list.
 * CheckServer is the per-tick pump. While a start is pending it only retries StartServerInternal;
 * otherwise it drains incoming Lidgren messages, hands data to NetworkHandling, sends at most one
 * queued message per connection and drops disconnected clients. Outgoing text goes through
 * StartSendingData, which queues messages until a connection is Connected and keeps them in order.
 * Sending, receiving and KillConnection can all remove records, so loops that send work on copies
 * of the list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Lidgren.Network;

public sealed class NetworkServerWrapper
{
    /// <summary>
    /// A pending outgoing message: the game message type and its text. The send helpers
    /// gzip-compress the text; the empty connect request is the exception.
    /// </summary>
    private struct PlayerMessage
    {
        public NetworkMessageType Type;
        public string Message;

        public static NetworkServerWrapper.PlayerMessage Create(NetworkMessageType Type, string Message)
        {
            NetworkServerWrapper.PlayerMessage playerMessage;
            playerMessage.Type = Type;
            playerMessage.Message = Message;
            return playerMessage;
        }
    }

    /// <summary>
    /// Per-client record. ConnectionIndex and PlayerNumber stay -1 until set. ConnectionIndex is
    /// set on connect from the static counter, and PlayerNumber when a lobby number or reconnect
    /// message is sent to this client. CachedMessages holds messages that could not be sent yet,
    /// oldest first.
    /// </summary>
    private class NetConnectionData
    {
        public NetConnection Connection;
        public int ConnectionIndex = -1;
        public Queue<NetworkServerWrapper.PlayerMessage> CachedMessages = new Queue<NetworkServerWrapper.PlayerMessage>();
        public int PlayerNumber = -1;
        public string PlayerName = string.Empty;
        public NetConnectionData()
        {
        }
    }
    private bool isServerRunning;
    private List<NetworkServerWrapper.NetConnectionData> connections = new List<NetworkServerWrapper.NetConnectionData>();
    /// <summary>
    /// Reused scratch list in CheckServer, so that disconnected records are removed after the loop
    /// over the snapshot and not during it.
    /// </summary>
    private List<NetworkServerWrapper.NetConnectionData> ConnectionsToRemove = new List<NetworkServerWrapper.NetConnectionData>();

    public NetConfiguration config;
    public NetServer server;
    public NetBuffer buffer;

    public byte[] discoveryBuffer = new byte[6000];
    public EndPoint lastDiscoveryEndpoint;

    /// <summary>
    /// When true, SendGlobalMessage only appends to GlobalMessageLog. Each message becomes one
    /// line: the type's numeric value, '|' and the uncompressed text. Nothing is sent and nothing
    /// goes to the local client.
    /// </summary>
    public bool LogGlobalMessagesInsteadOfSending = false;
    public System.Text.StringBuilder GlobalMessageLog = new System.Text.StringBuilder();

    /// <summary>
    /// Runs when the static Instance is first initialized, so it must cope with GameSettings not
    /// being loaded yet; then it falls back to a 1400-byte MTU and port 32327. The "bionic"
    /// identifier matches the one the client wrapper uses. StartServerInternal rereads the port and
    /// MTU from the settings before each start.
    /// </summary>
    public NetworkServerWrapper()
    {
        config = new NetConfiguration("bionic");
        config.MaxConnections = 128;
        config.SendBufferSize = 128000;
        config.MaximumTransmissionUnit = Game.Instance.GameSettings == null ? 1400 : Game.Instance.GameSettings.MaximumTransmissionUnit;
        config.Port = Game.Instance.GameSettings == null ? 32327 : Game.Instance.GameSettings.NetworkPort;
    }
    /// <summary>
    /// Start state. -1 means no start is pending; 0 or more counts the failed attempts of a pending
    /// start, which CheckServer retries once per call.
    /// </summary>
    private int TryingToStartAttemptNumber = -1;





    public static NetworkServerWrapper Instance = new NetworkServerWrapper();

    /// <summary>
    /// Shared counter for ConnectionIndex values. OnClientConnect pre-increments it, so the first
    /// client gets 1 and the second gets 2, and indices are not reused while the process runs.
    /// </summary>
    public static int ConnectionIndex = 0;

    /// <summary>
    /// Returns the Lidgren average round trip of the first record with that index. If that record's
    /// connection has been cleared, or no record matches, the caller's default comes back.
    /// </summary>
    public double GetRoundTripTimeByConnectionIndex(int ConnectionIndex, float DefaultRoundTripTimeIfNotFound)
    {
        foreach( NetConnectionData data in connections )
        {
            if ( data != null && data.ConnectionIndex == ConnectionIndex )
            {
                if ( data.Connection != null )
                {
                    return data.Connection.AverageRoundtripTime;
                }
                break;
            }
        }
        return DefaultRoundTripTimeIfNotFound;
    }


    /// <summary>
    /// Builds a one-line statistics summary: server byte totals followed by Lidgren's
    /// per-connection statistics. A connection whose statistics throw shows "ERROR" in its place,
    /// and any other failure returns just "ERROR".
    /// </summary>
    public string GetPerformanceString()
    {
        try
        {
            if ( server == null )
                return string.Empty;
            string result = server.Statistics.BytesReceived + "Bytes Rec, " + server.Statistics.BytesSent + "Bytes Sent";
            foreach ( NetConnectionData data in this.connections )
            {
                result += ", ";
                try
                {
                    result += server.GetStatisticsString( data.Connection );
                }
                catch
                {
                    result += "ERROR";
                }
            }
            return result;
        }
        catch
        {
            return "ERROR";
        }
    }

    public bool HasAnyConnections
    {
        get
        {
            return this.connections.Count > 0;
        }
    }

    public bool IsServerRunning
    {
        get
        {
            return this.isServerRunning;
        }
    }

    /// <summary>
    /// Disconnects every client and clears the list without calling NetworkHandling, unlike
    /// KillConnection. It then stops and disposes the NetServer and sets server to null, so the
    /// next start builds a fresh one. Each step swallows its own exceptions, so teardown reaches
    /// the end even when one step fails.
    /// </summary>
    public void ShutDown( bool IsClosingApplication )
    {
        while ( this.connections.Count > 0 )
        {
            try
            {
                this.connections[0].Connection.Disconnect( string.Empty, 0f );
            }
            catch
            {
            }
            if ( this.connections.Count > 0 )
            this.connections.RemoveAt(0);
        }
        this.connections.Clear();

        this.isServerRunning = false;
        if ( server != null )
        {
            try
            {
                server.Shutdown( string.Empty );
            }
            catch
            {
            }
            try
            {
                server.Dispose();
            }
            catch
            {
            }
            server = null;
        }
    }
    /// <summary>
    /// Only arms the start. Setting the attempt counter to 0 makes the next CheckServer call run
    /// StartServerInternal, so the socket work happens on the tick that pumps the server.
    /// </summary>
    public void StartServer()
    {
        if ( this.TryingToStartAttemptNumber >= 0 )
        {
            return; //already trying to start, so don't run this again! this will just get called each tick continuously otherwise, which is annoying...
        }
        this.TryingToStartAttemptNumber = 0;
    }

    /// <summary>
    /// One start attempt. ShutDown first clears any old server, so a new NetServer is created and
    /// configured on every attempt. Success resets the counter to -1 and posts a local message with
    /// the port. Trace of failures: attempts at counter 0, 1, 2 and 3 fail and count up to 4; the
    /// failure at 4 (above 3) gives up, resets to -1 and reports it. Five consecutive CheckServer
    /// calls are therefore tried.
    /// </summary>
    private void StartServerInternal()
    {
        if ( this.IsServerRunning )
            return;
        try
        {
            this.ShutDown(false);
            if ( server == null )
            {
                server = new NetServer(config);
                // Approval messages must be enabled so that CheckServer sees each joining client
                // and can approve and register it.
                this.server.SetMessageTypeEnabled( NetMessageType.ConnectionApproval, true );
                // Test setting: adds artificial delay, jitter, loss and duplication to the
                // server's traffic.
                if ( Game.Instance.GameSettings.SimulateLatency )
                {
                    this.server.SimulatedMinimumLatency = 0.1f; // 100ms
                    this.server.SimulatedLatencyVariance = 0.05f; // +-50ms
                    this.server.SimulatedLoss = 0.1f;
                    this.server.SimulatedDuplicates = 0.05f;
                }
                buffer = server.CreateBuffer();
            }

            this.config.Port = Game.Instance.GameSettings.NetworkPort;
            this.config.MaximumTransmissionUnit = Game.Instance.GameSettings.MaximumTransmissionUnit;

            server.Start();
            this.isServerRunning = true;
            this.TryingToStartAttemptNumber = -1;
            ZenmevelGUIManager.Instance.AddLocalMessage( string.Format(Language.Current.GetValue("ServerStarted"), Game.Instance.GameSettings.NetworkPort), ColorMath.White);
        }
        catch ( Exception e )
        {
            ShutDown(false);
            if ( this.TryingToStartAttemptNumber > 3 )
            {
                this.TryingToStartAttemptNumber = -1;
                if (e is Lidgren.Network.NetException )
                {
                    Lidgren.Network.NetException ne = (Lidgren.Network.NetException)e;
                    // A port-in-use error is shown to the user as a popup naming the port, and the
                    // method returns without writing the error file. Every other final failure is
                    // logged to NetworkServerErrors.txt.
                    if (e.Message.Contains("Only one usage of each socket address") || e.Message.Contains("already in use"))
                    {
                        this.ShutDown(false);
                        Popup.Instance.Show(Language.Current.GetValue("err_HostInitT"), string.Format(Language.Current.GetValue("err_HostInit1"), Game.Instance.GameSettings.NetworkPort), false, OptOutType.None, (doit) => { });
                        return;
                    }
                }
                Configuration.WriteToErrorFile("NetworkServerErrors.txt", "Sever Start Error", e.ToString());
            }
            else
            {
                this.TryingToStartAttemptNumber++;
            }
        }
    }
    /// <summary>
    /// While a start is pending, this call is used only to retry it. Otherwise it reads every
    /// queued Lidgren message: approvals register a client, and data messages carry one type byte
    /// then a string, in the order StartSendingData writes them. If Approve throws, that connection
    /// is dropped and the call returns at once, leaving later messages and the cache flush for the
    /// next call.
    /// </summary>
    public void CheckServer()
    {
        if ( this.TryingToStartAttemptNumber >= 0 )
        {
            this.StartServerInternal();
            return;
        }
        if ((this.server == null) || !this.IsServerRunning)
            return;
        NetMessageType type;
        NetConnection connection;


        while ( server.ReadMessage( buffer, out type, out connection ) )
        {
            switch (type)
            {
                case NetMessageType.BadMessageReceived:
                    break;
                // server: client connecting
                case NetMessageType.ConnectionApproval:
                    try
                    {
                        connection.Approve();
                    }
                    catch
                    {
                        connection.Disconnect(string.Empty, 0.0f);
                        return;
                    }
                    OnClientConnect(connection);
                    break;
                case NetMessageType.StatusChanged:
                    break;
                case NetMessageType.Data:
                    // server OR client: received some data
                    NetworkMessageType msgType = (NetworkMessageType)buffer.ReadByte();
                    string message = buffer.ReadString();
                    OnDataReceived( msgType, message, connection );
                    break;
                default:
                    break;
            }
        }

        //== Now, make sure all are ok!
        this.ConnectionsToRemove.Clear();
        // Iterates a copy because StartSendingData can call KillConnection, which removes records
        // from connections. Peek followed by Dequeue on success keeps a message at the head until
        // it is actually sent. Passing AllowCaching false stops it from being queued a second
        // time.
        foreach ( NetConnectionData data in this.connections.ToArray() )
        {
            if (data.Connection.Status == NetConnectionStatus.Disconnected )
            {
                ConnectionsToRemove.Add( data );
                continue;
            }

            if ( data.CachedMessages.Count > 0 )
            {
                if ( this.StartSendingData( data, data.CachedMessages.Peek(), false ) )
                {
                    data.CachedMessages.Dequeue();
                }
            }
        }
        // Removal happens after the loop. KillConnection also tells NetworkHandling the player
        // number and index of the lost client.
        foreach ( NetConnectionData data in this.ConnectionsToRemove )
        {
            this.KillConnection(data);
        }
    }

    /// <summary>
    /// Registers an approved client under a new ConnectionIndex and sends it the customer-ID
    /// request with empty text. If the connection is not Connected yet, that request waits in
    /// CachedMessages. Errors are logged only while the server counts as running, so failures
    /// during shutdown stay quiet.
    /// </summary>
    private void OnClientConnect(NetConnection sender)
    {
        try
        {
            NetConnectionData data = new NetConnectionData();
            this.connections.Add( data );
            data.Connection = sender;
            data.ConnectionIndex = ConnectionIndex = ConnectionIndex + 1;

            this.StartSendingData( data, PlayerMessage.Create(NetworkMessageType.C_ReceiveRequestForCustomerID, string.Empty), true );
        }
        catch ( ObjectDisposedException objE )
        {
            if ( IsServerRunning )
                Configuration.WriteToErrorFile("NetworkServerErrors.txt", "OnClientConnect ObjectDisposedException", "OnClientConnection: Socket has been closed");
        }
        catch ( Exception e )
        {
            if ( IsServerRunning )
                Configuration.WriteToErrorFile("NetworkServerErrors.txt", "OnClientConnect Error", e.ToString());
        }
    }

    /// <summary>
    /// Finds the record whose connection sent the data, comparing by reference; data from an
    /// unregistered connection is ignored. A disposed object, a forcibly closed socket or a null
    /// reference during delivery drops the client through KillConnection, and other errors are
    /// logged.
    /// </summary>
    private void OnDataReceived(NetworkMessageType Type, string Message, NetConnection Sender)
    {
        NetConnectionData data = null;
        foreach (NetConnectionData connection in connections)
        {
            if (connection.Connection == Sender )
            {
                data = connection;
                break;
            }
        }
        if ( data == null )
            return;
        try
        {
            this.DeliverMessageToServer( data.ConnectionIndex, Type, Message  );
        }
        catch (System.ObjectDisposedException objE)
        {
            //This was most likely disconnected.
            this.KillConnection(data);
        }
        catch ( Exception e )
        {
            if ( e is System.Net.Sockets.SocketException )
            {
                System.Net.Sockets.SocketException se = (System.Net.Sockets.SocketException)e;
                if (se.Message.Contains("was forcibly closed by the remote host"))
                {
                    this.KillConnection(data);
                    return;
                }
            }
            else if ( e is System.NullReferenceException )
            {
                this.KillConnection(data);
                return;
            }

            Configuration.WriteToErrorFile("NetworkServerErrors.txt", "OnDataReceived Error", e.ToString());
        }
    }

    /// <summary>
    /// Each KillConnection call removes the record at index 0, so the loop ends when the list is
    /// empty.
    /// </summary>
    public void KillAllConnections()
    {
        while ( this.connections.Count > 0 )
            this.KillConnection( this.connections[0] );
    }

    /// <summary>
    /// Disconnects and detaches the Lidgren connection, removes the record, then notifies
    /// NetworkHandling with its PlayerNumber and ConnectionIndex; either can still be -1. A record
    /// whose connection is already null skips the disconnect but is still removed and reported.
    /// </summary>
    private void KillConnection(NetConnectionData Connection)
    {
        if (Connection.Connection != null )
        {
            try
            {
                Connection.Connection.Disconnect( string.Empty, 0f );
            }
            catch
            {
            }
            Connection.Connection = null;
        }
        this.connections.Remove(Connection);
        NetworkHandling.Instance.ServerHasDisconnectedClient(Connection.PlayerNumber, Connection.ConnectionIndex);
    }
    /// <summary>
    /// Sends one message on ReliableInOrder1 as a type byte followed by the text. Returns true when
    /// the message was sent or queued behind earlier ones, or needs no sending (no connection, or a
    /// type whose value is 0). Returns false when the connection is not Connected or the send
    /// failed; in the not-Connected case the message is queued first only if AllowCaching is true.
    /// </summary>
    private bool StartSendingData( NetConnectionData Connection, PlayerMessage pMessage, bool AllowCaching )
    {
        try
        {
            if ( Connection.Connection == null || pMessage.Type == 0 )
                return true;
            /// 0= Disconnected
            //1 = Connecting
            //2 = Connected
            //3= disconnectRequested
            if ( Connection.Connection.Status != NetConnectionStatus.Connected )
            {
                if ( AllowCaching )
                    Connection.CachedMessages.Enqueue( pMessage );
                return false;
            }
            // Sending a lobby player number binds that number to this record, taking it from the
            // text before the first '|'.
            if ( pMessage.Type == NetworkMessageType.C_LobbyPlayerNumberAssigned )
            {
                string[] data = pMessage.Message.Split('|');
                int PlayerNumber = Convert.ToInt32( data[0] );
                Connection.PlayerNumber = PlayerNumber;
            }
            else if ( pMessage.Type == NetworkMessageType.C_ReconnectPlayer )
            {
                // For a reconnect, the player number is claimed only if no record in the list,
                // this one included, holds it yet. Otherwise the message is replaced by
                // C_LobbyGameIsFull with the compressed "InProgress" text.
                string[] data = pMessage.Message.Split('|');
                int PlayerNumber = Convert.ToInt32( data[0] );
                bool AlreadyUsed = false;
                foreach ( NetConnectionData tmpData in this.connections )
                {
                    if ( tmpData.PlayerNumber == PlayerNumber )
                    {
                        AlreadyUsed = true;
                        break;
                    }
                }
                if ( AlreadyUsed )
                {
                    pMessage = PlayerMessage.Create(NetworkMessageType.C_LobbyGameIsFull, Compressor.CompressStringGZip( Language.Current.GetValue("InProgress"), true ) );
                }
                else
                {
                    Connection.PlayerNumber = PlayerNumber;
                }
            }
            // When messages are already waiting, a new one goes behind them so the client receives
            // messages in the order they were sent. CheckServer passes AllowCaching false, so the
            // head of the queue is sent directly.
            if ( AllowCaching && Connection.CachedMessages.Count > 0 )
            {
                Connection.CachedMessages.Enqueue( pMessage );
            }
            else
            {
                NetBuffer msg = server.CreateBuffer();
                msg.Write((byte)pMessage.Type);
                msg.Write(pMessage.Message);

                server.SendMessage(msg, Connection.Connection, NetChannel.ReliableInOrder1);
            }
            return true;
        }
        catch ( Exception e )
        {
            // A forcibly closed socket or a null reference ends the connection. Other errors are
            // logged, and the message counts as not sent.
            if ( e is System.Net.Sockets.SocketException )
            {
                System.Net.Sockets.SocketException se = (System.Net.Sockets.SocketException)e;
                if (se.Message.Contains("was forcibly closed by the remote host"))
                {
                    this.KillConnection(Connection);
                    return false;
                }
            }
            else if ( e is System.NullReferenceException )
            {
                this.KillConnection(Connection);
                return false;
            }

            Configuration.WriteToErrorFile("NetworkServerErrors.txt", "StartSendingData Error", e.ToString());
        }
        return false;
    }



    /// <summary>
    /// Passes the received text, unchanged, to NetworkHandling with the sender's player number. The
    /// number is -1 when no record has that index or none has been assigned yet.
    /// </summary>
    public void DeliverMessageToServer( int ConnectionIndex, NetworkMessageType Type, string Message )
    {
        try
        {
            NetConnectionData data = this.connections.Find( c => c.ConnectionIndex == ConnectionIndex );
            NetworkHandling.Instance.ServerReceivingData( ConnectionIndex, data == null ? -1 : data.PlayerNumber, Type, Message );
        }
        catch ( ObjectDisposedException objE )
        {
            //This was most likely disconnected.
        }
    }

    /// <summary>
    /// Compresses the text once and sends it to every client with an assigned player number,
    /// caching it for clients not connected yet; clients still at -1 get nothing.
    /// SendDirectlyToSelf also hands the uncompressed text to the local client handler, even when
    /// the server is not running. In log mode, a type of value 7 with text "a" appends "7|a",
    /// preceded by a newline if the log is not empty.
    /// </summary>
    public void SendGlobalMessage( bool SendDirectlyToSelf, NetworkMessageType Type, string Message )
    {
        if ( LogGlobalMessagesInsteadOfSending )
        {
            if ( GlobalMessageLog.Length > 0 )
                GlobalMessageLog.Append('\n');
            GlobalMessageLog.Append( (byte)Type ).Append('|').Append(Message);
        }
        else
        {
            if ( this.IsServerRunning )
            {
                // Snapshot of the list, because a failed send can remove records while the sending
                // loop runs.
                List<NetConnectionData> connectionsAtStart = new List<NetConnectionData>();
                foreach ( NetConnectionData data in this.connections )
                {
                    connectionsAtStart.Add(data);
                }
                string CompressedData = Compressor.CompressStringGZip( Message, true );
                foreach ( NetConnectionData data in connectionsAtStart )
                {
                    if ( data.PlayerNumber >= 0 )
                    {
                        this.StartSendingData( data, PlayerMessage.Create(Type, CompressedData), true );
                    }
                }
            }
            if (SendDirectlyToSelf)
            {
                NetworkHandling.Instance.ClientReceivingData(Type, Message);
            }
        }
    }
    /// <summary>
    /// Sends compressed text to the first record with that ConnectionIndex, queuing it if that
    /// client is not connected yet. Nothing happens when the server is not running or no record
    /// matches.
    /// </summary>
    public void SendPerConnectionIndexMessage( bool SendDirectlyToSelf, NetworkMessageType Type, string Message, int ConnectionIndex )
    {
        if ( this.IsServerRunning )
        {
            string CompressedData = Compressor.CompressStringGZip( Message, true );
            foreach ( NetConnectionData data in this.connections )
            {
                if ( data.ConnectionIndex == ConnectionIndex )
                {
                    this.StartSendingData( data, PlayerMessage.Create(Type, CompressedData), true );
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Like SendPerConnectionIndexMessage, for the first connection that holds the player number.
    /// </summary>
    public void SendPerPlayerMessage( bool SendDirectlyToSelf, NetworkMessageType Type, string Message, int PlayerNumber )
    {
        // A PlayerNumber of -1 matches the first client that has no number yet.
        if ( this.IsServerRunning )
        {
            string CompressedData = Compressor.CompressStringGZip( Message, true );
            foreach ( NetConnectionData data in this.connections )
            {
                if ( data.PlayerNumber == PlayerNumber )
                {
                    this.StartSendingData( data, PlayerMessage.Create(Type, CompressedData), true );
                    break;
                }
            }
        }
    }
}
