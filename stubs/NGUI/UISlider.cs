// Stand-in for the NGUI widget kit's UISlider (plain: holds its value, 0 to 1).
using UnityEngine;

public class UISlider : MonoBehaviour {
	public float sliderValue;
}
