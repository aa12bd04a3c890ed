// Stand-in for the NGUI widget kit's UIToggle (plain: holds its checked state).
using UnityEngine;

public class UIToggle : MonoBehaviour {
	public bool isChecked;
}
