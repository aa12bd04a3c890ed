// Stand-in for the NGUI widget kit's UIButtonActivate (plain: a touch on it shows or hides its target).
using UnityEngine;

public class UIButtonActivate : MonoBehaviour {
	public GameObject target;
	public bool state = true;

	void OnPress (bool isDown) {
		if (!isDown && target != null) target.SetActive(state);
	}
}
