using UnityEngine;
using UnityEngine.UI;

class Blackframe : MonoBehaviour {

    public bool BlackFrame;

    /// <summary>
    /// The flag is cleared before drawing, so each set draws in one Repaint pass only.
    /// </summary>
    public void OnGUI() {
        if(BlackFrame && Event.current.type == EventType.Repaint) {
            BlackFrame = false;
            Texture2D black = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            black.SetPixel(0, 0, Color.black);
            black.Apply();
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), black);
            Destroy(black);
        }
    }
}
