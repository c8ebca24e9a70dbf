/*
 * Drives a camera that orbits a ground-level anchor point under touch gestures. Pinching changes a
 * zoom factor in [0,1]; that factor sets the camera's distance back from the anchor along its
 * forward axis and the field of view of this camera and its child cameras. Panning moves the
 * anchor across the horizontal plane, and rotating swings the camera around the anchor. Every
 * anchor change ends in UpdatePosition, which clamps the anchor into the nearest allowed box
 * before placing the camera. While a target is set, LateUpdate eases the anchor toward it; a pan
 * clears the target.
 */
using DigitalRubyShared;
using ObleDor.Math;
using ObleDor.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using Ease = ObleDor.Math.Ease;
using EaseType = ObleDor.Math.EaseType;

[RequireComponent(typeof(Camera))]
public class ZoomPanRotateCamera : MonoBehaviour
{
    [SerializeField]
    private Bounds[] availableArea;
    [SerializeField]
    [Range(0f, 1f)]
    private float zoomFacter = 0.25f;
    [SerializeField]
    private float minZoom   = 10f;
    [SerializeField]
    private float maxZoom   = 20f;
    [SerializeField]
    private float minFOV    = 60f;
    [SerializeField]
    private float maxFOV    = 75f;
    [SerializeField]
    private float zoomSpeedModifier   = 0.5f;
    [SerializeField]
    private float panSpeedModifier    = 5f;
    [SerializeField]
    private float rotateSpeedModifier = 5f;

    [SerializeField]
    private Transform targetTransform;
    
    [SerializeField]
    private EaseType cameraEaseType = EaseType.QuadIn;
    [SerializeField]
    private float cameraEaseSpeed = 5f;
    [SerializeField]
    private Camera[] childCameras;

    private ScaleGestureRecognizer scaleGesture;
    private PanGestureRecognizer panGesture;
    private RotateGestureRecognizer rotateGesture;

    private Camera cachedCamera;
    private Transform cachedTransform;

    private Vector3 anchorPosition;
    /// <summary>
    /// Records which ease type cameraEaseFunc was built for, so that changing cameraEaseType
    /// rebuilds the function on the next LateUpdate.
    /// </summary>
    private EaseType currentEaseType = EaseType.BackIn;

    private Ease.EaseFunc cameraEaseFunc;

    /// <summary>
    /// The follow speed in use; SetCameraEaseSpeed overrides it and ResetCameraEaseSpeed restores
    /// the serialized value.
    /// </summary>
    private float currentCameraEaseSpeed;

    /// <summary>
    /// Invoked with the zoom factor on every RefreshZoom, including the first one from Start.
    /// </summary>
    public System.Action<float> onZoomFactor;

    public float ZoomFacter
    { 
        get { return zoomFacter; }
    }

    /// <summary>
    /// When set, following continues in LateUpdate even while GameSettings.IsPaused is true.
    /// </summary>
    private bool forceFollowPaused;

    public bool ForceFollowPaused
    {
        get { return forceFollowPaused; }
        set { forceFollowPaused = value; }
    }

    /// <summary>
    /// Used only for the length of the gizmo lines; UpdatePosition declares its own local of the
    /// same name.
    /// </summary>
    private const float dist = 2f;

    private void Awake()
    {
        this.cachedCamera = GetComponent<Camera>();
        this.cachedTransform = transform;
        this.currentCameraEaseSpeed = this.cameraEaseSpeed;
    }

