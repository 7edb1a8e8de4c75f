// Stands in for the Lidgren.Network gen2 library: NetClient, which finds servers on the LAN and keeps one
// connection to a server.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using LiteNetLib;

namespace Lidgren.Network
{
    public class NetClient : NetBase
    {
        private int discoveryPort;
        private DateTime discoveryEnd, nextDiscovery;
        private TimeSpan discoveryInterval;
        private readonly HashSet<long> serversFound = new HashSet<long>();

        public NetClient(NetConfiguration config) : base(config)
        {
            listener.PeerConnectedEvent += peer =>
            {
                if (ServerConnection == null || ServerConnection.Peer != peer)
                    return;
                ServerConnection.status = NetConnectionStatus.Connected;
                EnqueueString(NetMessageType.StatusChanged, "Connected", ServerConnection);
            };
            listener.PeerDisconnectedEvent += (peer, info) =>
            {
                if (ServerConnection == null || ServerConnection.Peer != peer || ServerConnection.status == NetConnectionStatus.Disconnected)
                    return;
                ServerConnection.status = NetConnectionStatus.Disconnected;
                string reason = ReasonText(info);
                if (info.Reason == DisconnectReason.ConnectionRejected)
                    EnqueueString(NetMessageType.ConnectionRejected, reason, ServerConnection);
                EnqueueString(NetMessageType.StatusChanged, reason, ServerConnection);
            };
            listener.NetworkReceiveUnconnectedEvent += (endPoint, reader, messageType) =>
            {
                long serverId;
                if (reader.AvailableBytes > 0 && reader.GetByte() == DiscoveryAnswer && reader.GetString() == this.config.ApplicationIdentifier
                    && reader.TryGetLong(out serverId) && serversFound.Add(serverId))
                {
                    NetBuffer answer = new NetBuffer();
                    answer.Write(endPoint);
                    Enqueue(NetMessageType.DiscoveryResponse, answer.ToArray(), null);
                }
                reader.Recycle();
            };
        }

        /// <summary>The connection to the server, or null before Connect.</summary>
        public NetConnection ServerConnection { get; private set; }

        public NetConnectionStatus Status { get { return ServerConnection == null ? NetConnectionStatus.Disconnected : ServerConnection.Status; } }

        public void Connect(IPEndPoint remoteEndPoint)
        {
            Start();
            NetPeer peer = manager.Connect(remoteEndPoint, config.ApplicationIdentifier);
            if (peer == null)
                throw new NetException("Could not connect to " + remoteEndPoint);
            ServerConnection = new NetConnection(this, null, peer);
        }

        public void Disconnect(string reason)
        {
            if (ServerConnection != null)
                ServerConnection.Disconnect(reason, 0f);
        }

        public void SendMessage(NetBuffer data, NetChannel channel)
        {
            Send(data, ServerConnection);
        }

        public bool ReadMessage(NetBuffer intoBuffer, out NetMessageType type)
        {
            NetConnection sender;
            return ReadIncoming(intoBuffer, out type, out sender);
        }

        /// <summary>The server connection when it goes to that end point, else null.</summary>
        public NetConnection GetConnection(IPEndPoint remoteEndPoint)
        {
            return ServerConnection != null && remoteEndPoint.Equals(ServerConnection.RemoteEndpoint) ? ServerConnection : null;
        }

        /// <summary>
        /// Where discovery requests go. Only this machine (loopback) here: this workplace allows no traffic to other
        /// addresses. Add IPAddress.Broadcast to search a real LAN.
        /// </summary>
        public static readonly List<IPAddress> DiscoveryTargets = new List<IPAddress> { IPAddress.Loopback };

        /// <summary>
        /// Asks every server on the port (at each of DiscoveryTargets) for its address, sent
        /// every interval seconds until timeout seconds have passed. Starts the client if it is not running.
        /// </summary>
        public void DiscoverLocalServers(int serverPort, float interval, float timeout)
        {
            Start();
            serversFound.Clear();
            discoveryPort = serverPort;
            discoveryInterval = TimeSpan.FromSeconds(interval);
            nextDiscovery = DateTime.Now;
            discoveryEnd = DateTime.Now + TimeSpan.FromSeconds(timeout);
            Heartbeat();
        }

        protected override void Heartbeat()
        {
            DateTime now = DateTime.Now;
            if (!manager.IsRunning || now >= discoveryEnd || now < nextDiscovery)
                return;
            nextDiscovery = now + discoveryInterval;
            foreach (IPAddress target in DiscoveryTargets)
                manager.SendUnconnectedMessage(Packet(DiscoveryRequest, config.ApplicationIdentifier), new IPEndPoint(target, discoveryPort));
        }
    }
}
