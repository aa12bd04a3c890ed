// Stand-in for the NGUI widget kit's UILabel (plain: holds its text).
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = "";
}