    private void Start()
    {
        // For a camera pitched down, height divided by the sine of the pitch is the distance along
        // forward to the y=0 plane. For example, at height 10 and 30° pitch, sin is 0.5, so the
        // anchor lands 20 units ahead at y=0.
        float hypotenuseMagnitude = Mathf.Sin(transform.eulerAngles.x * Mathf.Deg2Rad);
        // A level camera would divide by zero, so 0.001 is used instead, which places the anchor
        // very far ahead.
        float multiplier = transform.position.y / (hypotenuseMagnitude == 0 ? 0.001f : hypotenuseMagnitude);
        this.anchorPosition = transform.position + (transform.forward * multiplier);
        this.scaleGesture = new ScaleGestureRecognizer();
        this.scaleGesture.ZoomSpeed = 6f;
        this.scaleGesture.StateUpdated += ZoomGesture_Updated;
        FingersScript.Instance.AddGesture(this.scaleGesture);
        this.panGesture = new PanGestureRecognizer();
        this.panGesture.StateUpdated += PanGesture_Updated;
        FingersScript.Instance.AddGesture(this.panGesture);
        this.rotateGesture = new RotateGestureRecognizer();
        this.rotateGesture.StateUpdated += RotateGesture_Updated;
        FingersScript.Instance.AddGesture(this.rotateGesture);

        // Pairs the pinch and rotate recognizers so both can execute at the same time.
        this.scaleGesture.AllowSimultaneousExecution(this.rotateGesture);
        
        // Places the camera from the starting anchor and applies the starting field of view.
        RefreshZoom();
    }

    private void LateUpdate()
    {
        if (GameSettings.IsPaused && !this.ForceFollowPaused)
        {
            return;
        }

        if (cameraEaseFunc == null || currentEaseType != cameraEaseType)
        {
            cameraEaseFunc = Ease.GetEaseFunction(cameraEaseType);
            currentEaseType = cameraEaseType;
        }

        if(null != targetTransform)
        {
            Vector3 newPos = targetTransform.position;

            // Keeps the anchor's own height, so following only moves it horizontally.
            newPos.y = this.anchorPosition.y;
            
            // Eases only while the anchor is more than about 0.03 units from the target, which is
            // the square root of 0.001.
            if (0.001f < (this.anchorPosition - newPos).sqrMagnitude)
            {
                // Unscaled time keeps following smooth while Time.timeScale is zero. The ease
                // output is used as the lerp fraction for this frame.
                this.anchorPosition = Vector3.Lerp(this.anchorPosition, 
                                               newPos, 
                                               cameraEaseFunc(0f, 1f, Time.unscaledDeltaTime * currentCameraEaseSpeed));
                UpdatePosition();
            }
        }
    }

    private void ZoomGesture_Updated(DigitalRubyShared.GestureRecognizer gesture)
    {
        // Ignores non-executing states, frames with no scale change, and frames where input is
        // disabled.
        if (this.scaleGesture.State != GestureRecognizerState.Executing || 
            this.scaleGesture.ScaleMultiplier == 1f ||
            !GameSettings.AllowInput)
        {
            return;
        }

        if(this.scaleGesture.State == GestureRecognizerState.Executing)
        {
            // A multiplier below 1 raises the factor, which pulls the camera farther back and
            // widens the view. For example, 0.9 with a modifier of 0.5 adds 0.05.
            float scaleMul = 1 - this.scaleGesture.ScaleMultiplier;
            this.zoomFacter = Mathf.Clamp01(this.zoomFacter + (scaleMul * this.zoomSpeedModifier));
        }

        RefreshZoom();
    }

    private void UpdatePosition()
    {
        float min = float.MaxValue;
        Vector3 closestPosition = this.anchorPosition;

        foreach (Bounds bounds in this.availableArea)
        {
            // ClosestPoint returns the anchor itself when the anchor is inside the box, so an
            // anchor inside any box is never moved.
            Vector3 pos = bounds.ClosestPoint(this.anchorPosition);
            float dist = MathUtil.DistanceSq(this.anchorPosition, pos);

            if (dist < min)
            {
                min = dist;
                closestPosition = pos;
            }
        }

        this.anchorPosition = closestPosition;

        // Only position changes, so the camera keeps its rotation and stays aimed at the anchor.
        this.cachedTransform.position = this.anchorPosition - (this.cachedTransform.forward * Mathf.Lerp(this.minZoom, this.maxZoom, this.zoomFacter));
    }

