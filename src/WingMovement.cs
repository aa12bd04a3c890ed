/*
 * Turns this object toward a folded or unfolded rotation, one small step per call.
 */
using UnityEngine;

public class WingMovement : MonoBehaviour {

    public Quaternion wing_in;      //Quanetrion for wings folded in
    public Quaternion wing_out;     //Quanetrion for wings unfolded out

    public void Fold(bool fold, bool unfold, Vector3 rotation_in, Vector3 rotation_out) {
        wing_in.eulerAngles = rotation_in;
        wing_out.eulerAngles = rotation_out;
        if (fold) {
            // Each call turns at most 35 degrees per second of frame time, so callers repeat it
            // every frame until the target is reached; fold wins if both flags are set.
            transform.localRotation = Quaternion.RotateTowards(transform.localRotation, wing_in, Time.deltaTime * 35);
        } else if (unfold) {
            transform.localRotation = Quaternion.RotateTowards(transform.localRotation, wing_out, Time.deltaTime * 35);
        }
    }

}
