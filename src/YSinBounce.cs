/*
 * Moves the object up and down along a sine wave around its starting height.
 */
using UnityEngine;

public class YSinBounce : MonoBehaviour {

	[SerializeField]
	private float height = 1.0f;

	[SerializeField]
	private float speed = 1.0f;

	private Transform cachedTransform;
	private float startY;
	private float t;

	private void Awake() {
		cachedTransform = transform;
		startY = cachedTransform.position.y;
	}

	/// <summary>
	/// Uses unscaled time, so the motion continues when timeScale is 0. Y ranges over startY ±
	/// height, and with a speed of 1 one cycle takes 2π ≈ 6.28 seconds.
	/// </summary>
	void Update () {
		Vector3 pos = transform.position;
		t += speed * Time.unscaledDeltaTime;
		pos.y = startY + height * Mathf.Sin(t);
		transform.position = pos;
	}
}
