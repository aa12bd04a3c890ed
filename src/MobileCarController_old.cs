using UnityEngine;
using UnityEngine.UI;

public class MobileCarController_old : CarController
{
    public GameObject LevelController;
    public LevelController LCS;
    // Names of axes used to control the car
    public float throttleButtonInput = 0.0f;
    public float brakeButtonInput = 0.0f;
    public bool flipButtonInput = false;
    public bool neutral = false;
    public string steerAxis = "Horizontal";                                     // the name of the axis used for steering. Set this up in the unity setup.

    // get the inputs from all the correct axes and buttons
    
    private void Start()
    {
        // GetInput reads LCS every frame, so the scene needs an object tagged LevelController that
        // carries a LevelController component.
        LevelController = GameObject.FindGameObjectWithTag("LevelController");
        LCS = LevelController.GetComponent<LevelController>();
    }

    protected override void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, 
        out float clutchInput, out bool startEngineInput, out int targetGear)
    {
        clutchInput = 0;
        startEngineInput = false;
        // this is for mobile, but should get the car to rotate on my laptop as well
        steerInput = Mathf.Clamp(Input.acceleration.x * 1f, -1f, 1f);
        // For keyboards etc
        if (steerInput == 0)
            steerInput = Input.GetAxisRaw(steerAxis);

        // get all the correct axes
        handbrakeInput = 0f;
        bool shiftUpInput = false;
        bool shiftDown = false;

        // Input Settings
        if (LCS.joystick_left_script.position.y > 0.01f)
        {
            // Stick y splits into two non-negative inputs: up is throttle, down is brake magnitude
            // (y = -0.6 gives brake 0.6), and within 0.01 of centre both are zero.
            throttleInput = LCS.joystick_left_script.position.y;
            brakeInput = 0f;
        }
        else if (LCS.joystick_left_script.position.y < -0.01f)
        {
            brakeInput = Mathf.Abs(LCS.joystick_left_script.position.y);
            throttleInput = 0f;
        }
        else
        {
            brakeInput = 0f;
            throttleInput = 0f;
        }

        steerInput = LCS.joystick_left_script.position.x;

        // Stick x within 0.001 of centre counts as released, so the keyboard axis steers.
        if (Mathf.Abs(steerInput) <= 0.001f)
            steerInput = Input.GetAxisRaw(steerAxis);

        targetGear = this.drivetrain.gear;

        // Neutral replaces the current gear with 1 before any shift is applied.
        if (neutral)
        {
            targetGear = 1;
        }

        if (shiftUpInput && !shiftDown)
        {
            targetGear++;
        }
        else if (shiftDown && !shiftUpInput)
        {
            targetGear--;
        }
    }
}
