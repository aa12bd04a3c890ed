// Stand-in for the NGUI widget kit's UIPopupList (plain: holds its items and the selected one).
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour {
	public List<string> items = new List<string>();
	public string selection = "";
}
