/*
 * Drives one pooled world-space indicator. The layer that hands it out calls Init, which stores
 * that layer and resets the animator. Return plays the disabled animation and hands the indicator
 * back to that same layer a moment later. Each LateUpdate copies the face target's yaw so the
 * indicator turns with the camera. A click, when input is allowed, runs onClicked, plays the tap
 * sound and triggers the clicked animation.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using ObleDor.Audio;

/// <summary>
/// Floaty thing that shows up above things that need attention
/// Can optionally send some messages via callbacks
/// </summary>
public class Indicator : MonoBehaviour, IPointerClickHandler
{
    public static readonly int ClickedHash = Animator.StringToHash("Clicked");
    public static readonly int DisabledHash = Animator.StringToHash("Disabled");

    [SerializeField] private string indicatorType = null;
    [SerializeField] private TargetAnchor targetAnchor = null;
    [SerializeField] private bool highPriority = false;
    [SerializeField] private AudioAsset tapSfx = null;
    [SerializeField] private AudioAsset spawnSfx = null;

    [SerializeField] private Animator targetAnimator = null;

    /// <summary>
    /// IndicatorLayer sets this to the world camera, and only its Y rotation is copied.
    /// </summary>
    [HideInInspector] public Transform faceTarget = null;
    /// <summary>
    /// IndicatorLayer writes this squared camera distance every frame and sorts draw order by it.
    /// </summary>
    [HideInInspector] public float cameraDistanceSq = 0;


    public Action onClicked = null;

    private Transform cachedTransform = null;
    private IndicatorLayer indicatorLayer = null;

    public string IndicatorType => indicatorType;
    public TargetAnchor TargetAnchor => targetAnchor;
    public Transform CachedTransform => cachedTransform;
    public bool HighPriority => highPriority;
    public AudioAsset SpawnSfx => spawnSfx;

    private void OnValidate()
    {
        if (null == targetAnchor)
            targetAnchor = GetComponent<TargetAnchor>();
        if (null == targetAnimator)
            targetAnimator = GetComponent<Animator>();
    }

    /// <summary>
    /// Repeats the OnValidate fallback at runtime and caches the transform that LateUpdate and
    /// IndicatorLayer read every frame.
    /// </summary>
    private void Awake()
    {
        if (null == targetAnchor)
            targetAnchor = GetComponent<TargetAnchor>();
        if (null == targetAnimator)
            targetAnimator = GetComponent<Animator>();
        cachedTransform = transform;
    }

    public void Init(IndicatorLayer indicatorLayer)
    {
        this.indicatorLayer = indicatorLayer;
        if (null != targetAnimator)
            targetAnimator.Rebind();
    }

    private void LateUpdate()
    {
        if (null != faceTarget)
        {
            // Keeps the indicator's own X and Z tilt and replaces only Y, so it turns to the
            // camera's heading without tipping.
            Vector3 newEuler = cachedTransform.rotation.eulerAngles;
            newEuler.y = faceTarget.rotation.eulerAngles.y;
            cachedTransform.rotation = Quaternion.Euler(newEuler);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!GameSettings.AllowInput)
            return;
        onClicked?.Invoke();
        AudioManager.PlayAudio(tapSfx);
        TriggerAnim(ClickedHash);
    }

    public void Return()
    {
        TriggerAnim(DisabledHash);
        // Delays _Return by 0.5 seconds so the disabled animation can play before the object goes
        // back to the pool.
        StartCoroutine(CoroutineUtil.InvokeRealtime(_Return, 0.5f));
    }

    private void _Return()
    {
        indicatorLayer.ReturnIndicator(this);
    }


    private void TriggerAnim(int anim)
    {
        if (null != targetAnimator)
            targetAnimator.SetTrigger(anim);
    }
}
