/*
 * Applies or discards the settings menu when its button is pressed. A cancel button only closes
 * the menu; otherwise the quality, volume, growth speed, controller, tilt-steer and autosave
 * choices are copied into the level controller before the menu closes.
 */
using UnityEngine;

public class ApplySettings : MonoBehaviour {

    //External/Public Scripts and Objects
    public GameObject LevelController;  //Level controller object
    public LevelController LCS;          //Level controller script

    public UIPopupList quality_menu;

    public UISlider volume_slider;
    public UISlider field_growth_speed_slider;
    public UISlider vehicle_view_distance_slider;

    public UIToggle controller_checkbox;
    public UIToggle tilt_steer_checkbox;
    public UIToggle autosave_checkbox;

    public bool is_cancel;

    // Use this for initialization
    void Start () {
        //grab the level controller script
        LevelController = GameObject.FindGameObjectWithTag("LevelController");
        LCS = LevelController.GetComponent<LevelController>();
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// OnClick & OnDrag
    void OnPress(bool isDown) {
        if(is_cancel == true) {
            LCS.ShowMenu(false);
            return;
        }

        // Finds the quality level whose name equals the popup selection and applies it. Any level
        // but the first also resets the screen to the stored size in full-screen mode.
        for (int i = 0; i < QualitySettings.names.Length; i++) {
            if(quality_menu.selection.Equals(QualitySettings.names[i])) {
                QualitySettings.SetQualityLevel(i, true);
                LCS.quality_setting = i;
                if(i!=0) {
                    Screen.SetResolution(LCS.screen_width, LCS.screen_height, true);
                }

            }
        }

        AudioListener.volume = volume_slider.sliderValue;
        LCS.volume = volume_slider.sliderValue;
        // Maps the 0 to 1 slider onto 360 to 1260; for example, 0.5 gives 360 + 450 = 810.
        LCS.field_growth_speed = 360f + (field_growth_speed_slider.sliderValue * 900f);

        LCS.use_controller = controller_checkbox.isChecked;
        LCS.tilt_steer_enabled = tilt_steer_checkbox.isChecked;
        // The tilt choice is also pushed to the left joystick.
        LCS.joystick_left_script.use_tilt = tilt_steer_checkbox.isChecked;

        LCS.autosave = autosave_checkbox.isChecked;

        LCS.ShowMenu(false);

    }
}
