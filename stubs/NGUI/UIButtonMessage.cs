// Stand-in for the NGUI widget kit's UIButtonMessage (plain: a touch on it sends functionName to its target).
using UnityEngine;

public class UIButtonMessage : MonoBehaviour {
	public GameObject target;
	public string functionName;

	void OnPress (bool isDown) {
		if (!isDown && target != null) target.SendMessage(functionName);
	}
}
