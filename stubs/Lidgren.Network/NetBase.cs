// Stands in for the Lidgren.Network gen2 library: configuration, enums, statistics and the NetBase shared by
// NetServer and NetClient. The transport underneath is LiteNetLib (reliable ordered UDP).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using LiteNetLib;
using LiteNetLib.Utils;

namespace Lidgren.Network
{
    public enum NetMessageType { None, Data, StatusChanged, ConnectionApproval, ConnectionRejected, DiscoveryResponse, BadMessageReceived, ConnectionLatencyUpdated }
    public enum NetConnectionStatus { Disconnected, Connecting, Connected, Disconnecting }
    /// <summary>
    /// This stub has only one channel and sends every message reliable and in order whatever
    /// channel is passed, while Lidgren offers further channels, unreliable ones among them, each
    /// with its own delivery.
    /// </summary>
    public enum NetChannel { ReliableInOrder1 }

    public class NetException : Exception
    {
        public NetException(string message) : base(message) { }
        public NetException(string message, Exception inner) : base(message, inner) { }
    }

    public class NetConfiguration
    {
        public readonly string ApplicationIdentifier;
        public int MaxConnections = 16;
        /// <summary>
        /// SendBufferSize and MaximumTransmissionUnit are stored but never handed to the transport
        /// in this stub, while Lidgren uses them for its socket buffer and its packet size.
        /// </summary>
        public int SendBufferSize = 131071;
        public int MaximumTransmissionUnit = 1400;
        public int Port;
        public NetConfiguration(string applicationIdentifier) { ApplicationIdentifier = applicationIdentifier; }
    }

    public class NetBaseStatistics
    {
        private readonly NetManager manager;
        internal NetBaseStatistics(NetManager manager) { this.manager = manager; }
        public long BytesReceived { get { return manager.Statistics.BytesReceived; } }
        public long BytesSent { get { return manager.Statistics.BytesSent; } }
    }

    public abstract class NetBase : IDisposable
    {
        protected const byte DiscoveryRequest = 1, DiscoveryAnswer = 2;

        private struct Incoming { public NetMessageType Type; public byte[] Data; public NetConnection Sender; }
        private readonly Queue<Incoming> received = new Queue<Incoming>();

        protected readonly NetConfiguration config;
        protected readonly EventBasedNetListener listener = new EventBasedNetListener();
        internal readonly NetManager manager;
        private float simulatedLatency, simulatedVariance;

        protected NetBase(NetConfiguration config)
        {
            this.config = config;
            // IPv4 only: the transport's IPv6 socket joins a multicast group, which would send to the network.
            manager = new NetManager(listener) { EnableStatistics = true, UnconnectedMessagesEnabled = true, DisconnectTimeout = 15000, IPv6Enabled = false };
            listener.NetworkReceiveEvent += (peer, reader, channel, method) => { Enqueue(NetMessageType.Data, reader.GetRemainingBytes(), peer.Tag as NetConnection); reader.Recycle(); };
        }

        public NetBaseStatistics Statistics { get { return new NetBaseStatistics(manager); } }

        public float SimulatedMinimumLatency { set { simulatedLatency = value; ApplyLatency(); } }
        public float SimulatedLatencyVariance { set { simulatedVariance = value; ApplyLatency(); } }
        public float SimulatedLoss { set { manager.SimulatePacketLoss = value > 0f; manager.SimulationPacketLossChance = (int)(value * 100f); } }
        /// <summary>The transport drops duplicates itself, so simulated duplicates have nothing to act on.</summary>
        public float SimulatedDuplicates { set { } }
        private void ApplyLatency()
        {
            manager.SimulateLatency = simulatedLatency > 0f;
            manager.SimulationMinLatency = (int)(simulatedLatency * 1000f);
            manager.SimulationMaxLatency = (int)((simulatedLatency + simulatedVariance) * 1000f);
        }

        public NetBuffer CreateBuffer() { return new NetBuffer(); }

        /// <summary>Binds the socket: the configured port for a server, any free port for a client.</summary>
        public virtual void Start()
        {
            if (manager.IsRunning)
                return;
            int port = this is NetServer ? config.Port : 0;
            if (port != 0)
            {
                try { using (Socket probe = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp)) probe.Bind(new IPEndPoint(IPAddress.Any, port)); }
                catch (SocketException e) { throw new NetException("Failed to bind to port " + port + ": " + e.Message, e); }
            }
            if (!manager.Start(port))
                throw new NetException("Failed to bind to port " + port);
        }

        public virtual void Shutdown(string reason)
        {
            if (manager.IsRunning)
            {
                manager.DisconnectAll(Encoding.UTF8.GetBytes(reason ?? string.Empty));
                manager.Stop(true);
            }
            received.Clear();
        }

        public void Dispose() { Shutdown(string.Empty); }

        public string GetStatisticsString(NetConnection connection)
        {
            if (connection == null)
                return "No connection";
            return connection.RemoteEndpoint + " " + connection.Status + ", rtt " + (int)(connection.AverageRoundtripTime * 1000f) + " ms"
                + (connection.Peer == null ? string.Empty : ", " + connection.Peer.Statistics.BytesSent + " bytes sent, " + connection.Peer.Statistics.BytesReceived + " bytes received");
        }

        internal void Enqueue(NetMessageType type, byte[] data, NetConnection sender)
        {
            received.Enqueue(new Incoming { Type = type, Data = data ?? new byte[0], Sender = sender });
        }
        internal void EnqueueString(NetMessageType type, string text, NetConnection sender)
        {
            NetBuffer b = new NetBuffer();
            b.Write(text);
            Enqueue(type, b.ToArray(), sender);
        }

        /// <summary>Called at the top of every ReadMessage on the caller's thread.</summary>
        protected virtual void Heartbeat() { }

        protected bool ReadIncoming(NetBuffer intoBuffer, out NetMessageType type, out NetConnection sender)
        {
            Heartbeat();
            if (manager.IsRunning)
                manager.PollEvents();
            if (received.Count == 0)
            {
                type = NetMessageType.None;
                sender = null;
                return false;
            }
            Incoming message = received.Dequeue();
            intoBuffer.SetReceived(message.Data);
            type = message.Type;
            sender = message.Sender;
            return true;
        }

        protected static void Send(NetBuffer data, NetConnection connection)
        {
            if (connection == null || connection.Status != NetConnectionStatus.Connected || connection.Peer == null)
                throw new NetException("Cannot send: the connection is not connected");
            connection.Peer.Send(data.ToArray(), DeliveryMethod.ReliableOrdered);
        }

        /// <summary>Text of a disconnect: the reason the other side gave, else the transport's reason.</summary>
        internal static string ReasonText(DisconnectInfo info)
        {
            if (info.AdditionalData != null && info.AdditionalData.AvailableBytes > 0)
                return Encoding.UTF8.GetString(info.AdditionalData.GetRemainingBytes());
            return info.Reason.ToString();
        }

        internal static NetDataWriter Packet(byte kind, string applicationIdentifier)
        {
            NetDataWriter w = new NetDataWriter();
            w.Put(kind);
            w.Put(applicationIdentifier);
            return w;
        }
    }
}
