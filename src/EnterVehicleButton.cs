using UnityEngine;

public class EnterVehicleButton : MonoBehaviour {

    bool pressed;

    //External/Public Scripts and Objects
    public GameObject LevelController;  //Level controller object
    public LevelController LCS;          //Level controller script
    public VehicleController VCS;

    // Use this for initialization
    void Start () {

        //grab the level controller script
        LevelController = GameObject.FindGameObjectWithTag("LevelController");
        LCS = LevelController.GetComponent<LevelController>();

    }
	
	// Update is called once per frame
	void Update () {

        // Unlike the other buttons this has no held latch; the inside_vehicle check keeps it to
        // one entry per press.
        if(pressed && !LCS.inside_vehicle) {
            LCS.vehicle_driving = LCS.vehicle_nearby;
            LCS.inside_vehicle = true;

            LCS.current_VCS = LCS.vehicle_driving.GetComponent<VehicleController>();
            LCS.current_VCS.VehicleEnter();
        }

    }

    /// OnClick & OnDrag
    void OnPress(bool isDown) {
        pressed = isDown;
    }

    /// <summary>
    /// Clears the press, since the button is hidden as the player gets in, before the release.
    /// </summary>
    void OnDisable() {
        pressed = false;
    }






}
