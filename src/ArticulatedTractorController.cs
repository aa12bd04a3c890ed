using UnityEngine;

public class ArticulatedTractorController : MonoBehaviour {
	// This script is placed on the tractor and keeps the connected implement attached to the hitch

	public Transform wheel_fl;
	public Transform wheel_fr;
	public Transform wheel_rl;
	public Transform wheel_rr;

	public Transform model_fl;
	public Transform model_fr;
	public Transform model_rl;
	public Transform model_rr;

	public Transform front;
	public Transform rear;
	public Transform hitch;

	TractorControls tc;
	public ImplementController ic;
	public Transform impl;

	// Use this for initialization
	void Start () {
		tc = GetComponent<TractorControls>();
	}

	/// <summary>
	/// This runs in LateUpdate so that the implement is moved after the tractor has moved in this
	/// frame.
	/// </summary>
	void LateUpdate () {
		if (tc.implement_connected) {
			// On the first frame after connecting, only the references are cached, so the
			// implement is first pulled to the hitch one frame later.
			if (ic == null) {
				ic = tc.connected_implement.GetComponent<ImplementController>();
				impl = tc.connected_implement.transform;
			} else {
				// This is a translation only: the implement's hitch point is shifted onto the
				// tractor hitch, and the implement's rotation is left unchanged.
				Vector3 diff = hitch.transform.position - ic.GetHitchPosition().position;
				impl.position = impl.transform.position + diff;
			}
		} else {
			ic = null;
			impl = null;
		}
	}
}
