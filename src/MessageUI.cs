/*
 * Shows popup messages from three populators, one per message type. AddMessage takes an item from
 * the matching populator and sets it up. The item later returns itself through ReturnMessage, and
 * its own type picks the populator it goes back to. Queue holds messages without showing them;
 * PopQueue then shows them in the order added and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;
using ObleDor.UI;

/// <summary>
/// Handles Popup Messages
/// </summary>
public class MessageUI : MonoBehaviour
{
    [SerializeField] private ContentPopulator neutralPopulator = null;
    [SerializeField] private ContentPopulator positivePopulator = null;
    [SerializeField] private ContentPopulator negativePopulator = null;

    private List<QueuedMessage> queue = new List<QueuedMessage>();
    
    public void Queue(MessageUIType messageType, string text)
    {
        queue.Add(new QueuedMessage(messageType, text));
    }

    public void PopQueue()
    {
        foreach (var queuedMessage in queue)
        {
            AddMessage(queuedMessage.messageType, queuedMessage.text);
        }
        queue.Clear();
    }

    public void AddMessage(MessageUIType messageType, string text)
    {
        var item = GetDisplayItem(messageType);
        item.Set(this, text);
    }

    public void ReturnMessage(MessageDisplayItem message)
    {
        // Returning an item by its own MessageType relies on each populator's items being set to
        // that populator's type.
        var manager = GetPopulator(message.MessageType);
        manager.Return(message);
    }

    private MessageDisplayItem GetDisplayItem(MessageUIType messageType)
    {
        var manager = GetPopulator(messageType);
        return manager.Get<MessageDisplayItem>();
    }
    
    /// <summary>
    /// Any type outside these three cases falls back to the neutral populator.
    /// </summary>
    private ContentPopulator GetPopulator(MessageUIType messageType)
    {
        switch (messageType)
        {
            case MessageUIType.Neutral:
                return neutralPopulator;

            case MessageUIType.Positve:
                return positivePopulator;

            case MessageUIType.Negative:
                return negativePopulator;
        }
        return neutralPopulator;
    }
    
    public class QueuedMessage
    {
        public MessageUIType messageType = MessageUIType.Neutral;
        public string text = string.Empty;

        public QueuedMessage(MessageUIType messageType, string text)
        {
            this.messageType = messageType;
            this.text = text;
        }
    }
}
