using UnityEngine;

public class ShiftDownButton : MonoBehaviour {

    bool pressed;
    bool held;

    public bool shift_down;

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {

        // shift_down is true for exactly one frame per press, then goes back to false.
        if (held == false && pressed == true) {

            shift_down = true;
            held = true;

        } else {
            shift_down = false;                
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
