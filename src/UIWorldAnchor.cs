/*
 * Keeps a UI element on a world-space target by setting its anchors each frame to the target's
 * viewport position.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class UIWorldAnchor : MonoBehaviour {

	[SerializeField]
	private Transform target;

	public Vector3 TargetOffset {
		get {
			return targetOffset;
		}
	}

	[SerializeField]
	private Vector3 targetOffset;

	private Camera targetCamera;
	private RectTransform cachedTransform;

	// Use this for initialization
	void Start () {
		cachedTransform = transform as RectTransform;
		if(null == targetCamera) {
			targetCamera = Camera.main;
		}
	}

	/// <summary>
	/// Disables itself as soon as the target is missing. SetTarget alone does not re-enable it.
	/// </summary>
	void LateUpdate() {
		if(null == target) {
			enabled = false;
			return;
		}

		Vector3 pos = target.position + targetOffset;
		// Viewport coordinates run from 0 to 1 across the screen, so a target at the screen center
		// gives anchors (0.5, 0.5). The z value is dropped when v is assigned to the Vector2
		// anchors.
		Vector3 v = targetCamera.WorldToViewportPoint(pos);
		cachedTransform.anchorMin = v;
		cachedTransform.anchorMax = v;
	}

	public void SetTarget(Transform target) {
		SetTarget(target, Vector3.zero);
	}

	public void SetTarget(Transform target, Vector3 targetOffset) {
		this.target = target;
		this.targetOffset = targetOffset;
	}
}
