/*
 * Each frame this moves the object to follow the main camera on the chosen axes, clamping each to
 * its own range. Unchosen axes keep their current value. It then adds a fixed offset plus a second
 * offset that turns with the camera.
 */
using UnityEngine;

class ChaseCameraAxis : MonoBehaviour {

    public Vector3 CameraOffset;
    public Vector3 CameraOffsetForward;
    public Vector3 Minimum;
    public Vector3 Maximium;

    public bool X;
    public bool Y;
    public bool Z;

    public void Update() {
        // With no main camera, the component disables itself and stays off.
        if(Camera.main == null) {
            this.enabled = false;
            return;
        }
        Transform target = Camera.main.transform;
        Vector3 pos = transform.position;

        if(X) {
            pos.x = Mathf.Clamp(target.position.x, Minimum.x, Maximium.x);
        }
        if(Y) {
            pos.y = Mathf.Clamp(target.position.y, Minimum.y, Maximium.y);
        }
        if(Z) {
            pos.z = Mathf.Clamp(target.position.z, Minimum.z, Maximium.z);
        }
        pos += CameraOffset + (target.rotation * CameraOffsetForward);
     
        transform.position = pos;
    }
}
