using UnityEngine;

public class ShiftUpButton : MonoBehaviour {

    bool pressed;
    bool held;

    public bool shift_up;

    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {

        // shift_up is true for exactly one frame per press, then goes back to false.
        if (held == false && pressed == true) {

            shift_up = true;
            held = true;

        } else {
            shift_up = false;
        }

        if (held == true && pressed == false) {
            held = false;
        }


    }

    /// OnClick & OnDrag
    void OnPress(bool isDown) {
        pressed = isDown;
    }
}