    private void RefreshZoom()
    {
        UpdatePosition();

        float fov = Mathf.Lerp(minFOV, maxFOV, this.zoomFacter);
        this.cachedCamera.fieldOfView = fov;
        foreach(var camera in childCameras)
        {
            camera.fieldOfView = fov;
        }


        onZoomFactor?.Invoke(this.zoomFacter);
    }

    private void PanGesture_Updated(DigitalRubyShared.GestureRecognizer gesture)
    {
        if (this.panGesture.State == GestureRecognizerState.Executing && GameSettings.AllowInput)
        {
            // Panning cancels any follow target and lets the HUD know.
            this.SetTarget(null);

            Vector3 movementRight = this.transform.right;
            Vector3 movementForward = this.transform.forward;

            // Flattened but not renormalized, so the forward part shrinks with pitch: at 60° it is
            // half length.
            movementRight.y = 0f;
            movementForward.y = 0f;

            // Negated so the view moves with the finger's drag direction.
            Vector3 masterDelta = (movementRight * -this.panGesture.DeltaX);
            Vector3 zDelta = (movementForward * -this.panGesture.DeltaY);

            Vector3 finalDelta = masterDelta + zDelta;

            Vector3 lookAt = this.anchorPosition;

            lookAt += finalDelta * this.panSpeedModifier * Time.unscaledDeltaTime;
            
            this.anchorPosition = lookAt;
            
            // Clamps the moved anchor into the allowed area and repositions the camera.
            UpdatePosition();
        }
    }

    private void RotateGesture_Updated(DigitalRubyShared.GestureRecognizer gesture)
    {
        if (this.rotateGesture.State == GestureRecognizerState.Executing && GameSettings.AllowInput)
        {
            // Turns the camera about the vertical axis through the anchor; the distance and the
            // anchor stay unchanged.
            this.cachedTransform.RotateAround(this.anchorPosition, Vector3.up, this.rotateGesture.RotationDegreesDelta * this.rotateSpeedModifier);
        }
    }

    public void SetTarget(Transform target)
    {
        // Skipping an unchanged target avoids a repeated HUD call.
        if (this.targetTransform == target)
            return;

        this.targetTransform = target;
        GameSceneManager.Instance.HudUI.SetFollow(null != this.targetTransform);
    }

    private void OnDrawGizmos()
    {
        Transform trans = this.transform;
        Vector3 pos = trans.position;

        Gizmos.color = Color.red;
        Gizmos.DrawLine(pos, pos + (trans.forward * dist));

        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(pos, pos + (trans.right * dist));

        // Draws the flattened axes that panning uses.
        Vector3 projectedRight = trans.right;
        projectedRight.y = 0f;

        Vector3 projectedForward = trans.forward;
        projectedForward.y = 0f;
        
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(pos, pos + projectedForward * dist);
        Gizmos.color = Color.green;
        Gizmos.DrawLine(pos, pos + projectedRight * dist);

        Gizmos.color = Color.cyan;
        foreach (Bounds bounds in this.availableArea)
        {
            Gizmos.DrawWireCube(bounds.center, bounds.size);
        }

        // The anchor is only computed once Start runs, so it is drawn only in play mode.
        if (Application.isPlaying)
        {
            Gizmos.DrawSphere(this.anchorPosition, 0.25f);
        }
    }

    public void SetCameraEaseSpeed(float speed)
    {
        currentCameraEaseSpeed = speed;
    }

    public void ResetCameraEaseSpeed()
    {
        currentCameraEaseSpeed = cameraEaseSpeed;
    }

    public void JumpLookAtTarget(Transform target)
    {
        // Unlike following, this takes the target's height too and leaves targetTransform
        // unchanged.
        anchorPosition = target.position;
        UpdatePosition();
    }
}
