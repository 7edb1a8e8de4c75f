/*
 * Declares delegate signatures and a work-item interface for queued calls that carry general
 * arguments, network messages, client disconnects or popup text, plus the kinds of disconnection
 * popup.
 */
using System;

public delegate void GeneralQueueItemMethod(object[] Args);

public interface IProducerConsumerQueueItem
{
    void Execute();
}

public delegate void NetworkClientQueueItemMethod(NetworkMessageType Type, byte[] Data);

/// <summary>
/// Server handlers also get the connection index and the sending player's number.
/// </summary>
public delegate void NetworkServerQueueItemMethod(int ConnectionIndex, int FromPlayerNumber, NetworkMessageType Type, byte[] Data);

public delegate void NetworkServerDisconnectedClientQueueItemMethod(int PlayerNumber, int ConnectionIndex);

public enum NetworkDisonnectionPopupType
{
    WeDisonnectedIntentionally,
    ConnectionLostFromServer,
    LostClient,
    SilentIntentionalDisconnection
}

public delegate void PopupDisplayQueueItemMethod(string Caption, string Message);
