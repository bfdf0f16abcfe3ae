/*
 * Moves the camera onto a target's x and y after each frame's updates, keeping its own z, with
 * optional timed shake.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
	public float shakeIntensity = 1.0f;
	public Transform target;

	private float shakeTimer = 0;

	public void Shake(float duration) {
		// Overwrites, rather than adds to, any shake still running.
		shakeTimer = duration;
	}

	private void LateUpdate() {
		if (target == null) return;

		if (shakeTimer > 0) {
			shakeTimer -= Time.deltaTime;
			transform.position = new Vector3(target.position.x+Random.Range(-shakeIntensity, shakeIntensity), target.position.y + Random.Range(-shakeIntensity, shakeIntensity), transform.position.z);
		}
		else
			transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
	}
}
