// Stands in for the Lidgren.Network gen2 library: NetServer, which listens on the configured port, lets the
// application approve connecting clients and answers LAN discovery requests carrying its application identifier.
using System;
using System.Collections.Generic;
using System.Text;
using LiteNetLib;
using LiteNetLib.Utils;

namespace Lidgren.Network
{
    public class NetServer : NetBase
    {
        private bool approvalEnabled;
        private readonly List<NetConnection> connections = new List<NetConnection>();
        private readonly long serverId = new Random().NextInt64();

        public NetServer(NetConfiguration config) : base(config)
        {
            manager.BroadcastReceiveEnabled = true;
            listener.ConnectionRequestEvent += OnConnectionRequest;
            listener.PeerConnectedEvent += peer =>
            {
                NetConnection connection = peer.Tag as NetConnection;
                if (connection == null)
                    return;
                connection.status = NetConnectionStatus.Connected;
                EnqueueString(NetMessageType.StatusChanged, "Connected", connection);
            };
            listener.PeerDisconnectedEvent += (peer, info) =>
            {
                NetConnection connection = peer.Tag as NetConnection;
                if (connection == null)
                    return;
                connections.Remove(connection);
                if (connection.status == NetConnectionStatus.Disconnected)
                    return;
                connection.status = NetConnectionStatus.Disconnected;
                EnqueueString(NetMessageType.StatusChanged, ReasonText(info), connection);
            };
            listener.NetworkReceiveUnconnectedEvent += (endPoint, reader, messageType) =>
            {
                if (reader.AvailableBytes > 0 && reader.GetByte() == DiscoveryRequest && reader.GetString() == this.config.ApplicationIdentifier)
                {
                    NetDataWriter answer = Packet(DiscoveryAnswer, this.config.ApplicationIdentifier);
                    answer.Put(serverId);
                    manager.SendUnconnectedMessage(answer, endPoint);
                }
                reader.Recycle();
            };
        }

        /// <summary>Only ConnectionApproval can be switched; without it every client is approved at once.</summary>
        public void SetMessageTypeEnabled(NetMessageType type, bool enabled)
        {
            if (type == NetMessageType.ConnectionApproval)
                approvalEnabled = enabled;
        }

        private void OnConnectionRequest(ConnectionRequest request)
        {
            string applicationIdentifier;
            if (!request.Data.TryGetString(out applicationIdentifier) || applicationIdentifier != config.ApplicationIdentifier)
            {
                request.Reject(Encoding.UTF8.GetBytes("Wrong application identifier!"));
                return;
            }
            connections.RemoveAll(c => c.Status == NetConnectionStatus.Disconnected);
            if (connections.Count >= config.MaxConnections)
            {
                request.Reject(Encoding.UTF8.GetBytes("Server full"));
                return;
            }
            NetConnection connection = new NetConnection(this, request, null);
            connections.Add(connection);
            if (approvalEnabled)
                Enqueue(NetMessageType.ConnectionApproval, request.Data.GetRemainingBytes(), connection);
            else
                connection.Approve();
        }

        public bool ReadMessage(NetBuffer intoBuffer, out NetMessageType type, out NetConnection sender)
        {
            return ReadIncoming(intoBuffer, out type, out sender);
        }

        public void SendMessage(NetBuffer data, NetConnection connection, NetChannel channel)
        {
            // The channel argument is ignored here and every message goes reliable and in order,
            // while Lidgren sends with the delivery that the channel names.
            Send(data, connection);
        }

        public override void Shutdown(string reason)
        {
            foreach (NetConnection connection in connections.ToArray())
                connection.Disconnect(reason, 0f);
            connections.Clear();
            base.Shutdown(reason);
        }
    }
}
