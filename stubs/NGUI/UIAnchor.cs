// Stand-in for the NGUI widget kit's UIAnchor (plain: holds its offset relative to the screen).
using UnityEngine;

public class UIAnchor : MonoBehaviour {
	public Vector2 relativeOffset;
}
