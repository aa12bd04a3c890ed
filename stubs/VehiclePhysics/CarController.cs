// Stand-in for the vehicle-physics plug-in's CarController (plain: reads its subclass's input each frame, drives the Drivetrain and rests the car on the ground).
using UnityEngine;

public abstract class CarController : MonoBehaviour {
	public Drivetrain drivetrain;

	// Subclasses declare their own Start, so the set-up is done here.
	void Awake () {
		drivetrain = GetComponent<Drivetrain>();
	}

	protected abstract void GetInput (out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput,
		out float clutchInput, out bool startEngineInput, out int targetGear);

	void Update () {
		if (drivetrain == null) return;
		float throttle, brake, steer, handbrake, clutch;
		bool startEngine;
		int targetGear;
		GetInput(out throttle, out brake, out steer, out handbrake, out clutch, out startEngine, out targetGear);
		drivetrain.throttle = Mathf.Clamp01(throttle);
		drivetrain.brake = Mathf.Clamp01(Mathf.Max(brake, handbrake));
		drivetrain.steer = Mathf.Clamp(steer, -1f, 1f);
		// The subclasses pass the current gear when no shift is asked for.
		if (targetGear != drivetrain.gear) {
			drivetrain.gear = Mathf.Clamp(targetGear, 0, drivetrain.topSpeeds.Length - 1);
		}
		// Gravity: the driven car rests with its lowest wheel on the ground.
		float lowest = float.MaxValue;
		foreach (Wheel w in GetComponentsInChildren<Wheel>()) lowest = Mathf.Min(lowest, w.transform.position.y - w.radius);
		if (lowest < float.MaxValue) transform.position = transform.position + new Vector3(0, EngineHost.groundHeight - lowest, 0);
	}
}
