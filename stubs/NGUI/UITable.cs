// Stand-in for the NGUI widget kit's UITable (plain: lays its active children out in a column).
using UnityEngine;

public class UITable : MonoBehaviour {
	const float spacing = 40f;

	public void Reposition () {
		int i = 0;
		foreach (Transform child in transform) {
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(0f, -i * spacing, 0f);
			i++;
		}
	}
}
