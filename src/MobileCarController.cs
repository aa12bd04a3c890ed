using UnityEngine;
using UnityEngine.UI;

public class MobileCarController : CarController
{
    // Names of axes used to control the car

    public float throttleButtonInput = 0.0f;
    public float brakeButtonInput = 0.0f;
    public bool flipButtonInput = false;

    public bool neutral = false;

    public float last_accel;
    public string throttleAxis = "Throttle";                                    // the name of the axis used for throttle. Set this up in the unity setup.
    public string brakeAxis = "Brake";                                          // the name of the axis used for brake. Set this up in the unity setup.

    public string steerAxis = "Horizontal";                                     // the name of the axis used for steering. Set this up in the unity setup.
    public string handbrakeAxis = "Handbrake";                                  // the name of the axis used for handbrake. Set this up in the unity setup.
    public string clutchAxis = "Clutch";
    // Names of buttons used to control the car

    public string shiftUpButton = "ShiftUp";                                    // the name of the button used to move car into a higher gear. Set this up in the unity setup.
    public string shiftDownButton = "ShiftDown";                                // the name of the button used to move car into a lower gear. Set this up in the unity setup.

    public LevelController LCS;
    public ShiftUpButton SUBS;
    public ShiftDownButton SDBS;

    private void Start()
    {
        LCS = GameObject.FindGameObjectWithTag("LevelController").GetComponent<LevelController>();
        SUBS = LCS.button_shift_up.GetComponent<ShiftUpButton>();
        SDBS = LCS.button_shift_down.GetComponent<ShiftDownButton>();
    }

    // get the inputs from all the correct axes and buttons
    protected override void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, 
        out float clutchInput, out bool startEngineInput, out int targetGear)
    {
        startEngineInput = false;
        steerInput = Input.GetAxisRaw(steerAxis);

        // get all the correct axes
        handbrakeInput = 0f;
        bool shiftUpInput = false;
        bool shiftDown = false;

        // Input Settings
        if (LCS.tilt_steer_enabled)
        {
            // Within 0.1 of centre gives neither throttle nor brake, and the two are never nonzero
            // together from the stick.
            if (LCS.joystick_left_script.position.y > 0.1f)
            {
                throttleInput = LCS.joystick_left_script.position.y;
                brakeInput = 0f;
            }
            else if (LCS.joystick_left_script.position.y < -0.1f)
            {
                brakeInput = Mathf.Abs(LCS.joystick_left_script.position.y);
                throttleInput = 0f;
            }
            else
            {
                brakeInput = 0f;
                throttleInput = 0f;
            }
            // Tilt is smoothed by moving 10% of the way from last frame's value toward double the
            // tilt, then clamped. For example, last 0 and tilt 0.5 give a target of 1.0 and a new
            // value of 0.1.
            steerInput = Mathf.Clamp(Mathf.Lerp(last_accel, Input.acceleration.x * 2f, 0.1f), -1f, 1f);
            last_accel = steerInput;
        }
        else if(LCS.controller_enabled)
        {
            if (Input.GetAxis("JL_Vertical") > 0.1f)
            {
                throttleInput = Input.GetAxis("JL_Vertical");
                brakeInput = 0f;
            }
            else if (Input.GetAxis("JL_Vertical") < -0.1f)
            {
                brakeInput = Mathf.Abs(Input.GetAxis("JL_Vertical"));
                throttleInput = 0f;
            }
            else
            {
                brakeInput = 0f;
                throttleInput = 0f;
            }
            steerInput = Input.GetAxis("JL_Horizontal");
        }
        else
        {
            if (LCS.joystick_left_script.position.y > 0.1f)
            {
                throttleInput = LCS.joystick_left_script.position.y;
                brakeInput = 0f;
            }
            else if (LCS.joystick_left_script.position.y < -0.1f)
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
        }

        // Any input still within 0.001 of zero after the source branch falls back to its raw axis,
        // so keys work while the stick is idle.
        if (Mathf.Abs(steerInput) <= 0.001f)
            steerInput = Input.GetAxisRaw(steerAxis);
        if (Mathf.Abs(throttleInput) <= 0.001f)
            throttleInput = Input.GetAxisRaw(throttleAxis);
        if (Mathf.Abs(brakeInput) <= 0.001f)
            brakeInput = Input.GetAxisRaw(brakeAxis);

        // Brake

        if (brakeInput >= 0.1f || throttleInput < 0.1f)
        {
            // The clutch value is 1 when brake is at least 0.1 or throttle is below 0.1 (throttle
            // 0.05 with no brake counts). It is 0 only with throttle of 0.1 or more and brake
            // below 0.1.
            clutchInput = 1;
        }
        //Gas
        else
        {
            clutchInput = 0;
        }

        targetGear = this.drivetrain.gear;

        if (neutral)
        {
            targetGear = 1;
        }

        shiftUpInput = SUBS.shift_up;                // These are bools
        shiftDown = SDBS.shift_down;

        // GetButtonDown is true only in the frame of the press, so a held key shifts once. A key
        // press overrides the other flag, and if both keys go down in one frame, the down shift
        // wins.
        if (Input.GetButtonDown(shiftUpButton))
        {
            shiftUpInput = true;
            shiftDown = false;
        }
        if (Input.GetButtonDown(shiftDownButton))
        {
            shiftDown = true;
            shiftUpInput = false;
        }
        // At most one gear step per call, and with both flags set the gear stays.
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
