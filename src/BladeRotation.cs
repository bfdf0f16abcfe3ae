/*
 * Spins about the z axis, 360/speed degrees per frame.
 */
using UnityEngine;

public class BladeRotation : MonoBehaviour {
	public float speed = 1f;

	void Update() {
		transform.localEulerAngles += Vector3.forward * 360.0f / speed;
	}
}
