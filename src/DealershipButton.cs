/*
 * Forwards a dealership button press to its panel once per press, tracking held until the button
 * is released.
 */
using UnityEngine;

public class DealershipButton : MonoBehaviour {

    public DealershipPanel DP;

    public string action;
    bool pressed;
    bool held;

    // Use this for initialization
    void Start () {		
	}
	
	// Update is called once per frame
	void Update () {
        if(pressed && !held) {
            if(action.Equals("IAP")) {
                DP.DC.LCS.IAP_menu.SetActive(true);
                // Shows money in thousands with two decimals; for example, 2500 shows as $2.50k.
                DP.DC.LCS.IAP_menu_script.money_label.text = "Current Game Money: $" + (DP.DC.LCS.player_money / 1000f).ToString("n2") + "k";
            } else {
                DP.PerformAction(action);
            }
            held = true;
        }

        if(held && !pressed) {
            held = false;
        }
	}

    /// OnClick & OnDrag
    void OnPress(bool isDown) {
        pressed = isDown;
    }
}
