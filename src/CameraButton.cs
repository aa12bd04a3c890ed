using UnityEngine;

public class CameraButton : MonoBehaviour {

    bool pressed;
    bool held;

    //External/Public Scripts and Objects
    public GameObject LevelController;  //Level controller object
    public LevelController LCS;         //Level controller script
    public VehicleController VCS;

    // Use this for initialization
    void Start () {
        //grab the level controller script
        LevelController = GameObject.FindGameObjectWithTag("LevelController");
        LCS = LevelController.GetComponent<LevelController>();
    }

    // Update is called once per frame
    void Update () {

        if(held == false && pressed == true) {

            // The vehicle is looked up on each new press, so the camera follows whichever vehicle
            // is being driven.
            VCS = LCS.vehicle_driving.GetComponent<VehicleController>();
            VCS.ChangeCamera();
            held = true;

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
