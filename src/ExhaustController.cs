/*
 * Plays the exhaust particles only while the LevelController's driven vehicle is this root object,
 * emitting at RPM over maxRPM times 20, such as 10 per second at half of maxRPM.
 */
using UnityEngine;

public class ExhaustController : MonoBehaviour {

	public GameObject LevelController;
	public LevelController LCS;
	public Drivetrain DTS;
	public ParticleSystem PS;
	private GameObject parent;

	void Start () {
		LevelController = GameObject.FindGameObjectWithTag("LevelController");
		LCS = LevelController.GetComponent<LevelController>();
		DTS = transform.root.GetComponent<Drivetrain>();
		PS = particleSystem;
		parent = transform.root.gameObject;
	}
	
	void Update () {
		if(LCS.vehicle_driving == parent) {
			PS.Play();
			PS.emissionRate = DTS.rpm / DTS.maxRPM * 20;
		}
		else PS.Stop();
	}
}
