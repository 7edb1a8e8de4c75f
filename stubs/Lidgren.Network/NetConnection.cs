// Stands in for the Lidgren.Network gen2 library: NetConnection, one link between a server and a client.
using System.Net;
using System.Text;
using LiteNetLib;

namespace Lidgren.Network
{
    public class NetConnection
    {
        private readonly NetBase owner;
        private ConnectionRequest request;
        internal NetPeer Peer;
        internal NetConnectionStatus status;

        internal NetConnection(NetBase owner, ConnectionRequest request, NetPeer peer)
        {
            this.owner = owner;
            this.request = request;
            status = NetConnectionStatus.Connecting;
            Attach(peer);
        }

        internal void Attach(NetPeer peer)
        {
            Peer = peer;
            if (peer != null)
                peer.Tag = this;
        }

        public NetConnectionStatus Status { get { return status; } }
        public IPEndPoint RemoteEndpoint { get { return Peer != null ? Peer : request != null ? request.RemoteEndPoint : null; } }
        /// <summary>Average round trip time, in seconds.</summary>
        public float AverageRoundtripTime { get { return Peer == null ? 0f : Peer.RoundTripTime / 1000f; } }

        /// <summary>Accepts a connection that is waiting for approval.</summary>
        public void Approve()
        {
            if (request == null)
                throw new NetException("Approve called on a connection that is not waiting for approval");
            ConnectionRequest pending = request;
            request = null;
            Attach(pending.Accept());
            if (Peer == null)
                throw new NetException("The connection could not be accepted");
            status = NetConnectionStatus.Connected;
        }

        /// <summary>Closes the connection; a connection still waiting for approval is rejected with the reason.</summary>
        public void Disconnect(string reason, float lingerSeconds)
        {
            // lingerSeconds goes unused in this stub, so the close starts at once, while Lidgren
            // keeps the connection open that long to send what is still queued.
            byte[] reasonData = Encoding.UTF8.GetBytes(reason ?? string.Empty);
            if (request != null)
            {
                request.Reject(reasonData);
                request = null;
            }
            else if (Peer != null && status != NetConnectionStatus.Disconnected)
            {
                Peer.Disconnect(reasonData);
            }
            if (status != NetConnectionStatus.Disconnected)
            {
                status = NetConnectionStatus.Disconnected;
                owner.EnqueueString(NetMessageType.StatusChanged, reason ?? string.Empty, this);
            }
        }
    }
}
