// Stand-in for the vehicle-physics plug-in's FuelTank (plain: burns fuel with the Drivetrain's throttle).
using UnityEngine;

public class FuelTank : MonoBehaviour {
	public float _tankCapacity = 100f;
	public float _currentFuel = 100f;
	// Litres per second at full throttle.
	public float burnRate = 0.05f;

	Drivetrain drivetrain;

	public float currentFuel {
		get { return _currentFuel; }
		set { _currentFuel = value; }
	}

	public float tankCapacity {
		get { return _tankCapacity; }
		set { _tankCapacity = value; }
	}

	void Update () {
		if (drivetrain == null) drivetrain = GetComponent<Drivetrain>();
		if (drivetrain == null) return;
		_currentFuel = Mathf.Max(0f, _currentFuel - burnRate * drivetrain.throttle * Time.deltaTime);
	}
}
