// Stand-in for the vehicle-physics plug-in's Drivetrain (plain: speed from throttle and brake per gear, moves the car along its forward axis).
using UnityEngine;

public class Drivetrain : MonoBehaviour {
	// Gear 0 is reverse, 1 neutral, 2.. forward; each gear's top speed in m/s.
	public float[] topSpeeds = {-3f, 0f, 2f, 4f, 6f, 8f, 11f};
	public int gear = 1;
	public int neutral = 1;
	public float maxRPM = 2200f;
	public float minRPM = 800f;
	public float rpm = 800f;
	public float velo;
	public float throttle;
	public float brake;
	public float steer;
	public float acceleration = 2f;
	public float brakeDeceleration = 6f;
	public float drag = 0.5f;
	public float turnRate = 6f;

	void Update () {
		Transform root = transform.root;
		Rigidbody body = root.GetComponent<Rigidbody>();
		if (body == null || body.isKinematic || (body.constraints & RigidbodyConstraints.FreezePosition) != 0) {
			velo = 0f;
			rpm = minRPM;
			return;
		}
		float dt = Time.deltaTime;
		float top = topSpeeds[Mathf.Clamp(gear, 0, topSpeeds.Length - 1)];
		if (throttle > 0f && top != 0f) {
			velo = Mathf.MoveTowards(velo, top, acceleration * throttle * dt);
		} else {
			velo = Mathf.MoveTowards(velo, 0f, drag * dt);
		}
		velo = Mathf.MoveTowards(velo, 0f, brakeDeceleration * brake * dt);
		root.Rotate(Vector3.up, steer * turnRate * velo * dt);
		root.position = root.position + root.forward * (velo * dt);
		if (top != 0f) {
			rpm = minRPM + (maxRPM - minRPM) * Mathf.Abs(velo) / Mathf.Abs(top);
		} else {
			rpm = minRPM + (maxRPM - minRPM) * throttle;
		}
		rpm = Mathf.Min(rpm, maxRPM);
	}
}
