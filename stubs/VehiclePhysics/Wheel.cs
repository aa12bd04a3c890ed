// Stand-in for the vehicle-physics plug-in's Wheel (plain: holds its fields).
using UnityEngine;

public class Wheel : Behaviour {
	public bool ray_enable = true;
	public int lastSkid = -1;
	public float mass = 50f;
	public float rotationalInertia = 30f;
	public float radius = 0.5f;

	// Nothing is drawn, so there are no skid marks to lay.
	public void CalcSkidmarks () {
	}
}
