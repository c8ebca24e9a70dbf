/*
 * Hands out chat bubbles from an object pool built from one prefab in Awake and takes them back
 * again. Getting a bubble parents it under this layer, clears any old click handler, points its
 * world anchor at the given target and runs its Setup with this layer, which then also hosts the
 * bubble's timeout coroutine.
 */
using UnityEngine;
using ObleDor.Data;

/// <summary>
/// Chatting display.
/// </summary>
public class ChatLayer : MonoBehaviour
{
    [SerializeField]
    private ChatDisplay chatPrefab;

    // Local variables.
    ObjectPool chatPool;

    private void Awake()
    {
        chatPool = new ObjectPool(chatPrefab.gameObject);
    }

    /// <summary>
    /// Get chat display with custom target and pivot offset.
    /// </summary>
    public ChatDisplay GetChatDisplay(Character character, Transform target, Vector3 targetOffset, string text, float timeOut = -1)
    {
        ChatDisplay chatDisplay = chatPool.Load<ChatDisplay>();

        // Passing false keeps the pooled bubble's local layout values instead of keeping its old
        // world position under the new parent.
        chatDisplay.transform.SetParent(transform, false);

        // Cleared so a handler set by an earlier user of this pooled bubble can't fire for the new
        // one.
        chatDisplay.onClicked = null;

        // Set Target and pivot offset.
        if (null != chatDisplay.WorldAnchor)
        {
            // The offset is given in the target's local axes and turned into a world direction, so
            // it follows the target's rotation.
            chatDisplay.WorldAnchor.SetTarget(target, target.transform.TransformDirection(targetOffset));
        }

        chatDisplay.Setup(character, this, text, timeOut);

        return chatDisplay;
    }

    public void ReturnChatDisplay(ChatDisplay chatDisplay)
    {
        if (null == chatDisplay)
        {
            return;
        }

        // Cleared on the way back in as well, so a bubble sitting in the pool can't call into its
        // last user.
        chatDisplay.onClicked = null;

        chatPool.Unload<ChatDisplay>(chatDisplay);
    }
}
