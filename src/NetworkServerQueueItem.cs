/*
 * Holds two queue items for server-side network events. One carries an incoming message with its
 * connection index, sender player number, type and payload. The other records a disconnected
 * client's player number and connection index. Each keeps a delegate and replays its captured
 * values into it on Execute, skipping a null delegate.
 */
using System;
using UnityEngine;
using Lidgren.Network;

public class NetworkServerQueueItem : IProducerConsumerQueueItem
{
    public int ConnectionIndex;
    public int FromPlayerNumber;
    public NetworkServerQueueItemMethod Method = null;
    public NetworkMessageType Type = NetworkMessageType.None;
    public byte[] Data = null;

    public NetworkServerQueueItem(NetworkServerQueueItemMethod Method, int ConnectionIndex, int FromPlayerNumber, NetworkMessageType Type, byte[] Data)
    {
        this.Method = Method;
        this.ConnectionIndex = ConnectionIndex;
        this.FromPlayerNumber = FromPlayerNumber;
        this.Type = Type;
        this.Data = Data;
    }

    public void Execute()
    {
        if ( this.Method != null )
            this.Method(this.ConnectionIndex, this.FromPlayerNumber, this.Type, this.Data);
    }
}

public class NetworkServerDisconnectedClientQueueItem : IProducerConsumerQueueItem
{
    public int PlayerNumber;
    public int ConnectionIndex;
    public NetworkServerDisconnectedClientQueueItemMethod Method = null;
    public NetworkMessageType Type = NetworkMessageType.None;
    public string Message = "";

    public NetworkServerDisconnectedClientQueueItem(NetworkServerDisconnectedClientQueueItemMethod Method, int PlayerNumber, int ConnectionIndex)
    {
        this.Method = Method;
        this.PlayerNumber = PlayerNumber;
        this.ConnectionIndex = ConnectionIndex;
    }

    public void Execute()
    {
        // Only the player number and connection index reach the handler; Type and Message are not
        // passed.
        if (this.Method != null)
            this.Method(this.PlayerNumber, this.ConnectionIndex);
    }
}
