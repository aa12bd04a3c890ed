using UnityEngine;

/// <summary>
/// An on-screen thumbstick. position is the thumb's offset over radius (pixels), -1..1 on each axis.
/// While use_tilt is set, x stays 0 and steering comes from the device's tilt.
/// </summary>
public class Joystick_NGUI : MonoBehaviour {

	public Vector2 position;
	public float radius = 50f;
	public bool use_tilt;
	public bool thumb_locked;
	public float thumb_lock_timer;
	float thumb_x;
	float thumb_y;

	void OnPress(bool isDown) {
		// Letting go returns the thumb to the centre, unless it is locked.
		if(!isDown && !thumb_locked) {
			thumb_x = 0;
			thumb_y = 0;
			position = new Vector2(0, 0);
		}
	}

	void OnDrag(Vector2 delta) {
		thumb_x += delta.x;
		thumb_y += delta.y;
		float length = Mathf.Sqrt(thumb_x * thumb_x + thumb_y * thumb_y);
		if(length > radius) {
			thumb_x = thumb_x * radius / length;
			thumb_y = thumb_y * radius / length;
		}
		position = new Vector2(use_tilt ? 0 : thumb_x / radius, thumb_y / radius);
	}
}
