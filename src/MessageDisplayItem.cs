/*
 * One pooled popup message. Set records the owning MessageUI, shows the text, restarts the
 * animation and schedules the item's return after returnTime seconds of real time. At that point
 * MessageUI gives the item back to the populator of its messageType.
 */
using TMPro;
using UnityEngine;
using ObleDor.UI;

/// <summary>
/// Individual popup item for messages.
/// </summary>
public class MessageDisplayItem : MonoBehaviour
{
    [SerializeField] private MessageUIType messageType = MessageUIType.Neutral;
    [SerializeField] private TextMeshProUGUI textField = null;
    [SerializeField] private Animator targetAnimator = null;
    [SerializeField] private float returnTime = 10.0f;

    private MessageUI messageUI = null;

    public MessageUIType MessageType => messageType;
    
    public void Set(MessageUI messageUI, string text)
    {
        this.messageUI = messageUI;
        textField.text = text;
        
        if(null != targetAnimator)
            targetAnimator.Rebind();
        StartCoroutine(CoroutineUtil.InvokeRealtime(Return, returnTime));
    }

    public void Return()
    {
        messageUI.ReturnMessage(this);
    }
}
