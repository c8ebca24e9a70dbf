/*
 * A pooled, world-anchored chat bubble that can be tapped and that returns itself to the chat
 * layer's pool. Setup fills the text, restarts the animator and, with a positive timeout,
 * schedules Return on the chat layer. Return plays the closing animation and, half a second of
 * real time later, hands the bubble back to the layer's pool and tells its character. Only one
 * pending coroutine is tracked at a time, together with the component that started it, so it can
 * be stopped on the right owner.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using ObleDor.Audio;
using ObleDor.Data;

public class ChatDisplay : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private TextMeshProUGUI textField;

    [SerializeField]
    protected UIWorldAnchor worldAnchor;
    [SerializeField]
    protected AudioAsset tapSfx;
    [SerializeField]
    protected AudioAsset spawnSfx;

    [SerializeField]
    protected Animator targetAnimator;

    public Action onClicked;

    private Coroutine coroutine;
    /// <summary>
    /// The component that started the current coroutine: the chat layer for the timeout, this
    /// bubble for the delayed return.
    /// </summary>
    private MonoBehaviour coroutineOwner;

    private static readonly int ActiveHash = Animator.StringToHash("Active");

    private Character character;

    public UIWorldAnchor WorldAnchor
    {
        get { return worldAnchor; }
    }

    public AudioAsset SpawnSfx
    {
        get { return spawnSfx; }
    }

    protected void Awake()
    {
        if (null == worldAnchor)
        {
            worldAnchor = GetComponent<UIWorldAnchor>();
        }
    }

    /// <summary>
    /// A tap does nothing, not even the tap sound, unless a click handler is set; the chat layer
    /// clears the handler each time the bubble is taken or returned.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (null != onClicked)
        {
            onClicked();

            AudioManager.PlayAudio(tapSfx);
        }
    }

    /// <summary>
    /// Prepare with custom target.
    /// </summary>
    public void Setup(Character character, ChatLayer chatLayer, string text, float timeOut = -1)
    {
        this.character = character;

        // Set up
        textField.text = text;

        if (null != targetAnimator)
        {
            // Rebind puts an animator still in a closing state from an earlier use back to its
            // start before the bubble is shown again.
            targetAnimator.Rebind();
        }

        SetBool(ActiveHash, true);

        // Zero or the default -1 schedules nothing, so the bubble stays until Return is called
        // from outside.
        if (timeOut > 0)
        {
            ClearCoroutine();
            // The timeout runs on the chat layer, not on this bubble, and the owner is kept so
            // ClearCoroutine can stop it on that same component.
            coroutine = chatLayer.StartCoroutine(CoroutineUtil.InvokeRealtime(Return, timeOut));
            coroutineOwner = chatLayer;
        }
    }

    public void Return()
    {
        ClearCoroutine();

        // As we used TweenInvokeRealtime, which might never invoke _Return (with pause or scene changed), so I have to add this gameObject.activeSelf check here.
        if (gameObject.activeSelf)
        {
            SetBool(ActiveHash, false);
            // Half a second of real time is left for the closing animation before the bubble goes
            // back to the pool.
            coroutine = StartCoroutine(CoroutineUtil.InvokeRealtime(_Return, 0.50f));
            coroutineOwner = this;
        }
    }

    private void _Return()
    {
        Singleton<GameSceneManager>.Instance.ChatLayer.ReturnChatDisplay(this);
        coroutine = null;

        // The character is told after the bubble is back in the pool and then forgotten, so a
        // reused bubble holds no link to its earlier speaker.
        character.ChatBoxReturned();
        character = null;
    }

    private void SetBool(int hash, bool value)
    {
        if (null != targetAnimator)
        {
            targetAnimator.SetBool(hash, value);
        }
    }

    /// <summary>
    /// Stops the pending coroutine on whichever component started it; if that owner is gone, the
    /// handle is only dropped.
    /// </summary>
    private void ClearCoroutine()
    {
        if (null != coroutine)
        {
            if (null != coroutineOwner)
            {
                coroutineOwner.StopCoroutine(coroutine);
            }
            coroutine = null;
        }
    }
}
