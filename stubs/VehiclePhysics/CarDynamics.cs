// Stand-in for the vehicle-physics plug-in's CarDynamics (plain: switches which controller drives the car).
using UnityEngine;

public class CarDynamics : MonoBehaviour {
	public void SetController (string controller) {
		if (controller == "mobile") {
			Behaviour mobile = GetComponent("MobileCarController") as Behaviour;
			if (mobile != null) mobile.enabled = true;
		} else if (controller == "external") {
			foreach (CarController c in GetComponentsInChildren<CarController>()) {
				if (c.gameObject == gameObject) c.enabled = false;
			}
			Drivetrain drivetrain = GetComponent<Drivetrain>();
			if (drivetrain != null) {
				drivetrain.throttle = 0f;
				drivetrain.steer = 0f;
			}
		}
	}
}
