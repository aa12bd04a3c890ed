using UnityEngine;

/// <summary>
/// The in-app-purchase menu. DealershipButton and LevelController write the player's money to its label.
/// </summary>
public class IAP : MonoBehaviour {

	public UILabel money_label;
}
