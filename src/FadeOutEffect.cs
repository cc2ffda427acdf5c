/*
 * Fades the camera to black over FadeTime, then half a second later loads the next scene by build
 * index.
 */
using UnityEngine;

class FadeOutEffect : MonoBehaviour {

    public float FadeTime;

    public void DoFade() {
        iTween.CameraFadeAdd();
        iTween.CameraFadeTo(1f, FadeTime);

        Invoke("Finish", FadeTime + 0.5f);
    }

    public void Finish() {
        Application.LoadLevel(Application.loadedLevel + 1);
    }
}
