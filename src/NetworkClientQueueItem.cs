/*
 * A queue item that carries a network message type and payload bytes for a client-side handler;
 * Execute passes both to the stored delegate and does nothing when it is null.
 */
using System;
using UnityEngine;
using Lidgren.Network;

public class NetworkClientQueueItem : IProducerConsumerQueueItem
{
    public NetworkClientQueueItemMethod Method = null;
    public NetworkMessageType Type = NetworkMessageType.None;
    public byte[] Data = null;

    public NetworkClientQueueItem(NetworkClientQueueItemMethod Method, NetworkMessageType Type, byte[] Data)
    {
        this.Method = Method;
        this.Type = Type;
        this.Data = Data;
    }

    public void Execute()
    {
        if (this.Method != null)
            this.Method(this.Type, this.Data);
    }
}
