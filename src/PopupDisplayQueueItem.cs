/*
 * A queue item that holds a popup caption and message and hands both to its delegate on Execute,
 * doing nothing if the delegate is null.
 */
using UnityEngine;
using Lidgren.Network;

public class PopupDisplayQueueItem : IProducerConsumerQueueItem
{
    public string Caption;
    public string Message;
    public PopupDisplayQueueItemMethod Method = null;

    public PopupDisplayQueueItem(PopupDisplayQueueItemMethod Method, string Caption, string Message)
    {
        this.Method = Method;
        this.Caption = Caption;
        this.Message = Message;
    }

    public void Execute()
    {
        if (this.Method != null)
            this.Method(Caption, Message);
    }
}
