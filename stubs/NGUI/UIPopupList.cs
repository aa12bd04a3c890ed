// Stand-in for the NGUI widget kit's UIPopupList (plain: holds the selected item).
using UnityEngine;

public class UIPopupList : MonoBehaviour {
	public string selection = "";
}
