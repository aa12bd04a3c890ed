using UnityEngine;

public class ActionButton : MonoBehaviour {

    //External/Public Scripts and Objects
    public GameObject LevelController;  //Level controller object
    public LevelController LCS;          //Level controller script

    public bool pressed;                //whether the button object is being pressed
    public bool held;                   //become true after first button press until release (for repeating previous press)

    public string action;               //the action this button currently performs
   
	
    private void Start () {

        //grab the level controller script
        LevelController = GameObject.FindGameObjectWithTag("LevelController");
        LCS = LevelController.GetComponent<LevelController>();

    }
	
	private void Update () {

        //press the assigned button continuously
        if (pressed) {
            // Called every frame while pressed; passing held lets the controller fire one-shot
            // actions only on the first frame of a press.
            LCS.action_button_controller_script.PerformButtonAction(action, pressed, held);

            if (!held && pressed) {
                held = true;
            }
        }

        //release the button if let go
        if (held && !pressed) {
            held = false;
        }
		
	}

    /// OnClick & OnDrag
    void OnPress(bool isDown) {
        pressed = isDown;
    }

    /// <summary>
    /// Clears state so a button hidden mid-press does not stay pressed when shown again.
    /// </summary>
    void OnDisable() {
        pressed = false;
        held = false;
    }
}
